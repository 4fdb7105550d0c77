/*
 * Drives NetworkManager through a real loopback socket: each test launches GameServer.dll as a
 * separate process on the port FreePort picked, starts the game with a small Lua script, and
 * points the develop address at that process. Tests advance the game loop with Host.Step,
 * RunSeconds or RunUntil, and judge the outcome from logged lines, their counts and Lua globals.
 * Connect and Receive hide the asynchronous parts by polling until a new connectSuccess line or a
 * complete buffer appears. Dispose kills the server, and one test calls it early so the link drops
 * while the game keeps running.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using LuaFramework;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static TestGame;

// NetworkManager against the game-server stand-in (an echo server on 127.0.0.1), started per test.
public class NetworkTests : IDisposable
{
    /// <summary>
    /// Chosen once per instance. xUnit builds a new instance for every test, so each test gets its
    /// own port and its own server.
    /// </summary>
    readonly int port = FreePort();
    readonly Process server;

    // Below the ephemeral range, so a dial to it after the server is gone cannot connect to itself.
    static int FreePort()
    {
        // Starts at a random port from 20000 to 29999 and tries each following port until a
        // loopback listener binds. A SocketException means the port is taken, so the loop moves
        // on. There is no upper bound.
        for (int p = new Random().Next(20000, 30000); ; p++)
            try { var l = new TcpListener(IPAddress.Loopback, p); l.Start(); l.Stop(); return p; }
            catch (SocketException) { }
    }

    public NetworkTests()
    {
        string dll = Path.Combine(AppContext.BaseDirectory, "GameServer.dll");
        // The port is the server's only argument. Standard output is redirected so the next line
        // can block on it.
        server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" {port}") { RedirectStandardOutput = true });
        // Waits for the server's first output line before any test dials, so a connect cannot run
        // ahead of the server's startup. The line's text is ignored.
        server.StandardOutput.ReadLine();
    }

    public void Dispose()
    {
        // Guarded because a test may have called Dispose already, and xUnit calls it again when
        // the test ends.
        if (!server.HasExited) server.Kill();
        server.WaitForExit();
    }

    // Starts the game with these Lua functions; the develop address is the stand-in.
    NetworkManager Start(string lua, bool develop = true)
    {
        TestGame.Start();
        State.DoString(lua);
        Gm.bDevelopMode = develop;
        Gm.DevelopIp = "127.0.0.1";
        Gm.DevelopPort = port;
        return Mgr<NetworkManager>("NetworkManager");
    }

    static void Connect(NetworkManager net, string ip, int port)
    {
        // Counts first, so a connectSuccess line from an earlier connect cannot end the wait.
        int before = Count("connectSuccess");
        net.ConnectSever(ip, port);
        TestGame.RunUntil(() => Count("connectSuccess") > before);
    }

    static byte[] Receive(NetworkManager net, int len)
    {
        byte[] got = null;
        // GetMsg returns null until len bytes are buffered. The ?? keeps the first non-null
        // result, so a later poll cannot overwrite it.
        TestGame.RunUntil(() => (got = got ?? net.GetMsg(len)) != null);
        return got;
    }

    [Fact]
    public void ConnectSendsInOrderAndReceivesForTheLuaSide()
    {
        var net = Start("n = 0 function gs_recv() n = n + 1 end");
        net.SendMessage(new byte[] { 9 });
        // Sending before any connect only logs Socket Not Connected.
        Assert.Equal(1, Count("Socket Not Connected"));

        Connect(net, "127.0.0.9", 1);
        Assert.True(TestGame.Logged("connectIP:127.0.0.1:" + port));
        Assert.Equal("127.0.0.1", net.GetCurServerIP());
        net.SendMessage(new byte[] { 1, 2 });
        net.SendMessage(new byte[] { 3, 4, 5 });
        // The two sends come back as one 5-byte read in send order, because GetMsg joins bytes
        // across received blocks.
        Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, Receive(net, 5));

        // gs_recv runs every frame while the receive flag is set, until the Lua side clears it.
        long calls = Convert.ToInt64(State["n"]);
        Host.Step();
        Assert.Equal(calls + 1, Convert.ToInt64(State["n"]));
        net.SetReciveFlag(false);
        Host.Step();
        Assert.Equal(calls + 1, Convert.ToInt64(State["n"]));

        // After Closed, the same send is refused again, which raises the count to 2.
        net.Closed();
        net.SendMessage(new byte[] { 6 });
        Assert.Equal(2, Count("Socket Not Connected"));
    }

    [Fact]
    public void BufferedBytesAreTakenWholeAcrossBlocks()
    {
        var net = Start("");
        // Index 0 puts [1,2] ahead of [3,4,5], and the null block adds nothing. That leaves 5
        // bytes, so GetMsg(6) returns null without consuming any.
        net.InsertMsg(new byte[] { 3, 4, 5 });
        net.InsertMsg(new byte[] { 1, 2 }, 0);
        net.InsertMsg(null);
        Assert.Null(net.GetMsg(6));
        // Taking 3 bytes splits the second block and leaves 4 and 5 buffered.
        Assert.Equal(new byte[] { 1, 2, 3 }, net.GetMsg(3));
        // After these two CoverMsgToList calls the buffer holds exactly 7, 8, 9. The leftover 4
        // and 5 are gone, and the second call's index 5 still places 8 and 9 after 7.
        net.CoverMsgToList(new byte[] { 7 });
        net.CoverMsgToList(new byte[] { 8, 9 }, 5);
        Assert.Equal(new byte[] { 7, 8, 9 }, net.GetMsg(3));
        Assert.Null(net.GetMsg(1));

        // Only the first 2 bytes are encoded, as uppercase two-digit hex, so 0x10 is left out.
        Assert.Equal("0AFF", net.byteToHexStr(new byte[] { 0x0a, 0xff, 0x10 }, 2));
        Assert.Equal("", net.byteToHexStr(null, 2));
    }

    [Fact]
    public void HeartbeatFindsADeadLinkAndReconnects()
    {
        var net = Start("beats = 0 function SendHeart() beats = beats + 1 end");
        Connect(net, "127.0.0.9", 1);
        net.StartHeartMsg();
        // Answers the heartbeat after every one of the 1800 frames, so no check can find the link
        // dead. At least six SendHeart calls must still happen in that span.
        for (int i = 0; i < 60 * 30; i++, net.ReciveHeartMsg())
            Host.Step();
        long beats = Convert.ToInt64(State["beats"]);
        Assert.True(beats >= 6 && beats == Count("Heart Msg!"));
        Assert.False(TestGame.Logged("Check Is No Connect"));

        // Unanswered past the limit: a reply within the grace check keeps the link.
        TestGame.RunUntil(() => TestGame.Logged("Check Is No Connect"), 45);
        net.ReciveHeartMsg();
        TestGame.RunUntil(() => TestGame.Logged("Check Connect OK"), 3);

        // A second unanswered check, with no reply this time, starts a reconnect.
        TestGame.RunUntil(() => TestGame.Logged("Check Connect False Reconnect"), 45);
        Assert.True(net.bReconnecting);
        // The reconnect counts as done once a second connectSuccess is logged and the wait overlay
        // is hidden again.
        TestGame.RunUntil(() => Count("connectSuccess") == 2 && !Gm.WaitObj.gameObject.activeSelf, 5);

        net.StartHeartMsg();
        // Stopping right after starting means no beat is sent in the next 30 seconds.
        net.StopHeartMsg();
        beats = Count("Heart Msg!");
        Host.RunSeconds(30);
        Assert.Equal(beats, Count("Heart Msg!"));
        net.SendMessage(new byte[] { 1 });
        Assert.True(TestGame.Logged("Socket Not Connected"));
    }

    [Fact]
    public void ReconnectGivesUpAfterFiveTriesAndAFailedConnectShowsTheBox()
    {
        var net = Start("function call_message_box(key, code) print('box', key, code) end");
        Connect(net, "127.0.0.9", 1);
        net.StartHeartMsg();
        // Kills the server early to cut the live link.
        Dispose();
        TestGame.RunUntil(() => TestGame.Logged("box\tnet_work_error\t10053"), 60);
        // Five lines with the retry counter text mean five reconnect tries before the box is
        // shown.
        Assert.Equal(5, Count("  time</color>"));
        // The server's close is read once, not every frame until the heartbeat finds the link gone.
        Assert.Equal(1, Count("ReciveData is null"));
        Assert.Equal(1, Count("box\t"));
        Assert.False(net.bReconnecting);
        Assert.False(Gm.WaitObj.gameObject.activeSelf);

        // Develop mode still redirects this dial to the killed server's port, so it fails and the
        // local box shows its text.
        net.ConnectSever("127.0.0.9", 1);
        TestGame.RunUntil(() => Util.Get<Text>(Gm.LocalBox.transform, "Text").text == "Connect Server Fail", 5);
    }

    [Fact]
    public void ASelectedServerWinsAndAnotherOneRestartsTheConnect()
    {
        var net = Start("function ReSetGame() print('ReSetGame called') end function ip(a, b) got = a .. ',' .. b end", false);
        Assert.True(net.CompareIP());
        // With the state still Game_LoadLua, selecting a server leaves the state unchanged.
        net.SetNewSelIP("127.0.0.1");
        Assert.Equal((int)GameState.Game_LoadLua, Gm.GetGameState());
        Gm.LoadingFirst(new System.Collections.Hashtable());
        TestGame.RunUntil(() => Gm.GetGameState() == (int)GameState.Game_ConnectSever && Gm.GuideRoot != null);
        // Develop mode is off, so the given port is used, but the address is replaced by the
        // selected 127.0.0.1.
        Connect(net, "127.0.0.9", port);
        Assert.Equal("127.0.0.1", net.GetCurServerIP());

        Assert.True(Gm.SetCurGameState((int)GameState.Game_StartGame));
        // Picking a different address during Game_StartGame moves to Game_ChangeSever, calls Lua
        // ReSetGame and makes CompareIP false.
        net.SetNewSelIP("127.0.0.2");
        Assert.Equal((int)GameState.Game_ChangeSever, Gm.GetGameState());
        Assert.True(TestGame.Logged("SelServer 127.0.0.2"));
        Assert.True(TestGame.Logged("ReSetGame called"));
        Assert.False(net.CompareIP());
        // The Lua callback receives the new address and the current port, joined here into the
        // global got.
        Gm.GetServerIp(State.GetFunction("ip"));
        Assert.Equal("127.0.0.2," + port, State["got"]);

        Assert.Contains(net.ParseUrlToIp("localhost"), new[] { "127.0.0.1", "::1" });
        // A 300-character host name cannot resolve, and ParseUrlToIp returns null instead of
        // throwing.
        Assert.Null(net.ParseUrlToIp(new string('x', 300)));
    }

    [Fact]
    public void ResetStopsTheHeartbeatAndTheNextConnectStillReceives()
    {
        var net = Start("");
        Connect(net, "127.0.0.9", 1);
        net.StartHeartMsg();
        // Reset clears the current address and stops the heartbeat, so no beat is logged in the
        // next 45 seconds.
        net.Reset();
        Assert.Equal("", net.GetCurServerIP());
        Host.RunSeconds(45);
        Assert.False(TestGame.Logged("Heart Msg!"));

        Connect(net, "127.0.0.9", 1);
        net.SendMessage(new byte[] { 1, 2 });
        Assert.Equal(new byte[] { 1, 2 }, Receive(net, 2));
        // No logged exception, and the echo arriving, show the manager works again after Reset.
        Assert.False(TestGame.Logged("Exception:"));
    }
}
