/*
 * Connects a uGUI Button to the panel that owns it and shows its selected and locked states. Awake
 * caches the button components, gives default click sounds to the first custom button type found
 * and adds an onClick listener. That listener sends ButtonClick to the panel set during
 * UIAttrBindParent registration. The panel replies with OnClicked, which updates the selection
 * visuals. On true, OnClicked invokes call_back on the panel by name, or lockfun while locked. The
 * panel's data also calls SetClickImage for group setup, Lock for the lock state and UpdateData
 * for the sound names.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;




/// <summary>
/// 常功能按钮
/// </summary>
public class UIAutoBind_Button : MonoBehaviour
{

    public Transform panel;
    public string call_back;
    public Image selected_image;
    /// <summary>
    /// Compared with the index given to SetClickImage; only an exact match counts as selected.
    /// </summary>
    public int group_num = -1; //-1标识也绑定
    /// <summary>
    /// Only DO_NOT_BOUNCE stores the selected state in OnClicked.
    /// </summary>
    public EButtonClickStatus button_click_status = EButtonClickStatus.BOUNCE;
    public string group_name;
    public string lock_name;
    public bool lock_clickable = false;
    public List<MaskableGraphic> selectuilist = new List<MaskableGraphic>();
    public Color selcolor = Color.white;
    public Color unselcolor = Color.white;
    //锁定额外显示

    public int param1;

    public List<GameObject> lock_show = new List<GameObject>();
    public Color lock_color = Color.grey;
    /// <summary>
    /// Filled from the button's Image in Awake, so unlocking restores the original tint rather than
    /// white.
    /// </summary>
    private Color unlock_color = Color.white;
    public Sprite NormalPic = null;
    public Sprite LockPic = null;
    public Vector2 vNormalSize = Vector2.zero;
    public Vector2 vLockSize = Vector2.zero;
    public Image TargetImge = null;
    public string lockfun = string.Empty;

    public string strSoundKey = string.Empty;


    private string strDownSound = "effect_click_01";
    private string strUpSound = string.Empty;




    private bool bSelected = false;
    private Image btn_img;


    private bool IsLock = false;

    private Button mainbtn;
    private UIButton UIbtn;
    private UIButton1 UIbtn1;
    private UIButton2 UIbtn2;
    private UINormalButton UIbtn3;
    // Use this for initialization
    void Start()
    {

    }

    void Update()
    {

    }
    void Awake()
    {

        mainbtn = transform.GetComponent<Button>();
        UIbtn = transform.GetComponent<UIButton>();
        UIbtn1 = transform.GetComponent<UIButton1>();
        UIbtn2 = transform.GetComponent<UIButton2>();
        UIbtn3 = transform.GetComponent<UINormalButton>();

        // Only the first component found gets the sounds, checked in the order UIButton,
        // UIButton1, UIButton2, UINormalButton.
        if (UIbtn != null)
        {
            UIbtn.SetBtnSound(strDownSound, strUpSound);
        }
        else if (UIbtn1 != null)
        {
            UIbtn1.SetBtnSound(strDownSound, strUpSound);
        }
        else if (UIbtn2 != null)
        {
            UIbtn2.SetBtnSound(strDownSound, strUpSound);
        }
        else if (UIbtn3 != null)
        {
            UIbtn3.SetBtnSound(strDownSound, strUpSound);
        }

        if (mainbtn != null)
        {
            // Reads transform and group_name at click time, so panel must be assigned by
            // registration before the first click.
            mainbtn.onClick.AddListener(() => {
                object[] param = new object[2] { transform, group_name };
                panel.SendMessage("ButtonClick", param, SendMessageOptions.DontRequireReceiver);
            });
        }



        btn_img = transform.GetComponent<Image>();
        if (btn_img != null)
        {
            unlock_color = btn_img.color;
        }


    }

    /// <summary>
    /// Expects a Hashtable with optional "down" and "up" entries; a missing entry keeps the
    /// previous sound. The sounds are then re-sent to the same button component Awake chose.
    /// </summary>
    public void UpdateData(object data)
    {
        Hashtable btndata = (Hashtable)data;
        if (btndata.ContainsKey("down"))
        {
            strDownSound = btndata["down"].ToString();
        }
        if (btndata.ContainsKey("up"))
        {
            strUpSound = btndata["up"].ToString();
        }

        if (UIbtn != null)
        {
            UIbtn.SetBtnSound(strDownSound, strUpSound);
        }
        else if (UIbtn1 != null)
        {
            UIbtn1.SetBtnSound(strDownSound, strUpSound);
        }
        else if (UIbtn2 != null)
        {
            UIbtn2.SetBtnSound(strDownSound, strUpSound);
        }
        else if (UIbtn3 != null)
        {
            UIbtn3.SetBtnSound(strDownSound, strUpSound);
        }
    }

    /// <summary>
    /// Sends the same message as a real click, so code can trigger the button's group handling and
    /// callback.
    /// </summary>
    public void CallBtnListen()
    {
        object[] param = new object[2] { transform, group_name };
        panel.SendMessage("ButtonClick", param, SendMessageOptions.DontRequireReceiver);
    }

    public void SetSelectedStatus(bool selected)
    {
        bSelected = selected;
    }

    /// <summary>
    /// 更新图标还有文字
    /// </summary>
    /// <param name="bClicked"></param>
    void OnClicked(bool bClicked)
    {
        // In a group, the clicked button receives true and the others false, so each one updates
        // its own highlight and colors.
        if (button_click_status == EButtonClickStatus.DO_NOT_BOUNCE)
        {
            SetSelectedStatus(bClicked);
        }
        if (selected_image != null)
        {
            selected_image.gameObject.SetActive(bClicked);
        }

        for (int k = 0 ; k < selectuilist.Count ; k++)
        {
            selectuilist[k].color = bClicked ? selcolor : unselcolor;
        }

        if (bClicked)
        {
            // While locked with lockfun set, lockfun replaces call_back. When locked with an empty
            // lockfun, call_back still runs. Both receive the panel's GameObject, this GameObject
            // and param1.
            if (IsLock && lockfun != string.Empty)
            {
                Util.Log("click lockfun " + panel.name + "." + call_back, true, false, "<color=#ffffff>");
                Util.CallMethod(panel.name, lockfun, panel.gameObject, gameObject, param1);
            }
            else
            {
                Util.Log("click " + panel.name + "." + call_back, true, false, "<color=#ffffff>");
                Util.CallMethod(panel.name, call_back, panel.gameObject, gameObject, param1);

            }

        }



    }

    /// <summary>
    /// Sets the highlight for group setup only: no callback is invoked and the selected state is
    /// left unchanged.
    /// </summary>
    void SetClickImage(int index)
    {
        bool bClicked = (index == group_num);
        if (selected_image != null)
        {
            selected_image.gameObject.SetActive(bClicked);
        }
        for (int k = 0 ; k < selectuilist.Count ; k++)
        {
            selectuilist[k].color = bClicked ? selcolor : unselcolor;
        }

    }

    void Lock(bool locked)
    {

        IsLock = locked;
        // Locking switches to color tint and disables the Button unless lock_clickable, then shows
        // lock_show, tints with lock_color and applies LockPic and vLockSize when both the target
        // and the sprite exist.
        if (locked)
        {

            mainbtn.transition = Selectable.Transition.ColorTint;
            if (!lock_clickable)
            {
                transform.GetComponent<Button>().enabled = false;
            }
            else
            {
                transform.GetComponent<Button>().enabled = true;
            }
            for (int k = 0 ; k < lock_show.Count ; k++)
            {
                if (lock_show[k] != null)
                {
                    lock_show[k].SetActive(true);
                }
                else
                {
                    Util.Logred(call_back + " is null");
                }

            }
            if (btn_img != null)
            {
                btn_img.color = lock_color;
            }

            if (TargetImge != null && LockPic != null)
            {
                TargetImge.enabled = true;
                TargetImge.sprite = LockPic;
                TargetImge.GetComponent<RectTransform>().sizeDelta = vLockSize;
            }

        }
        else
        {
            // Unlocking always re-enables the Button and restores sprite swap, the original tint
            // and NormalPic with vNormalSize.
            mainbtn.transition = Selectable.Transition.SpriteSwap;
            transform.GetComponent<Button>().enabled = true;

            for (int k = 0 ; k < lock_show.Count ; k++)
            {
                if (lock_show[k] != null)
                {
                    lock_show[k].SetActive(false);
                }
            }
            if (btn_img != null)
            {
                btn_img.color = unlock_color;
            }
            if (TargetImge != null && NormalPic != null)
            {
                TargetImge.enabled = true;
                TargetImge.sprite = NormalPic;
                TargetImge.GetComponent<RectTransform>().sizeDelta = vNormalSize;
            }

        }
    }
}
