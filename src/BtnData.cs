/*
 * Plain data holder with no behavior: references to a panel, a list of objects, four button
 * components and a Text, plus two strings.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lets Unity serialize these public fields and show them in the Inspector when this class is a
/// field of a component.
/// </summary>
[System.Serializable]
public class BtnData
{ 
    public string group_flag;
    public GameObject panel;
    public List<GameObject> group_obj;
    public string call_back;
    public UINormalButton btn1;
    public UIButton btn2;
    public UIButton1 btn3;
    public UIButton2 btn4;
    public Text UIText;
}
