/*
 * Draws a countdown as an image fill and a remaining-time text, timed by the server clock from the
 * game manager. UpdateData reads start and end times in milliseconds, draws the first frame and
 * arms the ticker. Update then redraws once per second of unscaled time until the elapsed seconds
 * reach the total, then stops and calls the configured callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIBindListChild_ImgTmProg : UIBindListChild_ImgProg
{
    public Text time;
    public Image img;

    void Start()
    {
    }
    long mStartTm;
    long mEndTm;
    long mTotalTm;
    float lastCheckTM = 0.0f;
    private bool bStart = false;
    public GameObject panel;
    public string call_back;
    // Update is called once per frame
    void Update()
    {
        if (!bStart)
        {
            return;
        }
        // Unscaled time keeps the ticking going while the time scale is paused or slowed.
        if (Time.unscaledTime - lastCheckTM >= 1.0f)
        {
            LuaFramework.GameManager Game = LuaFramework.LuaHelper.GetGameManager();
            long lCurTime = Game.GetCurServerTime();
            lastCheckTM = Time.unscaledTime;
            // Elapsed seconds round down and add one, so the bar runs a second ahead: start 10000,
            // end 70000 and now 40000 give 31 of 60 filled (about 0.52) and 30 seconds left.
            long lPassedTime = (lCurTime - mStartTm) / 1000 + 1;
            img.fillAmount = (float)lPassedTime / (mTotalTm / 1000);
            long lEndCurTime = mEndTm - lCurTime;
            time.text = MathScr.FormatSconds(lEndCurTime / 1000);
            if (lPassedTime >= mTotalTm / 1000)
            {
                bStart = false;
                //Callback
                if (call_back != null && call_back != string.Empty)
                {
                    // With a panel set, the callback runs as a method of the panel named by that
                    // GameObject's name; otherwise it runs as a global function.
                    if (panel != null)
                    {
                        Util.CallMethod(panel.name, call_back);
                    }
                    else
                    {
                        Util.CallGlobalMethod(call_back);
                    }
                }
            }
        }
    }
    protected void UpdateData(object data)
    {
        Hashtable ht = (Hashtable)data;
        long lstartTm = Convert.ToInt64(ht["startTm"]);
        mStartTm = lstartTm;
        long lendTm = Convert.ToInt64(ht["endTm"]);
        mEndTm = lendTm;
        mTotalTm = lendTm - lstartTm;

        LuaFramework.GameManager Game = LuaFramework.LuaHelper.GetGameManager();
        long lCurTime = Game.GetCurServerTime();
        lastCheckTM = Time.unscaledTime;

        long lPassedTime = (lCurTime - mStartTm) / 1000 + 1;
        img.fillAmount = (float)lPassedTime / (mTotalTm / 1000);

        long lEndCurTime = mEndTm - lCurTime;
        time.text = MathScr.FormatSconds(lEndCurTime / 1000);

        // Data already past its end blanks the text and never starts ticking, so no callback
        // fires.
        if (lPassedTime < mTotalTm / 1000)
        {
            bStart = true;
        }
        else
        {
            time.text = string.Empty;
            bStart = false;
        }
    }
}
