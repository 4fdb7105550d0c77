/*
 * Binds a timed text inside a list row. Bind asks the base parent for the row's data by sibling
 * index and key, and Delete hides the whole row.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBindListChild_TmText : UIBindChild_TmText {
	protected Transform mNodeParent;

	void Start () {
	}

    private void Bind(object[] o)
    {
        mBaseParent = o[0] as Transform;
        mNodeParent = o[1] as Transform;

        object[] Request = { transform, mNodeParent.GetSiblingIndex(), key };
        mBaseParent.SendMessage("reqUpdateData", Request, SendMessageOptions.DontRequireReceiver);
    }

    private void Delete()
    {
        mNodeParent.gameObject.SetActive(false);
    }

}
