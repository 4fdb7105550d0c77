/*
 * Binds a toggle inside a list row. Bind asks the base parent for the row's data, giving this
 * transform, the row's sibling index and key.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBindListChild_Toggle : UIBindChild_Toggle {
	protected Transform mNodeParent;

	void Start () {
	}

	protected void Bind(object[] o) {
		mBaseParent = o[0] as Transform;
		mNodeParent = o[1] as Transform;

		object[] Request = { transform, mNodeParent.GetSiblingIndex(), key };
		mBaseParent.SendMessage("reqUpdateData", Request, SendMessageOptions.DontRequireReceiver);

	}

	// Update is called once per frame
	void Update () {
	}
}
