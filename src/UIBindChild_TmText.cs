using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Countdown text: its data is the end time in milliseconds on the clock of GetCurServerTime. The
/// Text on the same object shows the time left, refreshed once a second, and is cleared at the
/// end.
/// </summary>
public class UIBindChild_TmText : UIBindChildBase
{
    private long mEndTm;
    private bool bStart = false;
    private float lastCheckTM = 0.0f;

    protected override void UpdateData(object data)
    {
        mEndTm = Convert.ToInt64(data);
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
        long lLeft = mEndTm - LuaFramework.LuaHelper.GetGameManager().GetCurServerTime();
        bStart = lLeft > 0;
        transform.GetComponent<Text>().text = bStart ? MathScr.FormatSconds(lLeft / 1000) : string.Empty;
    }
}
