/*
 * Shows up to two rows of branch choice buttons for an interactive video block, with a countdown
 * bar that picks the default choice when it runs out. Awake binds scene references by fixed index,
 * Start records the layout positions, and Show then lays out the buttons, starts the countdown and
 * sets the title. A choice, whether from a click or from the countdown, goes through ChooseButton.
 * ChooseButton makes the other buttons non-interactable, plays a one second line animation and
 * only then hands the button to the executer. The countdown lives in _currentValue, which Update
 * decrements each frame; setting it to zero cancels it without firing.
 */
using DG.Tweening;
using IVG;
using IVG.Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    /// <summary>
    /// Hide calls Clear to drop the block data, but the row lists, the cached positions and
    /// _defaultButtonIndex persist until the next Show overwrites them.
    /// </summary>
    public class YKVideoBranchChoicePanel : MonoBehaviour, IYkVideoInteractiveCtrl
    {
        #region 交互数据
        /// <summary>
        /// Countdown control found by the executer in Show, or null when the block has none; its
        /// mBlock and mRseat feed the statistic sent when the countdown auto-selects.
        /// </summary>
        IXVAFENProtocolInteractCtrlCountDown _ctrl;
        /// <summary>
        /// Full button list for the block; ChooseButton and the countdown index into this list
        /// across both rows.
        /// </summary>
        List<IXVAFENInteractButton> _buttons;
        IVGInteractExecuter _executer;

        /// <summary>
        /// _currentValue counts down in seconds from _maxValue, and any value above zero means a
        /// countdown is running.
        /// </summary>
        private float _maxValue;
        private float _currentValue;
        /// <summary>
        /// Only x changes: it carries the remaining fraction of the countdown onto the progress
        /// bar.
        /// </summary>
        private Vector3 _timeCountScale = Vector3.one;

        string _title;
        private int _width = 270;
        private float _lineOffset = 125f;
        /// <summary>
        /// Index into _buttons that is chosen when the countdown ends; -1 means there are no
        /// buttons, and then the executer handles expiry instead.
        /// </summary>
        private int _defaultButtonIndex = -1;
        IXVAFENIndexInteractBlock _curblock;

        /// <summary>
        /// The content's position as placed in the prefab is taken as the two-row position.
        /// </summary>
        Vector2 _contentPosTwoLine;
        RectTransform _contentRectTransform;

        Vector2 _contentPosOneLine;
        /// <summary>
        /// When only one row is used, row 0 moves to _btnPosOneLine, which is where row 1 starts.
        /// When both rows are used, it moves back to _btnPosTwoLine, its own starting position.
        /// </summary>
        Vector2 _btnPosOneLine;
        Vector2 _btnPosTwoLine;

        YKVideoInteractiveGameObjectData _gameObjectData;
        #endregion

        #region GameObjectData
        /// <summary>
        /// Filled from GameObjectData in Awake rather than through the Inspector, so these
        /// references exist before Start runs.
        /// </summary>
        [HideInInspector]
        public GameObject m_progress;
        [HideInInspector]
        public GameObject txt_title;
        [HideInInspector]
        public Text txt_titleText;
        [HideInInspector]
        public GBrabchButtonItem ykbtn_branch;
        [HideInInspector]
        public GameObject m_content;
        [HideInInspector]
        public GameObject m_progress_root;
        /// <summary>
        /// Row 0 and row 1 item objects; each row's GBrabchButtonItem list length sets how many
        /// buttons that row can hold.
        /// </summary>
        [HideInInspector]
        public GameObject[] ykbtn_branchs0;
        [HideInInspector]
        public GameObject ykbtn_branchs0Obj;
        [HideInInspector]
        public GameObject[] ykbtn_branchs1;
        [HideInInspector]
        public GameObject ykbtn_branchs1Obj;
        [HideInInspector]
        public List<GBrabchButtonItem> ykbtn_branchs0list = new List<GBrabchButtonItem>();
        [HideInInspector]
        public List<GBrabchButtonItem> ykbtn_branchs1list = new List<GBrabchButtonItem>();
        [HideInInspector]
        public GBrabchButtonItem ykbtn_branch_0;
        [HideInInspector]
        public GBrabchButtonItem ykbtn_branch_1;
        [HideInInspector]
        public GBrabchButtonItem ykbtn_branch_2;
        public object context;
        #endregion
        protected virtual void Start()
        {
            // The panel stays hidden until Show activates it.
            gameObject.SetActiveBetter(false);
            _contentRectTransform = m_content.transform as RectTransform;
            _contentPosTwoLine = _contentRectTransform.anchoredPosition;

            _btnPosOneLine = ykbtn_branchs1Obj.transform.GetComponent<RectTransform>().anchoredPosition;
            _btnPosTwoLine = ykbtn_branchs0Obj.transform.GetComponent<RectTransform>().anchoredPosition;

            _gameObjectData = GetComponent<YKVideoInteractiveGameObjectData>();
            // The row width passed to ViewUtil.CalcPos comes from YKVideoInteractiveGameObjectData
            // on the same object and replaces the default of 270.
            _width = _gameObjectData.Width;
            // The one-row content position drops by _lineOffset, so a two-row position of (0, 40)
            // becomes (0, 40 - 125) = (0, -85).
            _contentPosOneLine = new Vector2(_contentRectTransform.anchoredPosition.x, _contentRectTransform.anchoredPosition.y - _lineOffset);
        }


        #region 销毁
        protected virtual void OnDestroy()
        {
        }
        #endregion

        protected virtual void ScreenScaleCallback(Vector2 obj)
        {
        }

        protected virtual void OnVideoInfoChanged(object obj)
        {
        }


        /// <summary>
        /// Scratch position reused for each item in SetButtonsData; x comes from the computed
        /// layout and y is copied from the item itself.
        /// </summary>
        Vector2 _pos = Vector2.zero;

        public void Hide()
        {
            // Clear runs first, so a hidden panel keeps no executer or block, and the zeroed
            // countdown keeps Update from firing.
            Clear();
            gameObject.SetActiveBetter(false);
        }

        /// <summary>
        /// Leaves _defaultButtonIndex, _title and the on-screen buttons and title as they are; the
        /// next Show overwrites them.
        /// </summary>
        public void Clear()
        {
            _ctrl = null;
            _buttons = null;
            _executer = null;
            _maxValue = 0;
            _currentValue = 0;
            _timeCountScale = Vector3.one;
            _curblock = null;
        }

        public void Show(InterBaseData data)
        {
            // Buttons and countdown are set up for any InterBaseData, while the title and the show
            // statistic need a PlotNormalData.
            gameObject.SetActiveBetter(true);
            _executer = data.Executer;
            _curblock = data.CurInteractBlock;
            DordatorLog.LogInfo("InteractiveUI YKVideoBranchChoicePanel Show:");
            _buttons = data.Buttons;
            // Layout also sets _defaultButtonIndex, which Update reads when the countdown ends.
            SetButtonsData(_buttons);
            SetCountDownData(data.Ctrls);
            //显示埋点
            var normalData = data as PlotNormalData;
            // For other data types, the title object keeps whatever state the previous Show left,
            // and no show statistic is sent.
            if (normalData == null) return;
            _title = normalData.Title;
            SetTitle(_title);
            // Statistics go out only when the play page exposes a statistic interface;
            // getPageBlockSeat fills three values, but only rseattype is passed on.
            var page = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            var statistInterface = page.GetStatisticInterface;
            if (statistInterface != null)
            {
                string b;
                string rseattype;
                string plogSpecialParam;
                statistInterface.getPageBlockSeat(_curblock, out b, out rseattype, out plogSpecialParam);
                YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlockWithIVG(rseattype, statistInterface.getAid(), statistInterface.getQpid(_curblock), statistInterface.getSqpid(), statistInterface.getIamvid(), statistInterface.getHd_type());
            }
        }

        public IXVAFENIndexInteractBlock GetCurInteractBlock()
        {
            return _curblock;
        }

        private void SetTitle(string title)
        {
            if (string.IsNullOrEmpty(title))
            {
                //无选项标题的视频设置（无论是否支持设置都无影响）
                txt_title.SetActiveBetter(false);
            }
            else
            {
                //有选项标题的视频设置
                txt_title.SetActiveBetter(true);
                ViewUtil.SetLableText(txt_titleText, title);
            }
        }

        /// <summary>
        /// Splits the buttons across the two rows by capacity: row 0 takes min(count, row-0 size)
        /// and row 1 takes min(count - row-0 size, row-1 size). With three items per row, five
        /// buttons give 3 and 2, so both rows show. Two buttons give 2 and -1, so only row 0 shows.
        /// Buttons beyond both capacities get no item.
        /// </summary>
        private void SetButtonsData(List<IXVAFENInteractButton> buttons)
        {
            DordatorLog.LogInfo("InteractiveUI YKVideoBranchChoicePanel List<IXVAFENInteractButton>:" + buttons.Count);

            // An empty list hides both rows and leaves no default, so expiry of the countdown goes
            // to the executer.
            if (buttons.Count <= 0)
            {
                ykbtn_branchs0Obj.SetActiveBetter(false);
                ykbtn_branchs1Obj.SetActiveBetter(false);
                _defaultButtonIndex = -1;
                DordatorLog.LogError("InteractiveUI YKVideoBranchChoicePanel List<IXVAFENInteractButton>: count <= 0 ");
                return;
            }

            int realbtn0count = Mathf.Min(buttons.Count, ykbtn_branchs0list.Count);
            int realbtn1count = Mathf.Min(buttons.Count - ykbtn_branchs0list.Count, ykbtn_branchs1list.Count);
            // Two-row layout puts the content and row 0 at their original positions; the else
            // branch lowers the content by _lineOffset and moves row 0 to where row 1 sat.
            if (realbtn1count > 0)
            {
                _contentRectTransform.anchoredPosition = _contentPosTwoLine;
                ykbtn_branchs0Obj.SetActiveBetter(true);
                ykbtn_branchs1Obj.SetActiveBetter(true);
                (ykbtn_branchs0Obj.transform as RectTransform).anchoredPosition = _btnPosTwoLine;
            }
            else
            {
                _contentRectTransform.anchoredPosition = _contentPosOneLine;
                ykbtn_branchs0Obj.SetActiveBetter(true);
                ykbtn_branchs1Obj.SetActiveBetter(false);
                (ykbtn_branchs0Obj.transform as RectTransform).anchoredPosition = _btnPosOneLine;
            }
            // Row 0 covers buttons 0 to realbtn0count - 1. Row 1 starts at the row-0 capacity,
            // which equals realbtn0count whenever row 1 is used.
            SetButtonsData(ykbtn_branchs0list, buttons, 0, realbtn0count - 1);
            if (realbtn1count > 0)
            {
                SetButtonsData(ykbtn_branchs1list, buttons, ykbtn_branchs0list.Count, ykbtn_branchs0list.Count + realbtn1count - 1);
            }
        }

        /// <summary>
        /// Binds buttons[beginIndex..endIndex] to the first items of a row and hides the rest. Each
        /// used item is reset to unselected and interactable, with a full, hidden line image.
        /// </summary>
        private void SetButtonsData(List<GBrabchButtonItem> items, List<IXVAFENInteractButton> buttons, int beginIndex, int endIndex)
        {
            DordatorLog.LogInfo("InteractiveUI YKVideoBranchChoicePanel List<IXVAFENInteractButton>: beginIndex:" + beginIndex + " endIndex:" + endIndex);

            // The default is computed over the whole list, so both row calls store the same value.
            _defaultButtonIndex = GetDefaultButtonIndex(buttons);
            if (_defaultButtonIndex < 0)
            {
                DordatorLog.LogError("InteractiveUI YKVideoBranchChoicePanel no _defaultButtonIndex");
            }

            int count = endIndex - beginIndex + 1;
            // A row with no buttons to show returns here, before touching its items.
            if (count <= 0)
            {
                return;
            }
            float[] pos = ViewUtil.CalcPos(count, _width);
            for (int i = 0; i < items.Count; i++)
            {
                if (i < count)
                {
                    items[i].gameObject.SetActiveBetter(true);
                    var button = buttons[beginIndex + i];
                    var item = items[i];
                    RectTransform rectTransform = item.transform as RectTransform;
                    // Positions are read from the end of the array, so item i gets pos[count - 1 -
                    // i]; with three items, item 0 takes pos[2] and item 2 takes pos[0].
                    _pos.Set(pos[pos.Length - 1 - i], rectTransform.anchoredPosition.y);
                    DordatorLog.LogInfo("InteractiveUI YKVideoBranchChoicePanel SetCountDownData ExecuteAction pos[pos.Length - 1 - i]:" + pos[pos.Length - 1 - i]);
                    rectTransform.anchoredPosition = _pos;
                    item.txt_titleText.text = button.mText;
                    // The VIP mark shows only when the mark type is exactly "vip".
                    item.m_vip.SetActiveBetter(button.mMarkType == "vip");
                    DordatorLog.LogInfo("InteractiveUI YKVideoBranchChoicePanel SetCountDownData data.mMarkType]:" + button.mMarkType);
                    item.img_lineImage.fillAmount = 1;
                    item.img_lineImage.SetEnable(false);
                    YKButton ykbutton = item.GetComponent<YKButton>();
                    ykbutton.IsSelect = false;
                    ykbutton.IsFocus = false;
                    ykbutton.Interactable = true;
                    // Copy of the loop variable: a for loop shares one i across iterations, so a
                    // lambda capturing i directly would see its final value.
                    int index = i;
                    ykbutton.SetOnSelected(null, (o) =>
                    {
                        // Ignores repeat clicks on the chosen item; once ChooseButton has run, the
                        // other items are non-interactable as well.
                        if (ykbutton.IsSelect) return;
                        // Stops the countdown first, so it cannot auto-select while the chosen
                        // button's animation runs.
                        StopCountDownNoAction();
                        var page = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                        var statistInterface = page.GetStatisticInterface;
                        if (statistInterface != null)
                        {
                            YKStatisticMgr.GetInstance().GetStatisticBase().OnIVGRseatClick("hd_full_ply", button.statistics.block, button.statistics.rseat, statistInterface.getAid(), statistInterface.getBtnQpid(button), statistInterface.getSqpid(), statistInterface.getIamvid(), statistInterface.getHd_type());
                        }
                        // beginIndex + index turns the row position back into an index into
                        // _buttons; item 1 of row 1 with three row-0 items is button 4.
                        ChooseButton(beginIndex + index, false);
                    });
                }
                else
                {
                    items[i].gameObject.SetActiveBetter(false);
                }
            }
        }

        /// <summary>
        /// Returns the first button flagged mIsDefault, else 0 when there are buttons, else -1. For
        /// the flags false, true, true it returns 1.
        /// </summary>
        public int GetDefaultButtonIndex(List<IXVAFENInteractButton> buttons)
        {
            int defaultButtonIndex = -1;
            for (int i = 0; i < buttons.Count; i++)
            {
                if (buttons[i].mIsDefault)
                {
                    defaultButtonIndex = i;
                    break;
                }
            }
            if (defaultButtonIndex == -1 && buttons != null && buttons.Count > 0)
            {
                defaultButtonIndex = 0;
            }
            return defaultButtonIndex;
        }

        /// <summary>
        /// Applies the selection to both rows and picks the item holding the button, then shrinks
        /// its line image fill from 1 to 0 over one second. Only when that tween completes does the
        /// executer run the action; autoselect tells it whether the countdown made the choice.
        /// </summary>
        public void ChooseButton(int index, bool autoselect)
        {
            GBrabchButtonItem button0 = null;

            button0 = ChooseButtonAndDisableOther(ykbtn_branchs0list, 0, index);
            GBrabchButtonItem button1 = ChooseButtonAndDisableOther(ykbtn_branchs1list, ykbtn_branchs0list.Count, index);
            // At most one row can match. With three row-0 items, index 4 matches nothing in row 0
            // and item 1 in row 1, so row 1's result is used.
            if (index >= ykbtn_branchs0list.Count)
            {
                button0 = button1;
            }

            // No item holds this index, such as a button past both rows' capacity, so nothing is
            // animated or executed.
            if (button0 == null) //按钮没有选中.直接返回
            {
                DordatorLog.LogInfo("InteractiveUI YKVideoBranchChoicePanel SetCountDownData selectItem == null:");
                return;
            }
            button0.img_lineImage.SetEnable(true);
            button0.img_lineImage.DOFillAmount(0, 1).OnComplete(() =>
            {
                //插播视频点击
                IXVAFENInteractButton data = _buttons[index];
                _executer.ExecuteAction(data, autoselect);
                DordatorLog.LogInfo("InteractiveUI YKVideoBranchChoicePanel SetCountDownData ExecuteAction index:" + index);
            });
        }

        /// <summary>
        /// Marks the item at selectIndex - beginIndex as selected and sets every other item in the
        /// list non-interactable; returns the matched item, or null if none matched. The selected
        /// item keeps its interactable flag.
        /// </summary>
        public GBrabchButtonItem ChooseButtonAndDisableOther(List<GBrabchButtonItem> items, int beginIndex, int selectIndex)
        {
            GBrabchButtonItem selectItem = null;
            for (int i = 0; i < items.Count; i++)
            {
                YKButton ykbutton = items[i].GetComponent<YKButton>();
                if (selectIndex - beginIndex == i)
                {
                    ykbutton.IsSelect = true;
                    selectItem = items[i];
                }
                else
                {
                    ykbutton.Interactable = false;
                }
            }
            return selectItem;
        }

        /// <summary>
        /// Cancels any running countdown, then starts a new one from the block's countdown control.
        /// With no control, m_content is hidden and _currentValue stays 0, so Update never reaches
        /// expiry.
        /// </summary>
        private void SetCountDownData(List<IXVAFENProtocolBaseInteractCtrl> ctrls)
        {
            StopCountDownNoAction();
            _ctrl = _executer.FindCountDownCtrl(ctrls);
            DordatorLog.LogInfo("InteractiveUI YKVideoBranchChoicePanel SetCountDownData _ctrl", string.Format("ctrl:{0}", _ctrl));
            if (_ctrl != null)
            {
                m_content.SetActiveBetter(true);
                _maxValue = _ctrl.mCountDownTime;
                _currentValue = _maxValue;
                DordatorLog.LogInfo("InteractiveUI YKVideoBranchChoicePanel SetCountDownData _ctrl.mCountDownTime", string.Format("_ctrl.mCountDownTime:{0}", _ctrl.mCountDownTime));
            }
            else
            {
                m_content.SetActiveBetter(false);
                DordatorLog.LogError("InteractiveUI YKVideoBranchChoicePanel SetCountDownData _ctrl is null");
            }
        }

        /// <summary>
        /// Scales the progress bar's x by the remaining fraction: 2.5 seconds left of 10 gives
        /// 0.25.
        /// </summary>
        private void SetCountDownData()
        {
            float scale = _currentValue / _maxValue;

            _timeCountScale.Set(scale, 1, 1);
            m_progress.transform.localScale = _timeCountScale;
        }

        // 中断倒计时不触发ExecuteCtrl
        private void StopCountDownNoAction()
        {
            // Zero fails Update's greater-than-zero check, so the expiry branch is skipped.
            _currentValue = 0;
        }

        /// <summary>
        /// Counts down while _currentValue is positive. On the frame it reaches zero, it clamps to
        /// 0 and resolves the block once, since later frames fail the check.
        /// </summary>
        private void Update()
        {
            if (_currentValue > 0)
            {
                _currentValue -= Time.deltaTime;
                if (_currentValue <= 0)
                {
                    _currentValue = 0;

                    // With no default button, the executer decides what expiry does; otherwise the
                    // default button is reported as a click and chosen with autoselect true.
                    if (_defaultButtonIndex < 0)
                    {
                        _executer.OnCountDownCtrlOver(_buttons, _ctrl);
                    }
                    else
                    {
                        var page = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                        var statistInterface = page.GetStatisticInterface;
                        if (statistInterface != null)
                        {
                            YKStatisticMgr.GetInstance().GetStatisticBase().OnIVGRseatClick("hd_full_ply", _ctrl.mBlock, _ctrl.mRseat, statistInterface.getAid(), statistInterface.getBtnQpid(_buttons[_defaultButtonIndex]), statistInterface.getSqpid(), statistInterface.getIamvid(), statistInterface.getHd_type());
                        }
                        ChooseButton(_defaultButtonIndex, true);
                    }

                    DordatorLog.LogInfo("InteractiveUI YKVideoBranchChoicePanel SetCountDownData executer");
                }
                // Also runs on the expiry frame, so the bar ends at scale 0.
                SetCountDownData();
            }
        }

        /// <summary>
        /// Reports the object's own active flag, which Show and Hide set; an inactive parent does
        /// not make this false.
        /// </summary>
        public bool IsShow()
        {
            return gameObject.activeSelf;
        }

        /// <summary>
        /// Binds references from GameObjectData by fixed index, so the prefab's list order must
        /// stay: 0 progress, 1 title, 2 branch item, 3 content, 4 progress root, 5 and 6 the two
        /// rows, 7 to 9 single branch items.
        /// </summary>
        public void Awake()
        {
            var gameObjectData = this.gameObject.GetComponent<GameObjectData>();
            this.m_progress = gameObjectData.GameObjects[0].gameObject;
            this.txt_title = gameObjectData.GameObjects[1].gameObject;
            this.txt_titleText = this.txt_title.GetComponent<UnityEngine.UI.Text>();
            this.ykbtn_branch = gameObjectData.GameObjects[2].gameObject.AddComponentIfNotExist<ValleTra.YKUI.GBrabchButtonItem>();
            this.m_content = gameObjectData.GameObjects[3].gameObject;
            this.m_progress_root = gameObjectData.GameObjects[4].gameObject;
            this.ykbtn_branchs0 = gameObjectData.GameObjects[5].gameObject.GetComponent<UIGameObjectList>().objects;
            this.ykbtn_branchs0Obj = gameObjectData.GameObjects[5].gameObject;
            // Rows are filled only while empty, so running Awake again does not add the same items
            // twice.
            if (ykbtn_branchs0list.Count <= 0)
            {
                for (int i = 0; i < ykbtn_branchs0.Length; ++i)
                {
                    this.ykbtn_branchs0list.Add(ykbtn_branchs0[i].gameObject.AddComponentIfNotExist<ValleTra.YKUI.GBrabchButtonItem>());
                }
            }

            this.ykbtn_branchs1 = gameObjectData.GameObjects[6].gameObject.GetComponent<UIGameObjectList>().objects;
            this.ykbtn_branchs1Obj = gameObjectData.GameObjects[6].gameObject;
            if (ykbtn_branchs1list.Count <= 0)
            {
                for (int i = 0; i < ykbtn_branchs1.Length; ++i)
                {
                    this.ykbtn_branchs1list.Add(ykbtn_branchs1[i].gameObject.AddComponentIfNotExist<ValleTra.YKUI.GBrabchButtonItem>());
                }
            }
            this.ykbtn_branch_0 = gameObjectData.GameObjects[7].gameObject.AddComponentIfNotExist<ValleTra.YKUI.GBrabchButtonItem>();
            this.ykbtn_branch_1 = gameObjectData.GameObjects[8].gameObject.AddComponentIfNotExist<ValleTra.YKUI.GBrabchButtonItem>();
            this.ykbtn_branch_2 = gameObjectData.GameObjects[9].gameObject.AddComponentIfNotExist<ValleTra.YKUI.GBrabchButtonItem>();
        }

    }
}
