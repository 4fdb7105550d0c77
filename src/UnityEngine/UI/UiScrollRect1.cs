/*
 * Uses UIScrollRect's visible band but sends each row item's on or off state to its UiChatMember
 * script, or else through UIChatList by name, or else to SetActive. It adds no node creation or
 * Lua callback. Instead, on every refresh, it tells UIChatList whether the content is pulled past
 * its top or bottom, or whether the view is within 100 units of the bottom.
 */
using UnityEngine;
using LuaInterface;

namespace UnityEngine.UI
{
    public class UIScrollRect1 : UIScrollRect
    {
        protected override void RefreshUIList()
        {
            if (content == null || ChildList == null)
            {
                return;
            }
            float fbackpos = content.anchoredPosition.y - 100;
            float forwardpos = fbackpos + fUIHeitht + 100;
            float fRowStart = fSpace;
            float fRowEnd;
            for (int i = 0; i < ChildList.Count; ++i)
            {
                SpecialListMember member = ChildList[i];
                fRowEnd = fRowStart + member.fHeight + fSpace;
                if (fRowStart < fbackpos)
                {
                    // Only indexes present in both lists are handled: 3 transforms with 2 scripts
                    // leave the third as it is. A non-null entry must be a UiChatMember, or the
                    // cast throws.
                    for (int j = 0; j < member.ChildList.Count && j < member.ScrList.Count; ++j)
                    {
                        if (member.ScrList[j] != null)
                        {
                            ((UiChatMember)member.ScrList[j]).SetUiActive(fRowEnd > fbackpos);
                        }
                        else if (childscr != null)
                        {
                            childscr.SetUIAcitiveByName(member.ChildList[j].name, fRowEnd > fbackpos);
                        }
                        else
                        {
                            member.ChildList[j].gameObject.SetActive(fRowEnd > fbackpos);
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < member.ChildList.Count && j < member.ScrList.Count; ++j)
                    {
                        if (member.ScrList[j] != null)
                        {
                            ((UiChatMember)member.ScrList[j]).SetUiActive(fRowStart < forwardpos);
                        }
                        else if (childscr != null)
                        {
                            childscr.SetUIAcitiveByName(member.ChildList[j].name, fRowStart < forwardpos);
                        }
                        else
                        {
                            member.ChildList[j].gameObject.SetActive(fRowStart < forwardpos);
                        }
                    }
                }
                fRowStart = fRowEnd;
            }

            if (childscr != null)
            {
                // The content has been pulled down more than 100 units past its top.
                if (content.anchoredPosition.y < -100)
                {
                    childscr.CheckUP();
                }
                else
                {
                    // For content 2000 tall in an 800 view: y 1350 gives a bottom edge of 2150, so
                    // CheckDown runs; y 1000 gives 1800, so view mode is set true; y 1250 gives
                    // 2050, so it is set false. Content no taller than the view triggers none of
                    // these calls.
                    if (content.sizeDelta.y > fUIHeitht)
                    {
                        if ((content.anchoredPosition.y + fUIHeitht) > (content.sizeDelta.y + 100))
                        {
                            childscr.CheckDown();
                        }
                        else if ((content.anchoredPosition.y + fUIHeitht) < content.sizeDelta.y - 100)
                        {
                            childscr.SetViewChatMode(true);
                        }
                        else
                        {
                            childscr.SetViewChatMode(false);
                        }
                    }
                }
            }
        }
       
    }
}
