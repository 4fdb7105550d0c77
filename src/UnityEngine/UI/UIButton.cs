/*
 * A Button that raises its click on pointer release instead of through the event system's click.
 * It adds optional press and release sounds, a log entry with the object's path, and a
 * showfingerobj(false) call on noviceguide. Pointer enter and exit keep a flag of whether the
 * pointer is over the button, and that flag gates both the release click and the scale animation's
 * completion callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LuaFramework;

namespace UnityEngine.UI {
    [AddComponentMenu("UI/UIButton", 30)]
    public class UIButton : Button
    {
        private Transform CurTrans;
        private Vector3 vSmallScale = new Vector3(0.96f, 0.96f, 0.96f);
        private Vector3 vBigScale = new Vector3(1.03f, 1.03f, 1.03f);
        private float fDownTime = 0.1f;
        private float fUPTime = 0.05f;
        private float fRecoveTime = 0.05f;
        private float fTime = 0.05f;
        private bool bClick = false;
        private System.Action call;
	private bool bEnterBtn = true;
        private string strDownSound = string.Empty;
        private string strUpSound = string.Empty;
        private LuaFramework.MusicManager musicmager;
        private LuaFramework.LogManager logmager;

        /// <summary>
        /// Managers are fetched once here, so any sound name set later needs the music manager to
        /// exist.
        /// </summary>
        override protected void Awake()
        {
            this.CurTrans = this.transform;

            musicmager = AppFacade.Instance.GetManager<MusicManager>("MusicManager");
            logmager = AppFacade.Instance.GetManager<LogManager>("LogManager");
	}

        /// <summary>
        /// iTween calls this by name when the return-to-normal tween ends. The stored action runs
        /// once and is cleared, and then the click, log and guide call follow as they do on
        /// release.
        /// </summary>
        private void AnimaCompleteCall(object eventData)
        {
            if (call != null)
            {
                call.Invoke();
            }
            call = null;
            bClick = false;
            base.OnPointerClick(eventData as PointerEventData);
            string objName;
            string path = MathScr.GetPath(transform, out objName);
            if (null != logmager)
            {
                logmager.AddDataToList(objName, path, string.Empty);
            }

            Util.CallMethod("noviceguide", "showfingerobj", false);
        }

        private void ButtonAnima(PointerEventData eventData)
        {
            // Grows to 1.03 over 0.05 s, then after 0.05 s shrinks back to 1 over 0.05 s. The
            // completion callback is attached only while the pointer is over the button.
            float fTimeDown = fUPTime;
            iTween.ScaleTo(gameObject, iTween.Hash("scale", vBigScale, "time", fUPTime));
            if (bEnterBtn)
            {
                iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", fRecoveTime, "delay", fTimeDown, "oncomplete", "AnimaCompleteCall", "oncompletetarget", gameObject, "oncompleteparams", eventData));
            }
            else
            {
                iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", fRecoveTime, "delay", fTimeDown));
            }
        }

        private void ButtonDownAnima()
        {
            bClick = false;
            // Scale resets to 1 first, so the shrink to 0.96 over 0.1 s always starts from normal
            // size.
            this.transform.localScale = Vector3.one;
            iTween.ScaleTo(gameObject, iTween.Hash("scale", vSmallScale, "time", fDownTime));
        }
        private void ButtonUPAnima(System.Action fun)
        {
            // The action waits in call until AnimaCompleteCall runs, after the 0.05 s delay and
            // the 0.05 s tween.
            call = fun;

            iTween.ScaleTo(gameObject,
                iTween.Hash("scale", Vector3.one, "time", fTime, "delay", fTime, "oncomplete", "AnimaCompleteCall",
                    "oncompletetarget", gameObject));
        }

	/// <summary>
	/// Runs the base enable or disable handling directly, without changing the component's enabled
	/// flag.
	/// </summary>
	public void setbtnenable(bool bvalue)
	{
		if (bvalue)
		{
			this.OnEnable();
		}
		else
		{
			this.OnDisable();
		}
	}
        /// <summary>
        /// Left empty so the event system's own click does nothing; the click comes only from
        /// OnPointerUp.
        /// </summary>
        public override void  OnPointerClick(PointerEventData eventData)
        {
        }

        public override void OnPointerDown(PointerEventData eventData) {
            base.OnPointerDown(eventData);
            if (strDownSound != string.Empty) {
                musicmager.Playsound(strDownSound);
            }
        }

        public override void  OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            // The click fires on pointer up. A press released off the button, or one that the
            // event system ended because a scroll list above took the drag, gives no click, sound
            // or log.
            if (eventData.dragging || !bEnterBtn) {
                return;
            }
            base.OnPointerClick(eventData);
            if (strUpSound != string.Empty) {
                musicmager.Playsound(strUpSound);
            }
            string objName;
            string path = MathScr.GetPath(transform, out objName);
            if (null != logmager)
            {
                logmager.AddDataToList(objName, path, string.Empty);
            }
            Util.CallMethod("noviceguide", "showfingerobj", false);
	}
        public override void OnSubmit(BaseEventData eventData)
        {
            base.OnSubmit(eventData);
          
        }
	public override void OnPointerEnter (PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
	    bEnterBtn = true;
        }
        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
	    bEnterBtn = false;
        }
        /// <summary>
        /// An empty name turns that sound off.
        /// </summary>
        public void SetBtnSound(string strDownName, string strUpname)
        {
            strDownSound = strDownName;
            strUpSound = strUpname;
        }
    }
}
