/*
 * Starts the game in a folder, and again in the same folder, to check what GameManager keeps
 * across starts, and reads the arguments of Lua callbacks back through a global got table. Start
 * gives load_first an empty startload and returns the folder it used. Keep defines a Lua function
 * that stores its arguments in got[name] and returns it as a LuaFunction to pass to GameManager.
 * Got reads the first count arguments back. It gives null if the callback never ran after the last
 * Keep of that name.
 */
using System.Collections;
using System.Globalization;
using System.Linq;
using LuaFramework;
using LuaInterface;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static TestGame;

public class GameManagerTests
{
    static string Start(string dir = null)
    {
        // The folder is returned so that Start(dir) can start again on the same saved data.
        return TestGame.Start(dir, ("load_first", "load_first = {} function load_first.startload() end"));
    }

    // A Lua function that keeps the arguments of its last call in got[name].
    static LuaFunction Keep(string name)
    {
        // got[name] is cleared first, so a callback that does not run leaves Got returning null
        // rather than stale arguments. A dotted name works once its table exists.
        State.DoString("got = got or {} got['" + name + "'] = nil " + name + " = function(...) got['" + name + "'] = {...} end");
        return State.GetFunction(name);
    }

    static object[] Got(string name, int count = 1)
    {
        Hashtable args = ((Hashtable)State["got"])[name] as Hashtable;
        // Lua array keys arrive as doubles, so argument i is looked up as (double)i.
        return args == null ? null : Enumerable.Range(1, count).Select(i => args[(double)i]).ToArray();
    }

    [Fact]
    public void SettingsComeBackOnTheNextStart()
    {
        CultureInfo ui = CultureInfo.CurrentUICulture;
        try
        {
            // The UI culture is set for this thread and restored in finally, so later tests see
            // their own culture.
            CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
            string dir = Start();
            // With zh-CN at start, the language is 3.
            Assert.Equal(3, Gm.nLang);
            CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
            // Changed after start, fr-FR gives nBaseLang 2.
            Assert.Equal(2, Gm.nBaseLang);

            Gm.SetMusicOn(false);
            Gm.SetSoundOn(false);
            Gm.SetItemOrder(false);
            Gm.SetPhoneLevel(1);
            Gm.SetPhoneLevel(3);
            // Levels 1, 3, then -1 are set, and after restart the level read is 1.
            Gm.SetPhoneLevel(-1);
            Gm.SaveSeting(4);
            Start(dir);
            Assert.False(Gm.bMusicON || Gm.bSoundON || Gm.ItemOrderON || Mgr<MusicManager>("MusicManager").GetComponent<AudioSource>().isPlaying);
            Assert.Equal(1, Gm.GetPhoneLevel());
            // SaveSeting(4) stores language 4, which the next start uses over the culture.
            Assert.Equal(4, Gm.nLang);

            Gm.SetLanguage(3);
            Start(dir);
            Assert.Equal(3, Gm.nLang);
        }
        finally
        {
            CultureInfo.CurrentUICulture = ui;
        }
    }

    [Fact]
    public void LocalAccountComesBackFromTheDatabase()
    {
        string dir = Start();
        // Server 12 and region 3 are passed as strings and come back as numbers after restart.
        Gm.SetLocalData("tom", "pw12", "77", "12", "3", "fb", Keep("saved"));
        Gm.SetContry("CN");
        Assert.NotNull(Got("saved"));

        Start(dir);
        Assert.Equal(12, Gm.GetServerID());
        Assert.Equal(3, Gm.GetRegionID());
        Assert.Equal("CN", Gm.GetContry());
        Keep("getuseid");
        Gm.GetRecordAccount();
        Assert.Equal(new object[] { "tom", "pw12", "77", "12", "3", "fb" }, Got("getuseid", 6));

        Gm.SetLocalData("tom", "pw12", "77", "x", "", "fb");
        // Unparseable "x" and empty "" both read back as 0.
        Assert.Equal(0, Gm.GetServerID());
        Assert.Equal(0, Gm.GetRegionID());
    }

