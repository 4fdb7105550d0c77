/*
 * Plain data holder pairing a RectTransform and MonoBehaviour with two floats.
 */
using UnityEngine;

public class ChildMemberData
{
    public RectTransform ChildTrans;
    public float fW;
    public float fHeigth;
    public MonoBehaviour ChildScr;     
}
