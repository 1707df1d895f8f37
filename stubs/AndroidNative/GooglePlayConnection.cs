// Stand-in for Android Native's Google Play sign-in (GooglePlayConnection, GPConnectionState and the
// result classes): Connect signs in a local player on the next frame; Disconnect signs out.
using System;
using SA.Common.Pattern;

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }

public class GooglePlayResult
{
    public bool IsSucceeded { get; private set; }
    public string Message { get; private set; }

    public GooglePlayResult(bool succeeded, string message)
    {
        IsSucceeded = succeeded;
        Message = message;
    }
}

public class GooglePlayConnectionResult : GooglePlayResult
{
    public GooglePlayConnectionResult(bool succeeded, string message) : base(succeeded, message) { }
}

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
    public static Action ActionPlayerConnected = delegate { };
    public static Action ActionPlayerDisconnected = delegate { };
    public static Action<GooglePlayConnectionResult> ActionConnectionResultReceived = delegate { };
    public static Action<GPConnectionState> ActionConnectionStateChanged = delegate { };

    GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

    public static GPConnectionState State
    {
        get { return HasInstance ? Instance.state : GPConnectionState.STATE_DISCONNECTED; }
    }

    public static bool CheckState()
    {
        return State == GPConnectionState.STATE_CONNECTED;
    }

    /// <summary>
    /// Connect never fails here: with no account chooser or network, the local player is signed in
    /// one frame later, and a second call while connecting or connected does nothing.
    /// </summary>
    public void Connect()
    {
        if (state != GPConnectionState.STATE_DISCONNECTED)
            return;
        SetState(GPConnectionState.STATE_CONNECTING);
        Later(() =>
        {
            if (state != GPConnectionState.STATE_CONNECTING)
                return;
            GooglePlayManager.Instance.SignIn(true);
            SetState(GPConnectionState.STATE_CONNECTED);
            ActionConnectionResultReceived(new GooglePlayConnectionResult(true, "Connected"));
            ActionPlayerConnected();
        });
    }

    /// <summary>
    /// Sign-out here takes effect at once and raises no connection result, only the state change
    /// and ActionPlayerDisconnected.
    /// </summary>
    public void Disconnect()
    {
        if (state == GPConnectionState.STATE_DISCONNECTED)
            return;
        GooglePlayManager.Instance.SignIn(false);
        SetState(GPConnectionState.STATE_DISCONNECTED);
        ActionPlayerDisconnected();
    }

    void SetState(GPConnectionState s)
    {
        state = s;
        ActionConnectionStateChanged(s);
    }

    // The service's listeners go with it (EngineHost.Reset), so a later run starts clean.
    void OnDestroy()
    {
        ActionPlayerConnected = delegate { };
        ActionPlayerDisconnected = delegate { };
        ActionConnectionResultReceived = delegate { };
        ActionConnectionStateChanged = delegate { };
    }
}
