/*
 * Filters Unity console output by category. A LogMgr component holds one ActiveLog switch per
 * category, and its Awake copies them into a static table. The static Log, LogWarning and LogError
 * methods check that table before passing text to Debug, and calls without a category use General.
 */
using UnityEngine;

public enum LogCategory
{
    General,
    GUI,
    HUD,
    Network,
    Vehicles,
    GameModes,
    Effects,
    Asset,
    PlayerController,
    /// <summary>
    /// This is not a category: its integer value is the category count, which sizes both tables.
    /// </summary>
    Length
}

public class LogMgr : MonoBehaviour
{
    static ActiveLog[] _activeLogs;
    public ActiveLog[] activeLogs;

    void Reset()
    {
        // Runs when the component is added or reset in the editor, making one entry per category
        // named after its enum member.
        activeLogs = new ActiveLog[(int)LogCategory.Length];
        for (int i = 0; i < activeLogs.Length; ++i)
        {
            activeLogs[i] = new ActiveLog(((LogCategory)i).ToString());
        }
    }

    void Awake()
    {
        // Keeps any earlier LogMgr's table so that its enabled flags override this instance's own
        // settings.
        var tempLogs = _activeLogs;
        _activeLogs = new ActiveLog[(int)LogCategory.Length];
        for (int i = 0; i < _activeLogs.Length; ++i)
        {
            // A missing or too-short inspector array is padded with new entries.
            if (i < activeLogs.Length && activeLogs[i] != null)
            {
                _activeLogs[i] = activeLogs[i];
            }
            else
            {
                _activeLogs[i] = new ActiveLog(((LogCategory)i).ToString());
            }

            if (tempLogs != null && i < tempLogs.Length)
            {
                _activeLogs[i].enabled = tempLogs[i].enabled;
            }
        }
    }

    public static void Log(string log)
    {
        Log(LogCategory.General, log);
    }

    public static void Log(LogCategory type, string log)
    {
        // Before any LogMgr has run Awake every category is off, as a new one starts.
        if (_activeLogs == null || !_activeLogs[(int)type].enabled) { return; }
        Debug.Log(log);

    }

    public static void LogWarning(string log)
    {
        LogWarning(LogCategory.General, log);
    }

    public static void LogWarning(LogCategory type, string log)
    {
        if (_activeLogs == null || !_activeLogs[(int)type].enabled) { return; }
        Debug.LogWarning(log);
    }

    public static void LogError(string log)
    {
        LogError(LogCategory.General, log);
    }

    public static void LogError(LogCategory type, string log)
    {
        if (_activeLogs == null || !_activeLogs[(int)type].enabled) { return; }
        Debug.LogError(log);
    }
}
