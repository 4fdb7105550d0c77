using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the player does: a fresh host, the game's scene, the frame loop.
static class TestGame
{
    static string Root([CallerFilePath] string file = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
    }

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
        Host.AssetsPath = Path.Combine(Root(), "Assets");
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
}
