/*
 * Boots the client and then serves as a shared hub for UI roots, settings, account data and
 * timing. Startup runs Awake (settings, version label), then Init and PostInitialize, which fit
 * the camera viewports and check the local database. A matching database version leads to
 * StartBaseLua; otherwise the database is rebuilt first. Later calls move on through
 * StartCheckUpdate, OnInitialize, InitEnd and LoadingFirst until the game Lua runs and bInit is
 * set. Scene objects under the GUIRoot tag are looked up lazily and cached in private fields,
 * nState tracks city (0) or world map (1), and database results arrive through dbmager callbacks,
 * many of them handed on to Lua functions.
 */
using UnityEngine;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections;
using LuaFramework;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

using System.Text;


namespace LuaFramework 
{
	public class GameManager : Base 
    {
        /// <summary>
        /// Bytes per megabyte (1024 × 1024 = 1048576). GetMemoryInfo divides profiler byte counts
        /// by it, so its logged values are in MB.
        /// </summary>
        public const float m_KBSize = 1024 * 1024;


        /// <summary>
        /// Cached font. The China getter loads the "ComingSoon" resource on first use, and Reset
        /// clears this field so the next access loads it again.
        /// </summary>
        private static UnityEngine.Font chinesefont = null;
        /// <summary>
        /// Lazy getter: a null cache, including a destroyed font that Unity compares equal to null,
        /// triggers Resources.Load. If the resource is missing or is not a Font, the cast gives
        /// null and the load is retried on every access.
        /// </summary>
        public static UnityEngine.Font China
        {
            get 
            {
                if(chinesefont == null)
                    chinesefont = Resources.Load("ComingSoon") as Font; 
                return chinesefont; 
            }
        }

        //连接信息
        public bool bDevelopMode = false;
        public string DevelopIp = string.Empty;
        public int DevelopPort = 2016;
        public bool bLocalServer = false;
        public string strLocalIP = "192.168.100.11";
        /// <summary>
        /// Set by Init to true when the device reports at most 2048 MB of system memory.
        /// </summary>
        public bool bUseSmallPic = false;
        public UnityEngine.UI.Text VerSionText;
        protected static bool initialize = false;

        //支付宝回调页面
        public string strAlipayCallback = string.Empty;

        //各种Panel root
        private GameObject guiparent = null;
        private LocalMsgBox msgbox = null;
        private Transform toplayertrans = null;
        private Transform up = null;
        private Image down = null;
        private Transform UIParent = null;
        private Transform OtherUIParent = null;
        private Transform bottomroot = null;
        private Transform logintrans = null;
        private Transform canvas2 = null;
        private Transform lineparent = null;
        private Transform guideparent = null;

        private Camera uicamera = null;

        //跳转游戏阶段状态
        public GameState CurState;

        /// <summary>
        /// Item ordering flag, loaded from the set_item setting (default on) and written by
        /// SaveSeting.
        /// </summary>
        public bool ItemOrderON = false;
        public bool bOptimize = false;
        /// <summary>
        /// True once the intro marker file exists in persistentDataPath; read in Start and set
        /// after the first playback.
        /// </summary>
        public bool m_bIsIntroVideo = false;
        /// <summary>
        /// Name of the empty marker file whose presence records that the intro video has already
        /// played on this install.
        /// </summary>
        public string m_strIntroVideoPlayed = "bIntroVideoPlayed";

        public Hashtable globalConstHash;

        #region 优化
        public delegate void ReturnBack();
        public ReturnBack UIBackFun = null;
        //设备性能
        private Phone_Performance_Level mPhoneLevel = Phone_Performance_Level.LEVEL_MAX;
        #endregion

        #region 声音
        public bool bSoundON = true;
        public bool bMusicON = true;
        public bool bEffectON = true;

        public int nMusicVolume = 100;
        public int nSoundVolume = 100;
        #endregion

        /// <summary>
        /// Server time in milliseconds given to SetSystemTime. GameTime pairs with it and holds the
        /// local unscaled clock in milliseconds at that same moment.
        /// </summary>
        private long SystemTime = 0; 
        private long GameTime = 0;  

        private string strContry = String.Empty;

        private Transform MainTrans = null;

        /// <summary>
        /// Returns the user table itself rather than a copy, so changes a caller makes are seen by
        /// every other reader. It is null before SetHash and after ResetGame.
        /// </summary>
        public Hashtable GetHash()
        {
            return UserHash;
        }
        private Hashtable UserHash = null; 

        //OpenUDID
        private string strmachineid = String.Empty; 
        /// <summary>
        /// Device identifier captured in Init from SystemInfo.deviceUniqueIdentifier; empty until
        /// then and again after Reset.
        /// </summary>
        public string MobileID {
            get { return strmachineid; } 
        }


        /// <summary>
        /// Cache for GetMeID. A value of 0 means not yet read, so ResetGame and Reset set it back
        /// to 0 to force a fresh read from UserHash.
        /// </summary>
        private long nUserID = 0;

        //gamestate
        private int nState = 0;


        //language
        private int nLanguage = -1;

        ///太极坐标处理
        private Canvas canva;
        private GraphicRaycaster RayCaster;
        private Transform worldtran;

        //受伤
        private GameObject beatkeffect = null;

        //交易
        private GameObject tradeObj = null;

         //sever
        private string strSever = String.Empty; 

        /// <summary>
        /// Wait panel instance created on first access to WaitObj. IsShowWaitObj reads this field
        /// directly, so it never creates the panel.
        /// </summary>
        private WaitPanel  waitscr= null;

        /// <summary>
        /// Saved login fields by index: 0 account, 1 password, 2 user id, 3 server id, 4 region id,
        /// 5 account type. The stored text puts account type fourth, so SetLocalData and
        /// GetAccountID remap the indices from 3 to 5.
        /// </summary>
        private string[] strAccountArray = new string[6]{string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty};

        //new player
        private bool bNew = false; 
        public bool bNewPlayer {
            get { return bNew; }
            set  { bNew = value; }
        }

        private Image coverImage = null;
        private BoxCollider covercollider = null;

        /// <summary>
        /// Transparent black and opaque black, used as the start and end colours of the cover fade
        /// on DownTrans.
        /// </summary>
        private Color HideColor;
        private Color ShowColor ;
        /// <summary>
        /// Callbacks that run once when the cover fade-in or fade-out completes; each is cleared
        /// after it runs.
        /// </summary>
        private Action ShowEventCall = null;
        private Action HideEventCall = null;

        float fLoadTime = 0;
        int nLogIndex = 0;
        bool bLogTime = true;

        private bool bCanScale = true;

        /// <summary>
        /// Ratios of the 720 × 1280 design size to the screen, set by SetViewPort. fScreenW is
        /// later recomputed against the viewport width actually used.
        /// </summary>
        private float fScreenW = 0f;
        private float fScreenH = 0f;

        /// <summary>
        /// Set true once the game Lua has been started in LoadingFirst; exposed as bInitGame.
        /// </summary>
        private bool bInit = false;
        /// <summary>
        /// Realtime in seconds at which the map load began, recorded in CreateMap.
        /// </summary>
        public float fLoadmapStart = 0f;

        /// <summary>
        /// Last focus state seen by OnApplicationFocus; nFocus counts how many times that state
        /// changed.
        /// </summary>
        private bool bFocus = true;
        private int nFocus = 0;

        private Camera guicamer = null;
        /// <summary>
        /// Lazily fetches the camera at Canvas/GuiCamera under GUIRoot. SetCameraSize and
        /// SetViewPort both change this camera.
        /// </summary>
        public Camera SceneCamera
        {
            get
            {
                if(guicamer == null)
                    guicamer = Util.Get<UnityEngine.Camera>(GUIRoot, "Canvas/GuiCamera");
                return guicamer;
            }
        }

       

        /// <summary>
        /// Shared buffer reused by SetLocalData and GetMemoryInfo. Each clears it by setting Length
        /// to 0 before appending.
        /// </summary>
        System.Text.StringBuilder strBuild = new System.Text.StringBuilder();

        string strAccount = string.Empty;
        /// <summary>
        /// Runs before Init. It clears the saved account fields, prepares the fade colours and
        /// writes the build version into the loading text if that object exists. It then loads
        /// saved settings, which may set the phone level that Init keeps, and reads the one-shot
        /// new-player flag.
        /// </summary>
        void Awake() 
        {
            for (int i = 0; i < 6; i++)
                strAccountArray[i] = string.Empty;

            HideColor = new Color(0f, 0f, 0f, 0f);
            ShowColor = new Color(0f, 0f, 0f, 1f);

            GameObject obj = GameObject.Find("GUIRoot/Canvas1/GuiCamera1/Cover/loading/Text");
            if (obj != null)
            {
                VerSionText = obj.GetComponent<UnityEngine.UI.Text>();
                if (VerSionText != null)
                {
                    VerSionText.text = "Version:" + AppConst.strGameVersion;
                }
            }
            
            LoadSetting();
            // The newplayer key counts as set only when it equals 1. It is deleted right away, so
            // later launches read 0 unless something stores it again.
            bNewPlayer = Util.GetInt("newplayer", 0) == 1 ;
            if (bNewPlayer)
                Util.RemoveData("newplayer");
        }

        /// <summary>
        /// Replaces the version label text; does nothing if Awake did not find the label.
        /// </summary>
        public void SetVersionText(string str)
        {
            if (VerSionText != null)
            {
                VerSionText.text = "Version:" + str;
            }
        }

