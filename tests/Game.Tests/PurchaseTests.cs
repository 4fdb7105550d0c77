/*
 * Covers the purchase and login flows of SDKManager and its channel SDKs against
 * AccountServer.dll, a local HTTP process on a free port that the Lua URL functions return. Start
 * resets static state by reflection, picks the google or test_fj channel, boots the game with Lua
 * functions that print what the game hands them, and sets player id 42. Tests drive the account
 * panel through its buttons, fields and toggles, queue store answers with TestNextPurchase, and
 * check logged SDK calls, AndroidBridge call counts, popup tips and values saved through
 * DBManager. Passing an earlier PersistentDataPath to Start restarts the game over that run's
 * saved data.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static TestGame;

public class PurchaseTests : IDisposable
{
    Process server;
    int port;

    public PurchaseTests()
    {
        // Port 0 lets the OS pick a free port. The listener is stopped again so the server can
        // bind it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string dll = Path.Combine(AppContext.BaseDirectory, "AccountServer.dll");
        server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" {port}") { RedirectStandardOutput = true });
        // Blocks until the server prints its first line, so no request can come before it starts
        // up.
        server.StandardOutput.ReadLine();
    }

    public void Dispose()
    {
        // Statics outlive the test, so they are put back to defaults and the store's purchases are
        // cleared for the next test.
        Fresh();
        AndroidInAppPurchaseManager.Client.Inventory.Purchases.Clear();
        AppConst.nLoginType = (int)ChannelType.test_fj;
        AppConst.bUseVelroZoSDK = false;
        server.Kill();
        server.WaitForExit();
    }

    // The statics a run leaves, which a new process would not have (the store keeps its purchases).
    static void Fresh()
    {
        // Nulls every non-public static field of type Action<BillingResult>, whatever its name, so
        // a handler from an earlier run cannot fire.
        foreach (FieldInfo f in typeof(AndroidInAppPurchaseManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            if (f.FieldType == typeof(Action<BillingResult>)) f.SetValue(null, null);
        foreach (string name in new[] { "isPurchasing", "bSandboxTest" })
            typeof(channelSDK).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        typeof(FJSDK).GetField("s_LoginServerURL", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, string.Empty);
        channelSDK.ConsumeList.Clear();
    }

    SDKManager Start(bool google, string data = null)
    {
        Fresh();
        AppConst.nLoginType = google ? (int)ChannelType.google : (int)ChannelType.test_fj;
        // The google channel also switches on bUseVelroZoSDK, which the store path relies on.
        AppConst.bUseVelroZoSDK = google;
        // Quoted so it can be pasted into the Lua source as a string literal.
        string url = $"'http://127.0.0.1:{port}/'";
        TestGame.Start(data, ("load_first", $@"function ValvoRioURLs() return {url}, {url} end
            function ValvoRioLogin(id) print('ValvoRioLogin ' .. id) end
            function call_message_box(kind, text) print('box ' .. text) end
            function GetGoldByGiftPack() return 60 end
            function sendPorductToServer(json, sku, token, sig, pack, n, to) print('deliver ' .. sku .. ' ' .. pack .. ' ' .. to) end"));
        // The 42 reappears in purchase payloads, order numbers and the charge log.
        Gm.SetHash(new Hashtable { { "id", 42L } });
        return Mgr<SDKManager>("SDKManager");
    }

    static Transform Panel { get { return GameObject.Find("Canvas2/panel_account").transform; } }
    static void Click(string path) { Panel.Find(path).GetComponent<Button>().onClick.Invoke(); }
    static void Type(string path, string text) { Panel.Find(path).GetComponent<InputField>().text = text; }
    static bool Shown(string path) { return Panel.Find(path).gameObject.activeSelf; }
    static string Tip { get { return Panel.Find("PopupTip/Text").GetComponent<Text>().text; } }
    static void Wait(string text) { TestGame.RunUntil(() => TestGame.Logged(text)); }
    static int Tracked(string method) { return AndroidBridge.Calls.Count(c => c.Method == method); }

    static string Db(string key)
    {
        string value = null;
        // value is only filled if the Type_Get callback runs before SetDBCtr returns. Otherwise Db
        // returns null.
        Mgr<DBManager>("DBManager").SetDBCtr(DBCtrlType.Type_Get, key, null, d => value = d.ByteData == null ? null : Encoding.UTF8.GetString(d.ByteData));
        return value;
    }

    /// <summary>
    /// Fixed arguments. The 3, the player id 42 and the 7 show up as the payload 0,3,42,7 and in
    /// the deliver log.
    /// </summary>
    static void Buy(SDKManager sdk, string price = "0.99") { sdk.BuyFromShop("gem", 3, 1, "pack", price, 0, 7); }

    static void Connect(SDKManager sdk)
    {
        sdk.getChannelSDK().LoadOrderInfoInLocal();
        // A connection response of 0 is what later Buy calls need before they reach the store.
        Wait("Connection Response: 0");
    }

    static GooglePurchaseTemplate Paid(string order, string payload)
    {
        return new GooglePurchaseTemplate { OrderId = order, SKU = "gem", Token = "tok", OriginalJson = "{}", Signature = "sig", DeveloperPayload = payload };
    }

    [Fact]
    public void GooglePurchaseIsDeliveredReportedAndConsumed()
    {
        SDKManager sdk = Start(true);
        Connect(sdk);
        // Queues the store's answer for the next Purchase. Its payload matches what the game
        // sends, so the purchase is delivered to Lua.
        AndroidInAppPurchaseManager.TestNextPurchase(Paid("GPA.1", "0,3,42,7,0.98"));
        Buy(sdk);
        Assert.True(Logged("SDK AndroidInAppPurchaseManager.Purchase(gem, 0,3,42,7,0.98)"));
        Assert.True(Logged(", gem, 0.98") && Logged("USD, 60, GOOGLE)"));
        Assert.Equal(1, Tracked("trackBeginPay"));
        Wait("deliver gem 3 7");

        // For order GPA.1, BuyOK logs charge success and one trackEndPay.
        sdk.getChannelSDK().BuyOK();
        Assert.True(Logged("SDK TDGAVirtualCurrency.OnChargeSuccess(42-"));
        Assert.Equal(1, Tracked("trackEndPay"));
        // Consuming the order empties ConsumeList.
        sdk.getChannelSDK().BuyFinished("GPA.1");
        Wait("Consumed ok gem");
        Assert.Empty(channelSDK.ConsumeList);
    }

    [Fact]
    public void PurchasesFollowTheStoreStateAndTheLanguage()
    {
        SDKManager sdk = Start(true);
        // Without Connect the store is not ready, so Buy only shows the box and no Purchase call
        // is made.
        Buy(sdk);
        Assert.True(Logged("box Please LAUNCH your goolge play store!"));
        Assert.False(Logged("Purchase(gem"));

        Connect(sdk);
        // ReStartGame reloads the game, so a new SDKManager is fetched and connected. Counts of 2
        // tell the second load apart from the first.
        sdk.ReStartGame();
        TestGame.RunUntil(() => Count("startloadgame") == 2);
        Gm.SetHash(new Hashtable { { "id", 42L } });
        sdk = Mgr<SDKManager>("SDKManager");
        sdk.getChannelSDK().LoadOrderInfoInLocal();
        TestGame.RunUntil(() => Count("Connection Response: 0") == 2);
        Buy(sdk);
        // A Buy while the first order is open is refused with the unprocessed order box. No
        // purchase is queued, so the store cancels the first with -1005.
        Buy(sdk);
        Assert.True(Logged("box You have an unprocessed order！"));
        Wait("-1005 usercancle");
        Assert.Equal(1, Tracked("trackEndPay"));
        // After the cancel a new Buy reaches the store again, giving two Purchase calls.
        Buy(sdk);
        Assert.Equal(2, Count("Purchase(gem"));

        // Under LT_TW, Buy goes to Alipay instead of the store. Without strAlipayCallback it stops
        // before AlipaySdk.Pay.
        Gm.SetLanguage((int)LANG_TYPE.LT_TW);
        TestGame.RunUntil(() => Count("-1005 usercancle") == 2);
        Buy(sdk, "6");
        Assert.True(Logged("alipay callback url not exist"));
        Assert.False(Logged("AlipaySdk.Pay"));
        Gm.strAlipayCallback = "http://127.0.0.1/alipay";
        Buy(sdk, "6");
        // The order number is the player id followed by 16 to 18 digits. The store Purchase count
        // stays at 2.
        Assert.Matches(@"AlipaySdk\.Pay\(42\d{16,18}, 礼包订单:42\d{16,18}, 购买礼包, 6, http://127.0.0.1/alipay, 0,3,42,7\)", Host.Log.Last(l => l.Contains("AlipaySdk.Pay")));
        Assert.True(Logged("USD, 60, ALIPAY)"));
        Assert.Equal(2, Count("Purchase(gem"));
    }

    [Fact]
    public void OwnedPurchaseIsDeliveredAgainAtTheNextStartAndBadPayloadsAreConsumed()
    {
        SDKManager sdk = Start(true);
        string data = Host.PersistentDataPath;
        Connect(sdk);
        AndroidInAppPurchaseManager.TestNextPurchase(Paid("test-1", "0,3,42,7,0.98"));
        Buy(sdk);
        Wait("deliver gem 3 7");
        // For order test-1, BuyOK takes the trackCancelPay path and logs no charge success, unlike
        // GPA.1 in the first test.
        sdk.getChannelSDK().BuyOK();
        Assert.Equal(1, Tracked("trackCancelPay"));
        Assert.False(Logged("OnChargeSuccess"));

        // Restarting over the same data finds the unconsumed purchase and delivers it again.
        sdk = Start(true, data);
        sdk.getChannelSDK().LoadOrderInfoInLocal();
        Wait("deliver gem 3 7");
        Assert.True(Logged("OrderId:test-1"));
        // Buying while the purchase is still owned delivers it once more instead of charging
        // again.
        Buy(sdk);
        TestGame.RunUntil(() => Count("deliver gem 3 7") == 2);
        Assert.True(Logged("Purchased Responce: 7"));
        Assert.Equal(1, Tracked("trackCancelPay"));
        sdk.getChannelSDK().BuyFinished("test-1");
        Wait("Consumed ok gem");

        // A payload with four fields, or one naming player 99, is consumed without delivery. The
        // deliver count stays at the 2 from above.
        foreach (string payload in new[] { "0,3,42,7", "0,3,99,7,0.98" })
        {
            AndroidInAppPurchaseManager.TestNextPurchase(Paid("GPA." + payload.Length, payload));
            int consumed = Count("Consumed ok gem");
            Buy(sdk);
            TestGame.RunUntil(() => Count("Consumed ok gem") > consumed);
        }
        Assert.True(Logged("google error payload*********************len=4 sku=gem"));
        Assert.Equal(2, Count("deliver gem"));
    }

    [Fact]
    public void FJHasNoGoogleStore()
    {
        // The test_fj channel never connects to the Google store.
        Start(false).getChannelSDK().LoadOrderInfoInLocal();
        Host.Step();
        Assert.False(Logged("AndroidInAppPurchaseManager.Connect"));
    }

    static void Fill(string name, string password, string again = null, bool agree = true)
    {
        Type("Register/InputFieldName", name);
        Type("Register/InputFieldPassword", password);
        // again defaults to the same password, so the confirmation matches.
        Type("Register/InputFieldPassword2", again ?? password);
        Panel.Find("Register/UserAgreementToggle").GetComponent<Toggle>().isOn = agree;
    }

    static void Register(string name, string password)
    {
        // Starts from the login mode view and opens Register through the Login view.
        Click("ChooseLoginMode/AccountLoginBtn");
        Click("Login/RegisterBtn");
        Fill(name, password);
        Click("Register/RegisterBtn");
    }

    [Fact]
    public void AccountRegistersLogsInAndIsUsedAtTheNextStartUntilLogout()
    {
        SDKManager sdk = Start(false);
        string data = Host.PersistentDataPath;
        sdk.LoginToServer();
        Assert.True(Shown("ChooseLoginMode"));
        // The server answers the registration with uid 10001 and the game logs in at once. It
        // saves login type 1 and the name and password joined by a colon.
        Register("alice1", "abc123");
        Wait("ValvoRioLogin 10001");
        Assert.False(Shown("ChooseLoginMode") || Shown("Login") || Shown("Register"));
        Assert.Equal("1", Db("ValvoRioPrevLoginType"));
        Assert.Equal("alice1:abc123", Db("ValvoRioAccount"));

        // Over the saved data, LoginToServer logs in again without showing the panel.
        sdk = Start(false, data);
        sdk.LoginToServer();
        Wait("ValvoRioLogin 10001");
        // LoginOut saves type 2 and reloads the game. The next login then shows the mode choice,
        // with only the one automatic login logged.
        sdk.LoginOut();
        Assert.Equal("2", Db("ValvoRioPrevLoginType"));
        TestGame.RunUntil(() => Count("startloadgame") == 2);
        Mgr<SDKManager>("SDKManager").LoginToServer();
        Assert.True(Shown("ChooseLoginMode"));
        Assert.Equal(1, Count("ValvoRioLogin"));
    }

    static string Tried(string button)
    {
        // Cleared first, so a tip left by an earlier click cannot pass the check.
        Panel.Find("PopupTip/Text").GetComponent<Text>().text = string.Empty;
        Click(button);
        return Tip;
    }

    [Fact]
    public void LoginViewsSwitchByTheirButtonsAndLocalChecksShowTips()
    {
        Start(false).LoginToServer();
        string[] views = { "ChooseLoginMode", "Login", "Register", "UserAgreement", "ForgetPasswordTip" };
        // Each step is a button path followed by the views expected to be shown afterwards, listed
        // in the order of views.
        foreach (string step in new[] { "ChooseLoginMode/AccountLoginBtn Login", "Login/ForgetPasswordBtn Login ForgetPasswordTip", "ForgetPasswordTip/ConfirmBtn Login",
            "Login/CloseBtn ChooseLoginMode", "ChooseLoginMode/AccountLoginBtn Login", "Login/RegisterBtn Register", "Register/UserAgreementBtn UserAgreement",
            "UserAgreement/ConfirmBtn Register", "Register/CloseBtn Login" })
        {
            Click(step.Split(' ')[0]);
            Assert.Equal(step.Split(' ').Skip(1), views.Where(Shown));
        }

        const string name = "用户名必须是5-11个数字或字母", password = "密码必须是3-11个数字或字母";
        // abcd is shorter than 5, ab shorter than 3, and ab_1 has a character that is neither
        // letter nor digit.
        foreach (var (user, pass, tip) in new[] { ("abcd", "abc", name), ("alice1", "ab", password), ("alice1", "ab_1", password) })
        {
            Type("Login/InputFieldName", user);
            Type("Login/InputFieldPassword", pass);
            Assert.Equal(tip, Tried("Login/LoginBtn"));
        }
        Assert.True(Shown("PopupTip"));
        // The tip hides itself within 2 seconds.
        Host.RunSeconds(2);
        Assert.False(Shown("PopupTip"));

        // The agreement toggle is checked first: the first case has valid fields yet fails only on
        // it.
        foreach (var (user, pass, again, agree, tip) in new[] { ("alice1", "abc", "abc", false, "请先接受《使用条款与用户协议》"), ("abcd", "abc", "abc", true, name),
            ("alice1", "abc", "abd", true, "两次输入的密码不一致"), ("alice1", "a b", "a b", true, password) })
        {
            Fill(user, pass, again, agree);
            Assert.Equal(tip, Tried("Register/RegisterBtn"));
        }
        Host.RunSeconds(1);
        // Local checks stop every attempt before any request reaches the server.
        Assert.False(Logged("request ok"));
    }

    [Fact]
    public void ServerRefusalsShowTheirTipsAndGuestLogsInByTheMachineId()
    {
        // The first run registers the account, so the second run, on fresh data, meets an existing
        // name.
        Start(false).LoginToServer();
        Register("bob123", "abc123");
        Wait("ValvoRioLogin 10001");

        SDKManager sdk = Start(false);
        string data = Host.PersistentDataPath;
        sdk.LoginToServer();
        foreach (var (user, tip) in new[] { ("bob123", "密码错误"), ("nobody1", "账号不存在") })
        {
            Click("ChooseLoginMode/AccountLoginBtn");
            Type("Login/InputFieldName", user);
            Type("Login/InputFieldPassword", "wrong1");
            Click("Login/LoginBtn");
            TestGame.RunUntil(() => Tip == tip);
            // Each refusal returns to the mode choice and closes the Login view.
            Assert.True(Shown("ChooseLoginMode") && !Shown("Login"));
        }
        Register("bob123", "abc123");
        TestGame.RunUntil(() => Tip == "账号存在");

        // A guest gets the next uid, 10002, and is saved as login type 0. Its account is the
        // device id, with the first 10 characters of it as the password.
        Click("ChooseLoginMode/GuestLoginBtn");
        Wait("ValvoRioLogin 10002");
        string id = SystemInfo.deviceUniqueIdentifier;
        Assert.Equal("0", Db("ValvoRioPrevLoginType"));
        Assert.Equal(id + ":" + id.Substring(0, 10), Db("ValvoRioGusetAccount"));
        Start(false, data).LoginToServer();
        Wait("ValvoRioLogin 10002");
    }

    [Fact]
    public void SavedAccountAndGuestLoginsMetByANetworkErrorShowTheLoginModesAndCanBeTriedAgain()
    {
        SDKManager sdk = Start(false);
        string account = Host.PersistentDataPath;
        sdk.LoginToServer();
        Register("carol1", "abc123");
        Wait("ValvoRioLogin 10001");
        sdk = Start(false);
        string guest = Host.PersistentDataPath;
        sdk.LoginToServer();
        Click("ChooseLoginMode/GuestLoginBtn");
        Wait("ValvoRioLogin 10002");

        // With the server gone, a login from saved account data and one from saved guest data both
        // meet a network error.
        server.Kill();
        server.WaitForExit();
        foreach (string data in new[] { account, guest })
        {
            sdk = Start(false, data);
            sdk.LoginToServer();
            Wait("error is login");
            // The error shows the mode choice, and calling LoginToServer again makes a second
            // attempt.
            Assert.True(Shown("ChooseLoginMode") && !Shown("Login"));
            sdk.LoginToServer();
            TestGame.RunUntil(() => Count("error is login") == 2);
        }
    }

    [Fact]
    public void FJPayGetsAnOrderGoesOnToAlipayAndItsReceiptIsUnpaid()
    {
        SDKManager sdk = Start(false);
        sdk.LoginToServer();
        Click("ChooseLoginMode/GuestLoginBtn");
        // The guest is the first account on this server, so it gets 10001.
        Wait("ValvoRioLogin 10001");
        Gm.strAlipayCallback = "http://127.0.0.1/alipay";
        Buy(sdk, "6");
        Wait("AlipaySdk.Pay");
        // The order number comes from the server, and the Alipay call carries the payload
        // 0,3,42,7.
        Assert.True(Logged("SDK AlipaySdk.Pay(T00000001, 礼包订单:T00000001, 购买礼包, 5.99, http://127.0.0.1/alipay, 0,3,42,7)"));
        Assert.True(Logged("&other_param=3|42|7&pay_type=other&productid=gem&sid=0&"));
        Assert.True(Logged("&uid=10001&***"));
        // An empty product id makes the server refuse the order, and its code shows the request
        // parameter tip.
        sdk.BuyFromShop("", 3, 1, "pack", "6", 0, 7);
        TestGame.RunUntil(() => Tip == "请求参数错误");

        ((FJSDK)sdk.getChannelSDK()).SendReceiptToFJ("GPA.9", "other", "receipt", "T00000001", "sig", 1);
        Wait("request ok send receipt");
        Assert.Equal("票据错误", Tip);
        Assert.True(Logged("AndroidInAppPurchaseManager.Consume(GPA.9)"));
        // The logged request masks what follows the signature.
        Assert.True(Logged("&signature=sig&***") && !Logged("YOUR_PUBLIC_KEY"));
    }

    [Fact]
    public void FJErrorCodesShowTheirTipsAndRequestsAreSigned()
    {
        FJSDK fj = (FJSDK)Start(false).getChannelSDK();
        string[] tips = { "1 请求失败", "3 请求参数错误", "10 数据没有更新", "16 充值关闭", "101 票据已经使用", "102 票据错误", "500 失败", "501 回调游戏服务器失败",
            "1000 账号存在", "1001 账号创建失败", "1002 账号不存在", "1003 密码错误", "1004 密码太长", "1005 二级密保存在", "1006 二级密保不存在", "1007 二级密保错误",
            "1008 该账号已经绑定手机号码", "1110 失败", "1111 ios验证失败", "1506 商户订单错误", "1525 签名验证失败", "2001 登录认证授权失败", "3001 短信验证码发送太频繁", "3002 短信验证码错误" };
        foreach (string tip in tips)
        {
            // Each code maps to its own tip text, and each tip replaces the last one.
            fj.ShowErrorTip(int.Parse(tip.Split(' ')[0]));
            Assert.Equal(tip.Split(' ')[1], Tip);
        }
        foreach (int code in new[] { 0, 4, 200 })
            fj.ShowErrorTip(code);
        Assert.Equal("短信验证码错误", Tip);

        // Lowercase hex digests: the MD5 of abc, and the HMAC-SHA1 of the well-known fox sentence
        // under key key.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", FJSDK.MD5Encrypt32("abc"));
        Assert.Equal("de7c9b85b8b78aa6bc8a7a36f70a90701c9db4d9", FJSDK.EncryptHMACSHA1("The quick brown fox jumps over the lazy dog", "key"));
        Assert.True(FJSDK.IsNumAndEnCh("Ab3"));
        // Only ASCII letters and digits pass. An underscore, an empty string or Chinese characters
        // fail.
        Assert.False(FJSDK.IsNumAndEnCh("a_b") || FJSDK.IsNumAndEnCh("") || FJSDK.IsNumAndEnCh("密码"));
    }
}
