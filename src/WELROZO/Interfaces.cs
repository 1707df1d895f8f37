namespace WELROZO
{
    /// <summary>Something a step into it hits: pots, chests, keys, blocks, enemies.</summary>
    public interface ISmashable
    {
        void Hit(float delay);
    }

    /// <summary>What a button tile switches on (doors, traps).</summary>
    public interface ISwitchable
    {
        void SwitchOn();
    }

    /// <summary>A tile that drives whatever lands on it (sliding tiles).</summary>
    public interface IDriveableTile
    {
        int GetHorizontal();
        int GetVertical();
        float GetMoveSpeed();
    }

    /// <summary>Whatever can occupy a GroundCollider.</summary>
    public interface IMyCharacterBase
    {
        string GetTag();
    }
}

/// <summary>Level objects that can be paused, resumed and switched (global: MovingTrap names it without the WELROZO namespace).</summary>
public interface IActionBase
{
    void PauseAction();
    void ResumeAction();
    void DeActiveAction();
    void ActiveAction();
    void SwitchAction();
}