        /// <summary>
        /// Shows or hides the world layer depending on nState. In the city (0) the whole Canvas is
        /// toggled; on the map (1) only Canvas3 is toggled, and map animations restart or stop to
        /// match. OtherRoot always follows bOtherRootAct.
        /// </summary>
        public void SetWorldActive(bool bWorldAct, bool bMainRootAct, bool bOtherRootAct, bool bBottomAct)
        {
            // Computed against the Canvas before any toggle, so it tells whether the city view
            // actually changes visibility. City animations are started or stopped only when it
            // does.
            bool bCange = !(Canvascr.gameObject.activeSelf == bWorldAct);
            if (nState == 0)
                Canvascr.gameObject.SetActive(bWorldAct);
            else
            {
                WorldObj.gameObject.SetActive(bWorldAct);
                if(bWorldAct)
                {
                    mapManager.ReSetAnima();
                }
                else
                {
                    mapManager.ExitAnima();
                }
            }

            OtherRoot.gameObject.SetActive(bOtherRootAct);

            //播放动画优化
            if (bCange && nGameState == 0)
            {
                if (!bWorldAct)
                    citymager.StopAllAnima();
                else
                {
                    // Restarting city animations also schedules Useef, which is started by its
                    // method name. Renaming Useef breaks this call without a compile error.
                    citymager.StartAllAnima();
                    //科技动画重新播放
                    StartCoroutine("Useef");
                }
            }
        }

        /// <summary>
        /// Waits one second of scaled time, then asks the Lua panel_cityeffect to run checkworld.
        /// </summary>
        System.Collections.IEnumerator Useef()
        {
            yield return new WaitForSeconds(1);
            Util.CallMethod("panel_cityeffect", "checkworld");
        }
       

        #region UI接口
        /// <summary>
        /// Finds the object tagged Main on first use and caches its Transform. It fails with an
        /// exception if no such object exists.
        /// </summary>
        public Transform GameTrans
        {
            get
            {
                if (MainTrans == null)
                    MainTrans = GameObject.FindGameObjectWithTag("Main").transform;
                return MainTrans;
            }
        }

        /// <summary>
        /// Not cached: each access looks up Canvas1/ip/Text again.
        /// </summary>
        public UnityEngine.UI.Text IpText
        {
            get 
            {
                return Util.Get<UnityEngine.UI.Text>(GUIRoot, "Canvas1/ip/Text");
            }
        }

        /// <summary>
        /// Root of all the UI lookups below, found by the GUIRoot tag and cached. Unity treats
        /// destroyed objects as null, so this cache and the other lazy caches here refresh after
        /// their object is destroyed.
        /// </summary>
        public GameObject GUIRoot
        {
            get
            {
                if (guiparent == null)
                    guiparent = GameObject.FindWithTag("GUIRoot");
                return guiparent;
            }
        }

        /// <summary>
        /// Creates the loading_tips prefab on first access and parents it under Canvas1/GuiCamera1
        /// at the local origin with unit scale. It then caches the LocalMsgBox, which lets CheckDB
        /// show an error before any Lua UI exists.
        /// </summary>
        public LocalMsgBox LocalBox
        {
            get
            {
                if (msgbox == null)
                {
                    GameObject obj = Resources.Load("loading_tips") as UnityEngine.GameObject;
                    obj = GameObject.Instantiate(obj);
                    obj.transform.SetParent(Util.Get<Transform>(GUIRoot, "Canvas1/GuiCamera1"));
                    obj.transform.localPosition = Vector3.zero;
                    obj.transform.localScale = Vector3.one;
                    msgbox = obj.GetComponent<LocalMsgBox>();
                }
                return msgbox;
            }
        }

        public Transform TopLayerTrans
        {
            get
            {
                if (toplayertrans == null)
                    toplayertrans = Util.Get<Transform>(GUIRoot, "Canvas2");
                return toplayertrans;
            }
        }

        public Transform UpTrans
        {
            get
            {
                if (up == null)
                    up = Util.Get<Transform>(GUIRoot, "Canvas1/GuiCamera1/Cover/Up");
                return up;
            }
        }

        public Image DownTrans
        {
            get
            {
                if (down == null)
                    down = Util.Get<Image>(GUIRoot, "Canvas1/GuiCamera1/Cover/Down");
                return down;
            }
        }

        /// <summary>
        /// Returns MainRoot under Canvas1/GuiCamera1; the Transform is cached only after it has
        /// been found.
        /// </summary>
        public Transform WindowRoot
        {
            get
            {
                if (UIParent == null)
                {
                    GameObject obj = Util.Get<Transform>(GUIRoot, "Canvas1/GuiCamera1/MainRoot").gameObject;
                    if (obj != null)
                        UIParent = obj.transform;
                }
                return UIParent;
            }
        }

        public Transform OtherRoot
        {
            get
            {
                if (OtherUIParent == null)
                {
                    GameObject obj = Util.Get<Transform>(GUIRoot, "Canvas1/GuiCamera1/OtherRoot").gameObject;
                    if (obj != null)
                        OtherUIParent = obj.transform;
                }
                return OtherUIParent;
            }
        }

        /// <summary>
        /// Uses Transform.FindChild with a path relative to GUIRoot. The result is null if the path
        /// does not exist, and in that case the lookup runs again on the next access.
        /// </summary>
        public Transform BottomRoot
        {
            get
            {
                if (bottomroot == null)
                    bottomroot = GUIRoot.transform.FindChild("Canvas1/GuiCamera1/BottomRoot");
                return bottomroot;
            }
        }

        public Transform LoginRoot
        {
            get
            {
                if (logintrans == null)
                    logintrans = GUIRoot.transform.FindChild("Canvas1/GuiCamera1/LoginRoot");
                return logintrans;
            }
        }

        public Transform Canvas2
        {
            get
            {
                if (canvas2 == null)
                    canvas2 = GUIRoot.transform.FindChild("Canvas2");
                return canvas2;
            }
        }


        public Transform LineRoot
        {
            get
            {
                if (lineparent == null)
                    lineparent = Util.Get<Transform>(GUIRoot, "Canvas3/ScrollView/Viewport/Content/Map/LineRoot");

                return lineparent;
            }
        }

        public Transform GuideRoot
        {
            get
            {
                if (guideparent == null)
                    guideparent = Util.Get<Transform>(GUIRoot, "Canvas1/GuiCamera1/GuideRoot");

                return guideparent;
            }
        }

        public Camera UICam
        {
            get
            {
                if (uicamera == null)
                    uicamera = Util.Get<Camera>(GUIRoot, "Canvas1/GuiCamera1");
                return uicamera;
            }
        }

        /// <summary>
        /// Current view: 0 for the city and 1 for the world map, set by CreateCity and CreateMap.
        /// </summary>
        public int nGameState
        {
            get {return nState;}
        }


        public int nLang
        {
            get { return nLanguage; }
        }

        /// <summary>
        /// Default language code used when none is saved: 3 for a Chinese system language
        /// (simplified or generic), 2 for any other.
        /// </summary>
        public int nBaseLang
        {
            get
            {
                if (Application.systemLanguage == SystemLanguage.ChineseSimplified ||
                    Application.systemLanguage == SystemLanguage.Chinese)
                    return 3;
                return 2;
            }
        }

        #region 设置全局静止点击事件，显示锁屏
        /// <summary>
        /// GraphicRaycaster on GUIRoot/Canvas, cached on first access.
        /// </summary>
        public GraphicRaycaster RayCasterScr 
        {
            get 
            {
                if (RayCaster == null)
                    RayCaster = Util.Get<GraphicRaycaster>(GUIRoot, "Canvas");
                return RayCaster;
            }
        }

        /// <summary>
        /// Canvas that hosts the city view; SetWorldActive toggles it while nState is 0.
        /// </summary>
        public Canvas Canvascr
        {
            get
            {
                if (canva == null)
                    canva = Util.Get<Canvas>(GUIRoot, "Canvas");
                return canva;
            }
        }

        /// <summary>
        /// Canvas3 transform, the map layer that SetWorldActive toggles while nState is 1.
        /// </summary>
        public Transform WorldObj
        {
            get
            {
                if (worldtran == null)
                    worldtran = Util.Get<Transform>(GUIRoot, "Canvas3");
                return worldtran;
            }
        }

        /// <summary>
        /// Hit effect object under GuiCamera1, toggled by ShowBeAtkAnima.
        /// </summary>
        private GameObject BeAtk
        {
            get
            {
                if (beatkeffect == null)
                    beatkeffect = GUIRoot.transform.FindChild("Canvas1/GuiCamera1/BeAtk").gameObject; ;
                return beatkeffect;
            }
        }

        private GameObject TradeEffect
        {
            get
            {
                if (tradeObj == null)
                    tradeObj = GUIRoot.transform.FindChild("Canvas1/GuiCamera1/Trade").gameObject;
                return tradeObj;
            }
        }

        public string SeverIP
        {
            get { return strSever; }
            set { strSever = value; }
        }


