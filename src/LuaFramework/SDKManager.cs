/*
 * Connects the game to native Android code and to several SDKs: crash reporting, analytics,
 * Helpshift support, Facebook login, a per-channel login and payment component, and push
 * registration. InitSDK must run first. When the SDK flag is on, it caches the Android activity
 * and the channel's Java class, and most later native helpers return empty or false while either
 * is null. Login, logout, exit, account and purchase calls go to the channelSDK component that
 * InitSDK adds. Domain resolution is asynchronous: ParseURL asks Java, SetIP takes the answer, a
 * 20-second coroutine falls back to NetManager.ParseUrlToIp, and either path passes the result to
 * update_check's setresult.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
using Helpshift;
using Facebook.Unity;

namespace LuaFramework
{

    /// <summary>
    /// Reset drops the cached native handles, the channel component, the shared support instance
    /// and the cached user data, so InitSDK has to run again before native calls can succeed.
    /// </summary>
    public class SDKManager : Base
    {
        /// <summary>
        /// Set only inside InitSDK when AppConst.bUseVelroZoSDK is on, and otherwise null; the
        /// native helpers below check it together with curclass before calling into Java.
        /// </summary>
        private AndroidJavaObject curActivity;
        /// <summary>
        /// Java class named by KeyConst.strMainClass for the current login type; its static methods
        /// do the clipboard, language, memory, URL resolution and push work.
        /// </summary>
        private AndroidJavaClass curclass;
        /// <summary>
        /// Channel component that InitSDK adds to this GameObject; it stays null for login types
        /// the switch does not handle, and then login, account and purchase calls do nothing.
        /// </summary>
        private channelSDK SDKScr = null;
        /// <summary>
        /// Static, so it is shared by every SDKManager instance; Reset on any instance nulls it,
        /// and the FAQ methods then do nothing.
        /// </summary>
        public static HelpshiftSdk _support;
        /// <summary>
        /// Set true once TalkingData, Helpshift and Facebook have started without an exception;
        /// Reset leaves it unchanged.
        /// </summary>
        public static bool bInitSdk = false;

        /// <summary>
        /// Attempt counter for GetGoogleAId; it is never reset, so the retry limit covers the whole
        /// session.
        /// </summary>
        private int n = 0;
        /// <summary>
        /// True from a successful Java resolve request until SetIP or the timeout handles it;
        /// whichever comes first clears it, so update_check receives one result per request.
        /// </summary>
        private bool bWaitForResult = false;
        /// <summary>
        /// Time of the last ParseURL call, used by SetIP to log how long Java took.
        /// </summary>
        private float fRecordTime = 0.0f;
        /// <summary>
        /// Languages listed here are answered without Java; both Chinese and ChineseSimplified map
        /// to zh-CN.
        /// </summary>
        static Dictionary<SystemLanguage, string> s_LanguageMap = new Dictionary<SystemLanguage, string>()
        {
            //简体中文
            {SystemLanguage.Chinese, "zh-CN"},
            {SystemLanguage.ChineseSimplified, "zh-CN"},
            //繁体中文
            {SystemLanguage.ChineseTraditional, "zh-TW"},
            //英文
            {SystemLanguage.English, "en"},
            //俄文
            {SystemLanguage.Russian, "ru"},
            //法文
            {SystemLanguage.French, "fr"},
            //德文
            {SystemLanguage.German, "de"},
            {SystemLanguage.Korean, "ko"},
            //日文
            {SystemLanguage.Japanese, "ja"},
            //西班牙
            {SystemLanguage.Spanish, "es"},
            //葡萄牙
            {SystemLanguage.Portuguese, "pt"},


        };

        /// <summary>
        /// Lazily caches the id from user data as a decimal string; it returns empty and tries
        /// again on every read until an id exists, and Reset clears the cache.
        /// </summary>
        public string strUserID
        {
            get
            {
                if (strCurID == string.Empty)
                {
                    object obj = gamemager.GetUserDataByKey("id");
                    if (obj != null)
                    {
                        long id = Convert.ToInt64(obj);
                        strCurID = id.ToString();
                    }
                }
                return strCurID;
            }
        }

        /// <summary>
        /// Same lazy caching as strUserID, for the user name; showFAQs passes it to Helpshift.
        /// </summary>
        private string strUserName
        {
            get
            {
                if (struser == string.Empty)
                {
                    object obj = gamemager.GetUserDataByKey("name");
                    if (obj != null)
                    {
                        struser = Convert.ToString(obj);
                    }
                }
                return struser;
            }
        }
        /// <summary>
        /// These three lists make each mission ID reach the tracker once per state until InitSDK or
        /// Reset empties them.
        /// </summary>
        private List<string> MissionStartList = new List<string>();
        private List<string> MissionCompleteList = new List<string>();
        private List<string> MissionFailtList = new List<string>();
        /// <summary>
        /// Created by SetAccountid; until then the level, name and server setters skip it but still
        /// update the event tracker.
        /// </summary>
        TDGAAccount account;
        string strCurID = string.Empty;
        string struser = string.Empty;
        /// <summary>
        /// Last domain given to ParseURL; SetIP and the timeout both fall back to resolving it
        /// locally.
        /// </summary>
        string strDomainUrl = string.Empty;
        public SDKManager() { }
        public channelSDK getChannelSDK()
        {
            return SDKScr;
        }
        public void InitSDK()
        {
            // Bugly starts outside the flag check, so crash reporting runs even when the other
            // SDKs are off.
            BuglyAgent.InitWithAppId("YOUR_BUGLY_APP_ID");

            //Enable the Exception Handler
            BuglyAgent.EnableExceptionHandler();

            // Emptying the mission lists lets missions be reported again after a re-init.
            MissionStartList.Clear();
            MissionCompleteList.Clear();
            MissionFailtList.Clear();
            // Every step below shares one try block, so an exception skips all the steps after it;
            // if Helpshift install throws, Facebook, bInitSdk, the Java init and the channel
            // component are all skipped.
            if (AppConst.bUseVelroZoSDK)
            {
                try
                {
                    Util.Log("start init sdk TalkingDataGA", true, false);
                    // App ID and channel are both chosen by indexing with AppConst.nLoginType.
                    TalkingDataGA.OnStart(KeyConst.strTalkingDataID[AppConst.nLoginType], KeyConst.strTalkingDataChanel[AppConst.nLoginType]);

                    Util.Log("start init sdk HelpshiftSdk", true, false);
                    _support = HelpshiftSdk.getInstance();
                    _support.install(KeyConst.strHelpShiftKey, KeyConst.strHelpShiftDomain, KeyConst.strHelpShiftID);


                    Util.Log("start init sdk face book", true, false);
                    SELDATEC.TSEventTracker.setDebugMode(false);
                    InitFB();
                    bInitSdk = true;

                    // Fetches Unity's current activity and hands it to the channel Java class's
                    // static init before any other native helper uses curclass.
                    AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    if (unityPlayer != null)
                    {
                        curActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                        curclass = new AndroidJavaClass(KeyConst.strMainClass[AppConst.nLoginType]);
                        curclass.CallStatic("init", curActivity);
                    }
                    // Only test_fj and google get a component; any other login type leaves SDKScr
                    // null.
                    switch (AppConst.nLoginType)
                    {
                        case (int)ChannelType.test_fj:
                            SDKScr = gameObject.AddComponent<FJSDK>();
                            if (SDKScr != null)
                            {
                                SDKScr.InitSDK(curActivity, curclass);
                            }
                            break;
                        case (int)ChannelType.google:
                            SDKScr = gameObject.AddComponent<channelSDK>();
                            if (SDKScr != null)
                            {
                                SDKScr.InitSDK(curActivity, curclass);
                            }
                            break;

                    }
                }
                catch (Exception e)
                {
                    Util.Log("Melvero SDK is error", true, false);
                    Util.Log(e.ToString(), true, false);
                }
            }
            // Without the platform SDKs, the test channel is still made, with a null activity and
            // class.
            else if(AppConst.nLoginType == (int)ChannelType.test_fj)
            {
                SDKScr = gameObject.AddComponent<FJSDK>();
                if (SDKScr != null)
                {
                    SDKScr.InitSDK(null,null);
                }
            }
        }
        //获取Google广告ID
        private void GetGoogleAId()
        {
            // The counter rises before the attempt, so failures count toward the limit. A success
            // cancels any repeating invoke of this method, and once n passes 10 (the eleventh
            // call) it is cancelled either way.
            n++;
            try
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

                string googleAid = jo.Call<string>("getGoogleAid");
                Util.Log("googleaid is " + googleAid + "\n" +
                "googleaid is " + googleAid + "\n" +
                "googleaid is " + googleAid + "\n" +
                "googleaid is " + googleAid + "\n" +
                "googleaid is " + googleAid + "\n" +
                "googleaid is " + googleAid + "\n" +
                "googleaid is " + googleAid + "\n" +
                "googleaid is " + googleAid + "\n" +
                "googleaid is " + googleAid + "\n" +
                "googleaid is " + googleAid + "\n" +
                "googleaid is " + googleAid + "\n" +
                "googleaid is " + googleAid + "\n");

                CancelInvoke("GetGoogleAId");
            }
            catch (Exception e)
            {
                Util.Log("getGoogleAid is error " + n + " time !" + e, true, false);
            }
            if (n > 10)
                CancelInvoke("GetGoogleAId");
        }

        /// <summary>
        /// Started by name from ParseURL so SetIP can stop it by name. After 20 seconds it falls
        /// back to local resolution only if no answer has cleared bWaitForResult.
        /// </summary>
        IEnumerator WaitForParseResult()
        {
            yield return new WaitForSeconds(20.0f);
            if (bWaitForResult == true)
            {
                bWaitForResult = false;
                Util.Log("Parse url " + strDomainUrl, true, false);
                Util.Log("Andorid Parse url Time out ", true, false);
                string strResult = NetManager.ParseUrlToIp(strDomainUrl); //解析失败就使用外部DLL解析
                Util.CallMethod("update_check", "setresult", strResult);
                Util.Log("TAG:Wait Wait Result Time Out ,Result is" + strResult, true, false);
            }
        }

        /// <summary>
        /// Ignores calls when no request is pending, such as a late answer after the timeout. An
        /// answer of "error" or an empty string is replaced by local resolution of strDomainUrl
        /// before being passed on.
        /// </summary>
        public void SetIP(string strResult)
        {
            if (bWaitForResult == false)
                return;
          
            Util.Log("TAG:Parse Time is " + (Time.realtimeSinceStartup - fRecordTime), true, false);
            bWaitForResult = false;        //如果不中途中断等待，C#会超时报错
            StopCoroutine("WaitForParseResult");
            Util.Log("TAG:Wait ParseURL Result is " + strResult, "Android Back");
            if (strResult == "error" || strResult == string.Empty)
            {
                Util.Log("TAG:Wait Result is error," + strResult, true, false);
                Util.Log("Parse url " + strDomainUrl, true, false);
                strResult = NetManager.ParseUrlToIp(strDomainUrl); //解析失败就使用外部DLL解析
            }
            Util.CallMethod("update_check", "setresult", strResult);
            Util.Log("TAG:Wait ParseURL Result is " + strResult, true, false);
        }
        /// <summary>
        /// Returns true when the request went to Java; strResult is then empty and the answer
        /// reaches update_check later. Returns false when strResult already holds the local
        /// resolution, so callers must check the return value before reading it.
        /// </summary>
        public bool ParseURL(string strURL, out string strResult)
        {
            strDomainUrl = strURL;
            Util.Log("Parse url " + strDomainUrl, true, false);
            fRecordTime = Time.realtimeSinceStartup;
            strResult = string.Empty;
            if (curActivity == null || curclass == null)
            {
                Util.Log("Java Activity is null, Restart fail!", true, false);
                strResult = NetManager.ParseUrlToIp(strURL); //解析失败就使用外部DLL解析
                return false;
            }
            try
            {
                curclass.CallStatic("PareseURL", strURL);
                // Set only after the Java call returns; if CallStatic throws, no wait flag or
                // timeout is left behind.
                bWaitForResult = true;
                StartCoroutine("WaitForParseResult");      //设置超时时间
            }
            catch (Exception e)
            {
                Util.Log(e.ToString(), true, false);
                strResult = NetManager.ParseUrlToIp(strURL); //解析失败就使用外部DLL解析
                return false;
            }

            return true;
        }
        public void ReStartGame()
        {

            Util.Log("Java Activity is null, Restart fail!", true, false);
            gamemager.RestartApp();

        }

        public void TurnToWeb(string strUrl)
        {
            Application.OpenURL(strUrl);
        }

        /// <summary>
        /// Mapped system languages return at once. Others ask Java's getLanguage with the activity,
        /// and give empty when the handles are missing or the call throws.
        /// </summary>
        public string GetLanguage()
        {

            if (s_LanguageMap.ContainsKey(Application.systemLanguage))
            {
                return s_LanguageMap[Application.systemLanguage];

            }

            if (curActivity == null || curclass == null)
            {
                Util.Log("Java Activity is null, getlanguage fail!", true, false);
                return string.Empty;
            }

            try
            {
                return curclass.CallStatic<string>("getLanguage", curActivity);
            }
            catch (Exception e)
            {
                Util.Log(e.ToString(), true, false);
            }

            return string.Empty;
        }

        /// <summary>
        /// A value that does not parse leaves fh at 0, so "abc" sends 0 to panel_chat's setinputh.
        /// </summary>
        public void setinputH(string strValue)
        {
            try
            {
                Util.Log("InputH is " + strValue, true, false);
                float fh = 0;
                float.TryParse(strValue, out fh);
                Util.CallMethod("panel_chat", "setinputh", fh);
            }
            catch (Exception e)
            {
                Util.Log(e.ToString(), true, false); ;
            }
        }

        /// <summary>
        /// Silently returns when InitSDK has not cached the Java handles; Java errors are logged,
        /// not thrown.
        /// </summary>
        public void SetClipBoard(string str)
        {
            if (curActivity == null || curclass == null)
            {
                Util.Log("Java Activity is null, getlanguage fail!", true, false);
                return;
            }

            try
            {
                curclass.CallStatic("setClipBoardText", curActivity, str);
            }
            catch (Exception e)
            {
                Util.Log(e.ToString(), true, false);
            }
        }

        /// <summary>
        /// Unlike SetClipBoard, the Java getter takes no activity argument.
        /// </summary>
        public string GetClipBoard()
        {

            if (curActivity == null || curclass == null)
            {
                Util.Log("Java Activity is null, getlanguage fail!", true, false);
                return string.Empty;
            }

            try
            {
                return curclass.CallStatic<string>("getClipBoardText");
            }
            catch (Exception e)
            {
                Util.Log(e.ToString(), true, false);
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns Java's memory report as its raw string, or empty when the handles are missing or
        /// the call fails.
        /// </summary>
        public string GetMemory()
        {
            if (curActivity == null || curclass == null)
            {
                Util.Log("Java Activity is null, getlanguage fail!", true, false);
                return string.Empty;
            }

            try
            {
                return curclass.CallStatic<string>("getCurPhoneMemInfo", curActivity);
            }
            catch (Exception e)
            {
                Util.Log(e.ToString(), true, false);
            }

            return string.Empty;
        }
        public void LoginToServer()
        {
            if (SDKScr != null)
                SDKScr.LoginToServer();
        }
        public void LoginOut()
        {
            if (SDKScr != null)
                SDKScr.LoginOut();
        }

        /// <summary>
        /// The channel gets its exit call first; gamemager.QuitGame runs even when no channel
        /// component exists.
        /// </summary>
        public void ExitGame()
        {
            if (SDKScr != null)
                SDKScr.ExitGame();
            gamemager.QuitGame();

        }
        /// <summary>
        /// Fixed values: empty name, empty version and type -1.
        /// </summary>
        public string channelName()
        {
            return string.Empty;
        }
        public string channelVersion()
        {
            return string.Empty;
        }
        public int channelType()
        {
            return -1;
        }
        /// <summary>
        /// Only the account id reaches the channel, as a decimal string; the name, server and gold
        /// arguments are not passed on.
        /// </summary>
        public void CreateNewAccount(long id, string strname, int serverid, int nGold)
        {
            if (SDKScr != null)
                SDKScr.RegisterSucces(id.ToString());
        }
        public void LoginSucces()
        {
            if (SDKScr != null)
                SDKScr.LoginSuccess();
        }

        public void SetIsLogin(bool bValue)
        {
        }
        public void SetLogOutStatus(bool bValue)
        {
        }
        public void SetChangeStatus(bool bValue)
        {
        }
        public bool IsChangeAccount()
        {
            return false;
        }
        public void LoginGame(int nRoleLV)
        {
        }
        public void RoleLVUp(int nLV)
        {
        }
        public void EnterServer()
        {
        }

        public void LoginGameRole()
        {
        }

        /// <summary>
        /// Sends the cached user id and name before opening FAQs; AutoShowFAQs instead uses the
        /// fixed id "1" and name "guest". Both do nothing before init or after Reset.
        /// </summary>
        public void showFAQs()
        {
            if (_support == null)
                return;
            _support.setNameAndEmail(strUserID, strUserName);
            _support.showFAQs();
        }

        public void AutoShowFAQs()
        {
            if (_support == null)
                return;
            _support.setNameAndEmail("1", "guest");
            _support.showFAQs();
        }

        /// <summary>
        /// OnInitComplete only logs, and OnHideUnity does nothing, so Facebook init changes no game
        /// state here.
        /// </summary>
        public void InitFB()
        {
            FB.Init(OnInitComplete, OnHideUnity);
        }

        /// <summary>
        /// Asks for three read permissions; HandleResult only logs the outcome and stores no token.
        /// </summary>
        public void LoginFB()
        {
            List<string> permissions = new List<string>();
            permissions.Add("public_profile");
            permissions.Add("email");
            permissions.Add("user_friends");
            FB.LogInWithReadPermissions(permissions, HandleResult);
        }
        private void OnInitComplete()
        {
            Util.Log("FB Init Success - Check log for details");
        }
        private void OnHideUnity(bool isGameShown)
        {

        }
        /// <summary>
        /// Checks in order: null result, error text, cancellation, non-empty raw result, and an
        /// empty response last, so an error is reported even if a raw result is present too.
        /// </summary>
        protected void HandleResult(IResult result)
        {
            if (result == null)
            {
                Util.Log("facebook is Null Response");
                return;
            }

            // Some platforms return the empty string instead of null.
            if (!string.IsNullOrEmpty(result.Error))
            {
                Util.Log("facebook Error Response:" + result.Error);
            }
            else if (result.Cancelled)
            {
                Util.Log("facebook Cancelled  Response:" + result.RawResult);
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
            {
                Util.Log("facebook Success Response " + result.RawResult);
            }
            else
            {
                Util.Log("facebook Empty Response");
            }
        }

        #region google pay
        /// <summary>
        /// The server id comes from gamemager. strPackageName is not passed on, and ProcessBuy gets
        /// null as its third argument, with strBuy fifth.
        /// </summary>
        public void BuyFromShop(string strBuy, int packageId, int count, string strPackageName, string strPriceBySDK, int nSDKPackID, long nReciveID)
        {
            if (SDKScr == null)
            {
                Util.Log("sdkscr is null", true, false);
                return;
            }
            Util.Log("BuyFromShop ***************", true, false);
            SDKScr.ProcessBuy(gamemager.GetServerID(), packageId, null, count, strBuy , strPriceBySDK , nSDKPackID,nReciveID);
        }
        #endregion

        #region GCM push
        /// <summary>
        /// Returns empty when the handles are missing; a Java exception is not caught here and
        /// reaches the caller, and both callers wrap the call in try.
        /// </summary>
        private string GetGCMRegID()
        {
            if (curActivity == null || curclass == null)
            {
                Util.Log("Java Activity is null, Get GCMRegID fail!", true, false);
                return string.Empty;
            }
            return curclass.CallStatic<string>("getGCMRegistrationToken");
        }

        /// <summary>
        /// Called only from SendMsgToServer after the handles have been checked.
        /// </summary>
        private void SetGCMDataToAnroid(string strURL)
        {
            curclass.CallStatic("setGCMData", strURL, gamemager.GetServerID().ToString(), strUserID);
        }

        /// <summary>
        /// Takes the first return value of the global getservergcmurl as a string, or empty when
        /// nothing is returned.
        /// </summary>
        private string GetGCMServerURL()
        {
            object[] obj = Util.CallGlobalMethod("getservergcmurl");
            if (obj == null || obj.Length == 0)
            {
                Util.Log("Get ServerURL Fail!!!!!!!!!!!!!!!!", true, false);
                return string.Empty;
            }

            return Convert.ToString(obj[0]);
        }
        /// <summary>
        /// With no token yet, SendGCM is scheduled every 60 seconds starting now, and the
        /// IsInvoking check keeps a second schedule from stacking. With a token, the data goes to
        /// Java and SendGCM runs once directly.
        /// </summary>
        public void SendMsgToServer()
        {

            if (curActivity == null || curclass == null)
            {
                Util.Log("Java Activity is null, start GCM fail!", true, false);
                return;
            }

            try
            {
                string strRegID = GetGCMRegID();
                if (strRegID == string.Empty)
                {
                    Util.Log("GCMRegistrationToken is null~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~", true, false);
                    if (!IsInvoking("SendGCM"))
                    {
                        InvokeRepeating("SendGCM", 0, 60);
                    }
                    return;
                }
                string serverUrl = GetGCMServerURL();
                if (serverUrl == string.Empty || serverUrl == null)
                {
                    Util.Log("Get ServerURL Fail!!!!!!!!!!!!!!!!", true, false);
                    return;
                }
                SetGCMDataToAnroid(serverUrl);
                SendGCM();
            }
            catch (Exception e)
            {
                Util.Log(e.ToString(), true, false);
            }
        }

        /// <summary>
        /// An empty token keeps the 60-second repeat running. A missing server URL, or a started
        /// request, cancels it. The request URL is serverUrl followed by /RegID?type=reg with the
        /// token, user id and server id appended as RegID, UID and zoneID.
        /// </summary>
        private void SendGCM()
        {
            if (curActivity == null || curclass == null)
            {
                Util.Log("Java Activity is null, start GCM fail!", true, false);
                return;
            }

            try
            {
                string strRegID = GetGCMRegID();
                if (strRegID == string.Empty)
                {
                    Util.Log("GCMRegistrationToken is null~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~ in invoke", true, false);
                    return;
                }

                string serverUrl = GetGCMServerURL();
                if (serverUrl == string.Empty || serverUrl == null)
                {
                    Util.Log("Get ServerURL Fail!!!!!!!!!!!!!!!! in invoke", true, false);
                    if (IsInvoking("SendGCM"))
                    {
                        CancelInvoke("SendGCM");
                    }
                    return;
                }

                string strGCMURL = serverUrl + "/RegID?type=reg" + "&RegID=" +
                                     strRegID + "&UID=" + strUserID + "&zoneID=" + gamemager.GetServerID();

                // The WWW request is started but not awaited, so the success log only means the
                // request was sent off.
                new WWW(strGCMURL);
                Util.Log("send gcm to server success", true, false);
                if (IsInvoking("SendGCM"))
                {
                    CancelInvoke("SendGCM");
                }

            }
            catch (Exception e)
            {
                Util.Log(e.ToString(), true, false);
            }
        }
        #endregion


        #region 特桐数据统计
        /// <summary>
        /// Sets the TalkingData account, which SetLV, SetUserName and SetServer need; the event
        /// tracker and Bugly get the same id.
        /// </summary>
        public void SetAccountid(string strID)
        {
            if (AppConst.bUseVelroZoSDK)
            {
                account = TDGAAccount.SetAccount(strID);//账户
                SELDATEC.TSEventTracker.setUserID(strID);
                BuglyAgent.SetUserId(strID);
            }

        }
        public void SetLV(int nLV)
        {
            if (AppConst.bUseVelroZoSDK)
            {
                if (account != null)
                {
                    account.SetLevel(nLV);
                }
                SELDATEC.TSEventTracker.setLevel(nLV);
            }
        }
        public void SetUserName(string strName)
        {
            if (AppConst.bUseVelroZoSDK)
            {
                if (account != null)
                {
                    account.SetAccountName(strName);
                }
                SELDATEC.TSEventTracker.setUserName(strName);
            }
        }
        public void SetServer(string strServer)
        {
            if (AppConst.bUseVelroZoSDK)
            {
                if (account != null)
                {
                    account.SetGameServer(strServer);
                }
                SELDATEC.TSEventTracker.setServerID(strServer);
            }
        }
        public void BuyItem(string strItem, int nCount, double fPrice)
        {
            if (AppConst.bUseVelroZoSDK)
            {
                TDGAItem.OnPurchase(strItem, nCount, fPrice);//道具购买

            }
        }
        public void UseItem(string strItem, int nCount)
        {
            if (AppConst.bUseVelroZoSDK)
            {
                TDGAItem.OnUse(strItem, nCount);//道具使用
            }
        }

        /// <summary>
        /// The ID is recorded before the flag check, so a repeat is dropped whether or not
        /// analytics is on.
        /// </summary>
        public void StartMission(string strID)
        {
          

            if (MissionStartList.Contains(strID))
                return;
            MissionStartList.Add(strID);

            if (AppConst.bUseVelroZoSDK)
            {
                TDGAMission.OnBegin(strID);//任务开始
            }

        }

        public void CompletedMission(string strID)
        {
            if (MissionCompleteList.Contains(strID))
                return;
            MissionCompleteList.Add(strID);

            if (AppConst.bUseVelroZoSDK)
            {
                TDGAMission.OnCompleted(strID);
            }
        }
        public void FailMission(string strID, string strCause)
        {
            if (MissionFailtList.Contains(strID))
                return;
            MissionFailtList.Add(strID);

            if (AppConst.bUseVelroZoSDK)
            {
                TDGAMission.OnFailed(strID, strCause);//任务失败
            }
        }
        #endregion

        /// <summary>
        /// Fresh lists replace the old ones. bInitSdk, account, the attempt counter and the wait
        /// flag are left as they are, and nulling the static _support affects every instance.
        /// </summary>
        public override void Reset()
        {
            curActivity = null;
            curclass = null;
            SDKScr = null;
            MissionStartList = new List<string>();
            MissionCompleteList = new List<string>();
            MissionFailtList = new List<string>();
            _support = null;
            strCurID = string.Empty;
            struser = string.Empty;
        }
    }
}
