/*
 * Loads a web picture named by "pic" into this object's Image, falling back to the "default"
 * picture in bundle "ab" if the load fails. The image stays hidden until either load sets a
 * sprite. Null data is logged and ignored, and the image manager is fetched on every call rather
 * than cached. A "color" entry sets the tint, and makes the image visible only when no load was
 * started.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LuaFramework;

/// <summary>
/// 读取url图片，如果不存在url图片，不调用加载图片协程
/// </summary>
public class UIBindChild_Image4 : UIBindChildBase {

    protected void UpdateData(object data)
    {
        if (data == null)
        {
            Util.LogError("data is null", true);
            return;
        }
        Hashtable comHash = (Hashtable)data;

        Image img = transform.GetComponent<Image>();
        if (img != null)
        {
            var manger = LuaHelper.GetImageManager();
            if (comHash.ContainsKey("ab") && comHash.ContainsKey("pic"))
            {
                img.enabled = false;
                manger.LoadWebImgae(comHash["pic"].ToString(), img, comHash["ab"].ToString(), (bool bdone) => {
                    if (bdone)
                    {
                        img.enabled = (img.sprite != null);
                    }
                    else
                    {
                        Util.Log("load fail,instead default pic", true, false, "<color=#ffffff>");
                        manger.LoadImage2(comHash["ab"].ToString(), "default", img, ((object[] ab) =>
                        {
                            img.enabled = (img.sprite != null);
                        }));
                    }
                });
            }
            else
            {
                img.enabled = false;
            }

            if (comHash.ContainsKey("color"))
            {
                if (!comHash.ContainsKey("ab") || !comHash.ContainsKey("pic"))
                {
                    img.enabled = true;
                }
                Hashtable colorHash = (Hashtable)comHash["color"];
                Vector4 color = Vector4.zero;
                color.w = (float)System.Convert.ToDouble(colorHash["a"]);
                color.x = (float)System.Convert.ToDouble(colorHash["r"]);
                color.y = (float)System.Convert.ToDouble(colorHash["g"]);
                color.z = (float)System.Convert.ToDouble(colorHash["b"]);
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
