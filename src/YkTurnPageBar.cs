/*
 * A page-turn bar with up and down arrows and a one-based page label. Hovering an arrow shows or
 * hides its background image, and selecting it calls onUpClick or onDownClick. pageBarVisiable
 * turns the whole bar on or off.
 */
using UnityEngine;
using VRStandardAssets.Menu;
using UnityEngine.UI;

public class YkTurnPageBar : MonoBehaviour {

    public delegate void OnButtonClick();

    [SerializeField]
    private Text _pageNumText;

    [SerializeField]
    private Image _upImage;//向上箭头的背景
    [SerializeField]
    private Image _upArrowImage;//向上小箭头
    [SerializeField]
    private Image _downImage;
    [SerializeField]
    private Image _downArrowImage;
    [SerializeField]
    private MenuButton _upButton;
    [SerializeField]
    private MenuButton _downButton;
    [SerializeField]
    private BoxCollider _upBoxCollider;
    [SerializeField]
    private BoxCollider _downBoxCollider;

    public OnButtonClick onUpClick; //向上
    public OnButtonClick onDownClick;//向下

    private int _value = 0;

    /// <summary>
    /// Stored zero-based and shown one-based: value 0 displays "1", and value 4 displays "5".
    /// </summary>
    public int value
    {
        get { return _value; }
        set
        {
            _value = value;
            _pageNumText.text = (_value + 1).ToString();
        }
    }

    private void Awake()
    {
        //注册up和down的操作方法
        _upButton.SetOnOver(true, UpButtonOnOver);
        // UpButtonOnOver casts its parameter to bool, so over passes true and out passes false
        // through the same handler.
        _upButton.SetOnOut(false, UpButtonOnOver);
        _upButton.SetOnSelected(_upButton, OnSelect);

        _downButton.SetOnOver(true, DownButtonOnOver);
        _downButton.SetOnOut(false, DownButtonOnOver);
        _downButton.SetOnSelected(_downButton, OnSelect);

        _upImage.enabled = false;
        _downImage.enabled = false;
    }

    //以下操作只是设置Icon的enabled
    private void UpButtonOnOver(object obj)
    {
        bool isOver = (bool)obj;
        _upImage.enabled = isOver;
    }

    private void DownButtonOnOver(object obj)
    {
        bool isOver = (bool)obj;
        _downImage.enabled = isOver;
    }

    //根据点下按钮类型，进行触发
    private void OnSelect(object obj)
    {
        // Each button passes itself as the parameter. The down button calls onDownClick, and any
        // other non-null button calls onUpClick.
        if (obj == null)
        {
            return;
        }
        MenuButton button = obj as MenuButton;
        if (button == _downButton)
        {
            if (onDownClick != null)
            {
                onDownClick();
            }
            return;
        }
        if (onUpClick != null)
        {
            onUpClick();
        }
    }

    public bool pageBarVisiable
    {
        set
        {
            // Hiding also disables both buttons and their colliders, along with the label and
            // images.
            _pageNumText.enabled = value;
            _upImage.gameObject.SetActive(value);
            _upArrowImage.enabled = value;
            _downImage.gameObject.SetActive(value);
            _downArrowImage.enabled = value;
            _upButton.enabled = value;
            _downButton.enabled = value;
            _upBoxCollider.enabled = value;
            _downBoxCollider.enabled = value;
        }
    }
}
