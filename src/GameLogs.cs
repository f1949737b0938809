using UnityEngine;

public enum LogType
{
    Normal,
    Error
}

/// <summary>
/// The game's log: every line goes to the engine's console, errors marked as such.
/// </summary>
public static class GameLogs
{
    public static void Log(string message, LogType type)
    {
        if (type == LogType.Error)
        {
            Debug.LogError(message);
        }
        else
        {
            Debug.Log(message);
        }
    }
}
