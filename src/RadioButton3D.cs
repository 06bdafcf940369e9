/*
 * Makes buttons that share a group string mutually exclusive. Each instance adds itself in Awake
 * to a static list keyed by _group and removes itself in OnDestroy. A MenuButton click or a static
 * ChooseBtn call walks that list and sets isChecked to true only on the chosen button. Setting
 * isChecked recolors the title Text and background Image and fires OnValueChanged, while
 * SetShowIsCheck and ChooseBtnNoExecuteEvent only recolor. Awake must run before the colors or
 * component references are used.
 */
using System;
using System.Collections.Generic;
using VRStandardAssets.Menu;
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;

public class RadioButton3D : MonoBehaviour
{
    [SerializeField]
    private string _group;
    [SerializeField]
    private GameObject txt_title;

    /// <summary>
    /// Fires on every assignment to isChecked, including unchanged values and the false that a
    /// group selection sets on each other button.
    /// </summary>
    public Action<bool> OnValueChanged;

    [SerializeField]
    private bool _isChecked;
    public bool isChecked
    {
        get { return _isChecked; }
        set
        {
            _isChecked = value;
            SwitchBtn(_isChecked);
            if (null != OnValueChanged)
            {
                OnValueChanged(_isChecked);
            }
        }
    }

    private GameObject _bgGameObject;
    private MenuButton _menuButton;

    private Text _title;

    /// <summary>
    /// Static, so the group lists are shared by all instances. Each list holds its buttons in Awake
    /// order.
    /// </summary>
    private static Dictionary<string, List<RadioButton3D>> checkButtons = new Dictionary<string, List<RadioButton3D>>();
    private Image _bgImage;

    /// <summary>
    /// Read only in Awake, so changing these strings afterwards has no visible effect.
    /// </summary>
    public string TextNormalColorStr = "#B1B1C3b2";
    public string TextSelectedColorStr = "#1b9effff";
    public string BgNormalColorStr = "#2b293899";
    public string BgSelectedColorStr = "#2b2938cc";

    private Color TextNormalColor;
    private Color TextSelectedColor;
    private Color BgNormalColor;
    private Color BgSelectedColor;

    protected void Awake()
    {

        TextNormalColor = ViewUtil.GetColor(TextNormalColorStr);
        TextSelectedColor = ViewUtil.GetColor(TextSelectedColorStr);
        BgNormalColor = ViewUtil.GetColor(BgNormalColorStr);
        BgSelectedColor = ViewUtil.GetColor(BgSelectedColorStr);
        _bgGameObject = gameObject;
        _bgImage = _bgGameObject.GetComponent<Image>();

        // txt_title must carry a Text component, because SwitchBtn and SetTitle write to it.
        _title = txt_title.GetComponent<Text>();

        _menuButton = _bgGameObject.GetComponent<MenuButton>();

        List<RadioButton3D> radios;
        // The first button of a group creates the list.
        if (!checkButtons.TryGetValue(_group, out radios))
        {
            radios = new List<RadioButton3D>();
            checkButtons.Add(_group, radios);
        }
        radios.Add(this);

        // Reassigning the serialized value applies its colors and fires OnValueChanged with it.
        isChecked = _isChecked;
        // A button without a MenuButton can still be selected through the static ChooseBtn
        // methods.
        if (null == _menuButton)
        {
            return;
        }
        _menuButton.SetOnOver(null, OnPointerClick);
    }

    protected void OnDestroy()
    {
        List<RadioButton3D> radios;
        // Removing the entry keeps later group selections from touching destroyed buttons. An
        // emptied list stays in the dictionary.
        if (checkButtons.TryGetValue(_group, out radios))
        {
            radios.Remove(this);
        }
    }

    public void SetTitle(string title)
    {
        _title.text = title;
    }

    private void SwitchBtn(bool value)
    {
        if (value)
        {
            _title.color = TextSelectedColor;
            _bgImage.color = BgSelectedColor;
        }
        else
        {
            _title.color = TextNormalColor;
            _bgImage.color = BgNormalColor;
        }
    }

    public void OnPointerClick(object arg)
    {
        List<RadioButton3D> radios;
        if (checkButtons.TryGetValue(_group, out radios))
        {
            for (int i = 0; i < radios.Count; i++)
            {
                RadioButton3D radio = radios[i];
                // Example: for group [A, B, C], clicking B sets A false, B true and C false, and
                // each assignment fires its own OnValueChanged.
                radio.isChecked = radio == this;
            }
        }
    }
    
    public void SetBtnEnable(bool isEnable)
    {
        _bgGameObject.gameObject.SetActiveBetter(isEnable);
        txt_title.SetActiveBetter(isEnable);
    }

    public static void ChooseBtn(GameObject btn)
    {
        List<RadioButton3D> radios;
        // Same as OnPointerClick, but the chosen button is found on the given GameObject.
        RadioButton3D radioButton = btn.GetComponent<RadioButton3D>();
        if (checkButtons.TryGetValue(radioButton._group, out radios))
        {
            for (int i = 0; i < radios.Count; i++)
            {
                RadioButton3D radio = radios[i];
                radio.isChecked = radio == radioButton;
            }
        }
    }

    public static void ChooseBtn(RadioButton3D radioButton)
    {
        List<RadioButton3D> radios;
        if (checkButtons.TryGetValue(radioButton._group, out radios))
        {
            for (int i = 0; i < radios.Count; i++)
            {
                RadioButton3D radio = radios[i];
                radio.isChecked = radio == radioButton;
            }
        }
    }

    /// <summary>
    /// Visual-only selection. It writes the backing field, so no OnValueChanged fires.
    /// </summary>
    public static void ChooseBtnNoExecuteEvent(RadioButton3D radioButton)
    {
        List<RadioButton3D> radios;
        if (checkButtons.TryGetValue(radioButton._group, out radios))
        {
            for (int i = 0; i < radios.Count; i++)
            {
                RadioButton3D radio = radios[i];
                radio.SetShowIsCheck(radio == radioButton);
            }
        }
    }
    
    public void SetShowIsCheck (bool isChecked)
    {
        // Bypasses the isChecked setter to avoid raising OnValueChanged.
        _isChecked = isChecked;
        SwitchBtn(_isChecked);
    }

}
