/*
 * Plays an unlock effect on a target UI object. It spawns EffectPre at the target's position,
 * shrinks the target to zero scale, and gives it a temporary Animator with the "unlockanima"
 * controller, loaded once from Resources. With ImageCover set, target and effect move under the
 * cover, which stays shown while any unlock runs. A timer callback then puts each target back in
 * its old parent and sibling slot.
 */
using UnityEngine;

public class UIUnlockanima : MonoBehaviour
{
    public GameObject EffectPre;
    RuntimeAnimatorController ctr;
    public GameObject ImageCover;
    LuaFramework.TimerManager timescr;

    private RuntimeAnimatorController animactr
    {
        get
        {
            if (ctr == null)
            {
                ctr = Resources.Load("unlockanima") as RuntimeAnimatorController;
            }
            return ctr;
        }
    }
    private LuaFramework.TimerManager TimeMager
    {
        get
        {
            if (timescr == null)
            {
                timescr = AppFacade.Instance.GetManager<LuaFramework.TimerManager>("TimerManager");
            }
            return timescr;
        }
    }
    Transform OldParent;
    int nDepth;
    int nRunning;
    public void setunlockeffect(GameObject destobj)
    {
        if (EffectPre == null) 
        {
            return;
        }
        OldParent = destobj.transform.parent;
        nDepth = destobj.transform.GetSiblingIndex();
        GameObject effectobj = GameObject.Instantiate(EffectPre);
        if (ImageCover != null)
        {
            // Each call saves its own parent and index, so overlapping unlocks each restore their
            // own object, while nRunning counts them for the shared cover.
            LockData dm = new LockData();
            dm.nDepth = destobj.transform.GetSiblingIndex();
            dm.OldParent = destobj.transform.parent;
            dm.DestObj = destobj;
            ImageCover.SetActive(true);
            nRunning++;
            // The sibling index is read before this move, since the move changes it.
            destobj.transform.SetParent(ImageCover.transform);
            effectobj.transform.SetParent(ImageCover.transform);
            TimeMager.Add(2.5f, (object p) =>
            {
                LockData dm1 = (LockData)p;
                dm1.DestObj.transform.SetParent(dm1.OldParent);
                dm1.DestObj.transform.SetSiblingIndex(dm1.nDepth);
                // The cover is hidden when the last running unlock ends.
                if (--nRunning == 0)
                    ImageCover.SetActive(false);
            },dm);
        }
        effectobj.transform.position = destobj.transform.position;
        effectobj.transform.localScale = Vector3.one;
        effectobj.gameObject.SetActive(true);
        // The effect is destroyed 4 s after this call and the Animator 2 s after it.
        Destroy(effectobj, 4);
        destobj.transform.localScale = Vector3.zero;
        Animator anima = destobj.AddComponent<Animator>();
        if (anima != null)
        {
            anima.runtimeAnimatorController = animactr;
            Destroy(anima, 2);
        }
    }

    private class LockData
    {
        public GameObject DestObj;
        public Transform OldParent;
        public int nDepth;
    }
}
