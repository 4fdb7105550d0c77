using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using LuaFramework;
using LuaInterface;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the player does: a fresh host, the game's scene, the frame loop.
static class TestGame
{
    static string Source([CallerFilePath] string file = "") { return file; }

    // The tests' own source folder, and the project's root two folders above it.
    public static readonly string Here = Path.GetDirectoryName(Source());
    public static readonly string Root = Path.GetFullPath(Path.Combine(Here, "..", ".."));

    public static string NewFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    // persistent: the device's data folder (a new one when null); lua: files of the Lua side.
    public static string Start(string persistent = null, params (string name, string code)[] lua)
    {
        Host.Reset();
        Host.AssetsPath = Path.Combine(Root, "Assets");
        Host.PersistentDataPath = persistent ?? NewFolder();
        AppConst.LuaPath = NewFolder();
        foreach (var file in lua)
            File.WriteAllText(Path.Combine(AppConst.LuaPath, file.name + ".lua"), file.code);
        Host.LoadScene("Assets/Scenes/Main.txt");
        RunUntil(() => Logged("startloadgame"));
        return Host.PersistentDataPath;
    }

    // Runs frames until the condition holds, giving background work (downloads, sockets) time:
    // it gives up once the seconds have passed both in the game and on the clock.
    public static void RunUntil(Func<bool> done, float seconds = 10f)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (float end = UnityEngine.Time.time + seconds; !done() && (UnityEngine.Time.time < end || clock.Elapsed.TotalSeconds < seconds); Thread.Sleep(1))
            Host.Step();
        Assert.True(done(), "timed out; log:\n" + string.Join("\n", Host.Log));
    }

    public static bool Logged(string text)
    {
        return Host.Log.Any(line => line.Contains(text));
    }

    public static int Count(string text)
    {
        return Host.Log.Count(line => line.Contains(text));
    }

    // The managers of the running game.
    public static T Mgr<T>(string name) where T : class { return AppFacade.Instance.GetManager<T>(name); }
    public static GameManager Gm { get { return Mgr<GameManager>("GameManager"); } }
    public static LuaState State { get { return Mgr<LuaManager>("LuaManager").lua; } }
}
