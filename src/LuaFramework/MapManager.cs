using UnityEngine;

namespace LuaFramework
{
    /// <summary>
    /// The world map (GUIRoot's Canvas3, and the island this sits on): its data from the database,
    /// showing and leaving it, the island's animations and buildings, and the guide it shares
    /// with the city.
    /// </summary>
    public class MapManager : Base
    {
        private NoviceGuideCtr guidescr = null;
        private Animator[] AnimaList = null;
        private byte[] MapData = null;
        //false while a finger is down on the screen
        private bool bFingerUp = true;

        public NoviceGuideCtr GuideScr
        {
            get
            {
                if (guidescr == null)
                    guidescr = Util.Get<NoviceGuideCtr>(gamemager.GUIRoot, "Canvas1/GuiCamera1/GuideRoot");
                return guidescr;
            }
        }

        public void Init()
        {
            AnimaList = GetComponentsInChildren<Animator>();
        }

        public void SetFingerStatus(bool bValue)
        {
            bFingerUp = bValue;
        }

        public void ReSetAnima()
        {
            SetAnima(true);
        }

        public void ExitAnima()
        {
            SetAnima(false);
        }

        private void SetAnima(bool bPlay)
        {
            if (AnimaList == null)
                return;
            foreach (Animator anima in AnimaList)
            {
                if (anima != null)
                    anima.enabled = bPlay;
            }
        }

        /// <summary>
        /// Reads the map's data (strKey in the database).
        /// </summary>
        public void GetMapData(string strKey)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, strKey, null, delegate(DBCtrData data)
            {
                MapData = data.ByteData;
            });
        }

        /// <summary>
        /// Readies the map while the city loads: hidden until LoadLocalMap.
        /// </summary>
        public void preLoadLocalMap()
        {
            gamemager.WorldObj.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the map behind the cover, then lifts the cover.
        /// </summary>
        public void LoadLocalMap()
        {
            gamemager.WorldObj.gameObject.SetActive(true);
            ReSetAnima();
            gamemager.HideCoverImage();
        }

        public void ExitMap()
        {
            ExitAnima();
            gamemager.WorldObj.gameObject.SetActive(false);
        }

        /// <summary>
        /// Builds the map's buildings again from their data (after a language change).
        /// </summary>
        public void RefreshBuildData()
        {
            foreach (UIAttrBindParent bind in GetComponentsInChildren<UIAttrBindParent>())
                bind.UpdateData();
        }
    }
}
