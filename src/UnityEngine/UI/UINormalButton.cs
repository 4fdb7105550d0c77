/*
 * A button whose clicks are limited to one per 0.3 s. Each accepted click raises onClick, logs the
 * object's name and path, and calls noviceguide's showfingerobj with false. It then plays the down
 * sound, which is "effect_click_01" unless SetBtnSound changes it.
 */
using UnityEngine;

namespace UnityEngine.UI
{
	public class UINormalButton : UnityEngine.UI.Button
	{
        private float fClickTime = -10f;
        private AudioSource audio;
        private LuaFramework.LogManager logmager;
        private LuaFramework.MusicManager musicmager;

        private string strDownSound = "effect_click_01";
        private string strUpSound = string.Empty;

        private void Awake()
        {
            this.logmager = AppFacade.Instance.GetManager<LuaFramework.LogManager>("LogManager");
            this.musicmager = AppFacade.Instance.GetManager<LuaFramework.MusicManager>("MusicManager");
        }


        public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // The gap is measured from the last accepted click: clicks at 1.0, 1.2 and 1.35 s give
            // the first and the third. The start value of -10 lets the first click through.
            if (Time.time - fClickTime < 0.3f)
            {
                return;
            }
            fClickTime = Time.time;
            base.OnPointerClick(eventData);
            string objName;
            string path = MathScr.GetPath(transform, out objName);
            logmager.AddDataToList(objName, path, string.Empty);
            Util.CallMethod("noviceguide", "showfingerobj",false);

            if (strDownSound != string.Empty)
            {
                musicmager.Playsound(strDownSound, Vector3.zero, true, null);
            }

        }

        public void SetBtnSound(string strDownName,string strUpname)
        {
            strDownSound = strDownName;
            strUpSound = strUpname;
        }

    }
}
