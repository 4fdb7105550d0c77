using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace LuaFramework
{
    /// <summary>
    /// The loading view under the cover (Canvas1/GuiCamera1/Cover/loading) with its progress bar,
    /// and the steps of the start that would fetch updates. There is no update server, so those
    /// steps go straight on with the start.
    /// </summary>
    public class UpdateManager : Base
    {
        private Slider slider = null;

        public void RefreshProcess(int nCur, int nMax)
        {
            if (slider == null)
                slider = Util.Get<Slider>(gamemager.GUIRoot, "Canvas1/GuiCamera1/Cover/loading/Slider");
            if (slider != null)
                slider.normalizedValue = (float)nCur / nMax;
        }

        public void HideUpDateUI()
        {
            Util.Get<Transform>(gamemager.GUIRoot, "Canvas1/GuiCamera1/Cover/loading").gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the local version and, with nothing to update, loads the game.
        /// </summary>
        public void GetLocalVersion()
        {
            gamemager.SetVersionText(AppConst.strGameVersion);
            gamemager.OnInitialize();
        }

        /// <summary>
        /// GetLocalVersion opens no connection to the update gateway, so there is none to close.
        /// </summary>
        public void CloseGateWaySocket()
        {
        }

        /// <summary>
        /// LuaManager reads the scripts from AppConst.LuaPath, so nothing is fetched; the load goes on.
        /// </summary>
        public IEnumerator GetLuaDataFormSeverByBuildModel()
        {
            yield return null;
            RefreshProcess(81, 100);
            gamemager.InitEnd();
        }
    }
}
