using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LuaFramework
{
    /// <summary>
    /// Puts pictures into Images: sprites by name from the picture bundles in the database, from the
    /// shared picture bundles loaded at the start, or downloaded; and moves the world map's view.
    /// </summary>
    public class ImageManger : Base
    {
        //picture bundles in use, dropped by ClearAllUiPic
        private List<string> AbList = new List<string>();
        //sprites of the shared bundles by name
        private Dictionary<string, Sprite> DependPic = new Dictionary<string, Sprite>();
        //downloaded pictures by url
        private Dictionary<string, Sprite> WebPic = new Dictionary<string, Sprite>();
        private Camera mapcamera = null;

        public void Init()
        {
            mapcamera = Util.Get<Camera>(gamemager.GUIRoot, "Canvas3/MapCamera");
        }

        private void GetAb(string strAB, Action<AssetBundle> call)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, strAB, null, null, delegate(AssetBundle ab)
            {
                if (ab != null && !AbList.Contains(strAB))
                    AbList.Add(strAB);
                call(ab);
            }, true);
        }

        /// <summary>
        /// Keeps every sprite of a shared bundle for LoadImage, then call (also when it is missing).
        /// </summary>
        public void LoadDependImage(string strAB, Action call = null)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, strAB, null, null, delegate(AssetBundle ab)
            {
                if (ab != null)
                {
                    foreach (Sprite sp in ab.LoadAllAssets<Sprite>())
                        DependPic[sp.name] = sp;
                    dbmager.RemoveBundle(strAB);
                }
                if (call != null)
                    call();
            }, true);
        }

        /// <summary>
        /// Loads a picture bundle ahead, then call (also when it is missing).
        /// </summary>
        public void LoadImageAb(string strAB, string strName, Action call = null)
        {
            GetAb(strAB, delegate(AssetBundle ab)
            {
                if (call != null)
                    call();
            });
        }

        /// <summary>
        /// A sprite of the shared bundles; call runs once it is set.
        /// </summary>
        public void LoadImage(string strName, Image img, Action call, bool bNativeSize)
        {
            Sprite sp;
            if (!DependPic.TryGetValue(strName, out sp) || sp == null)
            {
                Util.Log(strName + " is not in the loaded pictures", true);
                return;
            }
            img.sprite = sp;
            if (call != null)
                call();
        }

        /// <summary>
        /// A sprite by name from a picture bundle; call gets { sprite } once it is set.
        /// </summary>
        public void LoadImage2(string strAB, string strName, Image img, Action<object[]> call = null)
        {
            GetAb(strAB, delegate(AssetBundle ab)
            {
                if (ab == null)
                    return;
                foreach (Sprite sp in ab.LoadAllAssets<Sprite>())
                {
                    if (sp.name != strName)
                        continue;
                    img.sprite = sp;
                    if (call != null)
                        call(new object[] { sp });
                    return;
                }
                Util.Log(strName + " is not in " + strAB, true);
            });
        }

        /// <summary>
        /// A picture from the web, downloaded once per url; call tells whether it is set.
        /// </summary>
        public void LoadWebImgae(string strUrl, Image img, string strAB, Action<bool> call)
        {
            StartCoroutine(LoadWeb(strUrl, img, call));
        }

        IEnumerator LoadWeb(string strUrl, Image img, Action<bool> call)
        {
            Sprite sp;
            if (!WebPic.TryGetValue(strUrl, out sp) || sp == null)
            {
                WWW www = new WWW(strUrl);
                yield return www;
                Texture2D tex = new Texture2D(2, 2);
                if (string.IsNullOrEmpty(www.error) && tex.LoadImage(www.bytes))
                {
                    sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    WebPic[strUrl] = sp;
                }
            }
            if (sp != null)
                img.sprite = sp;
            if (call != null)
                call(sp != null);
        }

        /// <summary>
        /// Drops the picture bundles (shown sprites stay); they load again when asked for.
        /// </summary>
        public void ClearAllUiPic()
        {
            foreach (string strAB in AbList)
                dbmager.RemoveBundle(strAB);
            AbList.Clear();
        }

        /// <summary>
        /// Shows only the route lines of marches still in the march table (lines are named by march id).
        /// </summary>
        public void RefreshMarchLine()
        {
            Transform root = gamemager.LineRoot;
            Hashtable hash = marchmager.GetMarchHash();
            for (int i = 0; i < root.childCount; i++)
            {
                Transform line = root.GetChild(i);
                line.gameObject.SetActive(hash.ContainsKey(line.name));
            }
        }

        /// <summary>
        /// Centres the map camera on the march's route (tile numbers as map units).
        /// </summary>
        public void ViewToMarchObj(int nSX, int nSY, int nDestX, int nDestY, int marchId)
        {
            if (mapcamera == null)
                Init();
            Vector3 pos = mapcamera.transform.position;
            pos.x = (nSX + nDestX) * 0.5f;
            pos.y = (nSY + nDestY) * 0.5f;
            mapcamera.transform.position = pos;
        }
    }
}
