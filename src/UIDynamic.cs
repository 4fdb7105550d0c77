/*
 * Serializable records for sprites cut from one source texture, each with an ID, pivot and rect,
 * kept in a ScriptableObject.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SpriteAssetInfor
{
    public int ID;
    public string name;
    public Vector2 pivot;
    public Rect rect;
    public Sprite sprite;
};

public class UGUISpriteAsset : ScriptableObject
{
    public Texture texSource;
    public List<SpriteAssetInfor> listSpriteAssetInfor;
};
