using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A number picker: the child "Slider" and the child "InputField" show the same value, kept
/// between the lowest and the highest value; the buttons "Add" and "Sub" change it by a step. With
/// show-only set the value can not be changed.
/// </summary>
public class InputAndSliderGroup : MonoBehaviour
{
    private Slider slider;
    private InputField input;
    private Button btnAdd;
    private Button btnSub;
    private int nMin;
    private int nMax;
    private int nValue;
    private int nStep;
    private bool bShowOnly;
    private bool bShowing = false;

    /// <summary>
    /// nCurVal is the value shown; nInitVal is the lowest value. nID is not used here.
    /// </summary>
    public void InitData(string strName, int nMax, int nID, int nCurVal, int nInitVal, bool bShowOnly)
    {
        if (slider == null)
        {
            slider = Util.Get<Slider>(transform, "Slider");
            input = Util.Get<InputField>(transform, "InputField");
            btnAdd = Util.Get<Button>(transform, "Add");
            btnSub = Util.Get<Button>(transform, "Sub");
            slider.onValueChanged.AddListener(OnSlider);
            input.onValueChanged.AddListener(OnInput);
            btnAdd.onClick.AddListener(() => { Change(nValue + nStep); });
            btnSub.onClick.AddListener(() => { Change(nValue - nStep); });
        }
        this.nMax = nMax;
        nMin = nInitVal;
        this.bShowOnly = false;
        Change(nCurVal);
        this.bShowOnly = bShowOnly;
    }

    /// <summary>
    /// nChange is the step of the buttons; with 0, or show-only, they are hidden.
    /// </summary>
    public void SetButtons(int nChange)
    {
        nStep = nChange;
        btnAdd.gameObject.SetActive(nStep != 0 && !bShowOnly);
        btnSub.gameObject.SetActive(nStep != 0 && !bShowOnly);
    }

    void OnSlider(float fValue)
    {
        Change((int)Math.Round(fValue / slider.maxValue * nMax));
    }

    void OnInput(string strValue)
    {
        int n;
        int.TryParse(strValue, out n);
        Change(n);
    }

    /// <summary>
    /// Takes the new value (the old one when show-only) and shows it on both; the changes this
    /// makes to the slider and the input field come back here and are ignored.
    /// </summary>
    void Change(int n)
    {
        if (bShowing)
            return;
        if (!bShowOnly)
            nValue = Math.Max(nMin, Math.Min(n, nMax));
        bShowing = true;
        input.text = nValue.ToString();
        slider.normalizedValue = nMax > 0 ? (float)nValue / nMax : 0;
        bShowing = false;
    }
}