        /// <summary>
        /// Creates the WaitPanel prefab on first access under LoginRoot, at the local origin with
        /// unit scale, and caches its component.
        /// </summary>
        public WaitPanel WaitObj 
        {
            get 
            {
                if (waitscr == null)
                {
                    GameObject obj = Resources.Load("WaitPanel") as UnityEngine.GameObject;
                    obj = GameObject.Instantiate(obj);
                    obj.transform.SetParent(this.LoginRoot);
                    obj.transform.localPosition = Vector3.zero;
                    obj.transform.localScale = Vector3.one;
                    waitscr = obj.GetComponent<WaitPanel>();
                }
                return waitscr;
            }
        }
        #endregion

        /// <summary>
        /// Image on the Cover object; SetGameCoverEnable toggles it together with CoverBox.
        /// </summary>
        private Image CoverPic
        {
            get
            {
                if (coverImage == null)
                {
                    coverImage =Util.Get<Image>(GUIRoot, "Canvas1/GuiCamera1/Cover");
                }
                return coverImage;
            }
        }
        private BoxCollider CoverBox
        {
            get
            {
                if (covercollider == null )
                {
                    covercollider = Util.Get<UnityEngine.BoxCollider>(GUIRoot, "Canvas1/GuiCamera1/Cover");
                }
                return covercollider;
            }
        }

        /// <summary>
        /// 获取WAit状态
        /// </summary>
        public bool IsShowWaitObj()
        {
            // Reads only the cached panel, so a panel that was never created counts as hidden and
            // is not created here.
            if (waitscr == null)
                return false;
            return waitscr.gameObject.activeSelf;
        }
        #endregion


        #region 资源包路径
        /// <summary>
        /// 资源地址路径
        /// </summary>
        private List<string> downloadFiles = new List<string>();
        #endregion

        #region 视频 pre
        /// <summary>
        /// Checks the intro marker and plays the intro video only if it has never played on this
        /// install.
        /// </summary>
        void Start()
        {
            GetPlayIntroVideoRecord();
            // if first time to play intro video play it
            if (!GameManager.gamemager.m_bIsIntroVideo)
            {
                GameManager.gamemager.PlayIntroVideo();
            }
        }
        /// <summary>
        /// Sets m_bIsIntroVideo from whether the marker file exists in persistentDataPath.
        /// </summary>
        public void GetPlayIntroVideoRecord()
        {
            string path = Application.persistentDataPath + "/" + m_strIntroVideoPlayed;
            m_bIsIntroVideo = File.Exists(path);
        }
        /// <summary>
        /// Starts the full-screen intro with hidden controls on a black background. It then creates
        /// the empty marker file if it was missing, so Start skips the video on the next launch.
        /// </summary>
        public void PlayIntroVideo()
        {
            Handheld.PlayFullScreenMovie("intro.mp4", Color.black, FullScreenMovieControlMode.Hidden);
            if(!m_bIsIntroVideo)
            {
                FileStream fs = File.Create(Application.persistentDataPath + "/" + m_strIntroVideoPlayed);
                // Closing the returned stream releases the file handle. The file is only a flag
                // and stays empty.
                fs.Close();
                m_bIsIntroVideo = true;
            }
        }

        #endregion

        #region 判断字符串

        /// <summary>
        /// 验证可用字符
        /// </summary>
        /// <param name="strInfo"></param>
        public bool CheckNameRegexp(string strInfo, string strMatch)
        {
            // Builds a new Regex from the caller's pattern on each call. Match succeeds on a match
            // anywhere in the text unless the pattern itself anchors with ^ and $.
            Regex r = new Regex(strMatch);
            Match m = r.Match(strInfo);
            return m.Success;
        }

        public bool CheckUserName(string strInfo)
        {
            // In .NET, \w also matches letters outside ASCII, so names in other scripts count
            // toward the 4 to 32 characters.
            Regex r = new Regex("^\\w{4,32}$");
            Match m = r.Match(strInfo);
            bool bValue = m.Success;
            if (bValue == false)
            {
                // The lookahead requires 4 to 30 word, dot or hyphen characters before the @. The
                // text must end with a dot followed by at least two word characters, such as
                // ".com".
                r = new Regex("^(?=[\\w.-]{4,30}@)(\\w)+([-.]\\w+)*@(\\w)+([-.]\\w+)*(\\.\\w{2,})$");
                m = r.Match(strInfo);
                bValue = m.Success;
            }

            return bValue;
        }
        /// <summary>
        /// 验证限制密码4-32位
        /// </summary>
        /// <param name="strInfo"></param>
        /// <returns></returns>
        public bool CheckPassword(string strInfo)
        {
            // Only word characters are allowed, so a password with punctuation or spaces is
            // rejected; the length must be 4 to 32.
            Regex r = new Regex("^\\w{4,32}$");
            Match m = r.Match(strInfo);
            return m.Success;
        }
        #endregion


        /// <summary>
        /// Maps system memory in MB to a level: up to 1500 gives LEVEL_512M, 1501 to 2500 gives
        /// LEVEL_1024M, and above 2500 gives LEVEL_2048M. For example, 2048 MB gives LEVEL_1024M.
        /// </summary>
        protected void SetPhoneLevel()
        {
            if (SystemInfo.systemMemorySize <= 1500)
                mPhoneLevel = Phone_Performance_Level.LEVEL_512M;
            else if (SystemInfo.systemMemorySize > 1500 && SystemInfo.systemMemorySize <= 2500)
                mPhoneLevel = Phone_Performance_Level.LEVEL_1024M;
            else if (SystemInfo.systemMemorySize > 2500)
                mPhoneLevel = Phone_Performance_Level.LEVEL_2048M;
        }

        #region 程序初始化
        /// <summary>
        /// Frame rate set in Init and restored by OnApplicationFocus when focus returns.
        /// </summary>
        public static int TargetFPS = 30;
        /// <summary>
        /// Entry point of startup. It must follow Awake, because the phone level is derived from
        /// memory only when LoadSetting left it at LEVEL_MAX. It ends with PostInitialize, which
        /// starts the database check, and then reports 10 of 100 on the loading bar.
        /// </summary>
        public void Init()
        {
            // Registers this instance with Util before anything else that may look it up.
            Util.gamemager = this;
            
            //Create SDK
            SDKMager.InitSDK();

            bUseSmallPic = SystemInfo.systemMemorySize <= 2048;

            if (mPhoneLevel == Phone_Performance_Level.LEVEL_MAX)
                SetPhoneLevel();

            strmachineid = UnityEngine.SystemInfo.deviceUniqueIdentifier;

            Application.targetFrameRate = TargetFPS;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.runInBackground = true;

            // With vSyncCount at 0, Unity honours targetFrameRate instead of syncing to the
            // display refresh.
            QualitySettings.vSyncCount = 0;
            MathScr.InitAnimaHash();

            SetGameStartLog(GameStartTimeNode.Game_Start);
            PostInitialize();

            UpdateMager.RefreshProcess(10, 100); 
        }

