/*
 * Switches one list row between several button looks chosen by a state string, and routes its
 * clicks to a named callback. Bind asks the base parent for this row's data through a
 * reqUpdateData message. UpdateData stores up to eight parameters, shows the objects of each group
 * whose flag matches the state and hides the rest, and records that group's callback and panel.
 * CallBtnListen then passes all eight parameters to the recorded callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LuaFramework;

public class UIBindListChild_Multiple_Button : UIBindChildBase {
    protected Transform mNodeParent;
    /// <summary>
    /// A group can hold up to four buttons, but only the first one that is set gets wired and given
    /// sounds.
    /// </summary>
    public List<BtnData> button_groups = new List<BtnData>();

    private string strDownSound = "effect_click_01";
    private string strUpSound = string.Empty;
    private string strCallFun = string.Empty;
    private string strPanelName = string.Empty;
    private string status = string.Empty;
    private string group_name = string.Empty;
    private string strInfo = string.Empty;

    private object param1 = null;
    private object param2   = null;
    private object param3   = null;
    private object param4   = null;
    private object param5   = null;
    private object param6   = null;
    private object param7   = null;
    private object param8   = null;

    private void Awake()
    {
        // Listeners are added once here, so groups added later get none. All wired buttons share
        // CallBtnListen, and the group shown at click time decides what runs.
        for (int i=0; i< button_groups.Count; i++)
        {
            if (button_groups[i].btn1 != null)
            {
                button_groups[i].btn1.onClick.AddListener(CallBtnListen);
            }
            else if(button_groups[i].btn2 != null)
            {
                button_groups[i].btn2.onClick.AddListener(CallBtnListen);
            }
            else if (button_groups[i].btn3 != null)
            {
                button_groups[i].btn3.onClick.AddListener(CallBtnListen);
            }
            else if (button_groups[i].btn4 != null)
            {
                button_groups[i].btn4.onClick.AddListener(CallBtnListen);
            }
        }
    }

    public void CallBtnListen()
    {
        // An empty panel name means the callback is a global function; otherwise it is a method of
        // the panel with that name.
        if(strPanelName.Equals(string.Empty))
        {
            Util.CallGlobalMethod(strCallFun, param1, param2, param3, param4, param5, param6, param7, param8);
        }
        else
        {
            Util.CallMethod(strPanelName, strCallFun, param1, param2, param3, param4, param5, param6, param7, param8);
        }
    }

    void Bind(object[] o)
    {
        mBaseParent   = o[0] as Transform;
        mNodeParent   = o[1] as Transform;

        // With more than two arguments, the row index comes from the first of o[2] or o[3] (when
        // given) that parses as an integer, counted from 1, so it is lowered by one. The entries
        // must be strings, or the cast throws.
        if (o.Length > 2)
        {
            int iIndex;
            if (!int.TryParse((string)o[2], out iIndex) && o.Length > 3)
            {
                int.TryParse((string)o[3], out iIndex);
            }
            // If neither entry parses, iIndex is 0 and the request carries -1; "3" gives index 2.
            object[] Request = { transform, iIndex - 1, key };
            mBaseParent.SendMessage("reqUpdateData", Request, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            // The sibling index already counts from 0, so it is sent as it is.
            object[] Request = { transform, mNodeParent.GetSiblingIndex(), key };
            mBaseParent.SendMessage("reqUpdateData", Request, SendMessageOptions.DontRequireReceiver);
        }
    }

    void UpdateData(object data)
    {
        Hashtable ht = (Hashtable)data;

        param1 = ht["param1"];
        param2 = ht["param2"];
        param3 = ht["param3"];
        param4 = ht["param4"];
        param5 = ht["param5"];
        param6 = ht["param6"];
        param7 = ht["param7"];
        param8 = ht["param8"];
        // Text and state are reset on each call, so a missing key clears the old value. A missing
        // state matches only a group whose flag is the empty string.
        strInfo = string.Empty;
        if (ht["text"] != null)
        {
            strInfo = ht["text"].ToString();
        }

        if (ht["state"] != null)
        {
            status = ht["state"].ToString();
        }
        else
        {
            status = string.Empty;
        }

        // Sounds are kept when their keys are missing, so they carry over between updates. The
        // down sound starts as a click effect and the up sound as none.
        if (ht.ContainsKey("down"))
        {
            strDownSound = ht["down"].ToString();
        }
        if (ht.ContainsKey("up"))
        {
            strUpSound = ht["up"].ToString();
        }

        // These are cleared first so that, when no group matches, nothing from an earlier state is
        // kept.
        strCallFun = string.Empty;
        strPanelName = string.Empty;

        for (int i = 0; i < button_groups.Count; i++)
        {
            // If several groups share the flag, every one of them is shown and the last one's
            // callback wins. Its panel name replaces the earlier one only when it has a panel.
            if (status == button_groups[i].group_flag)
            {
                strCallFun = button_groups[i].call_back;
                if (button_groups[i].panel != null)
                {
                    strPanelName = button_groups[i].panel.name;                    
                }

                if (button_groups[i].UIText != null)
                {
                    button_groups[i].UIText.text = strInfo;
                }
                
                if (button_groups[i].btn1 != null)
                {
                    button_groups[i].btn1.SetBtnSound(strDownSound, strUpSound);
                }
                else if (button_groups[i].btn2 != null)
                {
                    button_groups[i].btn2.SetBtnSound(strDownSound, strUpSound);
                }
                else if (button_groups[i].btn3 != null)
                {
                    button_groups[i].btn3.SetBtnSound(strDownSound, strUpSound);
                }
                else if (button_groups[i].btn4 != null)
                {
                    button_groups[i].btn4.SetBtnSound(strDownSound, strUpSound);
                }

                for (int j = 0; j < button_groups[i].group_obj.Count; j++)
                {
                    
                    button_groups[i].group_obj[j].SetActive(true);
                }
            }
            else
            {
                for (int j = 0; j < button_groups[i].group_obj.Count; j++)
                {
                    button_groups[i].group_obj[j].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Hides the whole row node, not just this child.
    /// </summary>
    void Delete()
    {
        mNodeParent.gameObject.SetActive(false);
    }

}
