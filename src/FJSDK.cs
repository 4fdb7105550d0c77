/*
 * Drives an account login panel and signed HTTP login and payment requests for a channel SDK on
 * Android, built on channelSDK. InitSDK stores the Java activity and class, then Init builds the
 * panel and wires its buttons. LoginToServer reads the saved login type through dbmager and either
 * replays a guest or account login or shows the mode chooser. The Post* coroutines sign their form
 * fields with HMAC-SHA1 under appKey, post them with WWW and parse the JSON reply; on success the
 * credentials are saved and open_id and token go to the global ValvoRioLogin method. Pay requests
 * an order id from the pay server, starts the platform payment, and posts the receipt back before
 * BuyFinished.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class FJSDK : channelSDK
{
    /// <summary>
    /// Result codes compared against the rs field of server replies. ShowErrorTip maps most of them
    /// to a tip text. SUCCESS (0) is the success value for every request, and guest register also
    /// accepts USER_NAME_DUPLICATE.
    /// </summary>
    private const int SUCCESS = 0;
    private const int FAIL = 1;
    private const int PARAM_FAIL = 3;
    private const int APP_ID_ERROR = 4;
    private const int NO_CHANGE = 10;
    private const int CLOSE = 16;
    private const int READLINE_USED = 101;
    private const int READLINE_FAIL = 102;
    private const int OK = 200;
    private const int GAME_SERVER_ERROR = 500;
    private const int CALL_BACK_GM_ERROR = 501;
    private const int USER_NAME_DUPLICATE = 1000;
    private const int USER_NAME_CREATE_FAIL = 1001;
    private const int USER_NAME_NOT_EXIST = 1002;
    private const int PASS_WORD_ERROR = 1003;
    private const int PASS_WORD_TOO_LONG = 1004;
    private const int SAFE_PASS_EXIST = 1005;
    private const int SAFE_PASS_NOT_EXIST = 1006;
    private const int SAFE_PASS_ERROR = 1007;
    private const int USER_INFO_PHONE_EXIST = 1008;
    private const int VIVO_TRAN_FAIL = 1110;
    private const int IOS_RETURN_FAIL = 1111;
    private const int CPORDERID_ERROR = 1506;
    private const int SIGN_CHECK_FAIL = 1525;
    private const int LOGIN_CHECK_ERROR = 2001;
    private const int SEND_CODE_TIME_ERROR = 3001;
    private const int SEND_CODE_ERROR = 3002;

    /// <summary>
    /// Panel states. None hides all four panels in ShowState and is used once a login succeeds; the
    /// chosen value is also kept as an int in m_state.
    /// </summary>
    public enum LoginState
    {
        None,
        ChooseLoginMode,
        Login,
        Register,
        UserAgreement,
    }

    /// <summary>
    /// Keys of records kept through dbmager. strName holds "name:password" for the account login
    /// and strNameGuset the same for the guest. strLoginType holds "0" for guest, "1" for account
    /// and "2" after LoginOut; StartLogin shows the chooser for any other value.
    /// </summary>
    private string strName = "ValvoRioAccount";
    private string strNameGuset = "ValvoRioGusetAccount";
    private string strLoginType = "ValvoRioPrevLoginType";
    /// <summary>
    /// Set by LoginResultOK. GetPayOrder sends it as uid and parses it into cid, so payment
    /// requests depend on a finished login.
    /// </summary>
    private string m_open_id;

    private string m_Username = string.Empty;
    private string m_Password = string.Empty;

    private string m_GuestUsername = string.Empty;
    private string m_GuestPassword = string.Empty;

    /// <summary>
    /// Root of the instantiated panel_account prefab. Every Init* method looks up its child under
    /// it, so Init must set it before calling them.
    /// </summary>
    private Transform m_Root;

    private Transform m_ChooseLoginMode;
    private Transform m_Login;
    private Transform m_Register;
    private Transform m_UserAgreement;
    private Transform m_ForgetPasswordTip;
    private Transform m_PopupTip;

    /// <summary>
    /// Must run before any other call. The wrappers below check curActivity and curclass and only
    /// log when either is missing; Init also builds the whole panel here.
    /// </summary>
    public override void InitSDK(AndroidJavaObject obj, AndroidJavaClass cur)
    {
        curActivity = obj;
        curclass = cur;
        Init();
    }

    /// <summary>
    /// Each native wrapper follows the same pattern: return with a log if InitSDK has not supplied
    /// both Java objects, otherwise call one static Java method and log any exception instead of
    /// letting it propagate.
    /// </summary>
    public override void LoginSuccess()
    {
        if (curActivity == null || curclass == null)
        {
            Util.Log("Java Activity is null, getlanguage fail!");
            return;
        }
        try
        {
            // curUserID comes from the channelSDK base, not from m_open_id.
            curclass.CallStatic("setLoginSuccessBusiness", curUserID);
        }
        catch (Exception e)
        {
            Util.Log(e.ToString());
        }
    }

    public override void RegisterSucces(string strID)
    {
        if (curActivity == null || curclass == null)
        {
            Util.Log("Java Activity is null, getlanguage fail!");
            return;
        }
        try
        {
            curclass.CallStatic("RegisterWithAccountID", strID);
        }
        catch (Exception e)
        {
            Util.Log(e.ToString());
        }
    }

    public override void BeginPay(string strorder, string paytype, string Cy, string priceID, float fPrice)
    {
        if (curActivity == null || curclass == null)
        {
            Util.Log("Java Activity is null, getlanguage fail!");
            return;
        }
        try
        {
            curclass.CallStatic("BeginPay", strorder, paytype, Cy, fPrice);
        }
        catch (Exception e)
        {
            Util.Log(e.ToString());
        }
    }

    public override void PayOK(string strorder, string paytype, string Cy, float fPrice)
    {
        if (curActivity == null || curclass == null)
        {
            Util.Log("Java Activity is null, getlanguage fail!");
            return;
        }
        try
        {
            curclass.CallStatic("PaySucces", strorder, paytype, Cy, fPrice);
        }
        catch (Exception e)
        {
            Util.Log(e.ToString());
        }
    }

    public override void PayFail(string strorder, string paytype, string Cy, float fPrice)
    {
    }

    public override void SetEvent(string strEvent)
    {
        if (curActivity == null || curclass == null)
        {
            Util.Log("Java Activity is null, getlanguage fail!");
            return;
        }
        try
        {
            curclass.CallStatic("SetEvent", strEvent);
        }
        catch (Exception e)
        {
            Util.Log(e.ToString());
        }
    }

    public override void ExitGame()
    {
        if (curActivity == null || curclass == null)
        {
            Util.Log("Java Activity is null, getlanguage fail!");
            return;
        }
        try
        {
            curclass.CallStatic("ExitSDK");
        }
        catch (Exception e)
        {
            Util.Log(e.ToString());
        }
    }
    /// <summary>
    /// Called by both login coroutines when rs is SUCCESS. Clears bLogining so a later
    /// LoginToServer is not blocked as in-flight, keeps open_id for order requests, forwards
    /// open_id and token to the global ValvoRioLogin handler, and hides every panel through state
    /// None.
    /// </summary>
    public void LoginResultOK(string open_id, string token)
    {
        bLogining = false;
        m_open_id = open_id;

        Util.CallGlobalMethod("ValvoRioLogin", open_id, token);
        ChangeState(LoginState.None);
    }

    /// <summary>
    /// Resets both flags so LoginToServer can start again and returns the player to the chooser.
    /// Callers show the error tip themselves before calling this.
    /// </summary>
    public void LoginResultFail(int ErrCode)
    {
        bLogined = false;
        bLogining = false;
        ChangeState(LoginState.ChooseLoginMode);
    }

    /// <summary>
    /// Blocks a second login while one is running or after one has succeeded; bLogining is cleared
    /// again by LoginResultOK or LoginResultFail.
    /// </summary>
    public override void LoginToServer()
    {
        if (bLogining)
        {
            return;
        }
        if (bLogined)
        {
            return;
        }
        bLogining = true;
        StartLogin();
    }

    /// <summary>
    /// Instantiates the prefab under Canvas2, renames it and looks it up again by path so m_Root
    /// points at this copy. The Init* calls read m_Root and must come after it.
    /// </summary>
    private void Init()
    {
        GameObject go = UnityEngine.Object.Instantiate(Resources.Load("Account/panel_account")) as GameObject;
        go.transform.name = "panel_account";
        go.transform.SetParent(Util.Get<Transform>(gamemager.GUIRoot, "Canvas2"), false);

        m_Root = Util.Get<Transform>(gamemager.GUIRoot, "Canvas2/panel_account");

        InitChooseLoginMode();
        InitLogin();
        InitRegister();
        InitUserAgreement();
        InitForgetPasswordTip();
        InitPopupTip();

        AlipaySdk.Init("YOUR_ALIPAY_APP_ID", string.Empty, "YOUR_ALIPAY_PRIVATE_KEY");

        // Sent as the currency field of every get_order request.
        curCurrencyType = "CNY";

        supportPayType = 5;
    }
    #region request
    private static string private_key = "YOUR_PRIVATE_KEY";
    private static string public_key = "YOUR_PUBLIC_KEY";

    private static string appID = "YOUR_APP_ID";
    /// <summary>
    /// appKey is the same string as public_key. It keys the HMAC and is also appended as the last
    /// segment of each signed text, which is why HideKey masks it in logs.
    /// </summary>
    private static string appKey = public_key;

    /// <summary>
    /// Each path is appended to a server base URL and is also the first segment of the matching
    /// signed text.
    /// </summary>
    private static string RequestRegister = @"user/register";
    private static string RequestLogin = @"user/login";
    private static string RequestIsLogin = @"user/is_login";
    private static string RequestGetOrder = @"pay/get_order";
    private static string RequestSendReceipt = @"pay/payment";

    /// <summary>
    /// Filled on the first StartLogin from the global ValvoRioURLs method, index 0 for login and
    /// index 1 for pay. An empty string means not fetched yet, so pay requests rely on StartLogin
    /// having run.
    /// </summary>
    private static string s_LoginServerURL = string.Empty;
    private static string s_PayServerURL = string.Empty;

    /// <summary>
    /// Reply shapes for JsonUtility; field names must match the JSON keys exactly. A reply without
    /// rs leaves it at 0, the same value the callers compare with SUCCESS.
    /// </summary>
    class loginBackMsg
    {
        public int rs;
        public string msg = string.Empty;
        public string open_id = string.Empty;
        public string token = string.Empty;
    }

    class getPayOrderBackMsg
    {
        public int rs;
        public string msg = string.Empty;
        public string trans_id = string.Empty;
    }
    class sendReceiptBackMsg
    {
        public int rs;
        public string msg = string.Empty;
    }

    /// <summary>
    /// Restores the previous session from local storage. A missing record or a type other than "0"
    /// or "1" shows the chooser. "0" rebuilds the guest account from the device id and replays its
    /// login. "1" makes a second dbmager read for the saved pair before replaying the account
    /// login.
    /// </summary>
    private void StartLogin()
    {
        if (s_LoginServerURL == string.Empty)
        {
            object[] objs = Util.CallGlobalMethod("ValvoRioURLs");
            s_LoginServerURL = Convert.ToString(objs[0]);
            s_PayServerURL = Convert.ToString(objs[1]);
        }
        dbmager.SetDBCtr(DBCtrlType.Type_Get, strLoginType, null, (DBCtrData data) =>
        {
            if (data == null || data.ByteData == null)
            {
                ChangeState(LoginState.ChooseLoginMode);
                return;
            }

            string strLogintype = Encoding.UTF8.GetString(data.ByteData);

            if (strLogintype == "0")
            {
                // ValvoRio Gust Account
                initGuestAccount();
                StartCoroutine(PostGuestLogin(m_GuestUsername, m_GuestPassword));
            }
            else if (strLogintype == "1")
            {
                // ValvoRio User Account
                dbmager.SetDBCtr(DBCtrlType.Type_Get, strName, null, (DBCtrData dataUser) =>
                {
                    if (dataUser == null || dataUser.ByteData == null)
                    {
                        ChangeState(LoginState.ChooseLoginMode);
                        return;
                    }

                    string loginaccount = Encoding.UTF8.GetString(dataUser.ByteData);
                    // The record is written by SaveLoginAccount as name + ":" + password; lines[0]
                    // and lines[1] are read back directly.
                    string[] lines = loginaccount.Split(':');
                    m_Username = lines[0];
                    m_Password = lines[1];
                    StartCoroutine(PostLogin(m_Username, m_Password));
                });
            }
            else
            {
                ChangeState(LoginState.ChooseLoginMode);
            }
        });
    }

    /// <summary>
    /// Called only after a successful account login. Setting type "1" makes the next StartLogin
    /// replay this account.
    /// </summary>
    private void SaveLoginAccount()
    {
        dbmager.SetDBCtr(DBCtrlType.Type_Updata, strName, Encoding.UTF8.GetBytes(m_Username + ":" + m_Password));
        dbmager.SetDBCtr(DBCtrlType.Type_Updata, strLoginType, Encoding.UTF8.GetBytes("1"));
    }
    /// <summary>
    /// Same as SaveLoginAccount for the guest; type "0" selects the guest replay on the next
    /// StartLogin.
    /// </summary>
    private void SaveGuestLoginAccount()
    {
        dbmager.SetDBCtr(DBCtrlType.Type_Updata, strNameGuset, Encoding.UTF8.GetBytes(m_GuestUsername + ":" + m_GuestPassword));
        dbmager.SetDBCtr(DBCtrlType.Type_Updata, strLoginType, Encoding.UTF8.GetBytes("0"));
    }
    /// <summary>
    /// Writing "2" makes StartLogin fall through to the chooser on the next launch. The restart
    /// waits for the write callback, so the new type is stored before the app restarts.
    /// </summary>
    private void ResetLoginType() // 登出
    {
        dbmager.SetDBCtr(DBCtrlType.Type_Updata, strLoginType, Encoding.UTF8.GetBytes("2"), (DBCtrData data) =>
        {
            AppFacade.RestartApp();
        });
    }
    public override void LoginOut()
    {
        ResetLoginType();
    }

    /// <summary>
    /// Guest identity comes from the device. The username is the full MobileID and the password is
    /// its first ten characters, or all of it if shorter; for example, a 16-character id gives a
    /// 10-character password, and a 6-character id gives the id itself.
    /// </summary>
    void initGuestAccount()
    {
        // 用机器码注册Guest账号以及密码
        m_GuestUsername = gamemager.MobileID;
        m_GuestPassword = gamemager.MobileID.Substring(0, Math.Min(10, gamemager.MobileID.Length));
    }

    /// <summary>
    /// Returns the HMAC-SHA1 of the UTF-8 text under the UTF-8 key as lowercase hex. The 20 hash
    /// bytes are each written as two digits by {0:x2}, so the result is always 40 characters.
    /// </summary>
    public static string EncryptHMACSHA1(String EncryptText, String EncryptKey)
    {
        HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(EncryptKey));
        Byte[] TextBytes = Encoding.UTF8.GetBytes(EncryptText);
        Byte[] HashBytes = hmac.ComputeHash(TextBytes);
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        foreach (Byte b in HashBytes)
            stringBuilder.AppendFormat("{0:x2}", b);
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Lowercase hex MD5 of the UTF-8 input, always 32 characters. Login requests send this digest
    /// in the password field, while register requests send the raw password.
    /// </summary>
    public static string MD5Encrypt32(string password)
    {
        string str = password;
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        foreach (byte b in hash)
            stringBuilder.AppendFormat("{0:x2}", b);
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Replaces each occurrence of appKey with "***". Returns the input unchanged when either
    /// string is null or empty, which also keeps Replace from throwing on an empty key.
    /// </summary>
    private static string HideKey(string text)
    {
        if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(appKey))
            return text;
        return text.Replace(appKey, "***");
    }

    /// <summary>
    /// The signed text is the path, then each parameter in alphabetical key order joined by
    /// "&amp;", then "&amp;" and appKey, for example
    /// user/login&amp;appid=A&amp;channel=1&amp;password=&lt;md5&gt;&amp;username=U&amp;K. The form
    /// fields carry the same values; channel 1 appears only in the two guest requests.
    /// </summary>
    IEnumerator PostGuestLogin(string username, string password)
    {
        string sign = EncryptHMACSHA1(RequestLogin + @"&appid=" + appID + @"&channel=1" + @"&password=" + MD5Encrypt32(password) + @"&username=" + username + @"&" + appKey, appKey);
        WWWForm form = new WWWForm();
        form.AddField("appid", appID);
        form.AddField("channel", 1);
        form.AddField("password", MD5Encrypt32(password));
        form.AddField("username", username);
        form.AddField("sign", sign);

        WWW www = new WWW(s_LoginServerURL + RequestLogin, form);
        yield return www;
        // On a transport error the WWW error text is shown as a tip and LoginResultFail returns
        // the player to the chooser.
        if (www.error != null)
        {
            Debuger.Log("error is login:" + www.error + "  " + sign);
            ShowTip(www.error);

            LoginResultFail(FAIL);
        }
        else
        {
            Debuger.Log("request ok login: " + www.text);
            var result = JsonUtility.FromJson<loginBackMsg>(www.text);
            // On success the arguments are stored and saved as the guest record, so the next
            // launch replays a guest login.
            if (result.rs == SUCCESS)
            {
                // success
                m_GuestUsername = username;
                m_GuestPassword = password;
                SaveGuestLoginAccount();

                LoginResultOK(result.open_id, result.token);
            }
            else
            {
                ShowErrorTip(result.rs);

                LoginResultFail(result.rs);
            }
        }
    }

    /// <summary>
    /// Registers the device account before logging in. The register request sends the raw password,
    /// not its MD5. An existing account (USER_NAME_DUPLICATE) is handled like success, so every
    /// guest tap after the first goes straight to PostGuestLogin with the stored guest fields.
    /// </summary>
    IEnumerator PostGuestRegister(string username, string password)
    {
        string sign = EncryptHMACSHA1(RequestRegister + @"&appid=" + appID + @"&channel=1" + @"&password=" + password + @"&username=" + username + @"&" + appKey, appKey);
        WWWForm form = new WWWForm();
        form.AddField("appid", appID);
        form.AddField("channel", 1);
        form.AddField("password", password);
        form.AddField("username", username);
        form.AddField("password", password);
        form.AddField("sign", sign);

        WWW www = new WWW(s_LoginServerURL + RequestRegister, form);
        yield return www;
        if (www.error != null)
        {
            Debuger.Log("error is register:" + www.error + "  " + sign);
            ShowTip(www.error);
        }
        else
        {
            Debuger.Log("request ok register: " + www.text);
            var result = JsonUtility.FromJson<loginBackMsg>(www.text);
            if (result.rs == SUCCESS || result.rs == USER_NAME_DUPLICATE)
            {
                // success
                StartCoroutine(PostGuestLogin(m_GuestUsername, m_GuestPassword));
            }
            else
            {
                ShowErrorTip(result.rs);
            }
        }
    }

    /// <summary>
    /// Same flow as PostGuestLogin without the channel parameter. On success the pair is saved
    /// under strName with login type "1".
    /// </summary>
    IEnumerator PostLogin(string username, string password)
    {
        string sign = EncryptHMACSHA1(RequestLogin + @"&appid=" + appID + @"&password=" + MD5Encrypt32(password) + @"&username=" + username + @"&" + appKey, appKey);
        WWWForm form = new WWWForm();
        form.AddField("appid", appID);
        form.AddField("password", MD5Encrypt32(password));
        form.AddField("username", username);
        form.AddField("sign", sign);

        WWW www = new WWW(s_LoginServerURL + RequestLogin, form);
        yield return www;
        if (www.error != null)
        {
            Debuger.Log("error is login:" + www.error + "  " + sign);
            ShowTip(www.error);

            LoginResultFail(FAIL);
        }
        else
        {
            Debuger.Log("request ok login: " + www.text);
            var result = JsonUtility.FromJson<loginBackMsg>(www.text);
            if (result.rs == SUCCESS)
            {
                // success
                m_Username = username;
                m_Password = password;
                SaveLoginAccount();

                LoginResultOK(result.open_id, result.token);
            }
            else
            {
                ShowErrorTip(result.rs);

                LoginResultFail(result.rs);
            }
        }
    }

    /// <summary>
    /// On success the coroutine logs in with the text still in the register input fields rather
    /// than its own arguments. When started by RegisterOnClickRegister, both come from the same
    /// fields. Failures only show a tip and leave the register panel open.
    /// </summary>
    IEnumerator PostRegister(string username, string password)
    {
        string sign = EncryptHMACSHA1(RequestRegister + @"&appid=" + appID + @"&password=" + password + @"&username=" + username + @"&" + appKey, appKey);
        WWWForm form = new WWWForm();
        form.AddField("appid", appID);
        form.AddField("password", password);
        form.AddField("username", username);
        form.AddField("sign", sign);

        WWW www = new WWW(s_LoginServerURL + RequestRegister, form);
        yield return www;
        if (www.error != null)
        {
            Debuger.Log("error is register:" + www.error + "  " + sign);
            ShowTip(www.error);
        }
        else
        {
            Debuger.Log("request ok register: " + www.text);
            var result = JsonUtility.FromJson<loginBackMsg>(www.text);
            if (result.rs == SUCCESS)
            {
                m_Username = m_RegisterName.text;
                m_Password = m_RegisterPassword.text;
                // success
                StartCoroutine(PostLogin(m_RegisterName.text, m_RegisterPassword.text));
            }
            else
            {
                ShowErrorTip(result.rs);
            }
        }
    }
    #endregion

    #region state
    /// <summary>
    /// Hides the four main panels, then enables at most one; None leaves all of them hidden.
    /// ForgetPasswordTip and PopupTip are not touched here, so they stay over whichever state is
    /// shown.
    /// </summary>
    private void ShowState(LoginState state)
    {
        m_ChooseLoginMode.gameObject.SetActive(false);
        m_Login.gameObject.SetActive(false);
        m_Register.gameObject.SetActive(false);
        m_UserAgreement.gameObject.SetActive(false);

        switch (state)
        {
            case LoginState.ChooseLoginMode:
                m_ChooseLoginMode.gameObject.SetActive(true);
                break;

            case LoginState.Login:
                m_Login.gameObject.SetActive(true);
                break;

            case LoginState.Register:
                m_Register.gameObject.SetActive(true);
                break;

            case LoginState.UserAgreement:
                m_UserAgreement.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Single entry point for state changes, keeping m_state in step with the visible panel.
    /// </summary>
    private void ChangeState(LoginState state)
    {
        ShowState(state);

        m_state = (int)state;
    }

    private int m_state;

    #endregion

    #region ChooseLoginMode
    private Button m_AccountLonginBtn;
    private Button m_GuestLonginBtn;

    public void InitChooseLoginMode()
    {
        m_ChooseLoginMode = Util.Get<Transform>(m_Root, "ChooseLoginMode");
        m_AccountLonginBtn = Util.Get<Button>(m_ChooseLoginMode, "AccountLoginBtn");
        m_AccountLonginBtn.onClick.AddListener(OnClickAccountLongin);
        m_GuestLonginBtn = Util.Get<Button>(m_ChooseLoginMode, "GuestLoginBtn");
        m_GuestLonginBtn.onClick.AddListener(OnClickGuestLongin);
    }

    /// <summary>
    /// Only the first tap reads the saved account into the input fields. Later taps just switch
    /// state, so anything typed in the fields since then is kept.
    /// </summary>
    private bool bLoadUserAccount = false;
    private void OnClickAccountLongin()
    {
        if (!bLoadUserAccount)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, strName, null, (DBCtrData dataUser) =>
            {
                if (dataUser != null && dataUser.ByteData != null)
                {
                    string loginaccount = Encoding.UTF8.GetString(dataUser.ByteData);
                    string[] lines = loginaccount.Split(':');
                    m_Username = lines[0];
                    m_Password = lines[1];

                    m_LoginName.text = m_Username;
                    m_LoginPassword.text = m_Password;
                }
                ChangeState(LoginState.Login);
            });
            bLoadUserAccount = true;
        }
        else
        {
            ChangeState(LoginState.Login);
        }
    }

    /// <summary>
    /// The guest path always registers first; PostGuestRegister then chains into PostGuestLogin.
    /// </summary>
    private void OnClickGuestLongin()
    {
        initGuestAccount();
        StartCoroutine(PostGuestRegister(m_GuestUsername, m_GuestPassword));
    }
    #endregion

    #region Login
    private Button m_LoginLoginBtn;
    private Button m_LoginCloseBtn;
    private Button m_LoginForgetPasswordBtn;
    private Button m_LoginRegisterBtn;

    private InputField m_LoginName;
    private InputField m_LoginPassword;

    public void InitLogin()
    {
        m_Login = Util.Get<Transform>(m_Root, "Login");
        m_LoginLoginBtn = Util.Get<Button>(m_Login, "LoginBtn");
        m_LoginLoginBtn.onClick.AddListener(LoginOnClickLogin);
        m_LoginCloseBtn = Util.Get<Button>(m_Login, "CloseBtn");
        m_LoginCloseBtn.onClick.AddListener(LoginOnClickClose);
        m_LoginForgetPasswordBtn = Util.Get<Button>(m_Login, "ForgetPasswordBtn");
        m_LoginForgetPasswordBtn.onClick.AddListener(LoginOnClickForgetPassword);
        m_LoginRegisterBtn = Util.Get<Button>(m_Login, "RegisterBtn");
        m_LoginRegisterBtn.onClick.AddListener(LoginOnClickRegister);

        m_LoginName = Util.Get<InputField>(m_Login, "InputFieldName");
        m_LoginPassword = Util.Get<InputField>(m_Login, "InputFieldPassword");
    }

    /// <summary>
    /// Client-side limits run before any request. The name must be 5 to 11 characters of any kind,
    /// and the password 3 to 11 ASCII letters or digits. For example, "abcd" fails the name check,
    /// and "abcde" with password "a_1" fails the password check.
    /// </summary>
    bool LocalCheckLogin()
    {
        if (m_LoginName.text.Length < 5 || m_LoginName.text.Length > 11)
        {
            ShowTip("用户名必须是5-11个数字或字母");
            return false;
        }

        if (m_LoginPassword.text.Length < 3 || m_LoginPassword.text.Length > 11 || !IsNumAndEnCh(m_LoginPassword.text))
        {
            ShowTip("密码必须是3-11个数字或字母");
            return false;
        }
        return true;
    }

    private void LoginOnClickLogin()
    {
        if (LocalCheckLogin())
            StartCoroutine(PostLogin(m_LoginName.text, m_LoginPassword.text));
    }

    private void LoginOnClickForgetPassword()
    {
        ShowForgetPassword();
    }

    private void LoginOnClickClose()
    {
        ChangeState(LoginState.ChooseLoginMode);
    }

    private void LoginOnClickRegister()
    {
        ChangeState(LoginState.Register);
    }
    #endregion

    #region Register
    private Button m_RegisterRegisterBtn;
    private Button m_RegisterCloseBtn;
    private Button m_RegisterUserAgreementBtn;
    private Toggle m_UserAgreementToggle;

    private InputField m_RegisterName;
    private InputField m_RegisterPassword;
    private InputField m_RegisterPassword2;

    public void InitRegister()
    {
        m_Register = Util.Get<Transform>(m_Root, "Register");
        m_RegisterRegisterBtn = Util.Get<Button>(m_Register, "RegisterBtn");
        m_RegisterRegisterBtn.onClick.AddListener(RegisterOnClickRegister);
        m_RegisterCloseBtn = Util.Get<Button>(m_Register, "CloseBtn");
        m_RegisterCloseBtn.onClick.AddListener(RegisterOnClickClose);
        m_RegisterUserAgreementBtn = Util.Get<Button>(m_Register, "UserAgreementBtn");
        m_RegisterUserAgreementBtn.onClick.AddListener(RegisterOnClickUserAgreement);

        m_RegisterName = Util.Get<InputField>(m_Register, "InputFieldName");
        m_RegisterPassword = Util.Get<InputField>(m_Register, "InputFieldPassword");
        m_RegisterPassword2 = Util.Get<InputField>(m_Register, "InputFieldPassword2");

        m_UserAgreementToggle = Util.Get<Toggle>(m_Register, "UserAgreementToggle");
    }

    /// <summary>
    /// Returns true only for a non-empty string made of ASCII letters and digits; the + quantifier
    /// rejects an empty string. A new Regex is built on each call.
    /// </summary>
    public static bool IsNumAndEnCh(String input)
    {
        String pattern = "^[A-Za-z0-9]+$";
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(pattern);
        return regex.IsMatch(input);
    }

    /// <summary>
    /// Checks stop at the first failure so only one tip shows. They run in this order: agreement
    /// toggle, name length, both passwords equal, then password length and characters.
    /// </summary>
    bool LocalCheckRegister()
    {
        if (!m_UserAgreementToggle.isOn)
        {
            ShowTip("请先接受《使用条款与用户协议》");
            return false;
        }

        if (m_RegisterName.text.Length < 5 || m_RegisterName.text.Length > 11)
        {
            ShowTip("用户名必须是5-11个数字或字母");
            return false;
        }

        if (m_RegisterPassword.text != m_RegisterPassword2.text)
        {
            ShowTip("两次输入的密码不一致");
            return false;
        }

        if (m_RegisterPassword.text.Length < 3 || m_RegisterPassword.text.Length > 11 || !IsNumAndEnCh(m_RegisterPassword.text))
        {
            ShowTip("密码必须是3-11个数字或字母");
            return false;
        }
        return true;
    }

    private void RegisterOnClickRegister()
    {
        if (LocalCheckRegister())
            StartCoroutine(PostRegister(m_RegisterName.text, m_RegisterPassword.text));
    }

    /// <summary>
    /// Closing the register panel goes back to the login panel, not to the chooser.
    /// </summary>
    private void RegisterOnClickClose()
    {
        ChangeState(LoginState.Login);
    }

    private void RegisterOnClickUserAgreement()
    {
        ChangeState(LoginState.UserAgreement);
    }
    #endregion

    #region UserAgreement
    private Button m_UserAgreementCloseBtn;

    public void InitUserAgreement()
    {
        m_UserAgreement = Util.Get<Transform>(m_Root, "UserAgreement");
        m_UserAgreementCloseBtn = Util.Get<Button>(m_UserAgreement, "ConfirmBtn");
        m_UserAgreementCloseBtn.onClick.AddListener(UserAgreementOnClickConfirm);
    }

    private void UserAgreementOnClickConfirm()
    {
        ChangeState(LoginState.Register);
    }
    #endregion

    #region ForgetPasswordTip
    private Button m_ForgetPasswordCloseBtn;

    public void InitForgetPasswordTip()
    {
        m_ForgetPasswordTip = Util.Get<Transform>(m_Root, "ForgetPasswordTip");
        m_ForgetPasswordCloseBtn = Util.Get<Button>(m_ForgetPasswordTip, "ConfirmBtn");
        m_ForgetPasswordCloseBtn.onClick.AddListener(HideForgetPassword);
    }

    private void ShowForgetPassword()
    {
        m_ForgetPasswordTip.gameObject.SetActive(true);
    }

    private void HideForgetPassword()
    {
        m_ForgetPasswordTip.gameObject.SetActive(false);
    }
    #endregion

    #region PopupTip
    private Text m_PopupTipText;
    private Coroutine m_TipCoroutine;

    public void InitPopupTip()
    {
        m_PopupTip = Util.Get<Transform>(m_Root, "PopupTip");
        m_PopupTipText = Util.Get<Text>(m_PopupTip, "Text");
    }

    /// <summary>
    /// Shows the tip, waits the given seconds, then hides it. ShowTip stops an older run so its
    /// delayed hide cannot cut a newer tip short.
    /// </summary>
    IEnumerator ShowTipimplement(float time)
    {
        m_PopupTip.gameObject.SetActive(true);

        yield return new WaitForSeconds(time);

        m_PopupTip.gameObject.SetActive(false);
    }

    /// <summary>
    /// Replaces the text at once and restarts the timer. For example, tip A at 0 s followed by tip
    /// B at 1 s hides at 2.5 s, because A's coroutine is stopped before it hides at 1.5 s.
    /// </summary>
    public void ShowTip(string txt, float time = 1.5f)
    {
        m_PopupTipText.text = txt;

        if (m_TipCoroutine != null)
            StopCoroutine(m_TipCoroutine);
        m_TipCoroutine = StartCoroutine(ShowTipimplement(time));
    }

    /// <summary>
    /// Codes with no case here, such as SUCCESS, OK and APP_ID_ERROR, leave txt empty and show
    /// nothing.
    /// </summary>
    public void ShowErrorTip(int ErrCode)
    {
        string txt = string.Empty;
        switch (ErrCode)
        {
            case FAIL:
                txt = "请求失败";
                break;
            case PARAM_FAIL:
                txt = "请求参数错误";
                break;
            case NO_CHANGE:
                txt = "数据没有更新";
                break;
            case CLOSE:
                txt = "充值关闭";
                break;
            case READLINE_USED:
                txt = "票据已经使用";
                break;
            case READLINE_FAIL:
                txt = "票据错误";
                break;
            case GAME_SERVER_ERROR:
                txt = "失败";
                break;
            case CALL_BACK_GM_ERROR:
                txt = "回调游戏服务器失败";
                break;
            case USER_NAME_DUPLICATE:
                txt = "账号存在";
                break;
            case USER_NAME_CREATE_FAIL:
                txt = "账号创建失败";
                break;
            case USER_NAME_NOT_EXIST:
                txt = "账号不存在";
                break;
            case PASS_WORD_ERROR:
                txt = "密码错误";
                break;
            case PASS_WORD_TOO_LONG:
                txt = "密码太长";
                break;
            case SAFE_PASS_EXIST:
                txt = "二级密保存在";
                break;
            case SAFE_PASS_NOT_EXIST:
                txt = "二级密保不存在";
                break;
            case SAFE_PASS_ERROR:
                txt = "二级密保错误";
                break;
            case USER_INFO_PHONE_EXIST:
                txt = "该账号已经绑定手机号码";
                break;
            case VIVO_TRAN_FAIL:
                txt = "失败";
                break;
            case IOS_RETURN_FAIL:
                txt = "ios验证失败";
                break;
            case CPORDERID_ERROR:
                txt = "商户订单错误";
                break;
            case SIGN_CHECK_FAIL:
                txt = "签名验证失败";
                break;
            case LOGIN_CHECK_ERROR:
                txt = "登录认证授权失败";
                break;
            case SEND_CODE_TIME_ERROR:
                txt = "短信验证码发送太频繁";
                break;
            case SEND_CODE_ERROR:
                txt = "短信验证码错误";
                break;
            default:
                break;
        }
        if (txt != string.Empty)
            ShowTip(txt);
    }
    #endregion

    /// <summary>
    /// ALIPAY is sent to the server as "other"; any type not listed maps to an empty string.
    /// </summary>
    public override string GetPayTypeStr(PayType pt)
    {
        switch (pt)
        {
            case PayType.IOS:
                return "ios";
            case PayType.GOOGLE:
                return "google";
            case PayType.ALIPAY:
                return "other";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Sets the pay type to ALIPAY before requesting an order. The price is truncated by the int
    /// cast, for example 6.99 becomes 6. other_param joins the gift package id, user id and target
    /// user id with "|".
    /// </summary>
    public override void Pay()
    {
        curPayType = PayType.ALIPAY;
        string payType = GetPayTypeStr(curPayType);
        GetPayOrder(payType, curSid.ToString(), curPriceID, (int)curPrice, curGiftPackageID.ToString() + "|" + curUserID + "|" + curToUserID.ToString());
    }

    /// <summary>
    /// cid is the numeric value of open_id. TryParse leaves it 0 when open_id is null or not an
    /// int, and the request is still sent. channelId "1" and clientType 2 are fixed for every
    /// order.
    /// </summary>
    public void GetPayOrder(string payType, string sid, string productId, int totalmoney, string otherParam)
    {
        string uid = m_open_id;
        string channelId = "1";
        int clientType = 2;
        int cid;
        Int32.TryParse(uid, out cid);
        StartCoroutine(PostPayOrder(appID, payType, sid, uid, channelId, productId, clientType, curCurrencyType, cid, totalmoney, otherParam));
    }
    /// <summary>
    /// The signed text joins the path and every field in alphabetical key order, then appKey. Each
    /// form field carries the same value as in that text, and only the masked text is logged.
    /// </summary>
    IEnumerator PostPayOrder(string appId, string payType, string sid, string uid, string channelId, string productId, int clientType, string currency, int cid, int totalmoney, string otherParam)
    {
        string test = RequestGetOrder + @"&appid=" + appId + @"&channelid=" + channelId + @"&cid=" + cid + @"&client_type=" + clientType + @"&currency=" + currency + @"&other_param=" + otherParam + 
                      @"&pay_type=" + payType + @"&productid=" + productId + @"&sid=" + sid + @"&totalmoney=" + totalmoney + @"&uid=" + uid + @"&" + appKey;
        Debuger.Log("get order url:" + HideKey(test));
        var sign = EncryptHMACSHA1(test, appKey);

        WWWForm form = new WWWForm();
        form.AddField("appid", appID);
        form.AddField("channelid", channelId);
        form.AddField("cid", cid);
        form.AddField("client_type", clientType);
        form.AddField("currency", currency);
        form.AddField("other_param", otherParam);
        form.AddField("pay_type", payType);
        form.AddField("productid", productId);
        form.AddField("sid", sid);
        form.AddField("totalmoney", totalmoney);
        form.AddField("uid", uid);
        form.AddField("sign", sign);
        WWW www = new WWW(s_PayServerURL + RequestGetOrder, form);
        yield return www;
        if (www.error != null)
        {
            Debuger.Log("error is get order:" + www.error + "  " + HideKey(test));
            ShowTip(www.error);
        }
        else
        {
            Debuger.Log("request ok get order: " + www.text);
            var result = JsonUtility.FromJson<getPayOrderBackMsg>(www.text);
            // trans_id becomes curOrderId, then the method dispatches on curPayType. The IOS
            // branch does nothing here, while GOOGLE and ALIPAY start their payment.
            if (result.rs == 0)
            {
                // success
                curOrderId = result.trans_id;
                if (curPayType == PayType.IOS)
                {
                }
                else if (curPayType == PayType.GOOGLE)
                {
                    this.GooglePay(curPriceID);
                }
                else if (curPayType == PayType.ALIPAY)
                {
                    this.Alipay(curOrderId);
                }
            }
            else
            {
                ShowErrorTip(result.rs);
            }
        }
    }

    /// <summary>
    /// Posts the purchase JSON and signature as the receipt, using the order id from get_order and
    /// environment 1.
    /// </summary>
    protected override void GooglePayCompleted(string googleTransID, string gDeveloperPayload, string gJson, string gSku, string gToken, string gSignature)
    {
        SendReceiptToFJ(googleTransID, GetPayTypeStr(curPayType), gJson, curOrderId.ToString(), gSignature, 1);
    }

    public void SendReceiptToFJ(string iosTransID, string payType, string receipt, string order, string signature, int environment)
    {
        StartCoroutine(PostReceipt(iosTransID, payType, receipt, order, signature, environment));
    }

    /// <summary>
    /// The signed text is built the same way as in PostPayOrder. BuyFinished runs for every reply
    /// that arrives, whatever rs is, and before any error tip; a transport error skips it and only
    /// shows the WWW error.
    /// </summary>
    IEnumerator PostReceipt(string platformTransID, string payType, string receipt, string order, string signature, int environment)
    {
        string test = RequestSendReceipt + @"&appid=" + appID + @"&environment=" + environment + @"&order=" + order + @"&pay_type=" + payType + @"&receipt=" + receipt + @"&signature=" + signature + @"&" + appKey;
        Debuger.Log("send receipt url:" + HideKey(test));
        var sign = EncryptHMACSHA1(test, appKey);

        WWWForm form = new WWWForm();
        form.AddField("appid", appID);
        form.AddField("environment", environment);
        form.AddField("order", order);
        form.AddField("pay_type", payType);
        form.AddField("receipt", receipt);
        form.AddField("signature", signature);
        form.AddField("sign", sign);
        WWW www = new WWW(s_PayServerURL + RequestSendReceipt, form);
        yield return www;
        if (www.error != null)
        {
            Debuger.Log("error is send receipt:" + www.error + "  " + HideKey(test));
            ShowTip(www.error);
        }
        else
        {
            Debuger.Log("request ok send receipt: " + www.text);
            var result = JsonUtility.FromJson<sendReceiptBackMsg>(www.text);
            BuyFinished(platformTransID);
            if (result.rs == 0)
            {
                // success
            }
            else
            {
                ShowErrorTip(result.rs);
            }
        }
    }
}
