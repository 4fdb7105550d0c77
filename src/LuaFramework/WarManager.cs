using System.Collections;
using UnityEngine;

namespace LuaFramework
{
    /// <summary>
    /// The world map's side of the marches: the map camera's view, server time and player, the
    /// route lines' root and the coroutines the marches run.
    /// </summary>
    public class WarManager : Base
    {
        private Camera mapcamera = null;

        public void Init()
        {
            mapcamera = Util.Get<Camera>(gamemager.GUIRoot, "Canvas3/MapCamera");
        }

        /// <summary>
        /// Corners of the map camera's view (top left, top right, bottom right, bottom left),
        /// scaled by fScale about its centre.
        /// </summary>
        public Vector2[] GetCameraRect(float fScale)
        {
            Vector3 center = mapcamera.transform.position;
            Vector3[] screen = { new Vector3(0, Screen.height, 0), new Vector3(Screen.width, Screen.height, 0), new Vector3(Screen.width, 0, 0), Vector3.zero };
            Vector2[] rect = new Vector2[4];
            for (int i = 0; i < 4; i++)
                rect[i] = center + (mapcamera.ScreenToWorldPoint(screen[i]) - center) * fScale;
            return rect;
        }

        public long GetCurServerTime()
        {
            return gamemager.GetCurServerTime();
        }

        public bool IsMe(long uid)
        {
            return gamemager.IsMe(uid);
        }

        public void RefreshMarchData()
        {
            imagemager.RefreshMarchLine();
        }

        public void SetLineRootAct(bool bActive)
        {
            gamemager.LineRoot.gameObject.SetActive(bActive);
        }

        public void StartActivation(IEnumerator cor)
        {
            StartCoroutine(cor);
        }

        /// <summary>
        /// Stops the marches' coroutines.
        /// </summary>
        public void ResetWarMarch()
        {
            StopAllCoroutines();
        }
    }
}
