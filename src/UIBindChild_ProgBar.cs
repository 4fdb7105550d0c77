using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LuaFramework;

/// <summary>
/// Fills the ProgBarCtrl on the same object from its data: "prog_type" and "id" copy the bar set
/// for that job; the thirteen keys of a job set it; anything else hides the bar.
/// </summary>
public class UIBindChild_ProgBar : UIBindChildBase
{
    protected ProgBarCtrl mBarCtrl
    {
        get { return GetComponent<ProgBarCtrl>(); }
    }

    protected override void UpdateData(object data)
    {
        Hashtable ht = (Hashtable)data;
        if (ht.Count == 2 && mBarCtrl.Copy(Convert.ToInt32(ht["prog_type"]), Convert.ToInt64(ht["id"])))
        {
            return;
        }
        if (ht.Count == 13)
        {
            mBarCtrl.Set(Convert.ToInt32(ht["type"]), Convert.ToInt64(ht["id"]), Convert.ToInt64(ht["startTm"]),
                Convert.ToInt64(ht["endTm"]), Convert.ToInt64(ht["freeTime"]), Convert.ToInt64(ht["unionId"]),
                bool.Parse(ht["canHelp"].ToString()), ht["helpText"].ToString(), ht["freeText"].ToString(),
                ht["speedupText"].ToString(), ht["desc"].ToString(), ht["ab"].ToString(), ht["pic"].ToString());
            return;
        }
        mBarCtrl.gameObject.SetActive(false);
    }
}

/// <summary>
/// Progress bar of a timed job (building, research, training...). Times are milliseconds on the
/// clock of GetCurServerTime. The children "fill" (Image) and "time" (Text) show the progress and
/// the time left, refreshed once a second; "desc" (Text) and "icon" (Image) the job. Of the
/// buttons "free", "help" and "speedup" (each with a child "Text") one shows: free when the time
/// left is within the free time, else help when the player is in a union and may ask for help,
/// else speed-up. A bar that was set can be copied by any bar by its type and id.
/// </summary>
public class ProgBarCtrl : MonoBehaviour
{
    private static List<ProgBarCtrl> mBars = new List<ProgBarCtrl>();

    private int nType;
    private long lID, lStartTm, lEndTm, lFreeTime, lUnionId;
    private bool bHelp;
    private string strHelp, strFree, strSpeedup, strDesc, strAb, strPic;
    private bool bStart = false;
    private float lastCheckTM = 0.0f;

    public bool Copy(int nType, long lID)
    {
        foreach (ProgBarCtrl bar in mBars)
        {
            if (bar != this && bar.nType == nType && bar.lID == lID)
            {
                Set(bar.nType, bar.lID, bar.lStartTm, bar.lEndTm, bar.lFreeTime, bar.lUnionId, bar.bHelp,
                    bar.strHelp, bar.strFree, bar.strSpeedup, bar.strDesc, bar.strAb, bar.strPic);
                return true;
            }
        }
        return false;
    }

    public void Set(int nType, long lID, long lStartTm, long lEndTm, long lFreeTime, long lUnionId, bool bHelp,
        string strHelp, string strFree, string strSpeedup, string strDesc, string strAb, string strPic)
    {
        this.nType = nType;
        this.lID = lID;
        this.lStartTm = lStartTm;
        this.lEndTm = lEndTm;
        this.lFreeTime = lFreeTime;
        this.lUnionId = lUnionId;
        this.bHelp = bHelp;
        this.strHelp = strHelp;
        this.strFree = strFree;
        this.strSpeedup = strSpeedup;
        this.strDesc = strDesc;
        this.strAb = strAb;
        this.strPic = strPic;
        if (!mBars.Contains(this))
        {
            mBars.Add(this);
        }
        gameObject.SetActive(true);
        Util.Get<Text>(transform, "desc").text = strDesc;
        LuaHelper.GetImageManager().LoadImage2(strAb, strPic, Util.Get<Image>(transform, "icon"));
        bStart = true;
        Refresh();
    }

    void Update()
    {
        if (bStart && Time.unscaledTime - lastCheckTM >= 1.0f)
        {
            Refresh();
        }
    }

    void Refresh()
    {
        lastCheckTM = Time.unscaledTime;
        long lCurTime = LuaHelper.GetGameManager().GetCurServerTime();
        long lLeft = lEndTm - lCurTime;
        Util.Get<Image>(transform, "fill").fillAmount = lEndTm > lStartTm ? (float)(lCurTime - lStartTm) / (lEndTm - lStartTm) : 1f;
        Util.Get<Text>(transform, "time").text = MathScr.FormatSconds(lLeft / 1000);
        bool bFree = lLeft <= lFreeTime;
        bool bAskHelp = !bFree && bHelp && lUnionId != 0;
        ShowButton("free", bFree, strFree);
        ShowButton("help", bAskHelp, strHelp);
        ShowButton("speedup", !bFree && !bAskHelp, strSpeedup);
    }

    void ShowButton(string strName, bool bShow, string strText)
    {
        Transform btn = transform.FindChild(strName);
        btn.gameObject.SetActive(bShow);
        Util.Get<Text>(btn, "Text").text = strText;
    }

    void OnDestroy()
    {
        mBars.Remove(this);
    }
}
