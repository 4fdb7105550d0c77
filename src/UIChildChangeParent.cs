/*
 * Holds, for each group, the transforms to move, the parent they move to, and their saved local
 * positions, which UIChildChangeCtr fills and reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIChildChangeParent : MonoBehaviour
{
    [System.Serializable]
    public class ChangeData
    {
        public Transform NowParent;
        /// <summary>
        /// This field is neither public nor marked for serialization, so it exists only at runtime
        /// and starts empty.
        /// </summary>
        List<Vector3> RecordPos = new List<Vector3>();
        public List<Transform> ChildTrans = new List<Transform>();

        public void ClearRecordList()
        {
            RecordPos.Clear();
        }
        public void RecordPosToList(Vector3 vPos)
        {
            RecordPos.Add(vPos);
        }
        public Vector3 GetRecordPos(int nPos)
        {
            // An index past the end gives zero: with 2 entries, nPos 2 returns Vector3.zero.
            if (nPos > RecordPos.Count - 1)
            {
                return Vector3.zero;
            }
            return RecordPos[nPos];
        }
    }

    
    public List<ChangeData> ChildData = new List<ChangeData>();
}
