/*
 * Sets up a list row's input-and-slider group from row data. Bind first asks the base parent for
 * that data by the row's sibling index and key.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIBindListChild_Slider : UIBindChildBase {
    protected Transform mNodeParent;

    public sliderList ctrl;

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    void Bind(object[] o) {
        mBaseParent = o[0] as Transform;
        mNodeParent = o[1] as Transform;

        object[] Request = {transform, mNodeParent.GetSiblingIndex(), key};
        mBaseParent.SendMessage("reqUpdateData", Request, SendMessageOptions.DontRequireReceiver);
    }

    void UpdateData(object data) {
        Hashtable ht = (Hashtable) data;

        string strName = Convert.ToString(ht["name"]);
        // A missing max or id becomes 0, because Convert maps null to zero.
        int imax = Convert.ToInt32(ht["max"]);
        int id = Convert.ToInt32(ht["id"]);
        // "cur_val" is the value shown and "init_val" the lowest one; InitData receives them in
        // that order.
        int iCurVal = 0;
        if (ht.ContainsKey("cur_val")) {
            iCurVal = Convert.ToInt32(ht["cur_val"]);
        }
        int iInitValue = 0;
        if (ht.ContainsKey("init_val")) {
            iInitValue = Convert.ToInt32(ht["init_val"]);
        }
        // show_only defaults to false when absent.
        bool bShowOnly = false;
        if (ht.ContainsKey("show_only")) {
            bShowOnly = Convert.ToBoolean(ht["show_only"]);
        }
        transform.name = strName;

        // The InputAndSliderGroup must be on this same object; otherwise GetComponent returns null
        // and the call throws.
        transform.GetComponent<InputAndSliderGroup>().InitData(strName, imax, id, iCurVal, iInitValue, bShowOnly);
        // btn_change is read as an integer, and a missing key means 0.
        if (ht.ContainsKey("btn_change")) {
            transform.GetComponent<InputAndSliderGroup>().SetButtons(Convert.ToInt32(ht["btn_change"]));
        }
        else
        {
            transform.GetComponent<InputAndSliderGroup>().SetButtons(0);
        }
    }
}
