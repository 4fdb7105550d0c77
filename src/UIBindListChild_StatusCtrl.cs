using UnityEngine;
using UnityEngine.UI;
using LuaFramework;

public class UIBindListChild_StatusCtrl : UIBindChild_StatusCtrl {
    private Transform mNodeParent;

    private void Start() {
    }

    // Update is called once per frame
    private void Update() {
    }

    /// <summary>
    /// o[0] is the list owner, o[1] is the row node.
    /// </summary>
    private void Bind(object[] o) {
        mBaseParent = o[0] as Transform;
        mNodeParent = o[1] as Transform;

        // With more than two arguments, the index comes from o[2], or o[3] (when given) if o[2]
        // does not parse. It counts from 1 and must be a string.
        if (o.Length > 2) {
            //useful main listitem, command with titleitem and fun Bind() 
            //titleitem is 2 or 3
            int iIndex;
            if (!int.TryParse((string) o[2], out iIndex) && o.Length > 3) {
                int.TryParse((string) o[3], out iIndex);
            }
            // Lowered by one to give a zero-based row.
            object[] Request = {transform, iIndex - 1, key};
            mBaseParent.SendMessage("reqUpdateData", Request, SendMessageOptions.DontRequireReceiver);
        } else {
            //command with transform, useful Bind()
            object[] Request = {transform, mNodeParent.GetSiblingIndex(), key};
            mBaseParent.SendMessage("reqUpdateData", Request, SendMessageOptions.DontRequireReceiver);
        }
    }
}