        /// <summary>
        /// Maps a key to a device value: platform gives the runtime platform, device_name the
        /// operating system string, device_id the device type and open_udid the unique identifier.
        /// os_version and unknown keys return an empty string.
        /// </summary>
        public String GetSystemInfo(string strName)
        {
            String result = String.Empty;
            switch (strName)
            {
                case "platform":
                    result = UnityEngine.Application.platform.ToString();
                    break;
                case "os_version":
                    break;
                case "device_name":
                    result = UnityEngine.SystemInfo.operatingSystem;
                    break;
                case "device_id":
                    result = UnityEngine.SystemInfo.deviceType.ToString();
                    break;
                case "open_udid":
                    result = UnityEngine.SystemInfo.deviceUniqueIdentifier;
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Fits the viewports first, then starts the database check that drives the rest of the
        /// boot chain.
        /// </summary>
        void PostInitialize()
        {
            SetViewPort();
            CheckDB();
        }
        #endregion


        #region 屏幕适配
        public float fCurW
        {
            get { return fScreenW; }
        }

        public float fCurH
        {
            get { return fScreenH; }
        }


        public bool CanScale()
        {
            return bCanScale;
        }

        public void SetCanScale(bool bValue)
        {
            bCanScale = bValue;
        }


        /// <summary>
        /// Sets the orthographic size to 640 × fValue, clamped to the range 256 to 1150. For
        /// example, 1 gives 640, 2 gives 1280 and is clamped to 1150, and 0.3 gives 192 and is
        /// raised to 256.
        /// </summary>
        public void SetCameraSize(float fValue = 1)
        {
            float fActualValue = 640f * fValue;
            fActualValue = fActualValue > 1150f ? 1150f : fActualValue;
            fActualValue = fActualValue < 256f ? 256f : fActualValue;
            SceneCamera.orthographicSize = fActualValue;
        }

        /// <summary>
        /// Switches the Cover image and its BoxCollider together; each one is skipped if it is
        /// absent.
        /// </summary>
        public void SetGameCoverEnable(bool bValue)
        {
            if (CoverPic != null)
                CoverPic.enabled = bValue;
            if(CoverBox != null)
                CoverBox.enabled = bValue;
        }

        public void SetGraphicEnable(bool bVlaue)
        {
        }

        /// <summary>
        /// Computes design-to-screen ratios. Unless the screen is close to 9:16, it also confines
        /// the scene, UI and map cameras to a centred 9:16 strip.
        /// </summary>
        void SetViewPort()
        {

            int nW = Screen.width;
            int nH = Screen.height;

            // Ratios of the 720 × 1280 design size to the real screen; they are kept even when the
            // method returns early.
            fScreenW = 720f / (nW);
            fScreenH = 1280f / (nH);

            float scaleHeight;
            float fDstH = 9f / 16f;
            float viewAspect = (float)nW / (float)nH;
            // An aspect within 0.1 of 9:16 counts as a match. So 1080 × 1920 (aspect 0.5625) keeps
            // full-screen cameras, with fScreenW = fScreenH = 0.667.
            if (Mathf.Abs(fDstH - viewAspect) < 0.1f)
                return;

            float fX = 0;
            float fY = 0.0f;
            float fWidth = 1.0f;
            float fHeight = 1f;

            Util.Log("Cur Screen nW " + nW + "nH" + nH);
            // The height used for the strip is capped at 1280 pixels, and the strip width is that
            // height times 9/16.
            if (nH > 1280)
            {
                scaleHeight = 1280;
            }
            else
            {
                scaleHeight = nH;
            }

            float fCurW = scaleHeight * fDstH;
            Util.Log("Cur Screen W " + fCurW.ToString("f3") + "H " + scaleHeight.ToString("f1"));

            // Example 768 × 1024: the aspect is 0.75 and the strip width is 1024 × 0.5625 = 576.
            // That gives fX = (768 − 576) × 0.5 / 768 = 0.125 and fWidth = 0.75. If the strip is
            // not narrower than the screen, the full width is kept.
            if (fCurW < nW)
            {
                fX = (nW - fCurW) * 0.5f / nW;
                fWidth = fCurW / nW;
                Util.Log("Camera Value X " + fX.ToString("f4") + "WValue " + fWidth.ToString("f4"));
            }

            // Recomputed against the strip width. In the 768 × 1024 example, 720 / 576 = 1.25,
            // which matches fScreenH = 1280 / 1024.
            fScreenW = 720f / (fWidth * nW);
            Rect newRect = new Rect(fX, fY, fWidth, fHeight);
            SceneCamera.rect = newRect;


            // The same rect is applied to the scene camera, the UI camera and the map camera so
            // that their views line up.
            Camera UICamer = Util.Get<Camera>(GUIRoot, "Canvas1/GuiCamera1");
            UICamer.rect = newRect;

            UICamer = Util.Get<Camera>(GUIRoot, "Canvas3/MapCamera");
            UICamer.rect = newRect;

            return;
        }
        #endregion

       
        #region GameSeting 基础保存设置
        /// <summary>
        /// Reads saved switches with a default of 1 (on). The phone level is loaded only when its
        /// key exists, leaving LEVEL_MAX otherwise so that Init can derive it. The language falls
        /// back to nBaseLang.
        /// </summary>
        private void LoadSetting()
        {
            bMusicON = Util.GetInt(SettingType.set_music.ToString(), 1) == 1 ? true : false;
            bSoundON = Util.GetInt(SettingType.set_sound.ToString(), 1) == 1 ? true : false;
            ItemOrderON = Util.GetInt(SettingType.set_item.ToString(), 1) == 1 ? true : false;

            if (Util.HasKey(SettingType.set_phonelv.ToString()))
                mPhoneLevel = (Phone_Performance_Level)Util.GetInt(SettingType.set_phonelv.ToString(), 1); 

            nLanguage = Util.GetInt(SettingType.set_Lang.ToString(), nBaseLang);
        }

        /// <summary>
        /// Writes the music, sound and item switches, the phone level and the given language.
        /// </summary>
        public void SaveSeting(int nlang)
        {
            Util.SetInt(SettingType.set_music.ToString(), bMusicON ? 1 : 0);
            Util.SetInt(SettingType.set_sound.ToString(), bSoundON ? 1 : 0);
            Util.SetInt(SettingType.set_item.ToString(), ItemOrderON ? 1 : 0);
            Util.SetInt(SettingType.set_phonelv.ToString(), (int)mPhoneLevel);

            Util.SetInt(SettingType.set_Lang.ToString(), nlang);
        }

        /// <summary>
        /// Changes the language in memory and saves it immediately. RefreshByLanguageChange must be
        /// called separately to redraw buildings.
        /// </summary>
        public void SetLanguage(int nValue)
        {
            nLanguage = nValue;
            Util.SetInt(SettingType.set_Lang.ToString(), nValue);
        }

        #endregion


        /// <summary>
        /// Applies the change to musicMager first, then records it. The value reaches storage only
        /// when SaveSeting runs.
        /// </summary>
        public void SetMusicOn(bool bValue)
        {
            musicMager.EnableMusic(bValue);
            bMusicON = bValue;
        }

        public void SetSoundOn(bool bValue)
        {
            musicMager.EnableSound(bValue);
            bSoundON = bValue;
        }

        public void SetItemOrder(bool bValue)
        {
            ItemOrderON = bValue;
        }

        public string GetUserAccount()
        {
            return strAccount;
        }

        /// <summary>
        /// Called once the local database opens; requests the BGXML map data from mapManager.
        /// </summary>
        public void DBOpenSuccessCallBack()
        {
            mapManager.GetMapData("BGXML");
        }

        /// <summary>
        /// Opens the existing database and compares its stored version with AppConst.strDBVersion.
        /// A match continues to StartBaseLua; an empty or different version closes the database and
        /// rebuilds it through SetNewDB. With no database file, the rebuild starts directly.
        /// </summary>
        void CheckDB()
        {
            Logmager.AddDataToList("boot", "checkdb", "boot");
            SetGameStartLog(GameStartTimeNode.Game_CheckDB); 
            CurState = GameState.Game_CheckDB;
            if (File.Exists(Application.persistentDataPath + "/DataFile.db"))
            {
                Util.Log("存在DB!!!");
                // The open result is handled asynchronously. A null or failed result shows a
                // message box and logs the failure, while success loads map data; progress reaches
                // 15 in both cases.
                dbmager.SetDBCtr(DBCtrlType.Type_Open, Application.persistentDataPath + "/DataFile.db", null, delegate(DBCtrData dbdata)
                {
                    if (dbdata == null || !dbdata.bSucces)
                    {
                        gamemager.LocalBox.OPenMsg("DB Order is error \nPlease restart game.", MsgType.None);
                        Logmager.AddDataToList("boot", "dbopenfail", "boot");
                        Util.Log("DB打开失败");
                        Logmager.AddTalkingDataGAEvent("DBOpenFail");
                    }
                    else
                    {
                        Logmager.AddDataToList("boot", "dbopenok", "boot");
                        DBOpenSuccessCallBack();
                    }
                    UpdateMager.RefreshProcess(15, 100);
                });
                // The version is read through a separate request, so the boot path is chosen by
                // this callback and not by the open callback.
                GetVersionNum(delegate(string strDBID)
                {
                    Util.Log("save dbversion " + strDBID);
                    Util.Log("local dbversion " + AppConst.strDBVersion);
                    // A missing versionid key arrives as an empty string and is treated like a
                    // mismatch.
                    if (strDBID.Equals(string.Empty) || strDBID.Equals(AppConst.strDBVersion) == false)
                    {
                        Util.Log("版本比较失败，删除DB，创建新DB");
                        // SetNewDB runs from the close callback, so the file is deleted only after
                        // the close request is answered.
                        dbmager.SetDBCtr(DBCtrlType.Type_Close, string.Empty, null, delegate(DBCtrData data) 
                                                                                {
                                                                                    SetNewDB();
                                                                                });
                    }
                    else
                    {
                        SetGameStartLog(GameStartTimeNode.Game_CheckDBOK); 
                        Util.Log("版本比较成功，开始初始化");
                        StartBaseLua();
                    }
                });
            }
            else
            {
                UpdateMager.RefreshProcess(12, 100);
                SetNewDB();
            }
        }

        /// <summary>
        /// Loads the saved account fields and starts the Lua bundle. GetAccountID fills
        /// strAccountArray asynchronously.
        /// </summary>
        public void StartBaseLua()
        {
            GetAccountID();

            this.LuaManager.InitLuaBundle();
        }

        /// <summary>
        /// Starts the loading music and the Lua state, then preloads the newui images. It then
        /// either runs the version update check (UpdateMode) or goes straight to OnInitialize.
        /// </summary>
        public void StartCheckUpdate()
        {
            SetGameStartLog(GameStartTimeNode.Game_LoadBaseLua);
            musicMager.PlayBacksound("loading");
            this.LuaManager.InitStart();

            SetGameStartLog(GameStartTimeNode.Game_LoadLUADll);

            //基础资源加载
            imagemager.LoadDependImage("newui"); 

            if (AppConst.UpdateMode)
            {
                Logmager.AddDataToList("boot", "startupdate", "boot");
                Util.Log("开始更新");
                UpdateMager.GetLocalVersion();
            }
            else
            {
                Util.Log("开始加载游戏");
                gamemager.OnInitialize();
            }            
        }

        public void ShowTradeAnima(bool bShow)
        {
            TradeEffect.SetActive(bShow);
        }

        public void ShowBeAtkAnima(bool bShow)
        {
            BeAtk.SetActive(bShow);
        }

        /// <summary>
        /// Deletes any existing database file and starts the coroutine that copies in a fresh one.
        /// If the delete throws, the error is only logged and no copy is started.
        /// </summary>
        private void SetNewDB()
        {
            string path = Application.persistentDataPath + "/DataFile.db";
            if (File.Exists(path))
            {
                Util.Log("存在DB ! 删除DB");
                try
                {
                    File.Delete(path);
                    Util.Log("开始转移DB !");
                    UpdateMager.RefreshProcess(30, 100);
                    StartCoroutine(dbmager.LoadFormWWWForAndroid());
                }
                catch (Exception e)
                {
                    Util.Log(e.Message);
                }
            }
            else
            {
                Util.Log("开始转移DB !");
                StartCoroutine(dbmager.LoadFormWWWForAndroid());
            }
           
        }

        /// <summary>
        /// 开始热更新
        /// </summary>
        public void OnInitialize()
        {
            // Closes the gateway socket before loading game Lua. In LuaServerMode the Lua data is
            // fetched by a coroutine; otherwise progress jumps to 81 and InitEnd runs at once.
            UpdateMager.CloseGateWaySocket();

            Logmager.AddDataToList("boot", "startloadgame", "boot");
            CurState = GameState.Game_LoadLua;

            if (AppConst.LuaServerMode)
                StartCoroutine(UpdateMager.GetLuaDataFormSeverByBuildModel());
            else
            {
                UpdateMager.RefreshProcess(81, 100); 
                InitEnd();
            }
        }

        /// <summary>
        /// Both branches run InitializeForEdit; LuaBundleMode only adds a progress report of 70
        /// afterwards.
        /// </summary>
        public void InitEnd()
        {
            if (AppConst.LuaBundleMode)
            {
                InitializeForEdit();
                UpdateMager.RefreshProcess(70, 100);
            }
            else
                InitializeForEdit();
                         
        }

        public bool bInitGame
        {
            get { return bInit; }
        }

        /// <summary>
        /// Takes a table of panels to create, each entry a Hashtable with name and fun, and then
        /// finishes boot. It adds the guide root, runs the game Lua once the flag images have
        /// loaded, and preloads the remaining image sets.
        /// </summary>
        public void LoadingFirst(Hashtable hash)
        {
            if (hash.Count > 0)
            {
                // Each created panel moves the bar within 70 to 80; with 4 panels the step is 10 /
                // 4 = 2.5. An empty table skips panel creation entirely.
                float fValue = 10f / hash.Count;
                int nIndex = 0;
                foreach (DictionaryEntry entry in hash)
                {
                    Hashtable subdata = (Hashtable)entry.Value;
                    Panelmager.CreatePanelObj(((string)subdata["name"]), Convert.ToInt32(subdata["fun"]), delegate()
                    {
                        UpdateMager.RefreshProcess((int)(70f + fValue * nIndex), 100);
                    });

                    nIndex++;
                }
            }

            InitGuideRoot();

            // The game Lua starts only in this callback, after the flag bundle has loaded. bInit
            // becomes true here, so bInitGame stays false until then.
            imagemager.LoadImageAb("flag", "test", () =>
            {
                SetGameStartLog(GameStartTimeNode.Game_LoadGameLua);
                Logmager.AddDataToList("boot", "startinitgame", "boot");
                UpdateMager.RefreshProcess(83, 100);
                CurState = GameState.Game_ConnectSever;
                Util.Log("Start Game!");
                this.LuaManager.RunGameLua();
                SetGameStartLog(GameStartTimeNode.Game_RequireLua);
                bInit = true;
            });

            Panelmager.preEffectAB("uieffect");
            imagemager.LoadDependImage("equip_material", delegate() { SetGameStartLog(GameStartTimeNode.Game_UiPic_equip_material); });
            imagemager.LoadDependImage("uipic", delegate() { SetGameStartLog(GameStartTimeNode.Game_UiPic_uipic); });
            imagemager.LoadDependImage("item", delegate() { SetGameStartLog(GameStartTimeNode.Game_UiPic_item); });
            imagemager.LoadDependImage("mapback", delegate() { SetGameStartLog(GameStartTimeNode.Game_UiPic_mapback); });
        }


        /// <summary>
        /// Preloads common images and database entries, then runs the load_first Lua file and its
        /// startload function.
        /// </summary>
        public void InitializeForEdit() 
        {
            PreLoadFun();
            this.LuaManager.DoFile("load_first");
            Util.CallMethod("load_first", "startload");
        }

        /// <summary>
        /// Logs an error and does nothing if mapManager is null.
        /// </summary>
        public void preCreateMap()
        {
            if (mapManager == null)
            {
                Util.LogError("MapManger is null!!!!");
                return;
            }

            mapManager.preLoadLocalMap();
        }

        /// <summary>
        /// Switches to the world map. It sets nState to 1 at once and fades the cover to black. In
        /// the fade callback it frees UI images, records the start time, loads the map and exits
        /// the city. With the SDK flag set, a tracker error is logged and ignored.
        /// </summary>
        public void CreateMap(string strName)
        {
            if (AppConst.bUseVelroZoSDK)
            {
                try
                {
                    SELDATEC.TSEventTracker.trackEnterScene("WorldMap");
                }
                catch (Exception)
                {
                    Util.Log("Tapfun SDK is error by trackEnterScene(WorldMap)");
                }
            }
            nState = 1;// now real load map
            ShowCoverImage(delegate()
            {
                imagemager.ClearAllUiPic();
                fLoadmapStart = Time.realtimeSinceStartup;
                if(mapManager == null)
                {
                    Util.LogError("MapManger is null!!!!");
                    return;
                }
                mapManager.LoadLocalMap();
                citymager.ExitCity();
            });
        }

        /// <summary>
        /// Requests image bundles and three database entries ahead of use; their results are not
        /// awaited here.
        /// </summary>
        public void PreLoadFun()
        {
            imagemager.LoadImageAb("shop_pic", "test");
            imagemager.LoadImageAb("worldbuild", "test");
            imagemager.LoadImageAb("build", "test");
            imagemager.LoadDependImage("heroicon");

            dbmager.SetDBCtr(DBCtrlType.Type_Get, "buildboard_pic", null, null, null, true);
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "buildboard_text", null, null, null, true);
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "effectfile", null, null, null, true);
        }

