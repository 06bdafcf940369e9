/*
 * Implements radio buttons on top of MenuButton. Every instance registers itself in a static
 * dictionary keyed by its group string, and selecting one sets isChecked on each active member of
 * that group, true only for itself. Visuals come from SetConsoleDefinitionColor, which paints the
 * title text and background for a Status and turns a UIGradientAdvantance off except while
 * focused. Initialisation is lazy and idempotent, so SetTitle, SwitchBtn and Interactable can be
 * used before Awake runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using UIEffectTools_QY;



namespace ValleTra.YKUI
{
    public class RadioButton : MonoBehaviour
    {
        /// <summary>
        /// Visual states passed to SetConsoleDefinitionColor; Disable is only applied through the
        /// Interactable setter.
        /// </summary>
        public enum Status
        {
            Normal = 0,
            Focused = 1,
            Selected = 2,
            Disable = 3,
        }

        /// <summary>
        /// Optional gate checked on click; returning false leaves the whole group untouched.
        /// </summary>
        public delegate bool CanSelectDelegate();

        /// <summary>
        /// Raised on every isChecked assignment, including ones that set the same value again.
        /// </summary>
        public Action<bool> OnValueChanged;

        public CanSelectDelegate canSelectDelegate;

        [SerializeField]
        public string group;
        [SerializeField]
        private GameObject txt_title;
        [SerializeField]
        private bool _isChecked = false;

        private MenuButton _menuButton;
        private Image _bg;
        private Text _title;
        private UIGradientAdvantance _uIGradientAdvantance;
        private GameObject _bgGameObject;
        private bool hasInit = false;

        //选中时 freeze MenuButton。应该不会有问题
        public bool UseSelectionFreeze = true;
        /// <summary>
        /// Hex strings parsed with ColorUtility.TryParseHtmlString. Only BgNormal, TextDisable and
        /// BgDisable are read; the Normal text and Selected colours are written as literals in
        /// SetConsoleDefinitionColor.
        /// </summary>
        public string TextNormal = "#ffffff";
        public string BgNormal = "#2F2D3BFA";
        public string TextSelected = "#1B9EFFFF";
        public string BgSelected = "#1e1d21";
        public string TextDisable = "#FFFFFF33";
        public string BgDisable = "#282633";

        /// <summary>
        /// Shared by all instances for the life of the domain; entries are added in InitRadioButton
        /// and removed in OnDestroy, while group keys are never deleted.
        /// </summary>
        private static Dictionary<string, List<RadioButton>> checkButtons = new Dictionary<string, List<RadioButton>>();
        private bool _interactable = true;

        public bool isChecked
        {
            get
            {
                return _isChecked;
            }
            // Assigning repaints through SwitchBtn and then raises OnValueChanged; while not
            // interactable SwitchBtn skips painting but the value and the event still go through.
            set
            {
                _isChecked = value;
                SwitchBtn(_isChecked);
                    if (OnValueChanged != null)
                    {
                        OnValueChanged(_isChecked);
                    }
            }
        }

        private void InitRadioButton()
        {
            if (hasInit)
            {
                return;
            }
            // hasInit is set before isChecked is assigned below, because that assignment reaches
            // SwitchBtn, which calls InitRadioButton again; the flag makes that inner call return
            // at once.
            hasInit = true;
            _bgGameObject = gameObject;
            _bg = _bgGameObject.GetComponent<Image>();
            if (txt_title)
            {
                _title = txt_title.GetComponent<Text>();
            }
            _uIGradientAdvantance = _bgGameObject.GetComponent<UIGradientAdvantance>();
            _menuButton = _bgGameObject.GetComponent<MenuButton>();

            List<RadioButton> rbs = null;
            // group is used as a Dictionary key, so it must not be null when this runs.
            if (!checkButtons.TryGetValue(group, out rbs))
            {
                rbs = new List<RadioButton>();
                checkButtons.Add(group, rbs);
            }

            rbs.Add(this);
            // Re-applies the serialized initial state so the first paint and the first
            // OnValueChanged happen during initialisation.
            isChecked = _isChecked;
            _menuButton.SetOnOver(null, OnEnter);
            _menuButton.SetOnOut(null, OnOut);
            _menuButton.SetOnSelected(null, OnPointerClick);
        }

        protected void Awake()
        {
            InitRadioButton();
        }

        protected void OnDestroy()
        {
            List<RadioButton> rbs = null;
            // Removing on destroy keeps the static list from holding destroyed buttons, which the
            // group loops would otherwise touch.
            if (checkButtons.TryGetValue(group, out rbs))
            {
                rbs.Remove(this);
            }
        }
        /// <summary>
        /// 拓展:暂时通过拓展方法手动更改文字。 最好的情况是这些逻辑全部放到组件里面来
        /// </summary>
        /// <param name="title"></param>
        public void SetTitle(string title)
        {
            //因为这个代码段存在Awake之前就使用，中间有过改动， Awake没起到作用。所以手动这里先执行一次这个
            InitRadioButton();
            if (_title)
            {
                _title.text = title;
            }
        }




        /// <summary>
        /// Checked buttons are frozen only when UseSelectionFreeze is set, while unchecked ones are
        /// always unfrozen, so a frozen button is released as soon as another in its group is
        /// chosen.
        /// </summary>
        private void SwitchBtn(bool value)
        {
            if (!_interactable)
            {
                return;
            }
            //因为这个代码段存在Awake之前就使用，中间有过改动， Awake没起到作用。所以手动这里先执行一次这个
            InitRadioButton();
            if (value)
            {
                //写死 
                SetConsoleDefinitionColor(_title, _bg, Status.Selected);
                if (UseSelectionFreeze)
                {
                    _menuButton.FreezeMenuButton(true);
                }
            }
            else
            {
                //写死
                SetConsoleDefinitionColor(_title, _bg, Status.Normal);
                _menuButton.FreezeMenuButton(false);
            }

           

        }


        public void OnEnter(object arg)
        {
            if (!_interactable)
            {
                return;
            }
            // A checked button keeps its selected look while hovered instead of switching to
            // Focused.
            if (_isChecked)
            {
                return;
            }

            SetConsoleDefinitionColor(_title, _bg, Status.Focused);
        }

        public void OnOut(object arg)
        {
            if (!_interactable)
            {
                return;
            }
            if (_isChecked)
            {
                SetConsoleDefinitionColor(_title, _bg, Status.Selected);
            }
            else
            {
                SetConsoleDefinitionColor(_title, _bg, Status.Normal);
            }
        }

        /// <summary>
        /// Example: group with A, B and C all active; clicking B sets A false, B true and C false,
        /// so OnValueChanged fires three times. An inactive or disabled member is skipped and keeps
        /// whatever state it had.
        /// </summary>
        public void OnPointerClick(object arg)
        {
            if (!_interactable)
            {
                return;
            }
            if (canSelectDelegate != null && !canSelectDelegate())
            {
                return;
            }
            List<RadioButton> rbs = null;
            if (checkButtons.TryGetValue(group, out rbs))
            {
                for (var i = 0; i < rbs.Count; i++)
                {
                    var rb = rbs[i];
                    if (!rb.isActiveAndEnabled)
                    {
                        continue;
                    }
                    rb.isChecked = rb == this;
                }
            }


        }


        /// <summary>
        /// Same as clicking without the interactable and canSelectDelegate checks; btn must carry a
        /// RadioButton component.
        /// </summary>
        public static void ChooseBtn(GameObject btn)
        {
            List<RadioButton> rbs = null;
            RadioButton rb = btn.GetComponent<RadioButton>();
            if (checkButtons.TryGetValue(rb.group, out rbs))
            {
                for (var i = 0; i < rbs.Count; i++)
                {
                    var r = rbs[i];
                    if (!r.isActiveAndEnabled)
                    {
                        continue;
                    }
                    r.isChecked = r == rb;
                }
            }
        }


        public static void ChooseBtn(RadioButton radioButton)
        {
            List<RadioButton> rbs = null;
            if (checkButtons.TryGetValue(radioButton.group, out rbs))
            {
                for (var i = 0; i < rbs.Count; i++)
                {
                    var r = rbs[i];
                    if (!r.isActiveAndEnabled)
                    {
                        continue;
                    }
                    r.isChecked = r == radioButton;
                }
            }
        }


        /// <summary>
        /// Unlike ChooseBtn this visits inactive members too and goes through SetShowIsCheck, so no
        /// OnValueChanged is raised.
        /// </summary>
        public static void ChooseBtnNoExecuteEvent(RadioButton radioButton)
        {
            List<RadioButton> rbs = null;
            if (checkButtons.TryGetValue(radioButton.group, out rbs))
            {
                for (var i = 0; i < rbs.Count; i++)
                {
                    var r = rbs[i];
                    r.SetShowIsCheck(r == radioButton);
                }
            }
        }

        /// <summary>
        /// Writes the backing field directly, bypassing the isChecked setter and its event.
        /// </summary>
        public void SetShowIsCheck(bool isChecked)
        {
            _isChecked = isChecked;
            SwitchBtn(_isChecked);
        }

        public bool Interactable
        {
            get { return _interactable; }
            set
            {
                // Initialises first, because _menuButton is only assigned in InitRadioButton.
                InitRadioButton();
                _interactable = value;
                // Enabling repaints from the stored checked state, whose painting was skipped
                // while disabled; disabling paints Disable on top of whatever was shown.
                _menuButton.FreezeMenuButton(!_interactable);
                if (_interactable)
                {
                    SwitchBtn(_isChecked);
                    return;
                }
                SetConsoleDefinitionColor(_title, _bg, Status.Disable);
            }
        }

        //设置颜色会覆盖渐变颜色
        public void SetConsoleDefinitionColor(Text text, Image bg, Status status)
        {
            // Without a background image nothing is painted, not even the text.
            if (bg == null)
            {
                return;
            }
            Color _returnColor = Color.white;
            UIGradientAdvantance uiGradient = bg.GetComponent<UIGradientAdvantance>();
            // The gradient is switched on first; Normal, Selected and Disable then switch it off
            // again, so only Focused leaves it enabled.
            if (uiGradient != null)
            {
                uiGradient.enabled = true;
            }
            if (status == Status.Normal)
            {
                ColorUtility.TryParseHtmlString("#ffffff", out _returnColor);
                // Normal text is white at 0.7 alpha regardless of TextNormal.
                _returnColor.a = 0.7f;
              
                if (text != null) text.color = _returnColor;
                ColorUtility.TryParseHtmlString(BgNormal, out _returnColor);
               
                bg.color = _returnColor;
                if (uiGradient != null)
                {
                    uiGradient.enabled = false;
                }
            }
            else if (status == Status.Focused)
            {
                ColorUtility.TryParseHtmlString("#ffffff", out _returnColor);
                
                _returnColor.a = 1f;
               
                if (text != null) text.color = _returnColor;
                _returnColor = Color.white;
                // Focused background is plain white at 0.6 alpha laid under the still-enabled
                // gradient.
                _returnColor.a = 0.6f;
               
                bg.color = _returnColor;
            }
            else if (status == Status.Selected)
            {
                ColorUtility.TryParseHtmlString("#1B9EFFFF", out _returnColor);
              
                if (text != null) text.color = _returnColor;
                ColorUtility.TryParseHtmlString("#1e1d21", out _returnColor);
                // Selected background keeps its hex RGB but its alpha is overridden to 0.9.
                _returnColor.a = 0.9f;
              
                bg.color = _returnColor;

                if (uiGradient != null)
                {
                    uiGradient.enabled = false;
                }
            }
            else if (status == Status.Disable)
            {
                ColorUtility.TryParseHtmlString(TextDisable, out _returnColor);
                if (text != null) text.color = _returnColor;
                ColorUtility.TryParseHtmlString(BgDisable, out _returnColor);
                _returnColor.a = 0.9f;
                bg.color = _returnColor;

                if (uiGradient != null)
                {
                    uiGradient.enabled = false;
                }
            }
        }

    }
}
