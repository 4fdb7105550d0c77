/*
 * Applies data to the Image on the same object. A string is an image key to load, a Color is a
 * tint, and a Hashtable may carry "image" and "color". The color starts as the image's current
 * color and may be overridden. It is kept in a field so LoadImageCallBack can apply it once the
 * image manager has loaded the picture.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LuaFramework;
using System;
using System.Collections.Generic;


/// <summary>
/// 读取保存在ResourcesInEditor里的图片融合
/// </summary>
public class UIBindChild_Image : UIBindChildBase
{
    protected Color color;
    public List<UnityEngine.UI.Image> subImages = new List<UnityEngine.UI.Image>();

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    protected void UpdateData(object data)
    {
        Image img = transform.GetComponent<Image>();
        if (img != null)
        {
            string imageKey = string.Empty;
            color = img.color;
            // When true, the image is only tinted and nothing is loaded; a Hashtable without
            // "image" takes this path.
            bool AsColor = false;//自动识别是替换还是融合
            if (data.GetType() == typeof(string))
            {
                imageKey = data.ToString();
            }
            else if (data.GetType() == typeof(UnityEngine.Color))
            {
                AsColor = true;
                color = (Color)data;
            }
            else if (data.GetType() == typeof(Hashtable))
            {
                Hashtable comHash = data as Hashtable;
                if (comHash.ContainsKey("image"))
                {
                    imageKey = comHash["image"].ToString();
                }
                else
                {
                    AsColor = true;
                }

                if (comHash.ContainsKey("color"))
                {
                    if (comHash["color"].GetType() == typeof(Hashtable))
                    {
                        Hashtable colorHash = comHash["color"] as Hashtable;
                        // r, g and b must all be present; a defaults to 1, so {r=1, g=0, b=0}
                        // gives opaque red.
                        color.r = (float)Convert.ToDouble(colorHash["r"]);
                        color.g = (float)Convert.ToDouble(colorHash["g"]);
                        color.b = (float)Convert.ToDouble(colorHash["b"]);
                        if (colorHash.ContainsKey("a"))
                        {
                            color.a = (float)Convert.ToDouble(colorHash["a"]);
                        }
                        else
                        {
                            color.a = 1f;
                        }
                    }
                    else if (comHash["color"].GetType() == typeof(Color))
                    {
                        color = (Color)comHash["color"];
                    }
                }
            }
            var manger = LuaHelper.GetImageManager();
            if (!AsColor)
            {
                manger.LoadImage(imageKey, img, LoadImageCallBack, false);
            }
            else
            {
                img.color = color;
                // subImages are tinted only on the color path, not after an image load.
                for (int i = 0; i < subImages.Count; i++)
                {
                    subImages[i].color = color;
                }
            }
        }
    }

    void LoadImageCallBack()
    {
        Image img = transform.GetComponent<Image>();
        if (img != null)
        {
            img.color = color;
        }
    }


}