        /// <summary>
        /// Yields a frame between steps and waits for the city's own preCreateMap coroutine to
        /// finish. It then prepares the map and clears the current server in Lua. The bar ends at
        /// 90 on the first city entry and at 100 otherwise.
        /// </summary>
        IEnumerator preCreateCityImpl()
        {
            yield return 1;

            yield return StartCoroutine(citymager.preCreateMap());
            
            preCreateMap();

            yield return 1;
            Util.CallMethod("panel_serverlist", "clearcurserver");
            yield return 1;
            if (citymager.bFirstEnterCity)
            {
                UpdateMager.RefreshProcess(90, 100);
            }
            else
            {
                UpdateMager.RefreshProcess(100, 100);
            }
            
        }

        public void preCreateCity()
        {
            StartCoroutine(preCreateCityImpl());
        }

        /// <summary>
        /// Switches back to the city. It sets nState to 0 and stops map animations. After the cover
        /// fade it shows the guide root and frees UI images only if the city already exists. It
        /// then sets the city ground layout, exits the map and enables the main panel.
        /// </summary>
        public void CreateCity()
        {
            if (AppConst.bUseVelroZoSDK)
            {
                try
                {
                    SELDATEC.TSEventTracker.trackEnterScene("City");
                }
                catch (Exception)
                {
                    Util.Log("Tapfun SDK is error by TSEventTracker.trackEnterScene(City)");
                }
            }
            nState = 0;//After change state
            mapManager.ExitAnima();
            ShowCoverImage(delegate()
            {
                GuideRoot.gameObject.SetActive(true);
                if (citymager.IsCreateCity)
                    imagemager.ClearAllUiPic();
                citymager.SetMapData("cityground", 8, 4, 512, 512);

                mapManager.ExitMap();
                Util.CallMethod("panel_main", "Enable");
                Util.CallMethod("panel_serverlist", "clearcurserver");
            });
        }

        /// <summary>
        /// Redraws buildings in the current view: the city when nState is 0, otherwise the map.
        /// </summary>
        public void RefreshByLanguageChange()
        {
            if (nState == 0)
                citymager.RefreshBuild();
            else
                mapManager.RefreshBuildData();
        }

        /// <summary>
        /// Clears map, city, march, war, cache and UI state and forgets the user, so GetMeID reads
        /// a new id after the next SetHash.
        /// </summary>
        public void ResetGame()
        {
            mapManager.ExitMap();
            citymager.ReSetCity();
            marchmager.ResetMarch();
            Warmager.ResetWarMarch();
            Cachemager.ClearCurMapData();
            Panelmager.ClearAllUI();
            nUserID = 0;
            UserHash = null;
        }

