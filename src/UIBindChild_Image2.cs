/*
 * Loads the picture named "pic" from the bundle "ab" into the Image on this object. After the
 * load, the image is shown only if the resulting sprite's name equals pic, so a missing or
 * mismatched sprite stays hidden. Without both keys the image is hidden. A "color" entry turns the
 * image on and sets its color; it needs "a", "r", "g" and "b".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using LuaFramework;

/// <summary>
/// 读取保存在bootloader里的图片 config在/res/config目录下
/// </summary>
public class UIBindChild_Image2 : UIBindChildBase
{

    protected void UpdateData(object data)
    {
        Hashtable comHash = (Hashtable)data;

        Image img = transform.GetComponent<Image>();
        if (img != null)
        {
            var manger = LuaHelper.GetImageManager();
            if (comHash.ContainsKey("ab") && comHash.ContainsKey("pic"))
            {
                manger.LoadImage2(comHash["ab"].ToString(), comHash["pic"].ToString(), img, (object[] ab) => {
                    img.enabled = (img.sprite != null) ? (img.sprite.name == comHash["pic"].ToString()) : false;
                });
    

            }
            else
            {
                img.enabled = false;
            }

            if (comHash.ContainsKey("color"))
            {
                // Enabled here even while a load is pending; the load callback can hide the image
                // again.
                img.enabled = true;
                Hashtable colorHash = (Hashtable)comHash["color"];
                Vector4 color = Vector4.zero;
                color.w = (float)Convert.ToDouble(colorHash["a"]);
                color.x = (float)Convert.ToDouble(colorHash["r"]);
                color.y = (float)Convert.ToDouble(colorHash["g"]);
                color.z = (float)Convert.ToDouble(colorHash["b"]);
                img.color = color;
            }
        }
    }

    void LoadImageCallBack(object[] array)
    {
        Image img = transform.GetComponent<Image>();
        if (img != null)
        {
            if (img.sprite != null)
            {
                img.enabled = true;
            }
            else
            {
                img.enabled = false;
            }
        }

    }


}
