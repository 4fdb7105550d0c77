using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// List item that fills the Image on its object with its data (0 to 1).
/// </summary>
public class UIBindListChild_ImgProg : UIBindChildBase
{
    protected Transform mNodeParent;

    /// <summary>
    /// Asks the list owner for data using this row's sibling index.
    /// </summary>
    protected void Bind(object[] o)
    {
        mBaseParent = o[0] as Transform;
        mNodeParent = o[1] as Transform;

        object[] Request = { transform, mNodeParent.GetSiblingIndex(), key };
        mBaseParent.SendMessage("reqUpdateData", Request, SendMessageOptions.DontRequireReceiver);
    }

    protected override void UpdateData(object data)
    {
        transform.GetComponent<Image>().fillAmount = (float)Convert.ToDouble(data);
    }
}
