/*
 * A Button that raises its click on pointer release and passes drags on to the nearest ScrollRect
 * above it, so a list can still scroll when a drag starts on a button. A drag sets a flag that
 * makes the next release give no click, and the next press clears that flag. Press and release can
 * play sounds. A release also writes a log entry with the object's path and calls
 * showfingerobj(false) on noviceguide.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LuaFramework;

namespace UnityEngine.UI {
    [AddComponentMenu("UI/UIButton1", 30)]
    public class UIButton1 : Button, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Found on the first drag and kept afterwards; while none is found, the search repeats on
        /// each drag start.
        /// </summary>
        private ScrollRect ScrollScr;

        private Transform CurTrans;
        private Vector3 vSmallScale = new Vector3(0.96f, 0.96f, 0.96f);
        private Vector3 vBigScale = new Vector3(1.03f, 1.03f, 1.03f);
        private float fDownTime = 0.1f;
        private float fUPTime = 0.05f;
        private float fRecoveTime = 0.05f;
        private float fTime = 0.05f;
        private bool bClick = false;
        private System.Action call;
        private int res = 0;

        private LuaFramework.MusicManager musicmager;
        private LuaFramework.LogManager logmager;
        /// <summary>
        /// Set by every drag event and by SetDrag, and cleared only on pointer down.
        /// </summary>
        private bool bDrag = false;
        /// <summary>
        /// Here it only decides whether ButtonAnima attaches its completion callback; releases are
        /// not gated by it.
        /// </summary>
        private bool bEnterBtn = true;
        private string strDownSound = string.Empty;
        private string strUpSound = string.Empty;
        override protected void Awake()
        {
            CurTrans = transform;
            musicmager = AppFacade.Instance.GetManager<MusicManager>("MusicManager");
            logmager = AppFacade.Instance.GetManager<LogManager>("LogManager");
        }
        /// <summary>
        /// Runs the base button's disable handling, which undoes what its enable handling set up.
        /// </summary>
        override protected void OnDisable()
        {
            base.OnDisable();
        }
	private void AnimaCompleteCall(object obj)
        {
            if (call != null)
            {
                call.Invoke();
            }
            call = null;
            bClick = false;
            // A null argument, as from a tween started without event data, skips the click but
            // still logs.
            if (obj != null)
            {
                base.OnPointerClick((PointerEventData)obj);
            }
            string objName;
            string path = MathScr.GetPath(transform, out objName);
            logmager.AddDataToList(objName, path, string.Empty);
            Util.CallMethod("noviceguide", "showfingerobj", false);
        }

        /// <summary>
        /// Resets to 1, grows to 1.03 over 0.05 s, then shrinks back over 0.05 s after a 0.05 s
        /// delay. The callback fires only if the pointer was over the button when the animation
        /// started.
        /// </summary>
        private void ButtonAnima(PointerEventData eventData = null)
        {
            bClick = false;
            transform.localScale = Vector3.one;
            iTween.ScaleTo(gameObject, iTween.Hash("scale", vBigScale, "time", fUPTime));
            if (bEnterBtn)
            {
                iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", fRecoveTime, "delay", fUPTime, "oncomplete", "AnimaCompleteCall", "oncompletetarget", gameObject, "oncompleteparams", eventData));
            }
            else
            {
                iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", fRecoveTime, "delay", fUPTime));
            }
        }

        private void ButtonDownAnima()
        {
            bClick = false;
            transform.localScale = Vector3.one;
            iTween.ScaleTo(gameObject, iTween.Hash("scale", vSmallScale, "time", fDownTime));
        }

        /// <summary>
        /// Empty so the event system's own click does nothing; the click comes from OnPointerUp.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {

        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            // Cleared on each press, so a drag from an earlier gesture does not block this one's
            // click.
            bDrag = false;
            if (strDownSound != string.Empty)
            {
                musicmager.Playsound(strDownSound);
            }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            // A drag skips the whole release, base handling included. Where the pointer is
            // released is not checked.
            if (bDrag)
            {
                return;
            }
            base.OnPointerUp(eventData);
            base.OnPointerClick(eventData);
            if (strUpSound != string.Empty)
            {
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
        /// <summary>
        /// Lets other code block or allow the click on the next release.
        /// </summary>
        public void SetDrag(bool bValue) {
            bDrag = bValue;
        }
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (ScrollScr == null)
            {
                int i = 0;
                Transform trans = transform.parent;
                // Checks at most ten ancestors, from the parent up, and stops at the first
                // ScrollRect; one on the grandparent is found on the second pass.
                while (i < 10)
                {
                    if (trans == null)
                    {
                        break;
                    }
                    i++;
                    ScrollScr = trans.GetComponent<ScrollRect>();
                    if (ScrollScr != null)
                    {
                        break;
                    }
                    trans = trans.parent;
                }
            }
            bDrag = true;
            if (ScrollScr != null)
            {
                // Forwarding begin, drag and end to the ScrollRect lets it scroll even though this
                // button takes the drag events.
                ScrollScr.OnBeginDrag(eventData);
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            bDrag = true;
            if (ScrollScr != null)
            {
                ScrollScr.OnDrag(eventData);
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            // After a drag the button plays the same grow-and-return bounce as ButtonAnima but
            // with no callback, and bDrag stays set until the next press.
            bClick = false;
            transform.localScale = Vector3.one;
            iTween.ScaleTo(gameObject, iTween.Hash("scale", vBigScale, "time", fUPTime));
            iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", fRecoveTime, "delay", fUPTime));

            bDrag = true;
            if (ScrollScr != null)
            {
                ScrollScr.OnEndDrag(eventData);
            }
        }
        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            bEnterBtn = true;
        }
        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            bEnterBtn = false;
        }
        public void SetBtnSound(string strDownName, string strUpname)
        {
            strDownSound = strDownName;
            strUpSound = strUpname;
        }
    }
}
