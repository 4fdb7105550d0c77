/*
 * Loads a picture from the web address in "pic" into this object's Image, hiding the image until
 * the load ends. On success it shows the image if a sprite was set. On failure it loads the
 * "default" picture from the bundle named "ab" instead. Both managers are looked up on first use
 * and cached.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LuaFramework;

/// <summary>
/// 读取url图片(如果没有，那么读buffer，这样可以减少流量)
/// </summary>
public class UIBindChild_Image3 : UIBindChildBase {
    private ImageManger imagemager;
    private GameManager gamemager;

    protected ImageManger imgManager
    {
        get
        {
            if (imagemager == null)
            {
                imagemager = LuaHelper.GetImageManager();
            }
            return imagemager;
        }
    }

    protected GameManager GameCtr
    {
        get
        {
            if (gamemager == null)
            {
                gamemager = LuaHelper.GetGameManager();
            }
            return gamemager;
        }
    }
    protected void UpdateData(object data)
    {
        Hashtable comHash = (Hashtable)data;

        Image img = transform.GetComponent<Image>();
        if (img != null)
        {
            if (comHash.ContainsKey("ab") && comHash.ContainsKey("pic"))
            {
                // Hidden first so nothing is shown until the web load or its fallback finishes.
                img.enabled = false;
                imgManager.LoadWebImgae(comHash["pic"].ToString(), img, comHash["ab"].ToString(), (bool bdone) => {
                    if (bdone)
                    {
                        img.enabled = (img.sprite != null);
                        Util.Log("loadok", true, false, "<color=#ffffff>");
                    }
                    else
                    {
                        Util.Log("load fail,instead default pic", true, false, "<color=#ffffff>");
                        imgManager.LoadImage2(comHash["ab"].ToString(), "default", img, ((object[] ab) =>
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
                // The color entry makes the image visible only when no load was started; otherwise
                // visibility is left to the load callback.
                if (!comHash.ContainsKey("ab") || !comHash.ContainsKey("pic"))
                {
                    img.enabled = true;
                }
                Hashtable colorHash = (Hashtable)comHash["color"];
                Vector4 color = Vector4.zero;
                // All four channels "a", "r", "g" and "b" must be present in the color table.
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
