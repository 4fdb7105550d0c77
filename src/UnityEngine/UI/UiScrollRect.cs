/*
 * Turns the rows of a SpecialListMember list on or off by whether they lie in a band around the
 * view, on every scroll change and whenever a list is set. The first row begins at fSpace, and
 * each row spans its height plus fSpace. While the last row is in the band it asks a
 * UIBindChild_List for another node. Once the content is pulled 100 units past its end, it calls a
 * Lua function once until the scroll returns to the bottom.
 */
using UnityEngine;
using System.Collections.Generic;
using LuaInterface;

namespace UnityEngine.UI
{
    public class UIScrollRect : ScrollRect
    {
        protected float fSpace;
        protected float fUIHeitht;

        protected ScrollRectEvent call;

        protected List<SpecialListMember> ChildList;

        protected Transform ListTrans;
        protected LuaFunction luacall;

        protected UIChatList childscr;

        protected UIBindChild_List listScript;
        private void Awake()
        {
            RectTransform recttrans = transform.GetComponent<RectTransform>();
            // Taken from sizeDelta.y, which equals the height only when the vertical anchors meet.
            fUIHeitht = recttrans.sizeDelta.y;
            call = new ScrollRectEvent();
            call.AddListener(ValueChange);

            // This replaces the event object, so listeners set on the previous one are no longer
            // raised.
            onValueChanged = call;
            if (content != null)
            {
                // UIChatList finds this component as its own parent, so the content must be a
                // direct child.
                childscr = content.GetComponent<UIChatList>();
            }
        }
        public override void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
        }

        public override void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnDrag(eventData);
        }
        public override void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
        }
        public override void OnScroll(UnityEngine.EventSystems.PointerEventData data)
        {
            base.OnScroll(data);
        }

        public void SetChildList(List<SpecialListMember> datalist,float fValue)
        {
            
            ChildList = datalist;
            fSpace = fValue;
            RefreshUIList();
        }

        public void ClearChildList()
        {
            if (ChildList != null)
            {
                ChildList = null;
            }
        }

        bool bSendMsg = false;
        public void ValueChange(Vector2 vpos)
        {
            RefreshUIList();
            // This runs after the refresh, so clearing bSendMsg at exactly y 0 lets the Lua
            // function fire on a later change.
            if (bSendMsg && vpos.y == 0)
            {
                bSendMsg = false;
            }
        }
        public void SetLuaFun(LuaFunction fun)
        {
            luacall = fun;
        }
        protected virtual void RefreshUIList()
        {
            if (content == null || ChildList == null)
            {
                return;
            }
            // The band has 100 extra units above the view and none below. With content y 500, a
            // view of 800 and fSpace 10, the band is 400 to 1300. A row at 380 with height 50 ends
            // at 440 and shows; a row starting at 1300 hides.
            float fbackpos = content.anchoredPosition.y - 100;
            float forwardpos= fbackpos + fUIHeitht + 100;
            float fRowStart = fSpace;
            float fRowEnd;
            for (int i = 0; i < ChildList.Count; ++i)
            {
                SpecialListMember member = ChildList[i];
                fRowEnd = fRowStart + member.fHeight + fSpace;
                if (fRowStart < fbackpos)
                {
                    for (int j = 0; j < member.ChildList.Count; ++j)
                    {
                        member.ChildList[j].gameObject.SetActive(fRowEnd > fbackpos);
                    }
                }
                else
                {
                    for (int j = 0; j < member.ChildList.Count; ++j)
                    {
                        member.ChildList[j].gameObject.SetActive(fRowStart < forwardpos);
                    }
                }
                // Called on every refresh while the last row starts inside the band.
                if(i == ChildList.Count - 1 && fRowStart < forwardpos && listScript != null)
                {
                    listScript.CreateNextNode();
                }
                fRowStart = fRowEnd;
            }
            if (luacall != null && !bSendMsg)
            {
                if (content.sizeDelta.y - fUIHeitht > 0)
                {
                    // For content 2000 tall in an 800 view, this fires once y passes 1300.
                    if (content.anchoredPosition.y > (content.sizeDelta.y - fUIHeitht + 100))
                    {
                        bSendMsg = true;
                        luacall.Call();
                    }
                }
            }
        }

        public void SetList(UIBindChild_List script)
        {
            listScript = script;
        }
    }
}
