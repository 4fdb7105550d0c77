/*
 * Binds a show element inside a list row. Bind stores the base and row parents, then asks the base
 * for the row's data by sibling index and key.
 */
using UnityEngine;

public class UIBindListChild_Show : UIBindChild_Show
    {
    protected Transform mNodeParent;
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    void Bind(object[] o)
        {
        mBaseParent = o[0] as Transform;
        mNodeParent = o[1] as Transform;

        object[] Request = { transform, mNodeParent.GetSiblingIndex(), key };
        mBaseParent.SendMessage("reqUpdateData", Request, SendMessageOptions.DontRequireReceiver);
        }
}
