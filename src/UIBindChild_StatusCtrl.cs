using System;
using UnityEngine;

/// <summary>
/// Shows the one child whose name is its data (the status) and hides the others.
/// </summary>
public class UIBindChild_StatusCtrl : UIBindChildBase
{
    protected override void UpdateData(object data)
    {
        string status = Convert.ToString(data);
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            child.gameObject.SetActive(child.name == status);
        }
    }
}
