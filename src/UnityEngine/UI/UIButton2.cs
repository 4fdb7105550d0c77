/*
 * Replaces the normal button click path: the event system's click call is ignored. A release over
 * the button that is not a drag runs onClick, plays an optional sound, logs the object's name and
 * path, and calls noviceguide's showfingerobj with false. Pressing plays an optional down sound.
 * Private iTween helpers scale the button to 0.96 when pressed and to 1.03 then 1 when released,
 * and route a delayed click through AnimaCompleteCall.
 */
using System;

namespace UnityEngine.UI
{
    public class UIButton2 : UnityEngine.UI.Button
    {
        private System.Action call;
        private readonly UnityEngine.Vector3 vSmallScale = new UnityEngine.Vector3(0.96f, 0.96f, 0.96f);
        private readonly UnityEngine.Vector3 vBigScale = new UnityEngine.Vector3(1.03f, 1.03f, 1.03f);
        private float fDownTime = 0.1f;
        private float fUPTime = 0.05f;
        private float fRecoveTime = 0.05f;
        private float fTime = 0.05f;
        /// <summary>
        /// Starting at -10 lets the first AnimaCompleteCall pass the 1 second gap check at any
        /// time.
        /// </summary>
        private float fClickTime = -10f;
        private UnityEngine.Transform CurTrans;
        /// <summary>
        /// Starts true so that a press with no enter event before it still counts as over the
        /// button.
        /// </summary>
        private bool bEnterBtn = true;
        private string strDownSound = string.Empty;
        private string strUpSound = string.Empty;
        private LuaFramework.MusicManager musicmager;
        private LuaFramework.LogManager logmager;
        private void Awake()
        {
            this.CurTrans = base.transform;
            this.musicmager = AppFacade.Instance.GetManager<LuaFramework.MusicManager>("MusicManager");
            this.logmager = AppFacade.Instance.GetManager<LuaFramework.LogManager>("LogManager");
        }
        /// <summary>
        /// Runs the Selectable enable or disable handlers directly, without changing the
        /// component's enabled flag.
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
        /// Reached by iTween's oncomplete message on this object. A call within 1 s of the last
        /// accepted one is dropped: at 5.0 s and 5.6 s, only the first runs. The pending action
        /// runs once and is cleared, then the click is raised with the event data iTween passes
        /// back.
        /// </summary>
        private void AnimaCompleteCall(object eventData)
        {
            if (UnityEngine.Time.time - this.fClickTime < 1f)
            {
                return;
            }
            this.fClickTime = UnityEngine.Time.time;
            if (this.call != null)
            {
                this.call();
            }
            this.call = null;
            base.OnPointerClick((UnityEngine.EventSystems.PointerEventData)eventData);
            string objName;
            string path = MathScr.GetPath(base.transform, out objName);
            if (this.logmager != null)
            {
                this.logmager.AddDataToList(objName, path, string.Empty);
            }
            Util.CallMethod("noviceguide", "showfingerobj", new object[]
            {
                false
            });
        }
        private void ButtonAnima(UnityEngine.EventSystems.PointerEventData eventData)
        {
            iTween.ScaleTo(base.gameObject, iTween.Hash(new object[]
            {
                "scale",
                this.vBigScale,
                "time",
                this.fUPTime
            }));
            // The return-to-1 tween ends in AnimaCompleteCall only while the pointer is still over
            // the button; otherwise the button resizes with no click. The timing is 0 to 0.05 s up
            // to 1.03, then back to 1 over 0.05 s after a 0.05 s delay.
            if (this.bEnterBtn)
            {
                iTween.ScaleTo(base.gameObject, iTween.Hash(new object[]
                {
                    "scale",
                    UnityEngine.Vector3.one,
                    "time",
                    this.fRecoveTime,
                    "delay",
                    this.fUPTime,
                    "oncomplete",
                    "AnimaCompleteCall",
                    "oncompletetarget",
                    base.gameObject,
                    "oncompleteparams",
                    eventData
                }));
                return;
            }
            iTween.ScaleTo(base.gameObject, iTween.Hash(new object[]
            {
                "scale",
                UnityEngine.Vector3.one,
                "time",
                this.fRecoveTime,
                "delay",
                this.fUPTime
            }));
        }
        private void ButtonDownAnima()
        {
            // Resetting to 1 first makes a press during another tween shrink from full size,
            // reaching 0.96 in 0.1 s.
            base.transform.localScale = UnityEngine.Vector3.one;
            iTween.ScaleTo(base.gameObject, iTween.Hash(new object[]
            {
                "scale",
                this.vSmallScale,
                "time",
                this.fDownTime
            }));
        }
        private void ButtonUPAnima(System.Action fun)
        {
            // Kept for AnimaCompleteCall, which runs it after the 0.05 s delay and the 0.05 s
            // return to size.
            this.call = fun;
            iTween.ScaleTo(base.gameObject, iTween.Hash(new object[]
            {
                "scale",
                UnityEngine.Vector3.one,
                "time",
                this.fTime,
                "delay",
                this.fTime,
                "oncomplete",
                "AnimaCompleteCall",
                "oncompletetarget",
                base.gameObject
            }));
        }
        /// <summary>
        /// Left empty so that the event system's own click does nothing; OnPointerUp and
        /// AnimaCompleteCall call the base version instead.
        /// </summary>
        public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
        }
        public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (this.strDownSound != string.Empty)
            {
                // An empty name turns the sound off. Only string.Empty is tested, so null is
                // passed on to Playsound.
                this.musicmager.Playsound(this.strDownSound, UnityEngine.Vector3.zero, true, null);
            }
        }
        public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            // A press released off the button, or one that the event system ended because a scroll
            // list above took the drag, gives no click, sound or log.
            if (eventData.dragging || !this.bEnterBtn)
            {
                return;
            }
            if (this.strUpSound != string.Empty)
            {
                this.musicmager.Playsound(this.strUpSound, UnityEngine.Vector3.zero, true, null);
            }
            // The base method still raises onClick only for the left button on an active,
            // interactable button. The log and the guide call below run either way.
            base.OnPointerClick(eventData);
            string objName;
            string path = MathScr.GetPath(base.transform, out objName);
            if (this.logmager != null)
            {
                this.logmager.AddDataToList(objName, path, string.Empty);
            }
            Util.CallMethod("noviceguide", "showfingerobj", new object[]
            {
                false
            });
        }
        public override void OnSubmit(UnityEngine.EventSystems.BaseEventData eventData)
        {
            base.OnSubmit(eventData);
        }
        public override void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            this.bEnterBtn = true;
        }
        public override void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            this.bEnterBtn = false;
        }
        public void SetBtnSound(string strDownName, string strUpname)
        {
            this.strDownSound = strDownName;
            this.strUpSound = strUpname;
        }
    }
}
