using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of a scroll list: its height, its nodes, and for each node the script that shows or
/// hides it (its UiChatMember; null where the node is switched directly).
/// </summary>
public class SpecialListMember
{
    public float fHeight;
    public List<RectTransform> ChildList = new List<RectTransform>();
    public List<MonoBehaviour> ScrList { get { return ChildList.ConvertAll(c => (MonoBehaviour)c.GetComponent<UiChatMember>()); } }
}