    [Fact]
    public void LocalValuesAreSavedAndMissingOnesAnswerEmpty()
    {
        Start();
        GameManager gm = Gm;
        gm.GetServerIp(Keep("ip"));
        // On a fresh folder, missing values answer "none" for ip and port, "" for both lists, and
        // false for a new account.
        Assert.Equal(new object[] { "none", "none" }, Got("ip", 2));
        gm.LoadPrivateChatList(Keep("chat"));
        Assert.Equal("", Got("chat")[0]);
        gm.LoadBlackList(Keep("black"), "black_7");
        Assert.Equal("", Got("black")[0]);
        gm.CheckIsCreateNewAccount(Keep("isnew"));
        Assert.Equal(false, Got("isnew")[0]);

        gm.SetServerIp("127.0.0.1,2016");
        gm.GetServerIp(Keep("ip"));
        // One comma-separated string comes back as two values: address, then port.
        Assert.Equal(new object[] { "127.0.0.1", "2016" }, Got("ip", 2));
        gm.SavePrivateChatList("[1]");
        gm.LoadPrivateChatList(Keep("chat"));
        Assert.Equal("[1]", Got("chat")[0]);
        gm.SaveBlackList("[2]", "black_7");
        gm.LoadBlackList(Keep("black"), "black_7");
        Assert.Equal("[2]", Got("black")[0]);

        gm.SetDataToDB("loginout", "1", Keep("done"));
        Assert.NotNull(Got("done"));
        gm.CheckIsCreateNewAccount(Keep("isnew"));
        Assert.Equal(true, Got("isnew")[0]);
        gm.CheckIsCreateNewAccount(Keep("isnew"));
        // After loginout is set, the check answers true once, then false.
        Assert.Equal(false, Got("isnew")[0]);

        string version = null;
        gm.GetVersionNum(v => version = v);
        Assert.Equal(AppConst.strDBVersion, version);
    }

    [Fact]
    public void UserDataAndServerTime()
    {
        Start();
        GameManager gm = Gm;
        // Lua numbers come over as doubles, hence 5.0 and 55.0 below.
        State.DoString("user = {id = 9001, name = 'tom', national_flag = 4, land_home_server_id = 0, home_server_id = 12, gold = 1, alliance = {id = 55}}");
        gm.SetHash((Hashtable)State["user"]);
        gm.UpdateUserdata("gold", 5.0);
        gm.UpdateUserdata("gems", 1.0);
        Assert.Equal(5.0, gm.GetUserDataByKey("gold"));
        // An unknown key is not added by UpdateUserdata.
        Assert.False(gm.GetHash().ContainsKey("gems"));
        Assert.Equal(55.0, gm.GetUserDataByKeyArray("alliance", "id"));
        Assert.Equal(9001, gm.GetMeID());
        Assert.True(gm.IsMe(9001) && gm.IsMe("tom"));
        Assert.False(gm.IsMe(9002) || gm.IsMe("bob"));
        Assert.Equal(4, gm.GetFlagId());
        // land_home_server_id 0 falls back to home_server_id 12; once set to 30, it is used.
        Assert.Equal(12, gm.Get_land_home_server_id());
        gm.UpdateUserdata("land_home_server_id", 30.0);
        Assert.Equal(30, gm.Get_land_home_server_id());
        Assert.True(gm.IsAllianceMember(55));
        Assert.False(gm.IsAllianceMember(56));
        ((Hashtable)gm.GetUserDataByKey("alliance"))["id"] = 0.0;
        // With the alliance id set to 0, asking about alliance 0 still gives false.
        Assert.False(gm.IsAllianceMember(0));

        TestGame.RunUntil(() => Time.unscaledTime % 1 > 0.8f);
        Assert.InRange(gm.GetCurTime(), Time.unscaledTime * 1000 - 1, Time.unscaledTime * 1000 + 1);
        gm.SetSystemTime(1000000, 0);
        Host.RunSeconds(0.2f);
        // Server time 1000000 plus 0.2 s of game time gives about 1000200 ms, allowed 10 either
        // way.
        Assert.InRange(gm.GetCurServerTime(), 1000190, 1000210);

        Assert.Equal(Application.platform.ToString(), gm.GetSystemInfo("platform"));
        Assert.Equal(gm.MobileID, gm.GetSystemInfo("open_udid"));
        // An unknown key answers "".
        Assert.Equal("", gm.GetSystemInfo("unknown"));
    }

