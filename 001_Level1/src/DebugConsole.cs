using UnityEngine;

/// <summary>
/// Debug output of the game.
/// </summary>
public static class DebugConsole
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }
}
