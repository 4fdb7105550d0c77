/*
 * SdkTests drives SDKManager through real game starts. Each test calls Start, which sets the
 * static SDK switch and login channel, answers the Java activity lookup, clears the recorded SDK
 * calls, boots TestGame and defines a Lua print helper. Assertions then read three shared records:
 * AndroidBridge.Calls for Java calls, SdkCalls.Calls for the strings the native SDK wrappers
 * record, and the host log. Dispose runs before and after every test and puts the static flags,
 * bridge answers, UI culture and SDKManager statics back, because all of them outlive a single
 * game.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Facebook.Unity;
using LuaFramework;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static TestGame;

public class SdkTests : IDisposable
{
    /// <summary>
    /// One instance is shared, because Java compares arguments with SequenceEqual, which uses
    /// Equals; the activity the manager passes to init must be this same object.
    /// </summary>
    static readonly object Activity = new AndroidJavaClass("android.app.Activity");
    /// <summary>
    /// Field initializers run before the constructor body, so this holds the culture from before
    /// the test changes it, and Dispose puts it back.
    /// </summary>
    readonly CultureInfo culture = CultureInfo.CurrentUICulture;

    // Each test starts from a fresh process's settings and leaves them so.
    public SdkTests() { Dispose(); }

    public void Dispose()
    {
        CultureInfo.CurrentUICulture = culture;
        AppConst.bUseVelroZoSDK = false;
        AppConst.nLoginType = (int)ChannelType.test_fj;
        // Clearing the answers also drops any exception a test queued as an answer, such as the
        // throwing init, so it cannot leak into the next test.
        AndroidBridge.Answers.Clear();
        // These statics survive a game restart; without the reset, a later start would skip SDK
        // initialisation.
        SDKManager._support = null;
        SDKManager.bInitSdk = false;
    }

    /// <summary>
    /// The order matters: the switch, channel and activity answer must be in place before
    /// TestGame.Start, because startup reads them when it initialises the SDK.
    /// </summary>
    static SDKManager Start(bool sdk, int channel = (int)ChannelType.test_fj)
    {
        AppConst.bUseVelroZoSDK = sdk;
        AppConst.nLoginType = channel;
        AndroidBridge.Answers["currentActivity"] = Activity;
        // SdkCalls is cleared here, so Sdk counts only what this start and the test after it did.
        SdkCalls.Calls.Clear();
        TestGame.Start();
        Lua("function print_all(...) print(table.concat({...}, ' ')) end");
        // The manager is fetched again each time, because every start builds a new game and the
        // earlier manager belongs to the old one.
        return Mgr<SDKManager>("SDKManager");
    }

    static void Lua(string code) { State.DoString(code); }

    /// <summary>
    /// A call matches only if the method and every argument are equal, in order and of the same
    /// boxed type, so setLevel with the int 3 does not match the string "3".
    /// </summary>
    static bool Java(string method, params object[] args)
    {
        return AndroidBridge.Calls.Any(c => c.Method == method && c.Args.SequenceEqual(args));
    }

    /// <summary>
    /// Matching is by prefix, so "FB." counts every Facebook call and "TDGAMission.OnFailed(m1"
    /// matches whatever failure reason follows.
    /// </summary>
    static int Sdk(string call) { return SdkCalls.Calls.Count(c => c.StartsWith(call)); }

    /// <summary>
    /// This is the smallest ILoginResult that FB.TestNextLogin accepts; Cancelled stays false
    /// unless it is set.
    /// </summary>
    class Result : ILoginResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
    }

    [Fact]
    public void InitSdkMakesTheChannelOfTheLoginTypeOnce()
    {
        // With the SDK on and the test_fj channel, startup calls Java init with the activity, sets
        // bInitSdk and creates an FJSDK channel.
        SDKManager sdk = Start(true);
        Assert.True(Java("init", Activity));
        Assert.True(SDKManager.bInitSdk);
        foreach (string call in new[] { "TalkingDataGA.OnStart(YOUR_TALKINGDATA_APP_ID, test_fj)", "HelpshiftSdk.install", "FB.Init", "AlipaySdk.Init" })
            Assert.Equal(1, Sdk(call));
        Assert.IsType<FJSDK>(sdk.getChannelSDK());
        // Exactly one FJSDK child shows that the channel is created once, not on every
        // getChannelSDK call.
        Assert.Single(sdk.GetComponentsInChildren<FJSDK>());

        // With the SDK off, test_fj still gets its FJSDK channel, but no TalkingData or Java call
        // is made.
        sdk = Start(false);
        Assert.IsType<FJSDK>(sdk.getChannelSDK());
        Assert.Equal(0, Sdk("TalkingDataGA") + AndroidBridge.Calls.Count);
        Assert.Equal(2, Sdk("BuglyAgent"));

        sdk = Start(true, (int)ChannelType.google);
        // The exact type is compared rather than IsType, so a channel subclass for google would
        // fail the check.
        Assert.Equal(typeof(channelSDK), sdk.getChannelSDK().GetType());
        Assert.Equal(2, Sdk("TalkingDataGA.OnStart(YOUR_TALKINGDATA_APP_ID, google)") + Sdk("AlipaySdk.Init"));
        Assert.True(Java("init", Activity));
        // Without the SDK, google gets no channel, and neither does the channel value 2.
        Assert.Null(Start(false, (int)ChannelType.google).getChannelSDK());
        Assert.Null(Start(false, 2).getChannelSDK());
    }

    [Fact]
    public void AnSdkThatThrowsStopsTheStepsAfterIt()
    {
        // A channel without SDK keys fails at TalkingData: no support, Facebook, Java or channel.
        SDKManager sdk = Start(true, 2);
        // Channel 2 makes startup throw; the manager catches the exception and logs this line
        // instead of letting it out.
        Assert.True(TestGame.Logged("Melvero SDK is error"));
        Assert.Equal(0, Sdk("HelpshiftSdk") + Sdk("FB.") + AndroidBridge.Calls.Count);
        // bInitSdk stays false, so the flag is set only after the step that threw.
        Assert.False(SDKManager.bInitSdk);
        Assert.Null(sdk.getChannelSDK());

        // A queued exception makes the bridge throw when init is called.
        AndroidBridge.Answers["init"] = new InvalidOperationException("no Java side");
        sdk = Start(true);
        Assert.True(TestGame.Logged("no Java side"));
        // bInitSdk is already true when Java init fails, while the channel, created after init, is
        // never made.
        Assert.True(SDKManager.bInitSdk);
        Assert.Null(sdk.getChannelSDK());
    }

    [Fact]
    public void BridgeCallsAskJavaOnlyWithTheActivity()
    {
        AndroidBridge.Answers["getClipBoardText"] = "clip";
        AndroidBridge.Answers["getCurPhoneMemInfo"] = "512";
        AndroidBridge.Answers["getLanguage"] = "it";
        // The answers and the culture are set before the game starts, so they are in place for the
        // very first call.
        CultureInfo.CurrentUICulture = new CultureInfo("it-IT");
        SDKManager s = Start(false);
        s.SetClipBoard("text");
        // Concatenating the three results and getting "" shows that each of them is empty when the
        // SDK is off; SetClipBoard does nothing either.
        Assert.Equal("", s.GetLanguage() + s.GetClipBoard() + s.GetMemory());
        Assert.Empty(AndroidBridge.Calls);

        s = Start(true);
        Assert.Equal("it", s.GetLanguage());
        Assert.True(Java("getLanguage", Activity));
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        Assert.Equal("en", s.GetLanguage());
        // Across the two GetLanguage calls, Java is asked only once; the second answer follows
        // CurrentUICulture, giving "en" for en-US.
        Assert.Single(AndroidBridge.Calls, c => c.Method == "getLanguage");
        s.SetClipBoard("text");
        Assert.True(Java("setClipBoardText", Activity, "text"));
        Assert.Equal("clip", s.GetClipBoard());
        Assert.Equal("512", s.GetMemory());

        Lua("panel_chat = {} function panel_chat.setinputh(h) print_all('inputh', h) end");
        // setinputH parses its text as a number: "12.5" reaches Lua as 12.5, and the unparsable
        // "high" reaches it as 0.
        s.setinputH("12.5");
        s.setinputH("high");
        Assert.True(TestGame.Logged("inputh 12.5"));
        Assert.True(TestGame.Logged("inputh 0"));

        s.TurnToWeb("http://127.0.0.1/help");
        // TurnToWeb hands the URL unchanged to the host, and ExitGame asks the host to quit.
        Assert.Equal("http://127.0.0.1/help", Host.OpenedUrls.Single());
        s.ExitGame();
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void ParseUrlTakesJavasFirstAnswerOrResolvesAfter20Seconds()
    {
        string ip;
        SDKManager sdk = Start(false);
        // With the SDK off, ParseURL returns false and gives the host name back unchanged as the
        // IP.
        Assert.False(sdk.ParseURL("127.0.0.1", out ip));
        Assert.Equal("127.0.0.1", ip);

        sdk = Start(true);
        Lua("update_check = {} function update_check.setresult(r) print_all('setresult', r) end");
        // With the SDK on, ParseURL returns true with an empty IP and asks Java; the real answer
        // arrives later through SetIP.
        Assert.True(sdk.ParseURL("127.0.0.1", out ip));
        Assert.Equal("", ip);
        Assert.True(Java("PareseURL", "127.0.0.1"));
        sdk.SetIP("10.0.0.7");
        // 21 s is past the 20 s timeout, yet Lua gets exactly one result, the one SetIP gave, so
        // an answer stops the timeout.
        Host.RunSeconds(21);
        Assert.Equal(1, Count("setresult"));
        Assert.Equal(1, Count("setresult 10.0.0.7"));

        sdk.ParseURL("127.0.0.1", out ip);
        Host.RunSeconds(19.9f);
        // With no answer, nothing reaches Lua at 19.9 s; within the next 0.5 s the timeout passes
        // the original host name to Lua.
        Assert.Equal(1, Count("setresult"));
        TestGame.RunUntil(() => TestGame.Logged("setresult 127.0.0.1"), 0.5f);
        sdk.SetIP("10.0.0.8");
        // A SetIP that comes after the timeout has already answered is dropped.
        Assert.Equal(0, Count("10.0.0.8"));

        sdk.ParseURL("127.0.0.1", out ip);
        // The answer "error" resolves at once with the original host name, which makes the second
        // such result.
        sdk.SetIP("error");
        Assert.Equal(2, Count("setresult 127.0.0.1"));

        AndroidBridge.Answers["PareseURL"] = new InvalidOperationException("no Java side");
        // If Java throws, ParseURL falls back to returning false with the host name unchanged, as
        // it does with the SDK off.
        Assert.False(sdk.ParseURL("127.0.0.1", out ip));
        Assert.Equal("127.0.0.1", ip);
    }

    [Fact]
    public void GcmRetriesEvery60SecondsUntilTheTokenAndStopsWithoutTheServerUrl()
    {
        // An empty token counts as no token; the log count pins how many attempts the two sends
        // and the first 61 s make.
        AndroidBridge.Answers["getGCMRegistrationToken"] = "";
        SDKManager sdk = Start(true);
        sdk.SendMsgToServer();
        sdk.SendMsgToServer();
        Host.RunSeconds(61);
        Assert.Equal(2, Count("is null~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~ in invoke"));

        AndroidBridge.Answers["getGCMRegistrationToken"] = "tok";
        Host.RunSeconds(60);
        // Once the token arrives, the next 60 s retry fails for lack of a server URL, because
        // getservergcmurl is not defined in Lua yet. It logs once and stops repeating.
        Assert.Equal(1, Count("Get ServerURL Fail!!!!!!!!!!!!!!!! in invoke"));
        Assert.False(sdk.IsInvoking("SendGCM"));
        sdk.SendMsgToServer();
        // Sending again while there is still no URL does not restart the repeat.
        Assert.False(sdk.IsInvoking("SendGCM"));

        Lua("function getservergcmurl() return 'http://127.0.0.1:9' end");
        sdk.SendMsgToServer();
        // With the Lua URL function defined, the token and the URL go to Java in a single
        // setGCMData call.
        Assert.True(Java("setGCMData", "http://127.0.0.1:9", "0", ""));
        Assert.True(TestGame.Logged("send gcm to server success"));
    }

    [Fact]
    public void AnalyticsGoOutOnlyWithTheSdkAndMissionsOncePerSession()
    {
        SDKManager sdk = Start(false);
        // Lua numbers are doubles, so the player id comes in as 12345.0, and the reports below
        // show it as 12345.
        Gm.SetHash(new Hashtable { { "id", 12345.0 }, { "name", "ann" } });
        sdk.SetLV(3);
        sdk.BuyItem("gem", 2, 5);
        sdk.UseItem("gem", 1);
        sdk.StartMission("m1");
        Assert.Equal(0, Sdk("TDGA") + Sdk("BuglyAgent.SetUserId") + AndroidBridge.Calls.Count);
        AppConst.bUseVelroZoSDK = true;
        sdk.StartMission("m1");
        // Turning the switch on without a restart is not enough: missions are still not reported,
        // because this game never initialised the SDK.
        Assert.Equal(0, Sdk("TDGAMission"));

        sdk = Start(true);
        sdk.SetLV(3);
        Assert.True(Java("setLevel", 3));
        // Before the player data is set, the level reaches Java but not the TalkingData account.
        Assert.Equal(0, Sdk("TDGAAccount.SetLevel"));
        Gm.SetHash(new Hashtable { { "id", 12345.0 }, { "name", "ann" } });
        sdk.SetLV(4);
        // Once the player data exists, setting the level also sets the account, its name, its
        // server and the level, each exactly once.
        foreach (string call in new[] { "TDGAAccount.SetAccount(12345)", "BuglyAgent.SetUserId(12345)", "TDGAAccount.SetAccountName(12345, ann)", "TDGAAccount.SetGameServer(12345", "TDGAAccount.SetLevel(12345, 4)" })
            Assert.Equal(1, Sdk(call));
        Assert.True(Java("setUserID", "12345") && Java("setUserName", "ann") && Java("setLevel", 4));
        Assert.Single(AndroidBridge.Calls, c => c.Method == "setServerID");
        sdk.BuyItem("gem", 2, 5);
        sdk.UseItem("gem", 1);
        Assert.Equal(2, Sdk("TDGAItem.OnPurchase(gem, 2, 5)") + Sdk("TDGAItem.OnUse(gem, 1)"));

        // Each fail reason includes the current call count, so no two reasons are the same.
        foreach (string id in new[] { "m1", "m1", "m2" })
        {
            sdk.StartMission(id);
            sdk.CompletedMission(id);
            sdk.FailMission(id, "cause " + SdkCalls.Calls.Count);
        }
        // Only two of the three starts count: the repeated m1 is ignored, and so are its
        // completion and failure, leaving a single OnFailed for m1.
        Assert.Equal(2, Sdk("TDGAMission.OnBegin"));
        Assert.Equal(2, Sdk("TDGAMission.OnCompleted"));
        Assert.Equal(2, Sdk("TDGAMission.OnFailed"));
        Assert.Equal(1, Sdk("TDGAMission.OnFailed(m1"));
    }

    [Fact]
    public void SupportAndFacebookAnswerEachResult()
    {
        SDKManager sdk = Start(false);
        sdk.showFAQs();
        sdk.AutoShowFAQs();
        // With the SDK off, neither FAQ call reaches the support SDK.
        Assert.Equal(0, Sdk("HelpshiftSdk"));

        sdk = Start(true);
        Gm.SetHash(new Hashtable { { "id", 12345.0 }, { "name", "ann" } });
        sdk.showFAQs();
        sdk.AutoShowFAQs();
        Assert.Equal(1, Sdk("HelpshiftSdk.setNameAndEmail(12345, ann)"));
        // After the player data is set, one of the two FAQ calls identifies the user by the
        // player's id and name, and the other uses 1 and guest.
        Assert.Equal(1, Sdk("HelpshiftSdk.setNameAndEmail(1, guest)"));
        Assert.Equal(2, Sdk("HelpshiftSdk.showFAQs"));

        sdk.LoginFB();
        // The first LoginFB, with no queued answer, asks for the three read permissions; its
        // result is logged as cancelled.
        Assert.Equal(1, Sdk("FB.LogInWithReadPermissions(public_profile email user_friends)"));
        foreach (Result answer in new[] { new Result { Error = "denied", RawResult = "{}" }, new Result { RawResult = "{\"id\":1}" }, new Result { RawResult = "" } })
        {
            // Each LoginFB consumes the answer queued just before it, so the error, the id and the
            // empty raw result each give one log line.
            FB.TestNextLogin(answer);
            sdk.LoginFB();
        }
        foreach (string text in new[] { "facebook Cancelled  Response:{\"cancelled\":true}", "facebook Error Response:denied", "facebook Success Response {\"id\":1}", "facebook Empty Response" })
            Assert.Equal(1, Count(text));
    }

    [Fact]
    public void ChannelCallsReachTheChannelUntilReset()
    {
        SDKManager sdk = Start(false, 2);
        int logged = Host.Log.Count;
        sdk.LoginToServer();
        sdk.LoginOut();
        sdk.CreateNewAccount(7, "ann", 1, 0);
        sdk.LoginSucces();
        // With no channel, the login, logout, account and success calls neither log nor throw.
        Assert.Equal(logged, Host.Log.Count);
        sdk.BuyFromShop("gem", 3, 1, "pack", "0.99", 0, 0);
        // Buying without a channel logs that the channel script is missing.
        Assert.True(TestGame.Logged("sdkscr is null"));

        sdk = Start(true, (int)ChannelType.google);
        Lua("function call_message_box(kind, text) print_all('message box', text) end");
        // The google base channel logs the purchase and calls Lua's call_message_box.
        sdk.BuyFromShop("gem", 3, 1, "pack", "0.99", 0, 0);
        Assert.True(TestGame.Logged("BuyFromShop ***"));
        Assert.True(TestGame.Logged("message box"));

        sdk = Start(true);
        Lua("function ValvoRioURLs() print('urls asked') return 'http://127.0.0.1:9/', 'http://127.0.0.1:9/' end");
        sdk.LoginToServer();
        // LoginToServer asks Lua for the URLs, then swaps panel_account's Login panel for
        // ChooseLoginMode.
        TestGame.RunUntil(() => GameObject.Find("panel_account/Login") == null);
        Assert.NotNull(GameObject.Find("panel_account/ChooseLoginMode"));
        Assert.True(TestGame.Logged("urls asked"));
        sdk.CreateNewAccount(7, "ann", 1, 0);
        sdk.LoginSucces();
        // The account id goes to Java as the string "7", and LoginSucces sends an empty business
        // string.
        Assert.True(Java("RegisterWithAccountID", "7") && Java("setLoginSuccessBusiness", ""));

        sdk.StartMission("m1");
        sdk.ReStartGame();
        // Each start records one Bugly init, so a count of 2 shows that the restart has finished.
        TestGame.RunUntil(() => Sdk("BuglyAgent.InitWithAppId") == 2);
        sdk = Mgr<SDKManager>("SDKManager");
        sdk.StartMission("m1");
        // The restarted game forgets which missions it has seen, so m1 begins again.
        Assert.Equal(2, Sdk("TDGAMission.OnBegin(m1)"));

        sdk.Reset();
        // Reset drops the channel and turns off the Java and support calls: the clipboard is empty
        // and no Java call or FAQ call is made.
        Assert.Null(sdk.getChannelSDK());
        int calls = AndroidBridge.Calls.Count;
        Assert.Equal("", sdk.GetClipBoard());
        sdk.showFAQs();
        sdk.StartMission("m1");
        Assert.Equal(calls, AndroidBridge.Calls.Count);
        Assert.Equal(0, Sdk("HelpshiftSdk.showFAQs"));
        // Analytics still work after Reset, and because Reset also forgets the missions seen, m1
        // is reported a third time.
        Assert.Equal(3, Sdk("TDGAMission.OnBegin(m1)"));
    }
}
