/*
 * Runs the main city map screen: it finds the city's UI nodes once, shows or hides the map, fills
 * building slots from a server-supplied hashtable and moves or zooms the scrolling map to a
 * building. Building data flows from BuildHash through RefreshBuild into the CreateAllBuild
 * coroutine, which hands each entry to SetBuild. SetBuild writes the slot's RootData, sizes and
 * loads its sprites, and creates its name board. Init and InitBuild each run only while their root
 * reference is null. Reset clears those roots so the next entry finds everything again, and
 * ExitCity and ReSetCity undo what SetMapData starts: the map, the animations, the repeating scene
 * sound and the guide check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace LuaFramework
{
    public class CityManager : Base
    {
        /// <summary>
        /// Equals 1048576, so dividing a byte count by it gives megabytes, which is the unit
        /// GetMemoryInfo prints after each value.
        /// </summary>
        public const float m_KBSize = 1024f * 1024f;

        private ScrollViewCityMap MoveScr;
        private Vector3 vMovePos = Vector3.zero;
        private GameObject BuildPre;
        private GameObject build_root;
        private GameObject up;
        private GameObject down;
        private Transform CityTrans;
        /// <summary>
        /// Screen-space points computed once in Init from the screen size at that moment: the exact
        /// centre, and a point 28% across and 70% up that MapAutoMove uses as its target.
        /// </summary>
        private Vector2 vCenterScreen;
        private Vector2 vCenterOffset;
        private GameObject Repair;
        private string repairname;
        private GameObject citybuildroot;

        public Transform boardParent;
        public Transform boardTxtParent;
        public Transform ShowTxtParent;
        private Transform buildAnimaParent;

        /// <summary>
        /// Cache for the Guidectr property; it is filled on first access by a path lookup under the
        /// GUIRoot object.
        /// </summary>
        private NoviceGuideCtr _GuideScr;

        //主城建筑相关
        RootData[] BuildList;

        //主城建筑根节点
        Transform BuildRoot;

        //哈希表
        Hashtable BuildHash;

        //哈希表
        Hashtable BuildIndexHash;

        //哈希表
        Hashtable BuildDataHash;

        //主城地图
        Transform maproot = null;
        public float fMapoffset = 256;

        //是否创建过主城
        public bool bCreateCity = false;

        /// <summary>
        /// When false, ReStart also opens the notice panel; the setter of IsCheckGuide is the only
        /// place in this class that changes it besides Reset.
        /// </summary>
        private bool bCheckGuide = false;

        //主城主体相关建筑
        private Transform[] CenterTrans;

        //主城动画控制
        AllAnimaCtr AnimaScr;

        private int nframe = 0;
        //声音相关
        private int nSoundCount = 7;                //叫声数量
        private int nSoundDelay = 5;            //间隔时间

        /// <summary>
        /// Starts true and is cleared by FirstEnterCity; RefreshBuild proceeds if either this or
        /// bCreateCity is true, so it also works before the city is first created.
        /// </summary>
        public bool bFirstEnterCity = true;

        StringBuilder systemInfo = new StringBuilder();

        //建造声音
        private float fSoundStart = 0.0f;
        private float fTimeDelay = 0.0f;

        //建筑升级动画Hash
        private Dictionary<int, BuildAnimaData> BuildAnima = new Dictionary<int, BuildAnimaData>();

        private int nSelPic = 0;

        //当前允许地图移动偏移
        private Vector4 vCurMapLimit = Vector4.zero;

        /// <summary>
        /// Time.time of the last accepted building click; BuildCallBack ignores clicks that arrive
        /// less than 0.4 s after it.
        /// </summary>
        private float fBuildCallTime = 0.0f;

        //建筑点击动画
        private Vector3 vNextScale = new Vector3(1.01f, 1.02f, 1);
        private float fScaleTime = 0.1f;
        private float fRecoveTime = 0.5f;

        /// <summary>
        /// Name board of the currently selected building while it sits under ShowTxtParent; it must
        /// be moved back to boardTxtParent before another one takes its place.
        /// </summary>
        private Transform showchild = null;

        /// <summary>
        /// Content scale saved by MapAutoMove just before it zooms in, so that ResumeScale can
        /// return to it.
        /// </summary>
        private float fStartScale = 1.0f;
        private Vector3 vCenterPos;
        private Vector3 vCenterOffsetPos;
        private float fXMapoffset = 0.22f;
        private float fYMapoffset = 0.1f;

        private int nBackMusic = 1;

        /// <summary>
        /// Finds the guide controller on first use and reuses it afterwards; it throws if GUIRoot
        /// or the child path is absent at that moment.
        /// </summary>
        NoviceGuideCtr Guidectr
        {
            get
            {
                if (_GuideScr == null)
                {
                    _GuideScr = GameObject.Find("GUIRoot").transform.FindChild("Canvas1/GuiCamera1/GuideRoot").GetComponent<NoviceGuideCtr>();
                }
                return _GuideScr;
            }
        }

        /// <summary>
        /// 是否已经创建了主城
        /// </summary>
        public bool IsCreateCity
        {
            get
            {
                return bCreateCity;
            }
        }

        /// <summary>
        /// 主城地图根节点
        /// </summary>
        public Transform GetMapRoot
        {
            get
            {
                return maproot;
            }
        }

        /// <summary>
        /// 设置是否检测出主线
        /// </summary>
        public bool IsCheckGuide
        {
            get
            {
                return bCheckGuide;
            }
            set
            {
                bCheckGuide = true;
            }
        }

        /// <summary>
        /// The first value is the number of scene sound clips PlaySceneSound chooses from, and the
        /// second is the base delay in seconds between them.
        /// </summary>
        public void SetSoundCount(int nValue, int nValue1)
        {
            nSoundCount = nValue;
            nSoundDelay = nValue1;
        }

        public Hashtable GetBuildHash()
        {
            return BuildHash;
        }

        /// <summary>
        /// Entries are looked up with double keys, because a boxed int never equals a boxed double
        /// in a Hashtable. Each value is itself a Hashtable carrying the pos, id, build_status,
        /// build_type, level, cdtime, bonus and chest fields that SetBuild reads.
        /// </summary>
        public void SetBuildHash(Hashtable hash)
        {
            BuildHash = hash;
        }

        /// <summary>
        /// Runs only once per lifetime of maproot, because the null check returns at once after the
        /// first call. Reset sets maproot back to null so the lookups run again. Every later method
        /// depends on the references fetched here.
        /// </summary>
        private void Init()
        {
            if (maproot != null)
            {
                return;
            }
            SDKMager.SendMsgToServer();

            maproot = Util.Get<Transform>(gamemager.GUIRoot, "Canvas");
            MoveScr = Util.Get<ScrollViewCityMap>(gamemager.GUIRoot, "Canvas/ScrollView");
            boardParent = Util.Get<Transform>(maproot, "ScrollView/Viewport/Content/Map/BoardPic");
            boardTxtParent = Util.Get<Transform>(maproot, "ScrollView/Viewport/Content/Map/BoardText");
            ShowTxtParent = Util.Get<Transform>(maproot, "ScrollView/Viewport/Content/Map/ShowBoardText");
            boardTxtParent.gameObject.SetActive(true);


            buildAnimaParent = Util.Get<Transform>(maproot, "ScrollView/Viewport/Content/Map/Anima/buildanima");
            CityTrans = Util.Get<Transform>(maproot, "ScrollView/Viewport/Content/Map");
            AnimaScr = Util.Get<AllAnimaCtr>(maproot, "ScrollView/Viewport/Content/Map/Anima");
            AnimaScr.Init();
            // The screen size is cached here, so a later resolution change leaves both points at
            // their old values.
            vCenterScreen = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
            vCenterOffset = new Vector2(Screen.width * 0.28f, Screen.height * 0.7f);
        }

        /// <summary>
        /// Marks the city as created, starts the background music and the repeating scene sound,
        /// records load completion, and unloads unused assets before showing the map and hiding the
        /// update and cover UI.
        /// </summary>
        public void FirstEnterCity()
        {
            Util.CallMethod("audio", "playcitybackmusic", new object[] { citymager.GetBackMusic() });
            InvokeRepeating("PlaySceneSound", 10.0f, 5.0f);
            citymager.bCreateCity = true;

            gamemager.SetGameLoadEndLog(GameStartTimeNode.Game_AllLoadOk);
            gamemager.SetCurGameState((int)LoadState.Enter_City);
            Resources.UnloadUnusedAssets();
            citymager.GetMapRoot.gameObject.SetActive(true);

            UpdateMager.HideUpDateUI();
            gamemager.SetGameCoverEnable(false);
			bFirstEnterCity = false;
            if (AppConst.bUseVelroZoSDK)
            {
                SDKMager.getChannelSDK().LoadOrderInfoInLocal();
            }
        }


        /// <summary>
        /// 设置主城地图数据
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="nX"></param>
        /// <param name="nY"></param>
        /// <param name="fW"></param>
        /// <param name="fH"></param>
        public void SetMapData(string strName, int nX, int nY, float fW, float fH)
        {

            // The first call builds the map: it starts sound, hides the skip button, initialises
            // the flag panel for new players, and then calls CreateMap. Later calls only refresh
            // the buildings, and they do so only for players who are not new; the building root is
            // shown in the cover-hide callback.
            gamemager.nMusicVolume = 100;
            Init();
            maproot.gameObject.SetActive(true);
            // bCreateCity is set after CreateMap, so a second call made while CreateMap is still
            // running would take this branch again.
            if (!bCreateCity)
            {
                gamemager.SetGameStartLog(GameStartTimeNode.Game_StartCreateCity);
                Util.CallMethod("audio", "playcitybackmusic", new object[] { GetBackMusic() });
                InvokeRepeating("PlaySceneSound", 10.0f, 5.0f);

                Transform SkipBtn = Util.Get<Transform>(gamemager.GUIRoot,"Canvas/GuiCamera/btn_skip");
                if(SkipBtn != null)
                {
                    SkipBtn.gameObject.SetActive(false);
                }
                if (gamemager.bNewPlayer)
                {
                    Util.CallMethod("panel_selflag", "InitData", true);
                }


                gamemager.HideCoverImage(() =>
                 {
                     if (BuildRoot != null)
                     {
                         BuildRoot.gameObject.SetActive(true);
                     }
                     UpdateMager.HideUpDateUI();
                 });

                CreateMap();

                bCreateCity = true;
            }
            else
            {
                if (!gamemager.bNewPlayer)
                {
                    Util.CallMethod("audio", "playcitybackmusic", new object[] { GetBackMusic() });
                    // This path uses a 1 s first delay instead of 10 s. ExitCity cancels the
                    // repeat, so each pair of entry and exit starts it once.
                    InvokeRepeating("PlaySceneSound", 1.0f, 5.0f);
                    mapManager.GuideScr.StartInvokeFun("checkui");

                    RefreshBuild();
                    UpdateMager.HideUpDateUI();
                    gamemager.HideCoverImage(() =>
                    {
                        if (BuildRoot != null)
                        {
                            BuildRoot.gameObject.SetActive(true);
                        }
                        AnimaScr.PlayAnima();

                    });
                }
            }
        }

        public string GetMemoryInfo()
        {
            // The profiler values are converted from bytes to megabytes. The shared builder is
            // emptied first, so the returned text holds only this report, and that text stays in
            // systemInfo afterwards.
            float TotalAllocatedMemory = (float)Profiler.GetTotalAllocatedMemory() / m_KBSize;
            float TotalReservedMemory = (float)Profiler.GetTotalReservedMemory() / m_KBSize;
            float TotalUnusedReservedMemory = (float)Profiler.GetTotalUnusedReservedMemory() / m_KBSize;
            float MonoHeapSize = (float)Profiler.GetMonoHeapSize() / m_KBSize;
            float MonoUsedSize = (float)Profiler.GetMonoUsedSize() / m_KBSize;
            systemInfo.Length = 0;
            systemInfo.Append("chhh:TotalAllocatedMemory：" + TotalAllocatedMemory);
            systemInfo.Append("MB\nTotalReservedMemory：" + TotalReservedMemory);
            systemInfo.Append("MB\nTotalUnusedReservedMemory:" + TotalUnusedReservedMemory);
            systemInfo.Append("MB\nMonoHeapSize:" + MonoHeapSize);
            systemInfo.Append("MB\nMonoUsedSize:" + MonoUsedSize);
            return systemInfo.ToString();
        }

        /// <summary>
        /// After 10 s it logs the device and graphics capabilities, empties the shared builder, and
        /// then sends a fresh memory report to the server log.
        /// </summary>
        IEnumerator showinfo()
        {
            yield return new WaitForSeconds(10);

            systemInfo.Append("\tTitle: 当前系统基础信息：\n设备模型：" + SystemInfo.deviceModel);
            systemInfo.Append("\n设备名称：" + SystemInfo.deviceName + "\n设备类型：" + SystemInfo.deviceType);
            systemInfo.Append("\n设备唯一标识符：" + SystemInfo.deviceUniqueIdentifier);
            systemInfo.Append("\n显卡标识符：" + SystemInfo.graphicsDeviceID);
            systemInfo.Append("\n显卡设备名称：" + SystemInfo.graphicsDeviceName);
            systemInfo.Append("\n显卡厂商：" + SystemInfo.graphicsDeviceVendor);
            systemInfo.Append("\n显卡厂商ID:" + SystemInfo.graphicsDeviceVendorID);
            systemInfo.Append("\n显卡支持版本:" + SystemInfo.graphicsDeviceVersion);
            systemInfo.Append("\n显存（M）：" + SystemInfo.graphicsMemorySize);
            //Hz/(Mega pixels/sec)
            systemInfo.Append("\n显卡像素填充率(百万像素/秒)，-1未知填充率：" + SystemInfo.graphicsPixelFillrate);
            //Shader Model 2.5 would be 25,
            systemInfo.Append("\n显卡支持Shader层级：" + SystemInfo.graphicsShaderLevel);
            systemInfo.Append("\n支持最大图片尺寸：" + SystemInfo.maxTextureSize);
            systemInfo.Append("\nnpotSupport：" + SystemInfo.npotSupport);
            systemInfo.Append("\n操作系统：" + SystemInfo.operatingSystem);
            systemInfo.Append("\nCPU处理核数：" + SystemInfo.processorCount);
            systemInfo.Append("\nCPU类型：" + SystemInfo.processorType);
            systemInfo.Append("\n支持的渲染目标数量：" + SystemInfo.supportedRenderTargetCount);
            systemInfo.Append("\nsupports3DTextures：" + SystemInfo.supports3DTextures);
            systemInfo.Append("\n支持计算着色器：" + SystemInfo.supportsComputeShaders);
            systemInfo.Append("\n支持图像特效：" + SystemInfo.supportsImageEffects);
            systemInfo.Append("\nsupportsInstancing：" + SystemInfo.supportsInstancing);
            systemInfo.Append("\nsupportsRenderTextures：" + SystemInfo.supportsRenderTextures);
            systemInfo.Append("\nsupportsRenderToCubemap：" + SystemInfo.supportsRenderToCubemap);
            systemInfo.Append("\nsupportsShadows：" + SystemInfo.supportsShadows);
            systemInfo.Append("\nsupportsSparseTextures：" + SystemInfo.supportsSparseTextures);
            systemInfo.Append("\nsupportsStencil：" + SystemInfo.supportsStencil);
            systemInfo.Append("\nsupportsVertexPrograms：" + SystemInfo.supportsVertexPrograms);
            systemInfo.Append("\nsupportsVibration：" + SystemInfo.supportsVibration);
            systemInfo.Append("\n内存大小：" + SystemInfo.systemMemorySize);
            Util.Log(systemInfo, true);
            systemInfo.Length = 0;

            Util.LogServer(GetMemoryInfo(), true);
        }

        //播放场景随机音效
        private void PlaySceneSound()
        {
            // InvokeRepeating calls this every 5 s, but a clip plays only once the random gap has
            // passed. With nSoundDelay = 5, the gap is 5 to 20 s, so a sound actually plays on the
            // first 5-second tick after that gap ends.
            if ((Time.time - fSoundStart) > fTimeDelay)
            {
                fSoundStart = Time.time;
                fTimeDelay = nSoundDelay * UnityEngine.Random.Range(1.0f, 4.0f);
                // Random.Range with int arguments excludes the upper bound, so this yields
                // 1..nSoundCount, each clip as likely as the others.
                // With nSoundCount = 7 the result is always in 1..7.
                int nIndex = UnityEngine.Random.Range(1, nSoundCount + 1);
                nIndex = nIndex > nSoundCount ? nSoundCount : nIndex;
                Util.CallMethod("audio", "playcityscenesound", new object[] { nIndex });

            }
        }

        /// <summary>
        /// Returns the highest level among all slots of the given type, or 0 if none exists; for
        /// example, two type-3 slots at levels 2 and 5 give 5. BuildList is filled by InitBuild, so
        /// this must not run before it.
        /// </summary>
        public int GetBuildLV(int nType)
        {
            int nLv = 0;
            for (int i = 0; i < BuildList.Length; i++)
            {
                if (BuildList[i].nBuildType == nType)
                {
                    nLv = BuildList[i].nLv > nLv ? BuildList[i].nLv : nLv;
                }
            }

            return nLv;
        }

        /// <summary>
        /// 根据索引获取建筑节点
        /// </summary>
        /// <param name="nPos"></param>
        /// <returns></returns>
        public RootData GetRoot(int nPos)
        {
            // This is a linear search over the slot components; the first slot whose nPos matches
            // is returned, and null means the position does not exist.
            for (int i = 0; i < BuildList.Length; i++)
            {
                if (BuildList[i].nPos == nPos)
                {
                    return BuildList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the position of the first slot of the type whose level is one below nLV, or -1
        /// if there is none; for example, nLV = 4 matches a slot at level 3.
        /// </summary>
        public int CanBuildLVUp(int nBuildType, int nLV)
        {
            for (int i = 0; i < BuildList.Length; i++)
            {
                if (BuildList[i].nBuildType == nBuildType && BuildList[i].nLv == (nLV - 1))
                {
                    return BuildList[i].nPos;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the position of the first slot of the type whose status is 1, which SetBuild
        /// treats as the state with no upgrade animation; it returns -1 if there is no such slot.
        /// </summary>
        public int IsExitBuild(int nBuildType)
        {
            for (int i = 0; i < BuildList.Length; i++)
            {
                if (BuildList[i].nBuildType == nBuildType && BuildList[i].nBuildStatus == 1)
                {
                    return BuildList[i].nPos;
                }
            }
            return -1;
        }

        /// <summary>
        /// An unknown position counts as not empty, while a known slot is empty when its ID is 0,
        /// which is what RemoveBuild sets.
        /// </summary>
        public bool IsPosEmpty(int nPos)
        {
            for (int i = 0; i < BuildList.Length; i++)
            {
                if (BuildList[i].nPos == nPos)
                {
                    return BuildList[i].nBuildID == 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs only while BuildRoot is null. It collects every RootData under the Build node as
        /// the slot list, prepares the three centre pieces, and then makes the first building
        /// refresh.
        /// </summary>
        private void InitBuild()
        {
            if (BuildRoot == null)
            {
                BuildRoot = Util.Get<Transform>(CityTrans, "Build");
                BuildRoot.gameObject.SetActive(true);
                BuildList = BuildRoot.GetComponentsInChildren<RootData>();
                Transform CenterRoot = BuildRoot.parent.FindChild("Center");
                // Slots Center0 to Center2 are looked up by name, and a missing one leaves a null
                // entry that the loop skips.
                CenterTrans = new Transform[3];
                string strBuildAb = "build";
                for (int i = 0; i < 3; i++)
                {
                    Transform centerobj = CenterRoot.FindChild("Center" + i);
                    CenterTrans[i] = centerobj;
                    if (CenterTrans[i] == null)
                    {
                        continue;
                    }
                    Image uipic = CenterTrans[i].GetComponent<Image>();
                    // Each piece stays hidden until its sprite has loaded; the callback then
                    // enables the Image and shows the object.
                    CenterTrans[i].gameObject.SetActive(false);
                    imagemager.LoadImage2(strBuildAb, "build_30_1", uipic, objarray =>
                    {
                        uipic.enabled = true;
                        centerobj.gameObject.SetActive(true);
                    });
                }
                RefreshBuild();
            }
        }

        /// <summary>
        /// Refreshes one slot from BuildHash without the per-frame pass of CreateAllBuild. An ID
        /// that is not in the table is ignored without any log message.
        /// </summary>
        public void RefreshBuildByID(int nID)
        {
            if (BuildHash == null)
            {
                Util.Log("BuildHash is null!!!", true);
                return;
            }
            if (BuildHash.ContainsKey((double)nID))
            {
                Hashtable hashchild = (Hashtable)BuildHash[(double)nID];
                SetBuild(hashchild);
            }
        }

        //玩家建筑
        public void AddBuildAnima(int nPos)
        {
            // It fails with a log message if the position has no slot, and it throws if the Build
            // node has no child named after the position or that child lacks up or down children.
            RootData root = GetRoot(nPos);
            if (root == null)
            {
                Util.Log("root" + nPos + " Is Null!!", true);
                return;
            }
            citybuildroot = CityTrans.FindChild("Build").gameObject;
            build_root = citybuildroot.transform.FindChild(nPos.ToString()).gameObject;
            up = build_root.transform.FindChild("up").gameObject;
            down = build_root.transform.FindChild("down").gameObject;


            // An existing animation record for the position is passed back to the animation
            // controller, which re-adds it; otherwise a new one is created and stored, so each
            // position keeps at most one record.
            if (BuildAnima.ContainsKey(nPos))
            {
                AnimaScr.AddBuildAnima(BuildAnima[nPos], root.transform.position);
            }
            else
            {
                BuildAnima.Add(nPos, AnimaScr.AddBuildAnima(root.transform.position));
            }
            up.SetActive(true);
            down.SetActive(true);
            Util.CallMethod("audio", "playsound", new object[] { "click_bulid" });
        }

        /// <summary>
        /// Keys are copied first because RemoveBuildAnima removes entries, and removing from a
        /// Dictionary while enumerating it throws InvalidOperationException. The false argument is
        /// passed through as bShow on every removal.
        /// </summary>
        public void RemoveAllBuildAnima()
        {
            List<int> listkey = new List<int>();
            foreach (KeyValuePair<int, BuildAnimaData> kv in BuildAnima)
            {
                listkey.Add(kv.Key);
            }
            for (int i = 0; i < listkey.Count; i++)
            {
                RemoveBuildAnima(listkey[i], false);
            }
        }

        public void RemoveBuildAnima(int nPos, bool bShow = true)
        {
            // A position without a record does nothing, so calling this twice is harmless.
            if (BuildAnima.ContainsKey(nPos))
            {
                RootData root = GetRoot(nPos);
                if (root == null)
                {
                    Util.Log("root" + nPos + " Is Null!!", true);
                    return;
                }
                AnimaScr.RemoveAnima(BuildAnima[nPos], bShow);
                BuildAnima[nPos].DownObj.SetActive(false);
                BuildAnima[nPos].UpObj.SetActive(false);
                // The objects are hidden at once but destroyed after 1 s; the record is then
                // dropped, and the slot's own up and down children are hidden.
                GameObject.Destroy(BuildAnima[nPos].DownObj, 1);
                GameObject.Destroy(BuildAnima[nPos].UpObj, 1);
                BuildAnima[nPos] = null;
                BuildAnima.Remove(nPos);
                root.transform.FindChild("up").gameObject.SetActive(false);
                root.transform.FindChild("down").gameObject.SetActive(false);

            }
        }

        /// <summary>
        /// Copies one server entry into its slot, then updates the animations, size, sprites, name
        /// board and build animation child for that slot. A position with no slot is logged and
        /// skipped.
        /// </summary>
        private void SetBuild(Hashtable childhash)
        {
            // Convert returns 0 for a null field, while Convert.ToUInt16 throws OverflowException
            // for negative values or values above 65535.
            int nPos = Convert.ToInt32(childhash["pos"]);
            RootData root = GetRoot(nPos);
            if (root == null)
            {
                Util.Log("root" + nPos + " Is Null!!", true);
                return;
            }
            root.nBuildID = Convert.ToUInt16(childhash["id"]);
            root.nBuildStatus = Convert.ToUInt16(childhash["build_status"]);

            // Status 1 removes the upgrade animation and closes the repair click, and status 3
            // adds the animation. Any other status leaves the animations as they are.
            switch (root.nBuildStatus)
            {
                case 1:
                    RemoveBuildAnima(nPos);
                    Util.CallMethod("panel_cityeffect", "CloseRepairClick");
                    break;
                case 3:
                    AddBuildAnima(nPos);
                    break;
            }
            root.nBuildType = Convert.ToUInt16(childhash["build_type"]);
            root.nLv = Convert.ToUInt16(childhash["level"]);
            // For type 10 the level is passed to the SDK helper, and once that level is above 9
            // the periodic guide UI check is cancelled and guide mode is turned off.
            if (root.nBuildType == 10)
            {
                SDKMager.SetLV(root.nLv);
                if (root.nLv > 9)
                {
                    mapManager.GuideScr.CancelInvokeFun("checkui");
                    mapManager.GuideScr.SetValueToGuideGame(false, false);
                }
            }
            root.CdTime = Convert.ToInt64(childhash["cdtime"]);
            root.bonus = Convert.ToByte(childhash["bonus"]);
            root.chest = Convert.ToByte(childhash["chest"]);

            //设置大小
            int builddex = root.nBuildType * 100 + root.nLv;
            // The size key is type × 100 + level, so a type 12 building at level 3 asks for
            // "1203". The rects keep their current size unless two strings come back and both
            // parse to positive numbers, and a result that is not a string makes the cast throw.
            object[] resultsize = Util.CallGlobalMethod("getbuildSize", builddex.ToString(), 28, 29);
            float width = 0;
            float height = 0;
            if (resultsize.Length == 2)
            {
                float.TryParse((String)resultsize[0], out width);
                float.TryParse((String)resultsize[1], out height);
            }
            if (width > 0 && height > 0)
            {
                for (int i = 0; i < root.DataList.Count; i++)
                {
                    root.DataList[i].BuildRect.sizeDelta = new Vector2(width, height);
                }
            }


            string strIcon = "build_" + root.nBuildType + "_1";
            if (root.nBuildType == (int)BuildType.IronMIne)
            {
                int nidextmp = UnityEngine.Random.Range(0, 2);
                switch (nidextmp)
                {
                    case 0:
                        strIcon += "_1";
                        break;
                    case 1:
                        strIcon += "_1";
                        break;
                    default:
                        strIcon += "_1";
                        break;
                }
            }
            string strBuildAb = "build";
            // Only the first sprite is loaded here; its callback shows it and then loads and shows
            // the remaining entries of DataList, so DataList must hold at least one item.
            imagemager.LoadImage2(strBuildAb, strIcon, root.DataList[0].BuildPic, objarray =>
            {
                root.DataList[0].BuildPic.gameObject.SetActive(true);
                for (int i = 1; i < root.DataList.Count; i++)
                {
                    strIcon = "build_" + root.nBuildType + "_1";
                    if (root.nBuildType == (int)BuildType.IronMIne)
                    {
                        int nidextmp = UnityEngine.Random.Range(0, 2);
                        switch (nidextmp)
                        {
                            case 0:
                                strIcon += "_1";
                                break;
                            case 1:
                                strIcon += "_1";
                                break;
                            default:
                                strIcon += "_1";
                                break;
                        }
                    }
                    imagemager.LoadImage2(strBuildAb, strIcon, root.DataList[i].BuildPic);
                    root.DataList[i].BuildRect.gameObject.SetActive(true);
                }

            });


            // A board is created once per position and named after it, so this lookup finds it on
            // later refreshes. The Lua board setup runs either way, inside the load callback when
            // the board is new.
            if (boardTxtParent.FindChild(root.nPos.ToString()) == null )
            {
                Panelmager.LoadCityBuildBoard("buildboard_text", delegate (GameObject obj)
                {
                    if (obj != null)
                    {
                        // The board is parented to the slot first so that the local offset of 136
                        // is measured from the building. Reparenting keeps the world position,
                        // which leaves the board above the building inside boardTxtParent.
                        obj.transform.SetParent(root.transform);
                        obj.transform.localPosition = new Vector3(0, 136, 0);
                        obj.transform.SetParent(boardTxtParent);
                        obj.transform.localScale = Vector3.one;
                        obj.name = root.nPos.ToString();
                    }

                    Util.CallGlobalMethod("setBuildboard", root.nPos);
                });
            }
            else
            {
                
                Util.CallGlobalMethod("setBuildboard", root.nPos);


            }


            // An inactive child named after the position under the build animation node is
            // switched on here; an active or missing child is left untouched.
            Transform child = buildAnimaParent.FindChild(root.nPos.ToString());
            if(child !=null && !child.gameObject.activeSelf)
            {
                child.gameObject.SetActive(true);

            }

        }

        /// <summary>
        /// This clears the slot's ID so that IsPosEmpty reports it as empty, and it blanks and
        /// disables every sprite. The slot's level, type and board are left as they were.
        /// </summary>
        public void RemoveBuild(int nPos)
        {
            RootData root = GetRoot(nPos);
            if (root == null)
            {
                return;
            }
            root.nBuildID = 0;
            for (int i = 0; i < root.DataList.Count; i++)
            {
                root.DataList[i].BuildPic.sprite = null;
                root.DataList[i].BuildPic.enabled = false;
            }
        }

        /// <summary>
        /// 调整建筑状态，比如攻击之后
        /// </summary>
        public void RefreshBuild()
        {
            // It returns quietly if the map has not been set up or BuildRoot is not yet found, and
            // it logs a message if no data has been set.
            if (!bCreateCity && !bFirstEnterCity)
            {
                return;
            }
            if (BuildHash == null)
            {
                Util.Log("BuildHash is null!!!", true);
                return;
            }
            if (BuildRoot == null)
            {
                return;
            }
            BuildRoot.gameObject.SetActive(true);
            // The running pass is stopped by name before a new one starts, so two passes never
            // interleave. Stopping by string works here because the coroutine was started with the
            // same string.
            StopCoroutine("CreateAllBuild");
            StartCoroutine("CreateAllBuild");
        }

        IEnumerator CreateAllBuild()
        {
            // Any yield value other than a special instruction waits one frame, so buildings are
            // set one per frame instead of all in one frame.
            yield return 1;
            foreach (DictionaryEntry de in BuildHash)   //更新已经存在的建筑
            {
                nSelPic = nSelPic > 3 ? 1 : nSelPic;
                Hashtable childhash = (Hashtable)de.Value;
                SetBuild(childhash);
                yield return 4;

            }
        }

        /// <summary>
        /// Spreads Init, the new-player setup and InitBuild over separate frames when run as a
        /// coroutine, so the map can be prepared before SetMapData runs.
        /// </summary>
        public IEnumerator preCreateMap()
        {
            yield return 1;
            Init();
            yield return 1;
            Transform SkipBtn = Util.Get<Transform>(gamemager.GUIRoot, "Canvas/GuiCamera/btn_skip");
            if (SkipBtn != null)
            {
                SkipBtn.gameObject.SetActive(false);
            }
            if (gamemager.bNewPlayer)
            {
                Util.CallMethod("panel_selflag", "InitData", true);
            }

            if (BuildRoot != null)
            {
                BuildRoot.gameObject.SetActive(true);
            }
            yield return 1;
            InitBuild();
        }

        /// <summary>
        /// InitBuild does nothing if preCreateMap has already found the buildings; the city
        /// animation starts once load completion has been recorded.
        /// </summary>
        private void CreateMap()
        {
            InitBuild();


            gamemager.SetGameLoadEndLog(GameStartTimeNode.Game_AllLoadOk);
            gamemager.SetCurGameState((int)LoadState.Enter_City);
            AnimaScr.PlayAnima();
        }

        public void BuildCallBack(GameObject obj)
        {
            // Example: if a click is accepted at 10.0 s, one at 10.3 s is ignored and one at 10.5
            // s is accepted. Only accepted clicks update the timestamp.
            if (Time.time - fBuildCallTime < 0.4f)
            {
                return;
            }
            fBuildCallTime = Time.time;

            // The press animation plays only when the clicked object's Image0 child is active; the
            // object must have that child, or this line throws.
            Transform image0 = obj.transform.FindChild("Image0");
            if (image0.gameObject.activeSelf)
            {
                ClickBuildAnima(obj);
            }

            // The previously selected board goes back under boardTxtParent, and the clicked
            // building's board, found by the object name, moves under ShowTxtParent.
            if (showchild != null)
            {
                showchild.SetParent(boardTxtParent);
                showchild = null;
            }

            showchild = Util.Get<Transform>(boardTxtParent, obj.name);
            if (showchild != null)
            {
                showchild.SetParent(ShowTxtParent);
            }
            Util.CallMethod("buildview", "ClickBuild", obj);
            Util.CallGlobalMethod("build_click_effects", obj.name);
        }

        /// <summary>
        /// Returns the selected board to its normal parent; it does nothing if no building is
        /// selected.
        /// </summary>
        public void HideShowChild()
        {
            if (showchild != null)
            {
                showchild.SetParent(boardTxtParent);
            }
            showchild = null;
        }

        public void ViewBuild(int nType, int nSel)
        {
            RootData sel;
            // A type of 0 or less means the building in slot nSel should be shown. An unknown slot
            // returns at once, and an empty slot hides its images.
            if (nType <= 0)
            {
                sel = GetRoot(nSel);
                if (sel == null)
                {
                   
                    return;
                }
                if (sel.nBuildID == 0)
                {
                    for (int i = 0; i < sel.DataList.Count; i++)
                    {
                        sel.DataList[i].BuildRect.gameObject.SetActive(false);
                    }
                    return;
                }
                nType = sel.nBuildType;
            }
            sel = GetRoot(nSel);
            int nlv = 1;
            // A preview always uses the level-1 size key, so type 7 asks for "701"; the icon name
            // matches the one SetBuild builds.
            nlv = nType * 100 + nlv;
            object[] resultsize = Util.CallGlobalMethod("getbuildSize", nlv.ToString(), 28, 29);
            float width = 0;
            float height = 0;
            if (resultsize.Length == 2)
            {
                float.TryParse((String)resultsize[0], out width);
                float.TryParse((String)resultsize[1], out height);
            }
            if (width > 0 && height > 0)
            {
                for (int i = 0; i < sel.DataList.Count; i++)
                {
                    sel.DataList[i].BuildRect.sizeDelta = new Vector2(width, height);
                }
            }
            string strIcon = "build_" + nType + "_1";
            if (nType == (int)BuildType.IronMIne)
            {
                strIcon += "_1";
            }
            string strBuildAb = "build";
            imagemager.LoadImage2(strBuildAb, strIcon, sel.DataList[0].BuildPic, objarray =>
            {
                sel.DataList[0].BuildPic.gameObject.SetActive(true);
                for (int i = 1; i < sel.DataList.Count; i++)
                {
                    imagemager.LoadImage2(strBuildAb, strIcon, sel.DataList[i].BuildPic);
                    sel.DataList[i].BuildRect.gameObject.SetActive(true);
                }
            });
        }

        public void ClickBuildAnima(GameObject obj)
        {
            // The object grows to 1.01 × 1.02 over 0.1 s; the second tween, delayed by that same
            // 0.1 s, takes it back to normal scale over 0.5 s.
            iTween.ScaleTo(obj, iTween.Hash("scale", vNextScale, "time", fScaleTime, "islocal", true));
            iTween.ScaleTo(obj, iTween.Hash("scale", Vector3.one, "time", fRecoveTime, "islocal", true, "delay", fScaleTime));
        }

        public void SetAutoMove(Vector3 vPos, float fValue = 4)
        {
            // The same fixed shift of (2048, -1024) is applied by MoveToPos, MapAutoMove,
            // MapAutoBack and ResumeScale before a position is passed to the scroll view, so all
            // of them must be changed together.
            vPos.x += 2048f;
            vPos.y -= 1024f;
            MoveScr.MoveTileToScreenPoint(vCenterScreen, vPos, 1);
        }

        /// <summary>
        /// Returns false for an unknown slot. Otherwise it resets the zoom to 1, scrolls the
        /// building to the screen centre, and has the guide highlight it once the move time has
        /// passed.
        /// </summary>
        public bool MoveToBuild(int nPos,float fMoveTime = 0.2f)
        {
            RootData root = GetRoot(nPos);
            if (root == null)
            {
                return false;
            }

            MoveToPos(root.gameObject, fMoveTime);
            StartCoroutine(DelayToGuideBuild(root.gameObject, fMoveTime));
            return true;
        }

        public void clicksoidler()
        {
            Util.CallGlobalMethod("showbarrackinfo");
        }

        /// <summary>
        /// The object's name is parsed as the building ID, and a name that is not a number sends 0.
        /// </summary>
        public void clickHarvestIcon(GameObject obj)
        {

            if (obj != null)
            {
                int nID;
                int.TryParse(obj.name, out nID);
                Util.CallGlobalMethod("harvest_res", nID);
            }
        }

        public void clickrepair()
        {
            GameManager gameManager;
            gameManager = AppFacade.Instance.GetManager<GameManager>("GameManager");
            long endtime = gameManager.GetCurServerTime();
            Repair = Util.Get<Transform>(CityTrans, "panel_cityeffect/open/repair").gameObject;
            // The ID comes from the first child of the repair node; if that node has no children,
            // the name stored by an earlier call is used instead.
            if (Repair.transform.childCount > 0)
            {
                repairname = Repair.transform.GetChild(0).name;
            }

            int nID;
            int.TryParse(repairname, out nID);
            Util.CallGlobalMethod("click_build_ef", nID, endtime);
        }

        public void clickboxef(GameObject obj)
        {
            Debuger.Log("调用宝箱啊+++++++++++++++++++++");
            Util.CallGlobalMethod("click_build_box");
            // Tweens already running on the object are stopped first, so quick repeated clicks
            // restart the punch instead of stacking scales.
            iTween.Stop(obj);
            iTween.PunchScale(obj, iTween.Hash("time", 0.3f, "amount", new Vector3(0.2f, 0.2f, 0.2f), "easetype", iTween.EaseType.easeInQuad));
        }

        public void clickitem(GameObject obj)
        {

            Util.CallMethod("ui_anima", "showcollectitemanima", obj, gamemager.GetMousePos());

        }

        /// <summary>
        /// Used by the guide to fake a building click after a delay; the click still goes through
        /// the 0.4 s debounce in BuildCallBack.
        /// </summary>
        public void GuideToClickBuild(GameObject obj, float fDelay = 0.2f)
        {
            StartCoroutine(ClickBuildDelay(obj, fDelay));
        }

        IEnumerator DelayToGuideBuild(GameObject obj, float fdelay)
        {
            yield return new WaitForSeconds(fdelay);
            Guidectr.ShowBuild(obj);
        }

        IEnumerator ClickBuildDelay(GameObject obj, float fDelay = 0.2f)
        {
            yield return new WaitForSeconds(fDelay);
            // The guide step is advanced 1 s after the simulated click.
            BuildCallBack(obj);
            yield return new WaitForSeconds(1.0f);
            Util.CallMethod("noviceguide", "ActGuide");
        }

        public void MoveToPos(GameObject obj, float fTime = 0.2f)
        {
            // The zoom is reset to 1 before moving, so the shifted local position is measured at
            // the default content scale.
            vMovePos = obj.transform.localPosition;
            vMovePos.x += 2048f;
            vMovePos.y -= 1024f;
            MoveScr.HandleScale(1, vCenterScreen);
            MoveScr.MoveTileToScreenPoint(vCenterScreen,vMovePos, fTime);
        }

        public void MapAutoMove(GameObject obj)
        {
            if (obj == null)
            {
                return;
            }
            // Saves the current scale for ResumeScale and zooms to 1.2. Both screen points are
            // then converted to tile space at the new zoom, so the conversion matches the scale at
            // which the move ends.
            fStartScale = MoveScr.content.localScale.x;
            vMovePos = obj.transform.localPosition;
            vMovePos.x += 2048f;
            vMovePos.y -= 1024f;
            MoveScr.HandleScale(1.2f, vCenterScreen);
            vCenterPos = MoveScr.ConvertScreenToTilePoint(vCenterScreen);
            vCenterOffsetPos = MoveScr.ConvertScreenToTilePoint(vCenterOffset);

            // The tile-space gap between the screen centre and the 28%/70% point is added, so the
            // building settles at that offset point instead of the centre.
            vMovePos = vCenterPos + vMovePos - vCenterOffsetPos;
            // Turns off the scroll view's bound check during the zoomed move; ResumeScale turns it
            // back on.
            MoveScr.bCheckOut = false;
            MoveScr.MoveTileToScreenPoint(vCenterScreen,vMovePos, 0.3f, 1.2f);
        }

        /// <summary>
        /// Scrolls back to the object at the current zoom over 1 s; unlike MapAutoMove, it does not
        /// restore the saved scale.
        /// </summary>
        public void MapAutoBack(GameObject obj)
        {
            vMovePos = obj.transform.localPosition;
            vMovePos.x += 2048f;
            vMovePos.y -= 1024f;
            MoveScr.MoveTileToScreenPoint(vCenterScreen,vMovePos, 1);
        }

        public void ResumeScale(GameObject obj)
        {
            if (obj == null)
            {
                return;
            }
            vMovePos = obj.transform.localPosition;
            vMovePos.x += 2048f;
            vMovePos.y -= 1024f;
            // Turns the bound check back on and returns to the scale MapAutoMove saved, while
            // centring on the object.
            MoveScr.bCheckOut = true;
            MoveScr.MoveTileToScreenPoint(vCenterScreen, vMovePos, 0.3f, fStartScale);
        }

        public void ExitCity()
        {
            // Init runs first so that maproot and the other references exist even if the city was
            // never entered. The method stops everything SetMapData started and resets the scroll
            // view.
            Init();
            maproot.gameObject.SetActive(false);
            AnimaScr.StopAnima();
            CancelInvoke("PlaySceneSound");
            mapManager.GuideScr.CancelInvokeFun("checkui");
            MoveScr.ResetData();
        }


        /// <summary>
        /// The null checks let these two be called before Init or after Reset without throwing.
        /// </summary>
        public void StopAllAnima()
        {
            if (AnimaScr != null)
            {
                AnimaScr.StopAnima();
            }
        }

        public void StartAllAnima()
        {
            if (AnimaScr != null)
            {
                AnimaScr.PlayAnima();
            }
        }

        /// <summary>
        /// 重置主城状态
        /// </summary>
        public void ReSetCity()
        {
            if (boardParent != null)
            {
                // The loop index stays valid because Destroy with a 1 s delay does not remove
                // children at once, so childCount does not change during the loop.
                for (int i = 0; i < boardParent.childCount; i++)
                {
                    Transform child = boardParent.GetChild(i);
                    if (child != null)
                    {
                        GameObject.Destroy(child.gameObject, 1);
                    }
                }
            }
            if (boardTxtParent != null)
            {
                for (int i = 0; i < boardTxtParent.childCount; i++)
                {
                    Transform child = boardTxtParent.GetChild(i);
                    if (child != null)
                    {
                        GameObject.Destroy(child.gameObject, 1);
                    }
                }
            }
            // The map is hidden and stopped before the animation records are removed, and each
            // removal passes false for bShow.
            ExitCity();
            RemoveAllBuildAnima();
        }

        /// <summary>
        /// Shows or hides every building name board together, except the selected board, which
        /// lives under ShowTxtParent.
        /// </summary>
        public void ShowNameTitle(bool bValue)
        {
            if (boardTxtParent != null)
            {
                boardTxtParent.gameObject.SetActive(bValue);
            }
        }

        /// <summary>
        /// 隐藏主城建筑
        /// </summary>
        public void HideBuild()
        {
            if (BuildRoot != null)
            {
                BuildRoot.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Loads the sprite into the Image at strPath under trans and calls call once loading
        /// reports back; a null call throws inside the callback.
        /// </summary>
        public void LoadImage(string strab, string strName, string strPath, Transform trans, Action call)
        {
            Image img = Util.Get<Image>(trans, strPath);
            imagemager.LoadImage2(strab, strName, img, objarray =>
            {
                call();
            });
        }

        public void ReStart(GameObject GuideObj)
        {
            gamemager.WindowRoot.gameObject.SetActive(true);
            gamemager.BottomRoot.gameObject.SetActive(true);
            if (BuildRoot != null)
            {
                BuildRoot.gameObject.SetActive(true);
            }
            // The notice panel opens only while the guide-check flag is still false.
            if (!bCheckGuide)
            {
                Util.CallMethod("panel_gonggao", "InitData");
            }
            AnimaScr.PlayAnima();
            RefreshBuild();

            Logmager.AddDataToList("NewBieAnimaEnd", string.Empty, "NewBie");
            Util.CallMethod("audio", "playcitybackmusic", new object[] { GetBackMusic()});
            //销毁装饰
            StartCoroutine(DestroyGuide(GuideObj));
        }

        public void SetMusicCount(int nCount)
        {
            nBackMusic = nCount;
            nBackMusic = 1;
        }

        public int GetBackMusic()
        {
            int nIndex = UnityEngine.Random.Range(0, nBackMusic);
            nIndex = nIndex == 0 ? 1 : nIndex;
			nIndex =1;
            return nIndex;
        }

        IEnumerator DestroyGuide(GameObject obj)
        {
            // Destroy takes effect at the end of the frame, so waiting 1 s before
            // UnloadUnusedAssets lets the guide object's assets become unreferenced first.
            GameObject.Destroy(obj);
            gamemager.SetCurGameState((int)LoadState.Enter_City);
            yield return new WaitForSeconds(1);
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Restores the fields to their starting values and clears the cached scene references, so
        /// that Init and InitBuild search the scene again on the next entry. BuildList is refilled
        /// by InitBuild because BuildRoot becomes null here.
        /// </summary>
        public override void Reset()
        {
           
            MoveScr = null;
            vMovePos = Vector3.zero;
            BuildPre = null;
            build_root = null;
            up = null;
            down = null;
            CityTrans = null;
            Repair = null;
            repairname = null;
            citybuildroot = null;
            boardParent = null;
            boardTxtParent = null;
            buildAnimaParent = null;
            BuildRoot = null;
            BuildHash = null;
            BuildIndexHash = null;
            BuildDataHash = null;
            maproot = null;
            fMapoffset = 256;
            bCreateCity = false;
            bCheckGuide = false;
            CenterTrans = null;
            AnimaScr = null;
            nSoundCount = 7;
            nSoundDelay = 5;
            bFirstEnterCity = true;
            nframe = 0;
        systemInfo = new StringBuilder();

        fSoundStart = 0.0f;
        fTimeDelay = 0.0f;

        //建筑升级动画Hash
        BuildAnima = new Dictionary<int, BuildAnimaData>();

        nSelPic = 0;

        //当前允许地图移动偏移
        vCurMapLimit = Vector4.zero;

        fBuildCallTime = 0.0f;

        //建筑点击动画
        vNextScale = new Vector3(1.01f, 1.02f, 1);
        fScaleTime = 0.1f;
        fRecoveTime = 0.5f;


        showchild = null;

        fStartScale = 1.0f;
        vCenterPos =Vector3.zero;
        vCenterOffsetPos = Vector3.zero;
        fXMapoffset = 0.22f;
        fYMapoffset = 0.1f;

        nBackMusic = 1;
        }
    }
}