    [Fact]
    public void NamesAndPasswordsAreChecked()
    {
        Start();
        GameManager gm = Gm;
        Assert.True(gm.CheckUserName("tom_1") && gm.CheckUserName("tom.smith@mail.com"));
        Assert.True(gm.CheckUserName("jean-luc@my-mail.info") && gm.CheckUserName("tom.smith@mail.company.com"));
        // A name under four characters, one with a space, or an address with a one-letter local
        // part is refused.
        Assert.False(gm.CheckUserName("tom") || gm.CheckUserName("to m1") || gm.CheckUserName("t@mail.com"));
        Assert.True(gm.CheckPassword("abcd"));
        // abcd passes; three characters, a space, or 33 characters fail.
        Assert.False(gm.CheckPassword("abc") || gm.CheckPassword("ab cd") || gm.CheckPassword(new string('a', 33)));
        Assert.True(gm.CheckNameRegexp("hero", "^\\w{4,12}$"));
        Assert.False(gm.CheckNameRegexp("her", "^\\w{4,12}$"));
    }

    [Fact]
    public void GameStateRules()
    {
        Start();
        GameManager gm = Gm;
        State.DoString("function start_city_effects() effects = true end function ReSetGame() reset = true end");
        gm.LoadingFirst(new Hashtable());
        TestGame.RunUntil(() => gm.GuideRoot != null);
        int state = gm.GetGameState();
        Assert.True(gm.SetCurGameState(13) && gm.SetCurGameState(-1));
        // 13 and -1 return true but leave the state unchanged.
        Assert.Equal(state, gm.GetGameState());
        Assert.True(gm.SetCurGameState(4));
        Assert.True(gm.SetCurGameState(9));
        // Moving to 9 runs the Lua start_city_effects.
        Assert.Equal(true, State["effects"]);

        Mgr<NetworkManager>("NetworkManager").SetNewSelIP("127.0.0.1");
        Assert.False(gm.SetCurGameState(6));
        Assert.Equal(8, gm.GetGameState());
        // After a new IP is chosen, state 6 is refused: the state becomes 8, Lua's ReSetGame runs,
        // and the new IP is saved.
        Assert.Equal(true, State["reset"]);
        gm.GetServerIp(Keep("ip"));
        Assert.Equal("127.0.0.1", Got("ip")[0]);
    }

    [Fact]
    public void CityAndMapSwitchBehindTheCover()
    {
        Start();
        GameManager gm = Gm;
        State.DoString("panel_main = {}");
        Keep("panel_main.Enable");
        gm.LoadingFirst(new Hashtable());
        gm.CreateCity();
        Assert.True(gm.DownTrans.gameObject.activeSelf);
        Host.RunSeconds(1);
        // The cover's lower half shows at once; the city canvas and panel_main.Enable follow
        // within a second.
        Assert.True(gm.Canvascr.gameObject.activeSelf);
        Assert.NotNull(Got("panel_main.Enable"));

        gm.CreateMap("world");
        Host.RunSeconds(1);
        Assert.True(gm.WorldObj.gameObject.activeSelf);
        Assert.False(gm.Canvascr.gameObject.activeSelf);
        gm.SetWorldActive(false, true, true, true);
        Assert.False(gm.WorldObj.gameObject.activeSelf);
        gm.SetWorldActive(true, true, true, true);

        gm.SetHash(new Hashtable { { "id", 5.0 } });
        gm.ResetGame();
        Assert.False(gm.WorldObj.gameObject.activeSelf);
        // ResetGame hides the world and drops the user table.
        Assert.Null(gm.GetHash());
    }

    [Fact]
    public void CoverCameraAndWorld()
    {
        Start();
        GameManager gm = Gm;
        gm.SetCameraSize(0.1f);
        Assert.Equal(256f, gm.SceneCamera.orthographicSize);
        gm.SetCameraSize(2f);
        Assert.Equal(1150f, gm.SceneCamera.orthographicSize);
        gm.SetCameraSize(1.5f);
        // 1.5 gives 960, while 0.1 and 2 give 256 and 1150.
        Assert.Equal(960f, gm.SceneCamera.orthographicSize);

        gm.SetGameCoverEnable(false);
        Transform cover = gm.UpTrans.parent;
        Assert.False(cover.GetComponent<UnityEngine.UI.Image>().enabled || cover.GetComponent<BoxCollider>().enabled);

        bool shown = false, hidden = false;
        // The callback comes between 0.3 and 0.6 s after the call.
        gm.ShowCoverImage(() => shown = true);
        Host.RunSeconds(0.3f);
        Assert.False(shown);
        Host.RunSeconds(0.3f);
        Assert.True(shown);
        gm.HideCoverImage(() => hidden = true);
        Host.RunSeconds(0.3f);
        Assert.True(hidden);
        // Hiding calls back within 0.3 s and leaves both cover halves inactive.
        Assert.False(gm.DownTrans.gameObject.activeSelf || gm.UpTrans.gameObject.activeSelf);

        State.DoString("panel_cityeffect = {}");
        Keep("panel_cityeffect.checkworld");
        gm.SetWorldActive(true, true, false, true);
        Assert.True(gm.Canvascr.gameObject.activeSelf);
        Assert.False(gm.OtherRoot.gameObject.activeSelf);
        Host.RunSeconds(1.1f);
        // With the third argument false, OtherRoot is hidden and the city canvas shown; checkworld
        // follows within 1.1 s.
        Assert.NotNull(Got("panel_cityeffect.checkworld"));
    }

