using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows its data as the text of the Text on the same object.
/// </summary>
public class UIBindChild_Text : UIBindChildBase
{
    protected override void UpdateData(object data)
    {
        transform.GetComponent<Text>().text = Convert.ToString(data);
    }
}
