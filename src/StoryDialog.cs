/*
 * Wraps the dialog box UI found at StoryStage/DialogBox. The parts are an Animator whose integer
 * parameter "state" selects the box animation, the Next and Quick buttons, and the text and
 * background of the Dialog child. The constructor resolves each child by path, so a renamed child
 * makes Find return null and the following call throws. Other story classes set state values and
 * toggle raycastTarget on the button images to block or allow clicks.
 */
using DemoProject;
using UnityEngine;
using UnityEngine.UI;

public class StoryDialog
{
    #region 字段
    StoryWindow _window;
    Transform _dialogBox;
    Animator _dialogAnimation;//对话框动画
    Image _next;
    Image _quick;
    Button _nextButton;
    Button _quickButton;
    GameObject _dialogObj;//声控框对象
    Text _dialogText;//对话框文字
    Transform _dialogImage;//对话框背景
    Vector3 _dialogScale;//对话框缩放
    #endregion

    #region 外部方法
    public StoryDialog(StoryWindow window)
    {
        _window = window;
        _dialogBox = _window.transform.Find("StoryStage").Find("DialogBox");
        _dialogAnimation = _dialogBox.GetComponent<Animator>();
        _next = _dialogBox.Find("Next").GetComponent<Image>();
        _quick = _dialogBox.Find("Quick").GetComponent<Image>();
        _nextButton = _next.GetComponent<Button>();
        _quickButton = _quick.GetComponent<Button>();
        _dialogObj = _dialogBox.Find("Dialog").gameObject;
        _dialogText = _dialogObj.transform.Find("text").GetComponent<Text>();
        _dialogImage = _dialogObj.transform.Find("dialog");
        // The original scale is kept so AlterDiologBoxScale changes only x and preserves y and z.
        _dialogScale = _dialogImage.localScale;
    }
    #endregion

    #region 属性
    public int DialogBoxState
    {
        get { return _dialogAnimation.GetInteger("state"); }
    }

    public int PlayDiologBox
    {
        set
        {
            // State 2 clears the text before the animator switches, so each new box starts empty.
            if (value == 2)
            {
                AddDialogWord = string.Empty;
            }
            _dialogAnimation.SetInteger("state", value);
        }
    }

    public float AlterDiologBoxScale
    {
        set
        {
            _dialogScale.x = value;
            _dialogImage.localScale = _dialogScale;
        }
    }

    public string AddDialogWord
    {
        set { _dialogText.text = value; }
    }

    public Color AlterWordColor
    {
        set { _dialogText.color = value; }
    }


    public bool IsDialogBoxActive
    {
        get { return _dialogObj.activeSelf; }
        set { _dialogObj.SetActive(value); }
    }

    public bool IsNextRaycastTarget
    {
        // With raycastTarget off the image ignores clicks, so its Button cannot be pressed while
        // it stays visible.
        get { return _next.raycastTarget; }
        set { _next.raycastTarget = value; }
    }

    public bool IsQuickRaycastTarget
    {
        get { return _quick.raycastTarget; }
        set { _quick.raycastTarget = value; }
    }

    #endregion

    #region 预设方法

    /// <summary>
    /// 改变对话框颜色
    /// </summary>
    public void AlterDialogColor()
    {
        _dialogImage.GetComponent<Image>().color = Color.white;
    }

    /// <summary>
    /// Listeners accumulate, so calling this twice makes each click run its action twice.
    /// </summary>
    public void InitDialogButton(UnityEngine.Events.UnityAction action1, UnityEngine.Events.UnityAction action2)
    {
        _nextButton.onClick.AddListener(action1);
        _quickButton.onClick.AddListener(action2);
    }

    #endregion
}
