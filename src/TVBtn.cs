/*
 * Gives a UI element focus-navigation behaviour and a selected look. Choose(true) selects and
 * Choose(false) deselects. Selecting shows the highlight and swaps the scale, then calls onChoose.
 * onChoose fires either a synthetic pointer click or the tvonchoose callback, lifts ChangePos
 * buttons and activates INPUT fields. Deselecting restores the scale, drops the lift and disables
 * the field. tvOnClick confirms the button. openChoosePanel and CloseChoosePanel swap children
 * under the "choose" effect to show an opened sub-menu state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;


public class TVBtn : MonoBehaviour {
    public enum btnType
    {
        NULL = 0,
        ChangePos = 1,
        INPUT = 2 // 输入框
    }
    public btnType btntype = btnType.NULL;
    /// <summary>
    /// Scale while selected; 0 turns off scale changes both on select and on deselect.
    /// </summary>
    public float chooseScale = 1f;
    /// <summary>
    /// Resting scale restored on deselect; 0 falls back to 1.
    /// </summary>
    public float mylocalScale = 1f;
    public bool isStaticBtn = false; // 选择时不会放大的游戏节点
    /// <summary>
    /// The child named "choose", looked up in Awake; when absent the highlight is handed to
    /// UIControl.ChooseBtn instead.
    /// </summary>
    private GameObject chooseEffect = null;
    public bool canEndToEnd = false; // 是否可以无限滚动
    public ControlUITV myControlUITV;
    public bool touchToOnClick = false; // 选择时将IPointerClickHandler消息给物体
    public GameObject OnClickToOtherBtn = null;// androidonclick
    public int IndexX;
    public int IndexY;
    public int btnIndex; // 按钮的索引，上下左右位置关系UI代码中设置
    public int AppointLeftBtn = -1;//指定左按钮
    public int AppointRightBtn = -1;//指定右按钮
    public int AppointUpBtn = -1; //指定上按钮
    public int AppointDownBtn = -1;//指定下按钮
    public bool IsAnyKey = false;
    /// <summary>
    /// Selection state before the current Choose call, since Choose writes it last.
    /// </summary>
    private bool isOnChoose = false;
    /// <summary>
    /// True only while onChoose's synthetic click runs, so code reading it during that click sees
    /// true.
    /// </summary>
    public bool isonChooseSendMessage = false; // 由于onChoose函数调用，发送ui消息
    /// <summary>
    /// When set, tvOnClick calls this with the button instead of sending a pointer click.
    /// </summary>
    public System.Action<System.Object> tvonclick;
    /// <summary>
    /// Called with the button on select, only when touchToOnClick is off and the object is active
    /// in the hierarchy.
    /// </summary>
    public System.Action<System.Object> tvonchoose;
    // ChangePos
    public float chooseAddY = 50f;
    /// <summary>
    /// Y of chooseAddYObj captured on the first Choose call, select or deselect, and treated as the
    /// resting height afterwards.
    /// </summary>
    private Vector3 myinitpos = Vector3.zero; // 初始位置
    private bool getmyinitpos = false; // 是否获得了初始位置 
    public GameObject chooseAddYObj;
    private bool chooseNow = false;
    public bool hasOpenChoosePanel = false;//是否打开了选项
    public float hasChangePosY; // 改变之后的位置
    // INPUT 输入框
    private InputField inputfield;

    void Awake() {

        if(transform.FindChild("choose")) {
            chooseEffect = transform.FindChild("choose").gameObject;
        }
        if (this.chooseAddYObj == null) {
            chooseAddYObj = transform.gameObject;
        }

        // The InputField is fetched only when the button is INPUT at Awake.
        if (this.btntype == btnType.INPUT) {
            inputfield = this.GetComponent<InputField>();
        }
    }

	// Use this for initialization
	void Start () {
    }

    // Update is called once per frame
    void Update () {
	}

    /// <summary>
    /// A callback replaces the click entirely; otherwise a PointerEventData for the current
    /// EventSystem goes to IPointerClickHandler on this object only, not its parents.
    /// </summary>
    public void tvOnClick() {
        if (tvonclick != null) {
            tvonclick(this);
        } else { // 发送点击事件 处理onclick事件
            ExecuteEvents.Execute<IPointerClickHandler>(this.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }
    }

    public void ChooseNow(bool open) {
        Choose(open);
    }

    // 当此按钮成为可选择状态时
    public void Choose(bool open) {
        setChooseUIActive(open);

        // Static buttons take the else branch on select too, so they stay at resting scale; new
        // Vector3(x, y) leaves z at 0.
        if (open && !this.isStaticBtn) {
            if (this.chooseScale != 0) {
                transform.localScale = new Vector3(chooseScale, chooseScale);   
            }
        }
        else {
            if (this.chooseScale != 0) {
                if(this.mylocalScale != 0) {
                    transform.localScale = new Vector3(mylocalScale, mylocalScale);
                }
                else {
                    transform.localScale = Vector3.one;
                }
            }
        }
         
        if (open) {
            onChoose();
        }
        else {
            // A ChangePos button drops back to its captured Y if it moved; an INPUT button's field
            // is disabled.
            switch (btntype) {
                case btnType.ChangePos:
                    if (this.chooseAddYObj == null) {
                        chooseAddYObj = transform.gameObject;
                    }
                    if (!getmyinitpos && chooseAddYObj != null) {
                        getmyinitpos = true;
                        myinitpos = chooseAddYObj.transform.localPosition;
                    }
                    if (getmyinitpos) {
                        if (myinitpos.y != chooseAddYObj.transform.localPosition.y && chooseAddYObj != null) {
                            chooseAddYObj.transform.localPosition = new Vector3(chooseAddYObj.transform.localPosition.x, myinitpos.y, chooseAddYObj.transform.localPosition.z);
                        }
                    }
                    break;
                case btnType.INPUT:
                    if (inputfield != null) {
                        inputfield.enabled = false; 
                    }
                    break;
            }
        }
        isOnChoose = open;
    }
    // 被选中时
    void onChoose() {
        if (this.touchToOnClick) {
            // Clicks only on the change from unselected to selected, so repeated Choose(true)
            // calls do not click again.
            if (!isOnChoose && this.gameObject.activeInHierarchy) {
                isonChooseSendMessage = true;
                ExecuteEvents.Execute<IPointerClickHandler>(this.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                isonChooseSendMessage = false;
            }
        }
        else {
            if (tvonchoose != null && this.gameObject.activeInHierarchy) {
                tvonchoose(this);
            }
        }


        switch (btntype) {
            case btnType.ChangePos:
                if (chooseAddYObj == null) {
                    chooseAddYObj = transform.gameObject;
                }
                if (!getmyinitpos && chooseAddYObj != null) {
                    getmyinitpos = true;
                    myinitpos = chooseAddYObj.transform.localPosition;
                }
                if (getmyinitpos) {
                    // Lifts only from the captured Y: with chooseAddY 50 and start Y 100 it moves
                    // to 150 once, stays there on repeated selects, and returns to 100 on
                    // deselect.
                    if (myinitpos.y == chooseAddYObj.transform.localPosition.y && chooseAddYObj != null) {
                        chooseAddYObj.transform.localPosition = new Vector3(chooseAddYObj.transform.localPosition.x, chooseAddYObj.transform.localPosition.y + chooseAddY, chooseAddYObj.transform.localPosition.z);
                    }
                }

                break;
            case btnType.INPUT:
                // Re-enables the field disabled on deselect, then activates it for typing.
                this.inputfield.enabled = true;
                inputfield.ActivateInputField();
                break;
        }
    }

    /// <summary>
    /// With its own effect the button toggles it and passes null to UIControl.ChooseBtn; without
    /// one it passes its transform. Turning off never calls ChooseBtn.
    /// </summary>
    private void setChooseUIActive(bool Active) {
        if (chooseEffect) {
            chooseEffect.SetActive(Active);
            if (Active) {
                UIControl.GetInstance().ChooseBtn(null);
            }
        }
        else {
            if (Active) {
                UIControl.GetInstance().ChooseBtn(transform);   
            }
            
        }
        
    }
    // 设定按钮索引
    public void SetBtnIndex(int x, int y,int index) {
        IndexX = x;
        IndexY = y;
        this.btnIndex = index;
    }
    // UITV中按钮的x,y位置关系
    public int[] GetBtnIndex() {
        // Returns a new two-element array each call, x first.
        return new int[] {IndexX,IndexY };
    }

    public void SetMyControlUITV(ControlUITV uitv, float scrollviewintX, float scrollviewintY) {
        myControlUITV = uitv;
    }

    /// <summary>
    /// 显示选择界面
    /// </summary>
    public bool openChoosePanel() {
        // Shows the highlight without touching scale or isOnChoose; the child swap runs only when
        // "choosep" exists, and a visible "NOChoosePanel" is hidden. Always returns false.
        setChooseUIActive(true);
        if (chooseEffect != null && chooseEffect.transform.FindChild("choosep")) {
            chooseEffect.transform.FindChild("choosep").gameObject.SetActive(true);
            if(chooseEffect.transform.FindChild("Sprite (1)")) {
                chooseEffect.transform.FindChild("Sprite (1)").gameObject.SetActive(false);
            }
            if (chooseEffect.transform.FindChild("Sprite")) {
                chooseEffect.transform.FindChild("Sprite").gameObject.SetActive(false);
            }

        }

        if(transform.FindChild("NOChoosePanel") && transform.FindChild("NOChoosePanel").gameObject.activeSelf) {
            transform.FindChild("NOChoosePanel").gameObject.SetActive(false);
        }

        return false;
    }


    public void CloseChoosePanel() {
        // Reverses openChoosePanel's child swap but leaves the highlight itself on.
        if (chooseEffect != null && chooseEffect.transform.FindChild("choosep")) {
            chooseEffect.transform.FindChild("choosep").gameObject.SetActive(false);
            if (chooseEffect.transform.FindChild("Sprite (1)")) {
                chooseEffect.transform.FindChild("Sprite (1)").gameObject.SetActive(true);
            }
            if (chooseEffect.transform.FindChild("Sprite")) {
                chooseEffect.transform.FindChild("Sprite").gameObject.SetActive(true);
            }
        }
        if(transform.FindChild("NOChoosePanel") && !transform.FindChild("NOChoosePanel").gameObject.activeSelf) {
            transform.FindChild("NOChoosePanel").gameObject.SetActive(true);
        }
    }
}
