// Plain stand-in for Stan's Assets' GooglePlayConnection (Play Games sign-in): no network.
// connect() succeeds on a later frame and dispatches "connection_result_received" and "player_connected".
using System;
using UnityEngine;

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
    private static GooglePlayConnectionState current = new GooglePlayConnectionState("STATE_DISCONNECTED");

    static GooglePlayConnection()
    {
        Engine.OnReset += () => current = new GooglePlayConnectionState("STATE_DISCONNECTED");
    }

    /// <summary>Compares with the game's GPConnectionState by member name (see GooglePlayConnectionState).</summary>
    public static GooglePlayConnectionState state
    {
        get { return current; }
    }

    public void connect()
    {
        if (current.Name == "STATE_CONNECTED" || current.Name == "STATE_CONNECTING")
        {
            return;
        }
        current = new GooglePlayConnectionState("STATE_CONNECTING");
        Engine.Later(() =>
        {
            if (this == null)
            {
                return;
            }
            current = new GooglePlayConnectionState("STATE_CONNECTED");
            dispatch("connection_result_received", new GooglePlayConnectionResult(GP_ConnectionResultCode.SUCCESS));
            dispatch("player_connected");
        });
    }
}

/// <summary>
/// The connection state as a member name of the game's GPConnectionState enum (declared in src, which
/// stubs cannot see): `GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED` compares names.
/// </summary>
public struct GooglePlayConnectionState
{
    public GooglePlayConnectionState(string name)
    {
        Name = name;
    }

    public string Name { get; }

    public static bool operator ==(GooglePlayConnectionState state, Enum value)
    {
        return value != null && value.GetType().Name == "GPConnectionState" && value.ToString() == state.Name;
    }

    public static bool operator !=(GooglePlayConnectionState state, Enum value)
    {
        return !(state == value);
    }
}
