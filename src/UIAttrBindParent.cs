/*
 * Builds a key-to-object map of a UI panel's children and pushes panel data to them. On Awake, or
 * the first UpdateData, RegistChilds walks the transform tree once and fills three maps. mRegMap
 * holds binding components under their key, mButtonGroups holds buttons by group name, and
 * mLockButtons holds lockable buttons by lock name. UpdateData then reads a Hashtable from
 * DataConver.GetPanelData and handles three reserved keys (button_group_init, show_group, lock)
 * itself. It forwards every other key's value to each transform registered under it. Buttons
 * report clicks back through ButtonClick, which tells every member of the clicked button's group
 * whether it is now the selected one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;

public class UIAttrBindParent : MonoBehaviour
{
    /// <summary>
    /// Guards Init so the tree walk runs only once, even though both Awake and UpdateData call it.
    /// </summary>
    bool bInit = false;
    /// <summary>
    /// 所有需要注册的对象的key
    /// </summary>
    protected Dictionary<string, List<Transform>> mRegMap = new Dictionary<string, List<Transform>>();
    /// <summary>
    /// Group name to every button in that group, used by button_group_init and ButtonClick to
    /// select one member and deselect the rest.
    /// </summary>
    protected Dictionary<string, List<Transform>> mButtonGroups = new Dictionary<string, List<Transform>>();
    /// <summary>
    /// Lock name to a single button; a later button with the same lock name replaces the earlier
    /// one.
    /// </summary>
    protected Dictionary<string, Transform> mLockButtons = new Dictionary<string, Transform>();

    /// <summary>
    /// Entries switched by the show_group data: all are hidden, then those whose group_flag appears
    /// among show_group's values are shown.
    /// </summary>
    public List<GroupArray> HideGroups = new List<GroupArray>();

    /// <summary>
    /// Static, so the list of direct UIBindChildBase subclasses is built by the first RegistChilds
    /// of any panel and then shared by all panels.
    /// </summary>
    static List<System.Type> mTypes = null;

    // Use this for initialization
    void Awake()
    {
        this.Init();
    }
    void Start()
    {

    }
    void Update()
    {

    }

    /// <summary>
    /// 初始化映射树
    /// </summary>
    void Init()
    {
        if (bInit)
        {
            return;
        }
        bInit = true;
        this.RegistChilds(transform);
    }

    /// <summary>
    /// Receiver for UIBindChildBase.Regist via SendMessage: param[0] is the key and param[1] the
    /// transform. Registrations are appended, so a duplicate key yields a list, and a transform
    /// registered twice appears twice.
    /// </summary>
    void reqRegist(object[] param)
    {
        string key = param[0].ToString();
        Transform regist_obj = param[1] as Transform;
        if (!mRegMap.ContainsKey(key))
        {
            mRegMap[key] = new List<Transform>();
            mRegMap[key].Add(regist_obj);
        }
        else
        {
            mRegMap[key].Add(regist_obj);
        }
    }

    /// <summary>
    /// 收集数据更新到自己和子物体上
    /// </summary>
    public void UpdateData()
    {
        // Calling Init here lets UpdateData work even if it runs before Awake has built the maps.
        this.Init();
        Hashtable comHash = DataConver.GetPanelData("panel_data");

        //update self
        if (comHash.ContainsKey("button_group_init"))
        {
            // Each entry maps a group name to a selected index, and every button in that group
            // gets SetClickImage(index). For example, index 2 highlights only the button whose
            // group_num is 2. Names with no registered group are ignored.
            Hashtable bgs = comHash["button_group_init"] as Hashtable;
            IDictionaryEnumerator ide_bgs = bgs.GetEnumerator();
            while (ide_bgs.MoveNext())
            {
                if (mButtonGroups.ContainsKey(ide_bgs.Key.ToString()))
                {
                    int ind = Convert.ToInt32(ide_bgs.Value);
                    for (int i = 0 ; i < mButtonGroups[ide_bgs.Key.ToString()].Count ; i++)
                    {
                        mButtonGroups[ide_bgs.Key.ToString()][i].SendMessage("SetClickImage", ind, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }

        //显示隐藏
        if (comHash.ContainsKey("show_group"))
        {
            Hashtable show_group = comHash["show_group"] as Hashtable;

            // Everything is hidden first and shown in a second pass, so an object shared by a
            // hidden group and a shown group ends up visible whatever the list order.
            for (int i = 0 ; i < HideGroups.Count ; i++)
            {
                for (int j = 0 ; j < HideGroups[i].group_obj.Length ; j++)
                {
                    HideGroups[i].group_obj[j].SetActive(false);
                }
            }

            for (int i = 0 ; i < HideGroups.Count ; i++)
            {
                // Matches against the Hashtable's values, not its keys.
                if (show_group.ContainsValue(HideGroups[i].group_flag))
                {
                    for (int j = 0 ; j < HideGroups[i].group_obj.Length ; j++)
                    {
                        HideGroups[i].group_obj[j].SetActive(true);
                    }
                    //回调
                    if (HideGroups[i].call_back != null && HideGroups[i].call_back != string.Empty)
                    {
                        // With a panel set, the callback is called by the panel's name; otherwise
                        // it is called as a global method.
                        if (HideGroups[i].panel != null)
                        {
                            Util.CallMethod(HideGroups[i].panel.name, HideGroups[i].call_back);
                        }
                        else
                        {
                            Util.CallGlobalMethod(HideGroups[i].call_back);
                        }
                    }
                }
            }
        }

        if (comHash.ContainsKey("lock"))
        {
            Hashtable lockbutton = (Hashtable)comHash["lock"];
            IDictionaryEnumerator ies = lockbutton.GetEnumerator();
            while (ies.MoveNext())
            {

                string key = ies.Key.ToString();
                // Convert.ToBoolean accepts bools as well as strings like "true" and numbers,
                // where non-zero means locked.
                bool locked = Convert.ToBoolean(ies.Value);
                if (mLockButtons.ContainsKey(key))
                {
                    mLockButtons[key].SendMessage("Lock", locked, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    // An unknown lock name is only logged; the remaining entries are still
                    // applied.
                    Util.Logred("lock button not find " + key);
                }

            }
        }


        // Second pass over all keys; the three reserved keys were already handled above and are
        // skipped so they are not reported as missing.
        IDictionaryEnumerator ie = comHash.GetEnumerator();
        while (ie.MoveNext())
        {
            if (ie.Key.ToString() == "show_group") { continue; }
            if (ie.Key.ToString() == "lock") { continue; }
            if (ie.Key.ToString() == "button_group_init") { continue; }

            if (mRegMap.ContainsKey(ie.Key.ToString()))
            {
                for (int i = 0 ; i < mRegMap[ie.Key.ToString()].Count ; i++)
                {
                    // Data for a key always makes its objects active before they receive
                    // UpdateData.
                    mRegMap[ie.Key.ToString()][i].gameObject.SetActive(true);
                    mRegMap[ie.Key.ToString()][i].SendMessage("UpdateData", ie.Value, SendMessageOptions.DontRequireReceiver);
                }

            }
            else
            {
                // A key with no registered object is logged as an error, and processing continues
                // with the next key.
                Util.LogError(transform.name + " not contains key " + ie.Key, true);
            }

        }
    }
    /// <summary>
    /// 遍历所有子子物体并映射，如果有同key的，就放到列表里。
    /// 例如一个iteam物体上不可能放置两个相同类型相同key的控制脚本
    /// 所有的脚本都必须是UIBindChildBase的子类.
    /// </summary>
    void RegistChilds(Transform t)
    {
        // Reflection runs once: only types whose immediate base is UIBindChildBase are collected,
        // not deeper descendants.
        if (mTypes == null)
        {
            mTypes = new List<Type>();
            Assembly assembly = Assembly.GetAssembly(Type.GetType("UIBindChildBase"));
            Type[] types = assembly.GetTypes();
            foreach (Type ptype in types)
            {
                if (ptype.BaseType == Type.GetType("UIBindChildBase"))
                {
                    mTypes.Add(ptype);
                }
            }
        }

        UIBindChildBase mCtrlScript = null;
        bool bIsList = false;

        //优先树的注册
        UIBindChildBase mTreeScript = t.GetComponent(Type.GetType("UIBindChild_TreeCtrl")) as UIBindChildBase;
        if (mTreeScript != null)
        {
            string treekey = mTreeScript.key;
            if (!mRegMap.ContainsKey(treekey))
            {
                mRegMap[treekey] = new List<Transform>();
                mRegMap[treekey].Add(t);
            }
            else
            {
                mRegMap[treekey].Add(t);
            }
        }

        // Only the first matching type in mTypes order is used, so an object carrying two binding
        // scripts is registered under one key only.
        for (int i = 0 ; i < mTypes.Count ; i++)
        {
            Type nType = mTypes[i];
            if (nType == Type.GetType("UIBindChild_TreeCtrl"))
            {
                continue;
            }
            mCtrlScript = t.GetComponent(nType) as UIBindChildBase;
            if (mCtrlScript != null)
            {
                // A list gets this panel's name and stops the recursion at the end, so this panel
                // never walks the list's children.
                if (nType == Type.GetType("UIBindChild_List"))
                {
                    (mCtrlScript as UIBindChild_List).SetBaseUiName(transform.name);
                    bIsList = true;
                }
                break;
            }
        }

        if (mCtrlScript != null)
        {
            string key = mCtrlScript.key;
            if (!mRegMap.ContainsKey(key))
            {
                mRegMap[key] = new List<Transform>();
                mRegMap[key].Add(t);
            }
            else
            {
                mRegMap[key].Add(t);
            }
        }

        //auto bind button
        UIAutoBind_Button Btn = t.GetComponent<UIAutoBind_Button>();
        if (Btn != null)
        {
            // Points the button back at this panel so its click listener can deliver ButtonClick
            // here.
            Btn.panel = transform;
            if (Btn.group_name != null && Btn.group_name != string.Empty)
            {
                if (mButtonGroups.ContainsKey(Btn.group_name))
                {
                    // Prevents the same button being added to its group twice if the tree is
                    // walked again.
                    if (!mButtonGroups[Btn.group_name].Contains(Btn.transform))
                    {
                        mButtonGroups[Btn.group_name].Add(Btn.transform);
                    }
                }
                else
                {
                    List<Transform> list = new List<Transform>();
                    list.Add(Btn.transform);
                    mButtonGroups[Btn.group_name] = list;
                }
            }

            if (Btn.lock_name != null && Btn.lock_name != string.Empty)
            {
                mLockButtons[Btn.lock_name] = Btn.transform;

            }

            // A non-empty sound key registers the button itself, so data under that key reaches
            // the button's UpdateData and sets its sounds.
            if (Btn.strSoundKey != string.Empty)
            {
                if (!mRegMap.ContainsKey(Btn.strSoundKey))
                {
                    mRegMap[Btn.strSoundKey] = new List<Transform>();
                    mRegMap[Btn.strSoundKey].Add(t);
                }
                else
                {
                    mRegMap[Btn.strSoundKey].Add(t);
                }
            }
        }


        if (bIsList) { return; }

        // Depth-first, in child order.
        for (int i = 0 ; i < t.childCount ; i++)
        {
            Transform child = t.GetChild(i);
            this.RegistChilds(child);
        }
    }

    /// <summary>
    /// Sent by a button's click listener or CallBtnListen with [button transform, group name]. With
    /// no group, only the clicked button gets OnClicked(true). With a group, each member gets
    /// OnClicked, true only for the clicked one; an unknown group name sends nothing.
    /// </summary>
    void ButtonClick(object[] param)
    {
        Transform t = param[0] as Transform;
        string group_name = param[1] == null ? null : param[1].ToString();
        if (group_name == null || group_name == string.Empty)
        {
            Util.Log("click " + t.name, true, false, "<color=#ffffff>");
            t.SendMessage("OnClicked", true, SendMessageOptions.DontRequireReceiver);

        }
        else
        {
            Util.Log("click " + t.name + ".group_name_" + group_name, true, false, "<color=#ffffff>");
            if (mButtonGroups.ContainsKey(group_name))
            {
                List<Transform> list = mButtonGroups[group_name];
                for (int i = 0 ; i < list.Count ; i++)
                {
                    if (t == list[i])
                    {
                        list[i].SendMessage("OnClicked", true, SendMessageOptions.DontRequireReceiver);
                    }
                    else
                    {
                        list[i].SendMessage("OnClicked", false, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }



    }
}