    [Fact]
    public void UpdatePanelFillsThePanelFromLua()
    {
        Start();
        GameObject panel = new GameObject("panel_hero"), title = new GameObject("title");
        title.transform.SetParent(panel.transform);
        title.AddComponent<UnityEngine.UI.Text>();
        title.AddComponent<UIBindChild_Text>().key = "title";
        panel.AddComponent<UIAttrBindParent>();
        State.DoString("panel_data = {title = 'Hero'}");
        Gm.UpdatePanel("panel_hero");
        // The panel is found by its object name. An unknown name changes nothing and throws
        // nothing.
        Gm.UpdatePanel("panel_none");
        Assert.Equal("Hero", title.GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void TrackerEventsGoToTheJavaSide()
    {
        Start();
        string[] events = { "trackEnterScene", "trackBeginPay", "trackCancelPay", "trackEndPayStore", "trackEndPay", "trackEvent" };
        State.DoString("ev = {param1 = 'gem', param2 = 'Gems', param3 = 0.99, param4 = 2, param5 = 'T1', param6 = true, eventName = 'login', params = {from = 'ad'}}");
        // An unknown event name is sent as well, and it makes no tracker call.
        foreach (string name in events.Append("unknown"))
        {
            Hashtable ev = (Hashtable)State["ev"];
            ev["event"] = name;
            Gm.SetSELDATEC(ev);
        }
        AndroidCall[] calls = AndroidBridge.Calls.Where(c => c.Class == "com.velrozo.platformsdk.EventTracker").ToArray();
        Assert.Equal(events, calls.Select(c => c.Method));
        Assert.Equal(new object[] { "gem" }, calls[0].Args);
        Assert.Equal(new object[] { "gem", "Gems", 0.99, 2 }, calls[1].Args);
        Assert.Equal(new object[] { "gem", "Gems", 0.99, 2 }, calls[2].Args);
        Assert.Equal(new object[] { "gem", "Gems", 0.99, 2, "T1", true }, calls[3].Args);
        Assert.Equal(new object[] { "gem", "Gems", 0.99, 2, "T1", true }, calls[4].Args);
        // trackEnterScene gets param1; the pay starts and cancels get param1 to param4; both pay
        // ends get param1 to param6; trackEvent gets eventName.
        Assert.Equal("login", calls[5].Args[0]);
        // The event's params go over as a Java HashMap: one put per entry, key and value as Java strings.
        Assert.Contains(AndroidBridge.Calls, c => c.Method == "<init>" && c.Args.SequenceEqual(new object[] { "from" }));
        Assert.Contains(AndroidBridge.Calls, c => c.Method == "<init>" && c.Args.SequenceEqual(new object[] { "ad" }));
        Assert.Single(AndroidBridge.Calls, c => c.Method == "CallObjectMethod");
    }

    [Fact]
    public void EscapeAsksLuaRestartStartsAgainQuitEnds()
    {
        Start();
        Keep("quitgame");
        Host.KeyDown(KeyCode.Escape);
        Host.Step();
        Assert.NotNull(Got("quitgame"));

        // The log is cleared so the lines checked next come only from the restart.
        Host.Log.Clear();
        Gm.RestartApp();
        TestGame.RunUntil(() => TestGame.Logged("startloadgame"));
        // The restart is expected to log this start-up line again.
        Assert.True(TestGame.Logged("版本比较成功"));
        Gm.QuitGame();
        // QuitGame ends through the host's quit request.
        Assert.True(Host.QuitRequested);
    }
}
