// The game's own missing class: a per-subsystem logger; None silences its logs and warnings (errors always show).
using UnityEngine;

public class DebugLogging
{
    public enum DebugTypes
    {
        None,
        Editor,
        Verbose
    }

    private readonly DebugTypes type;

    public DebugLogging(DebugTypes type)
    {
        this.type = type;
    }

    public void Log(string message)
    {
        if (type != DebugTypes.None) Debug.Log(message);
    }

    public void LogWarning(string message)
    {
        if (type != DebugTypes.None) Debug.LogWarning(message);
    }

    public void LogError(string message)
    {
        Debug.LogError(message);
    }
}
