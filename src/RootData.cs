using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A building place in the city. The object is named by its position number; the pictures of the
/// building are its children that have an Image. The other fields are filled by CityManager from
/// the building data.
/// </summary>
public class RootData : MonoBehaviour
{
    [Serializable]
    public class BuildImg
    {
        public RectTransform BuildRect;
        public Image BuildPic;
    }

    public int nBuildType;
    public int nLv;
    public int nBuildStatus;
    public int nBuildID;
    public long CdTime;
    public byte bonus;
    public byte chest;
    public List<BuildImg> DataList = new List<BuildImg>();

    public int nPos
    {
        get
        {
            int n;
            int.TryParse(name, out n);
            return n;
        }
    }

    void Awake()
    {
        DataList = new List<BuildImg>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Image img = transform.GetChild(i).GetComponent<Image>();
            if (img != null)
            {
                BuildImg data = new BuildImg();
                data.BuildRect = img.transform as RectTransform;
                data.BuildPic = img;
                DataList.Add(data);
            }
        }
    }
}
