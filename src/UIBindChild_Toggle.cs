using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the Toggle on the same object on or off from its data (a boolean).
/// </summary>
public class UIBindChild_Toggle : UIBindChildBase
{
    protected override void UpdateData(object data)
    {
        transform.GetComponent<Toggle>().isOn = Convert.ToBoolean(data);
    }
}
