/// <summary>
/// Level grid settings (global: ChestItem and MovingTrap name it without the WELROZO namespace).
/// A GroundCollider's transform sits on its walkable surface; movers stand playerYOffset above it.
/// </summary>
public static class PatternSettings
{
    public static float tiledSize = 1.5f;
    public static float playerYOffset = 0f;
}
