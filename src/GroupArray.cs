using UnityEngine;

/// <summary>
/// A group of objects a panel shows when its show_group data lists group_flag; call_back then runs
/// on the panel's Lua table, or as a global function when no panel is set.
/// </summary>
[System.Serializable]
public class GroupArray
{
    public string group_flag;
    public GameObject[] group_obj;
    public string call_back;
    public GameObject panel;
}
