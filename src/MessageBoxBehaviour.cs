/*
 * A modal box that shows a message with either one button (ShowMsgBox) or two (ShowConfirmBox),
 * keeps the callbacks for that showing, and runs one of them when OnClickCancel or OnClickConfirm
 * closes it. Each Show call activates the object, sets the text and alignment, and swaps in
 * sprites loaded from Resources by path, falling back to the serialized ones. IsShowMsgBox reports
 * whether a box is open.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MessageBoxBehaviour : MonoBehaviour
{
    public GameObject Title;
    public Text textMsg;
    public GameObject btnCancel;
    public GameObject btnConfirm;
    public GameObject btnCancel2;
    public Sprite sTitle;
    public Sprite sConfirm;
    public Sprite sCancel;

    private bool isShowMsgBox;
    private Action confirmAciton;
    private Action cancelAction;

    void Awake()
    {
        isShowMsgBox = false;
    }

    public bool IsShowMsgBox
    {
        get
        {
            return isShowMsgBox;
        }
    }

    public void ShowErr(string msg, string errorMsg)
    {
        // errorMsg is not shown; only msg is displayed, with no cancel callback.
        ShowMsgBox(msg, null);
    }

    public void ShowMsgBox(string msg, Action actionCancel = null, TextAnchor textAlign = TextAnchor.MiddleCenter, string spriteCancel = null, string spriteTitle = null)
    {
        // An empty or null message leaves the box as it was, including any callbacks stored by an
        // earlier call.
        if (string.IsNullOrEmpty(msg))
        {
            Debug.Log("ShowMsgBox(string msg):msg is empty");
            return;
        }

        this.gameObject.SetActive(true);
        textMsg.text = msg;
        isShowMsgBox = true;

        // Single-button layout: only btnCancel shows, placed at (0, -180).
        btnCancel.SetActive(true);
        btnConfirm.SetActive(false);
        btnCancel2.SetActive(false);

        cancelAction = actionCancel;
        textMsg.alignment = textAlign;
        btnCancel.GetComponent<RectTransform>().localPosition = new Vector3(0, -180, 0);

        if (!string.IsNullOrEmpty(spriteCancel))
        {
            Sprite cancel = Resources.Load<Sprite>(spriteCancel);
            btnCancel.GetComponent<Image>().sprite = cancel;
        }
        else
        {
            // When no path is given, the lone button uses sConfirm.
            btnCancel.GetComponent<Image>().sprite = sConfirm;
        }

        if (!string.IsNullOrEmpty(spriteTitle))
        {
            Sprite title = Resources.Load<Sprite>(spriteTitle);
            Title.GetComponent<Image>().sprite = title;
        }
        else
        {
            Title.GetComponent<Image>().sprite = sTitle;
        }
    }

    public void ShowConfirmBox(string msg, Action actionConfirm = null, Action actionCancel = null, TextAnchor textAlign = TextAnchor.MiddleCenter, string spriteLeftButton = null, string spriteRightButton = null, string spriteTitle = null)
    {
        if (string.IsNullOrEmpty(msg))
        {
            Debug.Log("ShowConfirmBox(string msg):msg is empty");
            return;
        }

        this.gameObject.SetActive(true);
        textMsg.text = msg;
        isShowMsgBox = true;

        // Two-button layout: btnConfirm and btnCancel2 show and btnCancel is hidden.
        btnCancel.SetActive(false);
        btnConfirm.SetActive(true);
        btnCancel2.SetActive(true);

        confirmAciton = actionConfirm;
        cancelAction = actionCancel;
        textMsg.alignment = textAlign;

        // Each given path replaces one sprite, loaded relative to a Resources folder; any sprite
        // without a path falls back to its serialized default.
        if (!string.IsNullOrEmpty(spriteLeftButton))
        {
            Sprite confirmBtn = Resources.Load<Sprite>(spriteLeftButton);
            btnConfirm.GetComponent<Image>().sprite = confirmBtn;
        }
        else
        {
            btnConfirm.GetComponent<Image>().sprite = sConfirm;
        }

        if (!string.IsNullOrEmpty(spriteRightButton))
        {
            Sprite cancelBtn = Resources.Load<Sprite>(spriteRightButton);
            btnCancel2.GetComponent<Image>().sprite = cancelBtn;
        }
        else
        {
            btnCancel2.GetComponent<Image>().sprite = sCancel;
        }

        if (!string.IsNullOrEmpty(spriteTitle))
        {
            Sprite title = Resources.Load<Sprite>(spriteTitle);
            Title.GetComponent<Image>().sprite = title;
        }
        else
        {
            Title.GetComponent<Image>().sprite = sTitle;
        }
    }

    public void OnClickCancel()
    {
        // The box hides before the callback runs, so a callback that shows the box again is not
        // undone by this close.
        this.gameObject.SetActive(false);
        isShowMsgBox = false;

        if (cancelAction != null)
            cancelAction();
    }

    public void OnClickConfirm()
    {
        this.gameObject.SetActive(false);
        isShowMsgBox = false;

        if (confirmAciton != null)
            confirmAciton();
    }
}
