using System;
using UnityEngine;

/// <summary>
/// Shows or hides its object from its data (a boolean).
/// </summary>
public class UIBindChild_Show : UIBindChildBase
{
    protected override void UpdateData(object data)
    {
        gameObject.SetActive(Convert.ToBoolean(data));
    }
}
