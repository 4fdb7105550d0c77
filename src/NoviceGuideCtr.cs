/*
 * Drives a novice-guide overlay: a cover panel with a dim image, a highlight frame (BtnKuang), a
 * pointing finger and left or right typed chat bubbles, configured step by step from the Lua
 * "noviceguide" module through the public Add, Set and Show methods. To lift targets above the dim
 * layer, ChangeUIParent and ShowBuild reparent them and save their parent, sibling index and local
 * position in RecordList; ResumeUI and ResumeCity put them back. A step ends by a button click, an
 * input or slider change, a timeout checked in Update, or a typed-text callback, and these report
 * to Lua, mostly through the one-shot callback index luafunc. NextGuide waits fWaitToNext and then
 * asks Lua for the next step. Most public entries call Init first, which fetches managers and UI
 * references once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using  System;
using UnityEngine.UI;
public class NoviceGuideCtr : MonoBehaviour
{

	/// <summary>
	/// Exposed read-only through bGuideWorld; set by GuideToFighttown and SetFightTownValue,
	/// cleared by EndGuildTOFightTown.
	/// </summary>
	private bool bFightToTown = false;//yindao
	/// <summary>
	/// Index of a Lua callback handed to noviceguide.callluafun; 0 means none. Every handler that
	/// fires it resets it to 0, so one SetLuaFun yields at most one call.
	/// </summary>
	private int luafunc = 0;

	private GameObject btnObj;
	private GameObject CoverObj;
	private Image CoverImage;
	private BoxCollider CoverBox;
	private Button CoverBtn;

	/// <summary>
	/// Created by Init, so it is null until Init has run; holds one entry per transform currently
	/// moved out of its place.
	/// </summary>
	private List<RecordData> RecordList = null;
	private Transform WorldCamera = null;
	/// <summary>间隔指定时间之后，剔除</summary>
	private float fDelayTime = 0;
	private float fWaitTime = 0;
	/// <summary>
	/// Pending timeout kind dispatched in Update: 1 button (AddBtnListener), 2 input field, 3
	/// slider; 0 disarms it.
	/// </summary>
	private byte nGuildType = 0;
	/// <summary>
	/// Shared by the step timeout and SetWaitTime, so arming one restarts the clock for the other.
	/// </summary>
	private float fStartTime = 0;
	/// <summary>
	/// Copied from nType in AddBtnListener only; while it is 4, ChangeUIParent frames targets
	/// without moving them, and the value persists into later ChangeUIParent calls from other
	/// entries.
	/// </summary>
	private byte nQuestType = 0;

    private RectTransform FingerObj;
	private RectTransform FingerBuildObj;
	private RectTransform BtnKuang;
	private Button Kuangbtn;
	/// <summary>
	/// Update reads this to choose between showing the exit button and prompting the main panel
	/// after idle time.
	/// </summary>
	private bool bGuiding=false;//mode之间的引导
	private TypeWriteText RMsgText;
	private TypeWriteText LMsgText;
	private Image RHeadIcon;
	private Image LHeadIcon;
	private GameObject MsgObj;
	private GameObject Rmsgtextobj;
	private GameObject Lmsgtextobj;
	private GameObject BuildCoverobj;
	private LuaFramework.ImageManger ImageMager;
	private LuaFramework.CityManager citymager;
	private LuaFramework.PanelManager panelmager;
	private LuaFramework.GameManager gamemager;
	private LuaFramework.LogManager logmager;
	public  bool bGuideWorld
	{
		get
		{ 
			return bFightToTown; 
		}
	}
	public LuaFramework.PanelManager PanelCtr
	{
		get
		{
			if(panelmager == null)
				panelmager = AppFacade.Instance.GetManager<LuaFramework.PanelManager>("PanelManager");
			return panelmager;
		}
	}

	public LuaFramework.GameManager GameCtr
	{
		get
		{
			if(gamemager == null)
				gamemager = AppFacade.Instance.GetManager<LuaFramework.GameManager>("GameManager");
			return gamemager;
		}
	}

	/// <summary>
	/// Saved by AddBtnListener with TransArray so MsgFun can repeat the highlight with the same
	/// arguments once the text is done.
	/// </summary>
	private bool IsWorldUI = false;
	/// <summary>text icon </summary>
	private string strTextIcon = string.Empty;
	private float fTextDealy = 0;
	/// <summary>
	/// Building position passed to citymager.MoveToBuild when the build step's message finishes.
	/// </summary>
	private int nMovePos = 0;


	/// <summary>下一个引导的时间长度(必须大于0.1,否则为0.2</summary>
	private Vector2 vSize = Vector2.zero;
	/// <summary>
	/// Delay NextGuide waits before asking Lua for the next step; AddBtnListener and AddShowMsg
	/// raise values under 0.1 to 0.2.
	/// </summary>
	private float fWaitToNext = 2;

	private string strTextinfo = string.Empty;
	private string strHeadIcon = string.Empty;
	private float fTextPos = 0;
	/// <summary>引导手指指向的方向</summary>
	private int nFingerDir = 0;
	/// <summary>延时剔除时间</summary>
	private float fTextDeLay = 0;

	private string strLastText = string.Empty;
	/// <summary>自动引导信息的过渡ui</summary>
	private Transform[] TransArray = null;
	private bool bGuideGame = false;
	private bool bStartRecord = false;//自动引导
	private float fRecordStart = 0;
	private float fMaxRecord = 30;//面板出来自动引导时间
	/// <summary>
	/// Finger hide time in seconds.
	/// </summary>
	private float fFingerTime=5;//指针消逝时间
	/// <summary>Guider image have ,the Message Icon list</summary>
	private Dictionary<string, string> PlayerPic = new Dictionary<string, string>();

	/// <summary>
	/// Read by showfinger after its 0.5 s wait to decide the finger's final visibility.
	/// </summary>
	private bool bFingerAct = false;//指针是否飘动
	/// <summary>
	/// Button the current step targets; BackCallBack forwards cover clicks to it and Update clicks
	/// it on timeout.
	/// </summary>
	private Button ActBtn = null;

	/// <summary>recesive the Datatimer</summary>
	private ArrayList DepthList = new ArrayList();
	Color showcolor;
	Color hidecolor;


	private Button btn;
	/// <summary>
	/// Found lazily under gamemager.GUIRoot and wired to exitguide on first success; a failed
	/// lookup is retried on the next access.
	/// </summary>
	private Button ExitBtn
	{
		get
		{
			if(btn == null)
			{
				btn = Util.Get<Button>(gamemager.GUIRoot,"Canvas1/GuiCamera1/ExitGuide");
				if(btn != null)
				{
					btn.onClick.AddListener(exitguide);
				}
			}
			return btn;
		}
	}
	/// <summary>
	/// Set by SetWaitTime; while true, Update restores the UI and resumes the guide once fWaitTime
	/// has passed.
	/// </summary>
	private bool bWaitUI = false;

	public void SetIsGuide(bool bValue)
	{
		bGuiding = bValue;
	}

	public void SetMaxRecord(int nValue)
	{
		fMaxRecord = nValue;
	}


	/// <summary>Init the UI it's all UI used</summary>
	void Init()
	{
		if (CoverObj != null)
			return;
		// Keys pick the right-hand bubble in SetInfo; any other icon name goes to the left bubble
		// after a reverse lookup through GetPlayerPicname.
		PlayerPic.Add("ren_1", "ren_2");
		PlayerPic.Add("ren_3", "ren_4");
		PlayerPic.Add("ren_5", "ren_6");
		PlayerPic.Add("ren_7", "ren_8");

		logmager = AppFacade.Instance.GetManager<LuaFramework.LogManager>("LogManager");
		panelmager = AppFacade.Instance.GetManager<LuaFramework.PanelManager>("PanelManager");
		citymager = AppFacade.Instance.GetManager<LuaFramework.CityManager>("CityManager");
		ImageMager = AppFacade.Instance.GetManager<LuaFramework.ImageManger>("ImageManager");

		CoverObj = transform.FindChild("GuideCover").gameObject;
		CoverImage = CoverObj.GetComponent<Image>();
		CoverBox = CoverObj.GetComponent<BoxCollider>();
		CoverBtn = CoverObj.GetComponent<Button>();
		CoverObj.GetComponent<Button>().onClick.AddListener(BackCallBack);
		//msg obj
		MsgObj = Util.Get<Transform>(CoverObj, "MsgObj").gameObject;
		RHeadIcon = Util.Get<Image>(MsgObj, "RMsg/bg/Rplayer");
		LHeadIcon = Util.Get<Image>(MsgObj, "LMsg/bg/Lplayer");
		RMsgText = Util.Get<TypeWriteText>(MsgObj, "RMsg/bg/ChatText");
		LMsgText = Util.Get<TypeWriteText>(MsgObj, "LMsg/bg/ChatText");
		Rmsgtextobj = Util.Get<Transform>(MsgObj, "RMsg").gameObject;
		Lmsgtextobj = Util.Get<Transform>(MsgObj, "LMsg").gameObject;
		//kuang
		BtnKuang = Util.Get<RectTransform>(transform, "GuideCover/kuang");
		Kuangbtn = Util.Get<Button>(transform, "GuideCover/kuang");
		// The frame is only a visual marker; its Button stays disabled so it takes no clicks.
		Kuangbtn.enabled = false;
		BtnKuang.gameObject.SetActive(false);
		//Finger
		FingerObj = Util.Get<RectTransform>(transform, "GuideCover/Finger");
		FingerObj.gameObject.SetActive(false);
		FingerBuildObj = Util.Get<RectTransform>(transform, "GuideCover/FingerBuildObj");
		FingerBuildObj.gameObject.SetActive(false);
		//build obj
		BuildCoverobj = Util.Get<Transform>(transform, "GuideCover/buildcover").gameObject;
		// hidecolor keeps the cover Image enabled but almost invisible, so the cover can still
		// catch input while the scene shows through.
		showcolor = new Color(0, 0, 0, 0.384f);
		hidecolor = new Color(0, 0, 0, 0.004f);
		RecordList = new List<RecordData>();
		// Going through GameCtr also fills gamemager, which GetWorldToUiCamera, ExitBtn and
		// StartCityAnima read directly.
		WorldCamera = Util.Get<Transform>(GameCtr.GUIRoot, "Canvas/GuiCamera");
	}
	/// <summary>
	/// Reverse lookup. Returns the key whose value is strname, or the first portrait's key when
	/// nothing matches.
	/// </summary>
	public string GetPlayerPicname(string strname)
	{
		foreach(KeyValuePair<string, string> a in PlayerPic)
		{
			if(a.Value == strname)
			{
				return a.Key;
			}
		}
		// Example: "ren_4" is the value of key "ren_3", so it returns "ren_3"; "ren_1" is no
		// value, so it falls through to the default.
		return "ren_1";
	}


	public void SetCoverObjAct(bool bValue)
	{
		Init();
		CoverObj.SetActive(bValue);
	}
	/// <summary>
	/// Click handler for the whole cover. While a message shows, a click only finishes typing in
	/// both bubbles; otherwise it is forwarded to ActBtn with a click sound, or to GuildEvent when
	/// no button is set.
	/// </summary>
	private void BackCallBack()
	{
		if(MsgObj.activeInHierarchy)
		{
			RMsgText.CompleteText();
			LMsgText.CompleteText();
		}
		else
		{
			if(ActBtn != null)
			{
				ActBtn.onClick.Invoke();
				Util.CallMethod("audio", "playsound", "select_1");//cover 表示button click
			}				
			else
				GuildEvent();
		}
	}

	/// <summary>
	/// Projects through the scene camera to screen space and back out through the UI camera. The
	/// Vector2 drops the screen depth, so ScreenToWorldPoint gets z 0; callers overwrite z, as
	/// ShowBuild does with -50.
	/// </summary>
	public Vector3 GetWorldToUiCamera(GameObject SrcObj)
	{
		Vector2 vSrcPos = gamemager.SceneCamera.WorldToScreenPoint(SrcObj.transform.position);
		return gamemager.UICam.ScreenToWorldPoint(vSrcPos);
	}
	/// <summary>
	/// Empty or "0" text hides the message parts and runs call at once. Otherwise the finger is
	/// reset hidden to a fixed spot with no rotation, and the text goes to the right bubble when
	/// stricon is a PlayerPic key, else to the left with the reverse-mapped portrait. call and
	/// fFunDelay go to TypeWriteText.SetText; when bRunCompleteFun is true the last argument
	/// re-shows the finger.
	/// </summary>
	private void SetInfo(float fPos, string stricon, string strInfo, string strTalker, Action call, float fFunDelay = 5, bool bRunCompleteFun = true)
	{
		if(strInfo.Equals(string.Empty) || strInfo.Equals("0"))
		{
			MsgObj.SetActive(false);
			RHeadIcon.gameObject.SetActive(false);
			LHeadIcon.gameObject.SetActive(false);
			FingerObj.gameObject.SetActive(false);
			if(call != null)
				call();
			return;
		}
		CoverImage.color = showcolor;
		MsgObj.SetActive(true);
		FingerObj.gameObject.SetActive(false);
		FingerObj.anchorMin = new Vector2(0.5f,  0.5f);
		FingerObj.anchorMax = new Vector2(0.5f, 0.5f);
		FingerObj.pivot = new Vector2(0.5f, 0.5f);
		FingerObj.transform.localPosition = new Vector3(34,-500, -50);
		FingerObj.transform.SetAsLastSibling();
		nFingerDir = nFingerDir % 4;
		FingerObj.transform.localEulerAngles = new Vector3(0, 0, 0);

		if(PlayerPic.ContainsKey(stricon))
		{
			RHeadIcon.gameObject.SetActive(true);
			LHeadIcon.gameObject.SetActive(false);
			Rmsgtextobj.SetActive(true);
			Lmsgtextobj.SetActive(false);
			ImageMager.LoadImage2("person", stricon, RHeadIcon);
			if(bRunCompleteFun)
				RMsgText.SetText(strInfo, strTalker, 0.4f, 0.01f, null, call, fFunDelay, true, () => { FingerObj.gameObject.SetActive(true); });
			else
				RMsgText.SetText(strInfo, strTalker, 0.4f, 0.01f, null, call, fFunDelay, true, null);
		}
		else
		{
			RHeadIcon.gameObject.SetActive(false);
			LHeadIcon.gameObject.SetActive(true);
			ImageMager.LoadImage2("person", GetPlayerPicname(stricon), LHeadIcon);
			Rmsgtextobj.SetActive(false);
			Lmsgtextobj.SetActive(true);
			if(bRunCompleteFun)
				LMsgText.SetText(strInfo, strTalker, 0.4f, 0.01f, null, call, fFunDelay, true, () => { FingerObj.gameObject.SetActive(true); });
			else
				LMsgText.SetText(strInfo, strTalker, 0.4f, 0.01f, null, call, fFunDelay, true, null);


		}

	}
	/// <summary>
	/// Paired with ChangeUIParent, which first sets the finger to the opposite state, so the change
	/// to bFingerAct appears 0.5 s later.
	/// </summary>
	IEnumerator showfinger()
	{
		yield return new WaitForSeconds(0.5f);
		FingerObj.gameObject.SetActive(bFingerAct);
	}
	/// <summary>
	/// Completion callback for AddBtnListener text: clears the message and then highlights the
	/// stored targets.
	/// </summary>
	private void MsgFun()
	{
		MsgObj.SetActive(false);
		FingerObj.gameObject.SetActive(false);
		RHeadIcon.gameObject.SetActive(false);
		LHeadIcon.gameObject.SetActive(false);
		ChangeUIParent(IsWorldUI, TransArray, true, true);
	}
	/// <summary>自动引导隐藏</summary>
	private void AutoGuideFun()
	{
		FingerObj.gameObject.SetActive(false);
		MsgObj.SetActive(false);
		RHeadIcon.gameObject.SetActive(false);
		LHeadIcon.gameObject.SetActive(false);
		// Ends the automatic step by scheduling the next one.
		StartCoroutine(NextGuide());
	}

	/// <summary>建筑引导隐藏</summary>
	private void BuildGuideFun()
	{
		MsgObj.SetActive(false);
		bFingerAct = false;
		FingerBuildObj.gameObject.SetActive(false);
		FingerObj.gameObject.SetActive(false);
		RHeadIcon.gameObject.SetActive(false);
		LHeadIcon.gameObject.SetActive(false);
		citymager.MoveToBuild(nMovePos, 1.5f);
		CoverImage.color = hidecolor;
	}

	/// <summary>
	/// Puts the build finger over obj and lifts obj under the finger's parent at the same point,
	/// recording its old place in RecordList after clearing earlier records. Its BoxCollider is
	/// disabled so clicks land on the BuildCoverobj button; that listener removes itself, clicks
	/// the building through citymager, restores obj via ResumeUI and re-enables the collider.
	/// </summary>
	public void ShowBuild(GameObject obj)
	{
		Vector3 vpos = GetWorldToUiCamera(obj);
		vpos.z = -50;
		FingerBuildObj.gameObject.SetActive(true);
		FingerBuildObj.transform.position = vpos;
		BuildCoverobj.SetActive(true);
		RecordList.Clear();
		RecordData recorddata = new RecordData();
		recorddata.ActTrans = obj.transform;
		recorddata.nDepth = obj.transform.GetSiblingIndex();
		recorddata.vOrignalPos = obj.transform.localPosition;
		recorddata.OrignalParent = obj.transform.parent;
		RecordList.Add(recorddata);
		obj.transform.SetParent(FingerBuildObj.transform.parent);
		obj.transform.position = vpos;
		obj.GetComponent<BoxCollider>().enabled = false;
		ActBtn = BuildCoverobj.GetComponent<Button>();
		ActBtn.onClick.AddListener(() =>
		{
			ActBtn.onClick.RemoveAllListeners();
			ActBtn = null;
			citymager.GuideToClickBuild(obj, 0.2f);
			BuildCoverobj.SetActive(false);
			ResumeUI();
			obj.GetComponent<BoxCollider>().enabled = true;
			FingerBuildObj.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// Restores moved transforms like ResumeUI, and also stops the child "Build" Image from taking
	/// raycasts and destroys any Button found on the restored transform.
	/// </summary>
	public void ResumeCity()
	{
		Init();
		for(int i = 0; i < RecordList.Count; i++)
		{
			RecordData recorddata = RecordList[i];
			if(recorddata.ActTrans == null)
				continue;
			recorddata.ActTrans.SetParent(recorddata.OrignalParent);
			Image btnimage = Util.Get<Image>(recorddata.ActTrans, "Build");
			if(btnimage != null)
				btnimage.raycastTarget = false;
			recorddata.ActTrans.SetSiblingIndex(recorddata.nDepth);
			recorddata.ActTrans.localPosition = recorddata.vOrignalPos;
			Button btn = recorddata.ActTrans.GetComponent<Button>();
			if(btn != null)
			{
				Destroy(btn);
			}
			recorddata.Clear();
		}
		RecordList.Clear();
	}
	/// <summary>change the trans  the guildcover child to simple</summary>
	/// <param name="bWorld">If set to <c>true</c> b world.</param>
	/// <param name="SrcTrans">Source trans.</param>
	/// <param name="bClear">If set to <c>true</c> b clear.</param>
	public void ChangeUIParent(bool bWorld, Transform[] SrcTrans, bool bClear = true,bool bShowFinger=true)
	{
		
		Init();
		CoverObj.SetActive(true);
		CoverImage.color = showcolor;
		if(SrcTrans == null)
			return;
		// When nQuestType is 4 the targets stay where they are; only the frame and finger are
		// placed over the first one.
		if(nQuestType != 4)//按钮点击不需要存储
		{
			// All sibling indices are read before any transform is moved, because reparenting an
			// earlier entry shifts the indices of later siblings under the same parent. A null entry
			// keeps its slot, so DepthList[i] belongs to SrcTrans[i].
			DepthList.Clear();
			////record the datetimer
			for(int j = 0; j < SrcTrans.Length; j++)
			{
				DepthList.Add(SrcTrans[j] == null ? -1 : SrcTrans[j].GetSiblingIndex());
			}
			for(int i = 0; i < SrcTrans.Length; i++)
			{
				if(SrcTrans[i] == null)
					continue;
				RecordData recorddata = new RecordData();
                //获取位置
				recorddata.ActTrans = SrcTrans[i];
				recorddata.vOrignalPos = SrcTrans[i].localPosition;
                recorddata.nDepth = (int)DepthList[i];
				recorddata.OrignalParent = SrcTrans[i].parent;
				Vector3 vPos = SrcTrans[i].position;
				recorddata.ActTrans.SetParent(CoverObj.transform);
				// World targets get their offset from WorldCamera as local position under the
				// cover. Example: object at (120, 40, 0), camera at (100, 0, -10) gives local (20,
				// 40, 10).
				if(bWorld)
				{
					vPos = vPos - WorldCamera.position;
					recorddata.ActTrans.localPosition = vPos;
				}
				RecordList.Add(recorddata);

			}
		}
		// Frame and finger follow only the first target; with a RectTransform they copy its
		// anchors, pivot and position, otherwise they are centre-anchored at its world position. z
		// is forced to -50 in both cases.
		if(SrcTrans.Length > 0)
		{
			Vector3 vPos = SrcTrans[0].position;
			RectTransform rct = SrcTrans[0].GetComponent<RectTransform>();
			vPos.z = -50;
			BtnKuang.sizeDelta = vSize;
			if(rct != null)
			{
				BtnKuang.anchorMin = rct.anchorMin;
				BtnKuang.anchorMax = rct.anchorMax;
				BtnKuang.pivot = rct.pivot;
				BtnKuang.position = rct.position;

				FingerObj.anchorMin = rct.anchorMin;
				FingerObj.anchorMax = rct.anchorMax;
				FingerObj.pivot = rct.pivot;
				vPos = rct.position;
				vPos.z = -50;
				FingerObj.position = vPos;
			}
			else
			{
				BtnKuang.anchorMin = new Vector2(0.5f,  0.5f);
				BtnKuang.anchorMax = new Vector2(0.5f,  0.5f);
				BtnKuang.pivot = new Vector2(0.5f,  0.5f);
				BtnKuang.position = vPos;

				FingerObj.anchorMin = new Vector2(0.5f,  0.5f);
				FingerObj.anchorMax = new Vector2(0.5f,  0.5f);
				FingerObj.pivot = new Vector2(0.5f,  0.5f);
				vPos.z = -50;
				FingerObj.position = vPos;
			}
			//kuang
			BtnKuang.transform.SetAsLastSibling();
			BtnKuang.gameObject.SetActive(true);
			//finger
			FingerObj.transform.SetAsLastSibling();
			nFingerDir = nFingerDir % 4;
			// Example: nFingerDir 5 becomes 1, giving a z rotation of -90.
			FingerObj.transform.localEulerAngles = new Vector3(0, 0, -90 * nFingerDir);
			bFingerAct = bShowFinger;
			// StopCoroutine with a string only stops coroutines started with that string, which is
			// why showfinger is started by name here.
			StopCoroutine("showfinger");
			FingerObj.gameObject.SetActive(!bFingerAct);
			StartCoroutine("showfinger");

		}
	}
	/// <summary>是否显示开始引导，显示开始引导之前不需要显示朦朦黑，不需要点击东西 是否显示遮罩</summary>
	/// <param name="bShow">If set to <c>true</c> b show.</param>
	public void ShowOrHideCover(bool bShow)
	{
		Init();
	}
	/// <summary>Need test when use it,it can be change without error</summary>
	public void ResumeUI()
	{
		Init();
		StopCoroutine("showfinger");
		bFingerAct = false;
		FingerObj.gameObject.SetActive(false);
		BtnKuang.gameObject.SetActive(false);
		for(int i = 0; i < RecordList.Count; i++)
		{
			RecordData recorddata = RecordList[i];
			if(recorddata.ActTrans == null)
				continue;
			recorddata.ActTrans.SetParent(recorddata.OrignalParent);
			recorddata.ActTrans.SetSiblingIndex(recorddata.nDepth);
			recorddata.ActTrans.localPosition = recorddata.vOrignalPos;
			recorddata.Clear();
		}
		RecordList.Clear();
	}
	#region silder
	/// <summary>
	/// normalizedValue is relative to the slider range; int over float divides as float, so 3 with
	/// maxValue 10 gives 0.3.
	/// </summary>
	public void SetSliderValue(Slider slider, int nCurNum)
	{
		if(slider == null)
		{
			return;
		}
		slider.normalizedValue = nCurNum / slider.maxValue;
	}

	/// <summary>Adds the slider callback.</summary>
	/// <param name="slider">Slider.</param>
	/// <param name="fTime">Time.</param>
	/// <param name="bWorld">If set to <c>true</c> b world.</param>
	/// <param name="Trans">Trans.</param>
	public void AddSliderListener(Slider slider, float fTime, bool bWorld, params Transform[] Trans)
	{
		if(slider == null)
		{
			return;
		}
		Init();
		nGuildType = 3;
		fDelayTime = fTime;
		fStartTime = Time.time;
		slider.onValueChanged.AddListener(SliderValueChange);
		ChangeUIParent(bWorld, Trans);
	}
	/// <summary>
	/// Disarms the timeout, detaches the handler, clears luafunc, restores the UI and schedules the
	/// next step.
	/// </summary>
	public void RemoveSliderListener(Slider silder)
	{
		if(silder == null)
		{
			return;
		}
		nGuildType = 0;
		fDelayTime = 0;
		silder.onValueChanged.RemoveListener(SliderValueChange);
		luafunc = 0;
		ResumeUI();
		StartCoroutine(NextGuide());

	}
	#endregion

	/// <summary>
	/// Frames Trans without moving it and shows the finger; empty or "0" text skips straight to
	/// NextGuide, otherwise the step ends through AutoGuideFun after the text.
	/// </summary>
	public void SetAutoShowUI(string strInfo, string strIcon, string strTalker, float fpos, bool bWorld, float fDealy, Transform Trans)
	{
		Init();
		CoverObj.SetActive(true);

		//设置高亮
		if(Trans != null)
		{
			Vector3 vPos = Trans.position;
			if(bWorld)
			{
				vPos = vPos - WorldCamera.position;
			}
			vPos.z = -50;
			BtnKuang.sizeDelta = vSize;
			BtnKuang.localPosition = vPos;
			BtnKuang.transform.SetAsLastSibling();
			BtnKuang.gameObject.SetActive(true);
			FingerObj.transform.SetAsLastSibling();
			FingerObj.gameObject.SetActive(true);

		}

		if(strInfo.Equals(string.Empty) || strInfo.Equals("0"))
		{
			StartCoroutine(NextGuide());
		}
		else
		{
			SetInfo(fpos, strIcon, strInfo, strTalker, AutoGuideFun, fDealy);
		}
	}

	/// <summary>建筑引导数据记录，引导玩家点击哪个建筑（只显示，具体操作需要ui功能存在）</summary>
	/// <param name="strInfo">信息文本，如果为空，直接跳过显示.</param>
	/// <param name="stricon">玩家信息icon.</param>
	/// <param name="fpos">信息框位置.</param>
	/// <param name="fDelay">信息显示时间.此功能没有.</param>
	public void AddBuildGuideData(int nType, int nBuildPos, string strInfo, string stricon, string strtalker, float fpos, float fDelay)
	{
		Init();
		switch(nType)
		{
			case 2:
				CoverImage.enabled = true;
				CoverBtn.enabled = false;
				CoverBox.enabled = true;
				break;
			case 4:
				CoverImage.enabled = false;
				CoverBtn.enabled = false;
				CoverBox.enabled = false;
				break;
			default:
				CoverImage.enabled = true;
				CoverBtn.enabled = true;
				CoverBox.enabled = true;
				break;
		}

		nMovePos = nBuildPos;
		if(strInfo.Equals(string.Empty) || strInfo.Equals("0"))
		{
			BuildGuideFun();
		}
		else
		{
			SetInfo(fpos, stricon, strInfo, strtalker, BuildGuideFun, fDelay);
		}

	}

	/// <summary>添加输入文本监听</summary>
	/// <param name="inputui">Inputui.</param>
	/// <param name="fTime">延迟去除ui时间.</param>
	/// <param name="bWorld">是否世界坐标，true 传入transfrom：世界坐标中的gameobject,fase 传入UI上的gameobject.</param>
	/// <param name="Trans">form.</param>
	public void AddInputFiledListener(InputField inputui, float fTime, bool bWorld, params Transform[] Trans)
	{
		if(inputui == null)
			return;
		Init();
		nGuildType = 2;
		fStartTime = Time.time;
		fDelayTime = fTime;
		inputui.onValueChanged.AddListener(InputValueChange);
		ChangeUIParent(bWorld, Trans);
	}
	/// <summary>去除输入文本监听</summary>
	/// <param name="inputui">Inputui.</param>
	public void RemoveInputFiledListerner(InputField inputui)
	{
		if(inputui == null)
			return;
		nGuildType = 0;
		fDelayTime = 0;
		inputui.onValueChanged.RemoveListener(InputValueChange);
		luafunc = 0;
		ResumeUI();
		StartCoroutine(NextGuide());
	}

	/// <summary>加载显示ui</summary>
	/// <param name="nType">0 all 1 left 2 right 3 all btn 4 null.</param>
	/// <param name="strInfo">Text info.</param>
	/// <param name="strIcon">文字头像.</param>
	/// <param name="strTalker">文字描述的人物.</param>
	/// <param name="fpos">文字框位置0 左下角 1 左上角.</param>
	/// <param name="fDealy">消失时间.</param>
	/// <param name="fToNext">下一步引导时间.</param>
	public void AddShowMsg(int nType, string strInfo, string strIcon, string strTalker, float fpos, float fDelay, float fToNext, int nDir)
	{
		Init();
		switch(nType)
		{
			case 2:
				CoverImage.enabled = true;
				CoverBtn.enabled = false;
				CoverBox.enabled = true;
				break;
			case 4:
				CoverImage.enabled = false;
				CoverBtn.enabled = false;
				CoverBox.enabled = false;
				break;
			default:
				CoverImage.enabled = true;
				CoverBtn.enabled = true;
				CoverBox.enabled = true;
				break;

		}
		nFingerDir = nDir;
		fWaitToNext = fToNext;
		// Values under 0.1 s become 0.2 s, as the field says and AddBtnListener does.
		if(fWaitToNext < 0.1f)
			fWaitToNext = 0.2f;
		SetInfo(fpos, strIcon, strInfo, strTalker, GuildEvent, fDelay);
	}



	/// <summary>清除进度条ui</summary>
	public void RemoveProcessBar()
	{
		luafunc = 0;
		ResumeUI();
		nGuildType = 0;
		fDelayTime = 0;
		MsgObj.SetActive(false);
		FingerObj.gameObject.SetActive(false);
		RHeadIcon.gameObject.SetActive(false);
		LHeadIcon.gameObject.SetActive(false);
	}

	/// <summary>添加进度条ui</summary>
	/// <param name="obj">引导的对象.</param>
	/// <param name="fw">宽度.</param>
	/// <param name="fh">高度.</param>
	/// <param name="strInfo">描述信息.</param>
	/// <param name="fpos">描述信息框的位置.</param>
	public void AddToProcessBar(GameObject obj, float fw, float fh, string strInfo, float fpos)
	{
		Init();
		vSize.x = fw;
		vSize.y = fh;
		if(strInfo.Equals(string.Empty) || strInfo.Equals("0"))
		{
			MsgObj.SetActive(false);
			FingerObj.gameObject.SetActive(false);
			RHeadIcon.gameObject.SetActive(false);
			LHeadIcon.gameObject.SetActive(false);
			ChangeUIParent(false, new Transform[] { obj.transform } );

		}
		else
		{
			SetInfo(fpos, string.Empty, strInfo, string.Empty, GuildEvent);
		}
	}
	/// <summary>type 0 2 cover had hide；other had not</summary>
	/// <param name="nType">标识显示</param>
	public void ShowConverObjByType(int nType)
	{
		Init();
		CoverObj.SetActive(true);
		MsgObj.SetActive(false);
		FingerObj.gameObject.SetActive(false);
		RHeadIcon.gameObject.SetActive(false);
		LHeadIcon.gameObject.SetActive(false);
		switch(nType)
		{
			case 2:
				CoverImage.enabled = true;
				CoverBtn.enabled = false;
				CoverBox.enabled = true;
				CoverImage.color = hidecolor;
				break;
			case 4:
				CoverImage.enabled = false;
				CoverBtn.enabled = false;
				CoverBox.enabled = false;
				break;
			default:
				CoverImage.enabled = true;
				CoverBtn.enabled = true;
				CoverBox.enabled = true;
				break;

		}
	}
	/// <summary>Adds the button listener.</summary>
	/// <param name="btn">  按钮.</param>
	/// <param name="nType">ui覆盖类型 0 左右 1 左 2 右边 以上都存在.</param>
	/// <param name="strInfo">Text info.</param>
	/// <param name="strLastInfo">上一阶段的文案.</param>
	/// <param name="strIcon">背景头像.</param>
	/// <param name="fpos">文字信息框显示位置 0 左下方 1 左上方 3 右边.</param>
	/// <param name="fTime">延时间去除主UIui.</param>
	/// <param name="bWorld">世界坐标true.</param>
	/// <param name="fDelay">文字信息框消失时间.</param>
	/// <param name="fw">宽度.</param>
	/// <param name="fh">高度.</param>
	/// <param name="fToNext">下一步引导时间.</param>
	/// <param name="strTalker">文本框的角色类型.</param>
	/// <param name="TextTrans">  文字框的父节点.</param>
	public void AddBtnListener(int nBtnGuild, Button btn, int nType, string strInfo, string strLastInfo, string strIcon, float fpos, float fTime, bool bWorld, float fDelay, float fw, float fh, float fToNext, string strTalker, int nDir, params Transform[] TextTrans)
	{
		if(TextTrans.Length == 0 || TextTrans[0] == null)
			return;
		Init();
		switch(nType)
		{
			case 2:
				CoverImage.enabled = true;
				CoverBtn.enabled = false;
				CoverBox.enabled = true;
				break;
			case 4:
				CoverImage.enabled = false;
				CoverBtn.enabled = false;
				CoverBox.enabled = false;
				break;
			default:
				CoverImage.enabled = true;
				CoverBtn.enabled = true;
				CoverBox.enabled = true;
				break;

		}
		nQuestType = (byte)nType;
		ActBtn = btn;
		// Stops any iTween on the first target so the position read for the frame and finger is
		// not changed by a running tween.
		iTween.Stop(TextTrans[0].gameObject);
		nGuildType = 1;
		fStartTime = Time.time;
		fDelayTime = fTime;
		vSize.x = fw;
		vSize.y = fh;
		if(btn != null && nBtnGuild!=60)
		{
			btn.onClick.AddListener(GuildEvent);
		}
		IsWorldUI = bWorld;
		strLastText = strLastInfo;
		strTextIcon = strIcon;
		fTextDealy = fDelay;
		TransArray = TextTrans;
		CoverObj.SetActive(true);
		fWaitToNext = fToNext;
		if(fWaitToNext < 0.1f)
			fWaitToNext = 0.2f;

		fTextPos = fpos;
		nFingerDir = nDir;

		if(strInfo.Equals(string.Empty) || strInfo.Equals("0"))
		{
			MsgObj.SetActive(false);
			FingerObj.gameObject.SetActive(false);
			RHeadIcon.gameObject.SetActive(false);
			LHeadIcon.gameObject.SetActive(false);
			ChangeUIParent(bWorld, TextTrans);
		}
		else
		{
			if(nBtnGuild == 60)
			{
				ChangeUIParent(bWorld, TextTrans,true,false);
				SetInfo(fpos, strIcon, strInfo, strTalker, EndBtnListener, fDelay);
				if(ActBtn != null)
					ActBtn.enabled = false;
			}
			else
				SetInfo(fpos, strIcon, strInfo, strTalker, MsgFun, fDelay);
		}
	}

	/// <summary>隐藏msg，开始引导</summary>
	public void HideMsg()
	{
		Init();
		StartCoroutine(NextGuide());
		MsgObj.SetActive(false);
		FingerObj.gameObject.SetActive(false);
		RHeadIcon.gameObject.SetActive(false);
		LHeadIcon.gameObject.SetActive(false);

	}
	/// <summary>
	/// Re-enables the button disabled on the 60 path and tells Lua the text is done.
	/// </summary>
	private void EndBtnListener()
	{
		if(ActBtn != null)
			ActBtn.enabled = true;
		Util.CallMethod("noviceguide", "BtnCallBack");
	}
	/// <summary>Removes the button listener.</summary>
	/// <param name="btn">Button.</param>
	public void RemoveBtnListener(Button btn)
	{
		nGuildType = 0;
		fDelayTime = 0;
		if(btn != null)
		{
			btn.enabled = true;
			btn.onClick.RemoveListener(GuildEvent);
		}
		luafunc = 0;
		ResumeUI();
		ActBtn = null;
		if(strLastText != string.Empty && strLastText != "0")
		{
			SetInfo(fTextPos, strTextIcon, strLastText, string.Empty, () =>
			{
				StartCoroutine(NextGuide());
				FingerObj.gameObject.SetActive(false);
				MsgObj.SetActive(false);
				RHeadIcon.gameObject.SetActive(false);
				LHeadIcon.gameObject.SetActive(false);
			}, 10);
		}
		else
		{
			StartCoroutine(NextGuide());
			MsgObj.SetActive(false);
			FingerObj.gameObject.SetActive(false);
			RHeadIcon.gameObject.SetActive(false);
			LHeadIcon.gameObject.SetActive(false);
		}
	}


	/// <summary>是否需要引导到流婆,以及如何显示ui引导.</summary>
	/// <param name="bvalue">流婆城引导，true is ray</param>
	/// <param name="strinfo">Strinfo,文案</param>
	/// <param name="strIcon">姓名</param>
	/// <param name="fpos">Fpos位置.</param>
	/// <param name="fDelay">延迟.</param>
	public void GuideToFighttown(bool bvalue, string strinfo, string strIcon, float fpos, float fDelay)
	{
		bFightToTown = bvalue;
		strTextinfo = strinfo;
		strHeadIcon = strIcon;
		fTextPos = fpos;
		fTextDeLay = fDelay;
	}

	/// <summary>进入流婆城的引导.</summary>
	/// <param name="bValue">If set to <c>true</c> b value.</param>
	public void SetFightTownValue(bool bValue)
	{
		bFightToTown = bValue;
	}
	/// <summary>结束流婆城的引导.</summary>
	public void EndGuildTOFightTown()
	{
		bFightToTown = false;
	}




	#region lua call

	/// <summary>
	/// Only the first change after SetLuaFun reaches Lua, since luafunc is cleared after the call.
	/// </summary>
	private void InputValueChange(string str)
	{
		if(luafunc == 0)
			return;
		Util.CallMethod("noviceguide", "callluafun", luafunc, str);
		luafunc = 0;
	}
	private void SliderValueChange(float fValue)
	{
		if(luafunc == 0)
			return;
		Util.CallMethod("noviceguide", "callluafun", luafunc, fValue);
		luafunc = 0;
	}
	/// <summary>
	/// nFingerDir is reset before the wait; the WaitForSeconds is built here, so a later change to
	/// fWaitToNext does not alter this wait.
	/// </summary>
	IEnumerator NextGuide()
	{
		nFingerDir = 0;
		yield return new WaitForSeconds(fWaitToNext);
		Util.CallMethod("noviceguide", "ActGuide");
	}
	/// <summary>
	/// Returns early when luafunc is 0, so a second click, or a timeout after the click, does
	/// nothing.
	/// </summary>
	private void GuildEvent()
	{
		if(luafunc == 0)
			return;
		MsgObj.SetActive(false);
		FingerObj.gameObject.SetActive(false);
		RHeadIcon.gameObject.SetActive(false);
		LHeadIcon.gameObject.SetActive(false);
		Util.CallMethod("noviceguide", "callluafun", luafunc);
		luafunc = 0;
		Util.CallMethod("audio", "playsound", "select_1");//cover 表示button click
	}
	public void SetLuaFun(int nindex)
	{
		luafunc = nindex;
	}
	/// <summary>
	/// Values under 1 cancel the wait. Otherwise Update restores the UI, hides the cover and calls
	/// ActGuide once fWait seconds have passed.
	/// </summary>
	public void SetWaitTime(float fWait)
	{
		if(fWait < 1)
		{
			bWaitUI = false;
			return;
		}
		Init();
		fWaitTime = fWait;
		fStartTime = Time.time;
		bWaitUI = true;
	}
	/// <summary>
	/// Detaches GuildEvent from the current button, hides and restores everything, notifies Lua,
	/// then switches guide-game mode on with guiding off.
	/// </summary>
	public void exitguide()
	{
		Init();
		if(ActBtn != null)
			ActBtn.onClick.RemoveListener(GuildEvent);
		CoverObj.SetActive(false);
		ResumeUI();
		Util.CallMethod("noviceguide", "exitguide");
		SetValueToGuideGame(false, true);
	}

	/// <summary>退出引导.</summary>
	/// <param name="bValue">If set to <c>true</c> b value.</param>
	public void SetValueToGuideGame(bool bValue, bool bValue1)
	{
		Init();
		bGuiding = bValue;
		bGuideGame = bValue1;
		fRecordStart = Time.time;
		if(bGuideGame && !IsInvoking("checkui") && citymager.GetBuildLV(10) < 10)
		{
			bGuideToCheck = true;
			InvokeRepeating("checkui", 1, 5);
		}
		if(!bGuiding)
		{
			SetExitGuideBtnAct(false);
		}
	}

	/// <summary>引导之后继续引导任务.</summary>
	public void ContinueGuide()
	{
		if(GameCtr.nGameState != 0)//当非UI状态下，开始过渡引导
		{
			StartCoroutine(startworldguide());
		}
	}
	IEnumerator startworldguide()
	{
		yield return new WaitForSeconds(3);
		Util.CallMethod("noviceguide", "continueguide");
	}
	/// <summary>当前面板开启之后，指定时间之后自动开启引导（引导模式之后）</summary>
	/// <param name="bValue">If set to <c>true</c> b value.</param>
	public void SetIsTimeToGuide(bool bValue)
	{
		bStartRecord = bValue;
		fRecordStart = Time.time;
	}
	/// <summary>easy to set the fun to check the guide game time to time</summary>
	private void CheckGuideGame()
	{
		Util.CallMethod("noviceguide", "NextGameGuide");
	}

	public void RecordTime(bool bValue)
	{
		bStartRecord = bValue;
		fRecordStart = Time.time;
	}
	/// <summary>开始流婆城动画</summary>
	public void StartCityAnima()
	{
		Init();
		logmager.AddDataToList("NewbieCityAtk", "start", "Newbie");
		GameObject prefabCityAtk = Resources.Load("CityAtk") as GameObject;
		GameObject tmpcityatk = Instantiate(prefabCityAtk);
		tmpcityatk.transform.SetParent(Util.Get<Transform>(gamemager.GUIRoot, "Canvas/CityMap/Map"));
		tmpcityatk.transform.localPosition = Vector3.zero;
		tmpcityatk.transform.localScale = Vector3.one;
		tmpcityatk.transform.SetSiblingIndex(3);
		CityAtkCtr cityAtkCtr = tmpcityatk.GetComponent<CityAtkCtr>();
		StartCoroutine(cityAtkCtr.Begnin(GameObject.FindGameObjectWithTag("GuiCamera").transform.localPosition, this));
		GameCtr.SetCurGameState(11);
	}
	/// <summary>结束流婆城动画</summary>
	public void EndCityAnima()
	{
		GameCtr.SetCurGameState((int)GameState.Game_Playing);
		if(bGuideGame)
		{
		}
		else
		{
			Util.CallMethod("noviceguide", "ActGuide");
		}
	}

	#endregion
	/// <param name="strFun"> invoke the fun name .</param>
	public void CancelInvokeFun(string strFun)
	{
		if(IsInvoking(strFun))
		{
			CancelInvoke(strFun);
		}
	}
	/// <param name="strFun">需要执行的方法.</param>
	public void StartInvokeFun(string strFun)
	{
		if(bGuideToCheck && !IsInvoking(strFun) && citymager.GetBuildLV(10) < 10)
		{
			InvokeRepeating(strFun, 1, 5);
		}
	}
	private bool bGuideToCheck = false;
	/// <summary>
	/// Starts checkui only while GetBuildLV(10) is below 5; checkui itself returns once the level
	/// is above 4.
	/// </summary>
	public void RunCheckUI()
	{
		Init();
		bGuideToCheck = true;
		if(bGuideToCheck && !IsInvoking("checkui") && citymager.GetBuildLV(10)<5)
		{
			InvokeRepeating("checkui", 1, 5);
		}
	}
	/// <summary>
	/// Each run asks Lua to check by time only when no panel is open and the cover is hidden;
	/// otherwise it tells Lua to hide its finger.
	/// </summary>
	private void checkui()
	{
		if(GameCtr == null || GameCtr.nGameState != 0 || citymager.GetBuildLV(10) > 4)
			return;
		if(!PanelCtr.CheckUIActive() && !CoverObj.activeInHierarchy)
		{
			Util.CallMethod("noviceguide", "checkuibytime");
		}
		else
		{
			Util.CallMethod("noviceguide", "showfingerobj", false);
		}
	}
	private void PauseCheck()
	{
		Util.CallMethod("noviceguide", "pause_check");
	}

	/// <summary>
	/// When showing, the label is replaced by the first result of the global getStringTranslation
	/// call, if there is one.
	/// </summary>
	public void SetExitGuideBtnAct(bool bValue)
	{
		if(ExitBtn == null)
			return;
		ExitBtn.gameObject.SetActive(bValue);
		ExitBtn.transform.SetAsLastSibling();
		object[] obj = Util.CallGlobalMethod("getStringTranslation", "T_7249");
		if(bValue && obj != null && obj.Length > 0)
		{
			Util.Get<Text>(ExitBtn.transform, "Text").text = Convert.ToString(obj[0]);
		}
	}
	/// <summary>update to check the callback event time</summary>
	void Update()
	{
		if(nGuildType > 0 && fDelayTime > 0)
		{
			if(Time.time - fStartTime > fDelayTime)
			{
				switch(nGuildType)
				{
					case 1:
						if(ActBtn != null)
							ActBtn.onClick.Invoke();
						GuildEvent();
						Util.CallMethod("noviceguide", "AutoSpicalBtncCallBack");
						break;
					case 2:
						Util.CallMethod("noviceguide", "removeinputfiled");
						break;
					case 3:
						Util.CallMethod("noviceguide", "removeslider");
						break;
				}
				nGuildType = 0;
				fDelayTime = 0;
			}
		}
		if(bWaitUI && Time.time - fStartTime > fWaitTime)
		{
			ResumeUI();
			bWaitUI = false;
			CoverObj.SetActive(false);
			Util.CallMethod("noviceguide", "ActGuide");
		}
		if(GameCtr != null && GameCtr.nGameState == 0 && GameCtr.GetGameState() == (int)GameState.Game_Playing && bStartRecord && Time.time - fRecordStart > fMaxRecord)
		{
			float fIdleTime = Time.time - fRecordStart;
			if(bGuiding)
			{
				// Because the outer test already requires fMaxRecord seconds, this 10 s limit only
				// matters when fMaxRecord is below 10; showing the button restarts the idle timer.
				if(fIdleTime > 10)
				{
					SetExitGuideBtnAct(true);
					fRecordStart = Time.time;
				}
			}
			else
			{
				if(bGuideGame && fIdleTime > fMaxRecord && citymager.GetBuildLV(10) > 5)
				{
					if(!PanelCtr.CheckUIActive())
					{
						Util.CallMethod("panel_main", "startguidebtnanima");
					}
					else
					{
						// An open panel restarts the idle timer.
						fRecordStart = Time.time;
					}
				}
			}


		}
	}
	/// <summary>
	/// Where a moved transform came from. Clear sets nDepth to -1 and drops the transform
	/// references so restore loops skip the entry.
	/// </summary>
	private class RecordData
	{
		public Transform ActTrans;
		public Vector3 vOrignalPos;
		public Transform OrignalParent;
		public int nDepth;
		public RecordData()
		{

		}
		public void Clear()
		{
			ActTrans = null;
			vOrignalPos = Vector3.zero;
			OrignalParent = null;
			nDepth = -1;
		}
	}
}
