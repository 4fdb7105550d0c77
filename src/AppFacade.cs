using System.Collections.Generic;
using LuaFramework;
using UnityEngine;

/// <summary>
/// Keeps the managers by name so scripts can reach each other, and restarts the game.
/// </summary>
public class AppFacade
{
    private static AppFacade instance;
    private Dictionary<string, Base> managers = new Dictionary<string, Base>();

    public static AppFacade Instance
    {
        get
        {
            if (instance == null)
                instance = new AppFacade();
            return instance;
        }
    }

    /// <summary>
    /// Registers a manager under a name; a name given again points to the new manager.
    /// </summary>
    public void AddManager(string name, Base manager)
    {
        managers[name] = manager;
    }

    public T GetManager<T>(string name) where T : class
    {
        Base manager;
        managers.TryGetValue(name, out manager);
        return manager as T;
    }

    /// <summary>
    /// Puts every manager back to its starting state and loads the scene again, whose Main starts
    /// the game anew (so the UI the last run built is gone).
    /// </summary>
    public static void RestartApp()
    {
        foreach (Base manager in Instance.managers.Values)
            manager.Reset();
        Application.LoadLevel(Application.loadedLevelName);
    }
}
