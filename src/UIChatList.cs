/*
 * Turns a table of chat rows into SpecialListMember entries and hands them, with a spacing value,
 * to the UIScrollRect on this object's parent. That scroll rect then shows only the rows near the
 * view. The row list, the spacing and the scroll rect are static, so SetValue should run before
 * SetTable, and an instance must have woken to set ParentScr. Between StartInvoke and CancelInvoke
 * a repeating timer asks chat_uilist for new messages through Util.CallMethod.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIChatList : MonoBehaviour
{
    protected static UnityEngine.UI.UIScrollRect ParentScr;
    public float fMsgInvokeTime = 0.2f;
    private static Hashtable TableHash = null;
    private static List<SpecialListMember> DataList = new  List<SpecialListMember>();
    /// <summary>
    /// SetChildList uses this as the gap around each row, not as a row height.
    /// </summary>
    private static float fHeight = 0f;
    public static void SetValue(float fValue)
    {
        fHeight = fValue;
    }

    public static void SetTable(Hashtable hash)
    {
        DataList.Clear();
        // Keys are looked up as boxed doubles, so only keys 1 to 20 stored as double match. The
        // loop also ends once as many rows as table entries are built: with keys 1 and 3 in a
        // two-entry table, it stops after 3.
        for (double i = 1; i <= 20 && DataList.Count < hash.Count; i++)
        {
            if (hash.ContainsKey(i))
            {
                Hashtable ChildHash = (Hashtable)hash[i];
                SpecialListMember member = new SpecialListMember();
                // A Hashtable holds one value per key, so each row gets at most one transform.
                // Every key must be a string, or the cast throws.
                foreach (DictionaryEntry item in ChildHash)
                {
                    if ((string)item.Key == "ChildTrans")
                    {
                        member.ChildList.Add((RectTransform)item.Value);
                    }
                    else
                    {
                        if ((string)item.Key == "fHeigth")
                        {
                            member.fHeight = (float)Convert.ToDouble(item.Value);
                        }
                    }
                }
                DataList.Add(member);
            }
        }
        if (ParentScr != null)
        {
            ParentScr.SetChildList(DataList,fHeight);
            ParentScr.StopMovement();
        }
    }

    private void Awake()
    {
        ParentScr = transform.parent.GetComponent<UnityEngine.UI.UIScrollRect>();
        Util.Log(Convert.ToString(AppFacade.Instance.GetManager<LuaFramework.GameManager>("GameManager").GetUserDataByKey("id")), true, false, "<color=#ffffff>");
    }

    public void StartInvoke()
    {
        if (!IsInvoking("ReciveChat"))
        {
            // The first call comes after 0.5 s and then every fMsgInvokeTime. The value is read
            // only here, so later changes leave a running schedule alone. The guard keeps a second
            // schedule from stacking.
            InvokeRepeating("ReciveChat", 0.5f, fMsgInvokeTime);
        }
    }

    public void CancelInvoke()
    {
        if (IsInvoking("ReciveChat"))
        {
            base.CancelInvoke("ReciveChat");
        }
    }

    private void ReciveChat()
    {
        Util.CallMethod("chat_uilist", "ReciveChat");
    }

    public void SetViewChatMode(bool bValue)
    {
        Util.CallMethod("chat_uilist", "SetViewChatMode",bValue);
    }
    public void SetUIAcitiveByName(string strName,bool bAct)
    {
        Util.CallMethod("chat_uilist", "SetUIActiveByName", strName,bAct);
    }
    public void CheckUP()
    {
        
    }
    public void CheckDown()
    {
        
    }
}