        /// <summary>
        /// Reads the loginout key and passes its success flag to the Lua function, then queues
        /// deletion of the key.
        /// </summary>
        public void CheckIsCreateNewAccount(LuaInterface.LuaFunction func)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "loginout", null, delegate(DBCtrData data)
            {
                if (func != null)
                    func.Call(data.bSucces);
            });
            dbmager.SetDBCtr(DBCtrlType.Type_Del, "loginout", null);
        }

        /// <summary>
        /// Returns CurState as its integer value, which Update compares with Game_Playing.
        /// </summary>
        public int GetGameState()
        {
            return (int)CurState;
        }

        /// <summary>
        /// Values outside 0 to 12 are ignored but still return true. The parameter hides the nState
        /// field, so only CurState changes here. Game_ConnectSever, Game_StartGame and Game_LogFail
        /// return the result of NetManager.CompareIP, and Game_Playing starts the Lua city effects.
        /// </summary>
        public bool SetCurGameState(int nState)
        {
            if (nState < 0 || nState > 12)
                return true;

            CurState = (GameState)nState;
            switch (CurState)
            {
                case GameState.Game_ConnectSever:
                case GameState.Game_StartGame:
                case GameState.Game_LogFail:
                    return NetManager.CompareIP();
                case GameState.Game_Playing:
                    Util.CallGlobalMethod("start_city_effects");
                    break;
                default:
                    break;
            }
            return true;
        }

        #region 渲染层级

        #region 点击效果
        /// <summary>
        /// Loads a prefab asynchronously from an already loaded bundle, instantiates it and hands
        /// it to act. A null bundle, request or asset ends the coroutine without calling act.
        /// Afterwards a timer with delay 10 asks dbmager to remove the bundle by name.
        /// </summary>
        System.Collections.IEnumerator CreateGameObject(String strAB, AssetBundle ab, System.Action<GameObject> act)
        {
            if (ab == null)
                yield break;

            AssetBundleRequest requestEffect = ab.LoadAssetAsync<GameObject>(strAB);
            yield return requestEffect;
            if (requestEffect == null)
                yield break;
            if (requestEffect.asset == null)
                yield break;

            UnityEngine.Object pre = requestEffect.asset;
            GameObject effect = GameObject.Instantiate(pre) as GameObject;
            act(effect);

            TimerManager.Add(10, delegate(object p) { dbmager.RemoveBundle((string)p); }, strAB);
            yield return 0;
        }

        /// <summary>
        /// Requests the bundle under the lowercased name and starts CreateGameObject with the
        /// original name when it arrives.
        /// </summary>
        public void LoadPrefabInAB(String strAB, System.Action<GameObject> act)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, strAB.ToLower() , null, null,
                delegate(AssetBundle ab)
                {
                    StartCoroutine(CreateGameObject(strAB, ab, act));
                }
                , true);
        }

        /// <summary>
        /// Skips loading when GuideRoot already exists. Otherwise it loads the prefab, names it
        /// GuideRoot so that the getter finds it, and parents it while keeping its local transform
        /// (worldPositionStays false).
        /// </summary>
        public void InitGuideRoot()
        {

            if (Util.Get<Transform>(gamemager.GUIRoot, "Canvas1/GuiCamera1/GuideRoot") != null)
                return;

            LoadPrefabInAB("GuideRoot", delegate(GameObject go)
            {
                go.SetActive(true);
                go.transform.name = "GuideRoot";
                go.transform.SetParent(Util.Get<Transform>(gamemager.GUIRoot, "Canvas1/GuiCamera1"), false);
            });
        }
        #endregion
        #endregion

        /// <summary>
        /// Clears memory, closes Lua if present, unloads unused assets and forces a garbage
        /// collection; Reset calls this as well.
        /// </summary>
        void OnDestroy()
        {
            Util.ClearMemory();
            if (LuaManager != null)
            {
                LuaManager.Close();
            }
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            Util.Log("~GameManager was destroyed");
        }

        /// <summary>
        /// Finds the object by name anywhere in the scene and asks its UIAttrBindParent to refresh.
        /// It does nothing if either is missing.
        /// </summary>
        public void UpdatePanel(string panelName)
        {
            GameObject obj = GameObject.Find(panelName);
            if (obj != null)
            {
                UIAttrBindParent bind = obj.GetComponent<UIAttrBindParent>();
                if (bind != null)
                    bind.UpdateData();
            }
        }

        /// <summary>
        /// Tears down like OnDestroy, then returns fields and caches to their starting values so
        /// the lazy getters look objects up again. Some values differ from a fresh load:
        /// ItemOrderON becomes false and the language becomes 2.
        /// </summary>
        public override void Reset()
        {
            OnDestroy();

            chinesefont = null;
            bLocalServer = false;
            bUseSmallPic = false;

            VerSionText = null;
            initialize = false;

            downloadFiles = new List<string>();

            m_bIsIntroVideo = false;
            CurState = GameState.Game_None;

            bSoundON = true;
            bMusicON = true;
            ItemOrderON = false;
            bEffectON = true;
            nMusicVolume = 100;
            nSoundVolume = 100;

            bOptimize = false;
            mPhoneLevel = Phone_Performance_Level.LEVEL_MAX;

            globalConstHash = null;

            MainTrans = null;

            strContry = String.Empty;

            UserHash = null;
            nUserID = 0;

            toplayertrans = null;
            up = null;
            down = null;
            UIParent = null;
            OtherUIParent = null;
            bottomroot = null;
            logintrans = null;
            lineparent = null;
            guideparent = null;
            uicamera = null;

            strmachineid = String.Empty;

            nState = 0;
            nLanguage = 2;

            //catch
            RayCaster = null;
            canva = null;
            worldtran = null;

            beatkeffect = null;
            tradeObj = null;

            strSever = String.Empty;

            waitscr = null;


            bNew = false;
            // Elements of the new array are null rather than empty strings. GetServerID and
            // GetRegionID still return 0 for them, because TryParse fails on null.
            strAccountArray = new string[6];

            fLoadTime = 0;
            nLogIndex = 0;
            bLogTime = true;

            guicamer = null;
            
            bCanScale = true;

            strBuild = new System.Text.StringBuilder();

            strAccount = string.Empty;

            bInit = false;
            bFocus = true;
            nFocus = 0;
        }


        private Button loginbtn;
        /// <summary>
        /// The click listener is added only when the button is first looked up, so each click runs
        /// OpenLogin once while the cache is kept. Reset does not clear loginbtn.
        /// </summary>
        public Button Login_Btn
        {
            get
            {
                if (loginbtn == null)
                {
                    loginbtn = Util.Get<Button>(GUIRoot, "Canvas1/GuiCamera1/Cover/loading/loginbtn");
                    loginbtn.onClick.AddListener(this.OpenLogin);
                }
                return loginbtn;
            }
        }
        private void OpenLogin()
        {
            SDKMager.LoginToServer();
        }


        #region 点击事件监测相关
        /// <summary>
        /// Converts the mouse position to a world point through the UI camera.
        /// </summary>
        public Vector3 GetMousePos()
        {
            return UICam.ScreenToWorldPoint(Input.mousePosition);
        }

        /// <summary>
        /// Escape calls the Lua quitgame function. A left click during Game_Playing sends its world
        /// position to the Lua ClickButtonEffect function.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Util.CallGlobalMethod("quitgame");
            }

            if (Input.GetMouseButtonDown(0))
            {
                if (GetGameState() == (int)GameState.Game_Playing)
                {
                    //设置Game的用户行为
                    if(UICam != null)
                        Util.CallGlobalMethod("ClickButtonEffect", UICam.ScreenToWorldPoint(Input.mousePosition));
                }
            }
        }
        #endregion

        #region 运行状态处理
        public void RestartApp()
        {
            AppFacade.RestartApp();
        }

        /// <summary>
        /// Stores the text as UTF-8 under strKey and calls func with no arguments when the write
        /// completes.
        /// </summary>
        public void SetDataToDB(string strKey, string strInfo, LuaInterface.LuaFunction func = null)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Updata, strKey, System.Text.Encoding.UTF8.GetBytes(strInfo), delegate(DBCtrData data)
            {
                if (func != null)
                    func.Call();
            });
        }

        public void SavePrivateChatList(string data)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Updata, "privatechat", System.Text.Encoding.UTF8.GetBytes(data));
        }
        /// <summary>
        /// Calls func with the decoded text, or with an empty string when nothing is stored under
        /// privatechat.
        /// </summary>
        public void LoadPrivateChatList(LuaInterface.LuaFunction func)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "privatechat", null, delegate(DBCtrData data)
                {
                    if (data.ByteData == null)
                    {
                        if (func != null)
                            func.Call(string.Empty);
                    }
                    else
                    {
                        string jsonstr = System.Text.Encoding.UTF8.GetString(data.ByteData);
                        if (func != null)
                            func.Call(jsonstr);
                    }
                });
        }


        public void SaveBlackList(string data, string key)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Updata, key, System.Text.Encoding.UTF8.GetBytes(data));
        }
        /// <summary>
        /// Same as LoadPrivateChatList but with a caller-given key, matching SaveBlackList.
        /// </summary>
        public void LoadBlackList(LuaInterface.LuaFunction func, string key)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, key, null, delegate(DBCtrData data)
            {
                if (data.ByteData == null)
                {
                    if (func != null)
                        func.Call(string.Empty);
                }
                else
                {
                    string jsonstr = System.Text.Encoding.UTF8.GetString(data.ByteData);
                    if (func != null)
                        func.Call(jsonstr);
                }
            });
        }

        /// <summary>
        /// Passes the stored version text to call, or an empty string when the key holds no data.
        /// </summary>
        public void GetVersionNum(System.Action<string> call)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "versionid", null, delegate(DBCtrData dbdata)
            {

                if (dbdata.ByteData == null)
                {
                    if (call != null)
                        call(string.Empty);
                }
                else
                {
                    if (call != null)
                    {
                        call(System.Text.Encoding.UTF8.GetString(dbdata.ByteData));
                    }
                }
            });
        }

        public void SetVersionNum()
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Updata, "versionid", System.Text.Encoding.UTF8.GetBytes(AppConst.strDBVersion));
        }

        /// <summary>
        /// Stores the fields as one comma-joined UTF-8 string under userdata, in the order account,
        /// password, user id, account type, server id, region id. It also mirrors them into
        /// strAccountArray using the array's own index order. A comma inside any value would shift
        /// the fields when they are read back.
        /// </summary>
        public void SetLocalData(string straccount, string strpass, string struserid, string serverid, string regionid,string accounttype, LuaInterface.LuaFunction fun = null)
        {
            strBuild.Length = 0;
            strBuild.Append(straccount);
            strBuild.Append(",");
            strBuild.Append(strpass);
            strBuild.Append(",");
            strBuild.Append(struserid);
            strBuild.Append(",");
            strBuild.Append(accounttype);

            //add serverid
            strBuild.Append(",");
            strBuild.Append(serverid);
            strBuild.Append(",");
            strBuild.Append(regionid);

            dbmager.SetDBCtr(DBCtrlType.Type_Updata, "userdata", System.Text.Encoding.UTF8.GetBytes(strBuild.ToString()), delegate(DBCtrData data)
                    {
                        if(fun != null)
                            fun.Call();
                    });

            // The array indices differ from the stored order: account type goes to index 5, server
            // id to 3 and region id to 4.
            strAccountArray[0] = straccount;
            strAccountArray[1] = strpass;
            strAccountArray[2] = struserid;
            strAccountArray[5] = accounttype;
            strAccountArray[3] = serverid;
            strAccountArray[4] = regionid;
        }

        /// <summary>
        /// Reads userdata and, if it splits into at least six parts, maps them back into
        /// strAccountArray. Shorter data or a failed read leaves the array unchanged.
        /// </summary>
        public void GetAccountID()
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "userdata", null, delegate(DBCtrData data)
            {
                if (data.bSucces)
                {
                    string outstr = System.Text.Encoding.UTF8.GetString(data.ByteData);
                    string[] strArray = outstr.Split(',');
                    if (strArray.Length >= 6)
                    {
                        strAccountArray[0] = strArray[0];
                        strAccountArray[1] = strArray[1];
                        strAccountArray[2] = strArray[2];
                        strAccountArray[5] = strArray[3];
                        strAccountArray[3] = strArray[4];
                        strAccountArray[4] = strArray[5];
                    }
                }
            });
        }

        //由于数据判断异常，此处判空兼容一下
        public int GetServerID()
        {
            // TryParse sets nValue to 0 on failure, so an empty, null or non-numeric server id
            // returns 0.
            int nValue;
            int.TryParse(strAccountArray[3], out nValue);
            return nValue;
        }
        //由于数据判断异常，此处判空兼容一下
        public int GetRegionID()
        {
            int nValue;
            int.TryParse(strAccountArray[4], out nValue);
            return nValue;
        }

        /// <summary>
        /// Sends all six fields to the Lua getuseid function in array order: account, password,
        /// user id, server id, region id, account type.
        /// </summary>
        public void GetRecordAccount()
        {
            Util.CallGlobalMethod("getuseid", strAccountArray[0], strAccountArray[1], strAccountArray[2], strAccountArray[3], strAccountArray[4], strAccountArray[5]);
        }

		/// <summary>
		/// Splits the stored serverip text on commas and passes its first two parts to func. A
		/// failed read passes "none" twice.
		/// </summary>
		public void GetServerIp(LuaInterface.LuaFunction func = null)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "serverip", null, delegate(DBCtrData data)
            {
                if (data.bSucces)
                {
                    string str = System.Text.Encoding.UTF8.GetString(data.ByteData);
                    string[] ary = str.Split(',');
                    if (func != null)
                        func.Call(ary[0], ary[1]);
                }
                else
                {
                    if (func != null)
                        func.Call("none", "none");
                }
            });
        }

        public void SetServerIp(string strIP)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Updata, "serverip", System.Text.Encoding.UTF8.GetBytes(strIP));
        }

        /// <summary>
        /// Stores the country in memory and in PlayerPrefs; choosing one ends new-player status.
        /// </summary>
        public void SetContry(string str)
        {
            strContry = str;
            PlayerPrefs.SetString("contry", str);
            if (bNewPlayer)
                bNew = false;
        }

        /// <summary>
        /// Loads from PlayerPrefs only while the cached value is empty. PlayerPrefs returns an
        /// empty string when the key is absent, so the lookup then repeats on every call.
        /// </summary>
        public string GetContry()
        {
            if (strContry == string.Empty)
            {
                strContry = PlayerPrefs.GetString("contry");
            }

            return strContry;
        }

        /// <summary>
        /// Keeps the user table and, with the SDK flag set, passes its id, the current server and
        /// its name to SDKMager. Any exception there is logged, and the table is still kept.
        /// </summary>
        public void SetHash(Hashtable hash)
        {
            UserHash = hash;

            if (AppConst.bUseVelroZoSDK)
            {
                try
                {
                    SDKMager.SetAccountid(Convert.ToString(UserHash["id"]));
                    SDKMager.SetServer(strSever);
                    SDKMager.SetUserName(Convert.ToString(UserHash["name"]));
                }
                catch (Exception e)
                {
                    Logmager.AddDataToList("SDKError1", e.ToString());
                    Util.Log("Tapfun sdk is erroe by set attribe");
                }

            }
        }



        /// <summary>
        /// Only replaces existing keys: new keys are ignored, and nothing happens before SetHash.
        /// </summary>
        public void UpdateUserdata(string strKey, object dataobj)
        {
            if (UserHash == null)
                return;

            if (UserHash.ContainsKey(strKey))
            {
                UserHash[strKey] = dataobj;
            }
        }
       
        public object GetUserDataByKey(string strkey)
        {
            if (UserHash == null)
                return null;

            return UserHash[strkey];
        }

        /// <summary>
        /// Walks nested tables one key at a time; for example, ("alliance", "id") returns
        /// UserHash["alliance"]["id"]. A null user table, no keys or a missing first key gives
        /// null.
        /// </summary>
        public object GetUserDataByKeyArray(params object[] strKey)
        {
            if (UserHash == null || strKey.Length == 0)
                return null;

            int length = strKey.Length;
            object obj = UserHash[(string)strKey[0]];
            if (obj == null)
                return null;

            for (int i = 1; i < length; ++i)
            {
                obj = ((Hashtable)obj)[(string)strKey[i]];
            }
            return obj;
        }

        public int GetFlagId()
        {
            return Convert.ToInt32(UserHash["national_flag"]);
        }

        /// <summary>
        /// Reads the id from UserHash once and caches it until ResetGame or Reset sets the cache
        /// back to 0.
        /// </summary>
        public Int64 GetMeID()
        {
            if (nUserID == 0)
                nUserID = Convert.ToInt64(UserHash["id"]);
            return nUserID;
        }

        int land_home_server_id = 0;
        /// <summary>
        /// Prefers land_home_server_id and falls back to home_server_id when that is 0. A missing
        /// key also converts to 0, because Convert.ToInt32 maps null to 0.
        /// </summary>
        public int Get_land_home_server_id()
        {
            land_home_server_id =  Convert.ToInt32(UserHash["land_home_server_id"]);
            if (land_home_server_id == 0)
            {
                land_home_server_id = Convert.ToInt32(UserHash["home_server_id"]);
            }
            return land_home_server_id;
        }

        public bool IsMe(Int64 nID)
        {
            // This local hides the nUserID field; the value comes from the cached GetMeID.
            Int64 nUserID = GetMeID();
            return nUserID == nID;
        }

        public bool IsMe(string strName)
        {
            string strMyName = Convert.ToString(UserHash["name"]);
            return strMyName.Equals(strName);
        }

        /// <summary>
        /// An id of 0 or below is never a member. Otherwise the id is compared with the alliance id
        /// in the user table, which converts to 0 when absent.
        /// </summary>
        public bool IsAllianceMember(int nID)
        {
            if (nID <= 0)
                return false;
            int nAllianceID = Convert.ToInt32(GetUserDataByKeyArray("alliance", "id"));
            return nID == nAllianceID;
        }
        #endregion

        #region 游戏时间处理
        /// <summary>
        /// Local unscaled time in milliseconds, unaffected by Time.timeScale.
        /// </summary>
        public long GetCurTime()
        {
            return (long)(Time.unscaledTime * 1000);
        }

        /// <summary>
        /// Anchors server time by storing time1 together with the local unscaled time at the same
        /// moment.
        /// </summary>
        public void SetSystemTime(long time1, long time2)
        {
            SystemTime = time1;
            GameTime = (long)(Time.unscaledTime * 1000);
        }

        public void GetStartTime(out long SeverTime, out long LocalTime)
        {
            SeverTime = SystemTime;
            LocalTime = GameTime;
        }

        /// <summary>
        /// Adds the local time elapsed since SetSystemTime to the stored server time. Example:
        /// server time 1,000,000 set at local 5,000 ms; at local 8,000 ms this returns 1,003,000.
        /// </summary>
        public long GetCurServerTime()
        {
            long ElapsedTime = (long)(Time.unscaledTime * 1000) - GameTime;
            return SystemTime + ElapsedTime;
        }
        #endregion

        #region 切换背景动画
        /// <summary>
        /// Invoked by iTween by name when the fade-in completes; runs the stored callback once and
        /// clears it.
        /// </summary>
        private void ProcessCoverAction()
        {
            if (ShowEventCall != null)
                ShowEventCall();
            ShowEventCall = null;
        }

        /// <summary>
        /// Invoked by name when the fade-out completes; runs its callback, then hides both cover
        /// halves.
        /// </summary>
        private void ProcessHideCoverAction()
        {
            if (HideEventCall != null)
                HideEventCall();
            HideEventCall = null;
            UpTrans.gameObject.SetActive(false);
            DownTrans.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the Down cover fully transparent, fades it to black over fWaitTime seconds and
        /// stores call for ProcessCoverAction. A second call before the fade ends replaces the
        /// stored callback. The oncomplete names must match the handler method names.
        /// </summary>
        public void ShowCoverImage(Action call = null, float fWaitTime = 0.5f)
        {
            DownTrans.gameObject.SetActive(true);
            DownTrans.color = HideColor;

            iTween.FadeTo(DownTrans.gameObject, iTween.Hash("color", ShowColor, "time", fWaitTime, "oncomplete", "ProcessCoverAction", "oncompletetarget", gameObject));

            ShowEventCall = call;
        }

        /// <summary>
        /// Fades the cover back to transparent; ProcessHideCoverAction then runs call and
        /// deactivates Up and Down.
        /// </summary>
        public void HideCoverImage(Action call = null, float fWaitTime = 0.2f)
        {

            iTween.FadeTo(DownTrans.gameObject, iTween.Hash("color", HideColor, "time", fWaitTime, "oncomplete", "ProcessHideCoverAction", "oncompletetarget", gameObject));

            HideEventCall = call;
        }

        #endregion

        #region 内存处理
        /// <summary>
        /// Runs forever once started as a coroutine. Every 30 seconds it logs allocated, reserved,
        /// unused reserved, Mono heap and Mono used memory, in MB, to the server log.
        /// </summary>
        public IEnumerator GetMemoryInfo()
        {
            while (true)
            {
                float totalMemory = Profiler.GetTotalAllocatedMemory() / m_KBSize;
                float totalReservedMemory = Profiler.GetTotalReservedMemory() / m_KBSize;
                float totalUnusedReservedMemory = Profiler.GetTotalUnusedReservedMemory() / m_KBSize;

                // MONO  
                float monoHeapSize = Profiler.GetMonoHeapSize() / m_KBSize;
                float monoUsedSize = Profiler.GetMonoUsedSize() / m_KBSize;

                strBuild.Length = 0;
                strBuild.Append("chhh:TotalAllocatedMemory：" + totalMemory);
                strBuild.Append("MB\nTotalReservedMemory：" + totalReservedMemory);
                strBuild.Append("MB\nTotalUnusedReservedMemory:" + totalUnusedReservedMemory);
                strBuild.Append("MB\nMonoHeapSize:" + monoHeapSize);
                strBuild.Append("MB\nMonoUsedSize:" + monoUsedSize);
                Util.LogServer(strBuild.ToString());

                yield return new WaitForSeconds(30);
            }
        }
        #endregion


        /// <summary>
        /// Accepts values from LEVEL_512M up to but not including LEVEL_MAX; any other value is
        /// ignored.
        /// </summary>
        public void SetPhoneLevel(int nLV)
        {
            if (nLV < (int)Phone_Performance_Level.LEVEL_512M || nLV >= (int)Phone_Performance_Level.LEVEL_MAX)
                return;
            mPhoneLevel = (Phone_Performance_Level)nLV;
        }

        public int GetPhoneLevel()
        {
            return (int)mPhoneLevel;
        }

        /// <summary>
        /// With optimisation off, every level passes. With it on, a level passes only when the
        /// device level is at or above it.
        /// </summary>
        public bool IsOptimize(Phone_Performance_Level level)
        {
            if (bOptimize)
                return (int)mPhoneLevel >= (int)level;
            else
                return true;
        }

        public void SetOptimize(bool _bOptimize)
        {
            bOptimize = _bOptimize;
        }

        /// <summary>
        /// Shows or hides the march line root on the map.
        /// </summary>
        public void SetMarchRootAct(bool bAct)
        {
            LineRoot.gameObject.SetActive(bAct);
        }


        /// <summary>
        /// Tells the Lua copy_text handler whether the clipboard result was exactly "OK".
        /// </summary>
        public void SetClipResult(string str)
        {
            Util.CallMethod("eventNotify", "copy_text", str.Equals("OK"));
        }

        public void AndroidLog(String str)
        {
            Util.Log("AndroidLog: " + str);
        }

        /// <summary>
        /// Dispatches a Lua-built event table to the SELDATEC.TSEventTracker method named by its
        /// event field. It converts the paramN entries to string, double, int and bool as each call
        /// needs. Unknown event names do nothing, and a missing field fails when ToString is called
        /// on null.
        /// </summary>
        public void SetSELDATEC(Hashtable hash)
        {
            string strFun = hash["event"].ToString();
            if (strFun == "trackEnterScene")
            {
                string param1 = hash["param1"].ToString();
                SELDATEC.TSEventTracker.trackEnterScene(param1);
            }
            else if (strFun == "trackBeginPay")
            {
                string param1 = hash["param1"].ToString();
                string param2 = hash["param2"].ToString();
                double param3 = Convert.ToDouble(hash["param3"]);
                int param4 = Convert.ToInt32(hash["param4"]);
                SELDATEC.TSEventTracker.trackBeginPay(param1, param2, param3, param4);
            }
            else if (strFun == "trackCancelPay")
            {
                string param1 = hash["param1"].ToString();
                string param2 = hash["param2"].ToString();
                double param3 = Convert.ToDouble(hash["param3"]);
                int param4 = Convert.ToInt32(hash["param4"]);
                SELDATEC.TSEventTracker.trackCancelPay(param1, param2, param3, param4);
            }
            else if (strFun == "trackEndPayStore")
            {
                string param1 = hash["param1"].ToString();
                string param2 = hash["param2"].ToString();
                double param3 = Convert.ToDouble(hash["param3"]);
                int param4 = Convert.ToInt32(hash["param4"]);
                string param5 = hash["param5"].ToString();
                bool param6 = Convert.ToBoolean(hash["param6"]);
                SELDATEC.TSEventTracker.trackEndPayStore(param1, param2, param3, param4, param5, param6);
            }
            else if (strFun == "trackEndPay")
            {
                string param1 = hash["param1"].ToString();
                string param2 = hash["param2"].ToString();
                double param3 = Convert.ToDouble(hash["param3"]);
                int param4 = Convert.ToInt32(hash["param4"]);
                string param5 = hash["param5"].ToString();
                bool param6 = Convert.ToBoolean(hash["param6"]);
                SELDATEC.TSEventTracker.trackEndPay(param1, param2, param3, param4, param5, param6);
            }
            else if (strFun == "trackEvent")
            {
                string eventName = hash["eventName"].ToString();
                Dictionary<string, String> hashParam = new Dictionary<string, String>();
                // Every key and value in params is converted to a string for the tracker
                // dictionary.
                Hashtable hht = (Hashtable)(hash["params"]);
                IDictionaryEnumerator enumerator = hht.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    hashParam[enumerator.Key.ToString()] = enumerator.Value.ToString();
                }
                SELDATEC.TSEventTracker.trackEvent(eventName, hashParam);
            }
        }


        /// <summary>
        /// On each real focus change, counts it in nFocus. It drops the frame rate to 1 when focus
        /// is lost and restores TargetFPS when focus returns. With the SDK flag set, the rate
        /// changes only once SDKManager.bInitSdk is true, though the state is still recorded.
        /// </summary>
        public void OnApplicationFocus(bool hasFocus)
        {

            if (AppConst.bUseVelroZoSDK)
            {
                if (bFocus != hasFocus)
                {
                    nFocus++;
                    bFocus = hasFocus;
                    if (SDKManager.bInitSdk)
                    {
                        if (bFocus)
                        {

                            Util.Log("Applicaton is focus");
                            Application.targetFrameRate = TargetFPS;
                        }
                        else
                        {
                            Application.targetFrameRate = 1;
                            Util.Log("Applicaton is bPause");
                        }
                    }
                }
                return;
            }

            if (bFocus != hasFocus)
            {
                nFocus++;
                bFocus = hasFocus;
                if (bFocus)
                {
                    Util.Log("Applicaton is focus");
                    Application.targetFrameRate = TargetFPS;
                }
                else
                {
                    Application.targetFrameRate = 1;
                    Util.Log("Applicaton is bPause");
                }
            }
        }

        /// <summary>
        /// Logs the quit only when the SDK flag is set.
        /// </summary>
        public void OnApplicationQuit()
        {
            //用户停止游戏
            if(AppConst.bUseVelroZoSDK == false)
                return;
            Util.Log("Applicaton bekill");
        }

        public void QuitGame()
        {
            Application.Quit();
        }


        #region 活动标识
        public void SetGameParseUrlLog(int type)
        {
        }

        public void SetGameStartLog(GameStartTimeNode type)
        {
        }

        public void SetGameStartLog(int type)
        {
        }

        public void SetGameStartLog(int type, string name)
        {
        }

        public void SetGameStartLog(GameStartTimeNode type, string name)
        {
        }

        public void SetGameLoadEndLog(GameStartTimeNode type)
        {
        }

        public void SetGameLoadEndLog(int type)
        {
        }
        #endregion

    }
}
