using UnityEngine;
using UnityEngine.UI;
using LuaInterface;
using LuaFramework;


public class UIBindChild_Image_fillamount : UIBindChildBase
{

    protected void UpdateData(object data)
    {
        Image img = transform.GetComponent<Image>();
        if (img != null) {
            img.fillAmount = (float)System.Convert.ToDouble(data);     
        }
    }

    
}
