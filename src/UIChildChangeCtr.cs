/*
 * Moves the child groups listed by every UIChildChangeParent under this object to each group's
 * NowParent, saving their local positions first. Later it puts them back under their
 * UIChildChangeParent at those positions. StartChangeParent gathers the components afresh.
 * ResumeParent works from that array and then drops it, so it does nothing until the next
 * StartChangeParent. The other fields are scratch values the two methods share.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIChildChangeCtr : MonoBehaviour
{
    UIChildChangeParent[] UIArray;
    List<UIChildChangeParent.ChangeData> DataList;
    int nArrayLen;
    int nListCount;
    int nChildCount;
    Transform OtherTrans;
    UIChildChangeParent childscr;
    Vector3 vTempPos;

    public void Init()
    {
        // With no argument this includes this object itself and skips inactive ones.
        UIArray = gameObject.GetComponentsInChildren<UIChildChangeParent>();
    }

    public void StartChangeParent()
    {
        Init();
        nArrayLen = UIArray.Length;
        for (int i = 0; i < nArrayLen; ++i)
        {
            if (UIArray[i] == null)
            {
                continue;
            }
            DataList = UIArray[i].ChildData;
            nListCount = DataList.Count;
            for (int j = 0; j < nListCount; ++j)
            {
                OtherTrans = DataList[j].NowParent;
                nChildCount = DataList[j].ChildTrans.Count;
                // A group still under its new parent keeps the positions recorded when it moved.
                if (nChildCount > 0 && DataList[j].ChildTrans[0].parent == OtherTrans)
                {
                    continue;
                }
                // Positions are saved by index, in ChildTrans order, just before each move, so the
                // restore can match child x to entry x.
                DataList[j].ClearRecordList();
                for (int x = 0; x < nChildCount; ++x)
                {
                    DataList[j].RecordPosToList(DataList[j].ChildTrans[x].localPosition);
                    DataList[j].ChildTrans[x].SetParent(OtherTrans);
                }
            }
        }
    }

    public void ResumeParent()
    {
        if (UIArray == null)
        {
            return;
        }
        nArrayLen = UIArray.Length;
        for (int i = 0; i < nArrayLen; ++i)
        {
            if (UIArray[i] == null)
            {
                continue;
            }
            DataList = UIArray[i].ChildData;
            nListCount = DataList.Count;
            for (int j = 0; j < nListCount; ++j)
            {
                nChildCount = DataList[j].ChildTrans.Count;
                // Only the first child is tested: the whole group is restored when that child is
                // not under its UIChildChangeParent.
                if(nChildCount > 0 && DataList[j].ChildTrans[0].parent != UIArray[i].transform)
                {
                    for (int x = 0; x < nChildCount; ++x)
                    {
                        DataList[j].ChildTrans[x].SetParent(UIArray[i].transform);
                        // SetParent keeps the world position, so the saved local position is
                        // written afterwards. A child with no saved entry goes to Vector3.zero.
                        DataList[j].ChildTrans[x].localPosition = DataList[j].GetRecordPos(x);
                    }
                }
            }
        }
        UIArray = null;
    }
}
