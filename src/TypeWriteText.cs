using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Types a message into the Text on the same object one character at a time. When the whole
/// message shows, the complete callback runs at once and the delayed callback fDelay seconds
/// later.
/// </summary>
public class TypeWriteText : MonoBehaviour
{
    private Text mText;
    private string strMsg = string.Empty;
    private bool bTyping = false;
    private float fStartTime;
    private float fInterval;
    private float fDelay;
    private float fCallTime;
    private Action DelayCall;
    private Action CompleteCall;

    /// <summary>
    /// strTalker, when given, is put before the message. Typing starts fStart seconds from now and
    /// shows one character every fInterval seconds. call runs fFunDelay seconds after the message
    /// is complete, only when bAutoCall is set. param is not used.
    /// </summary>
    public void SetText(string strText, string strTalker, float fStart, float fInterval, object param, Action call, float fFunDelay, bool bAutoCall, Action complete)
    {
        if (mText == null)
            mText = GetComponent<Text>();
        strMsg = string.IsNullOrEmpty(strTalker) ? strText : strTalker + ": " + strText;
        mText.text = string.Empty;
        fStartTime = Time.time + fStart;
        this.fInterval = fInterval;
        fDelay = fFunDelay;
        DelayCall = bAutoCall ? call : null;
        CompleteCall = complete;
        bTyping = true;
    }

    /// <summary>
    /// Shows the rest of the message at once; does nothing when no message is being typed.
    /// </summary>
    public void CompleteText()
    {
        if (!bTyping)
            return;
        bTyping = false;
        mText.text = strMsg;
        fCallTime = Time.time + fDelay;
        if (CompleteCall != null)
            CompleteCall();
    }

    void Update()
    {
        if (bTyping)
        {
            int nCount = (int)((Time.time - fStartTime) / fInterval);
            if (nCount >= strMsg.Length)
                CompleteText();
            else if (nCount > 0)
                mText.text = strMsg.Substring(0, nCount);
        }
        else if (DelayCall != null && Time.time >= fCallTime)
        {
            // Cleared first, so the callback may set a new message.
            Action call = DelayCall;
            DelayCall = null;
            call();
        }
    }
}
