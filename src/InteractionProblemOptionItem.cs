/*
 * Represents one answer option of a quiz question, of the single-choice, free multiple-choice or
 * ordered multiple-choice type. SetOptionData loads the option's text, its type and whether it is
 * correct. Clicks then change the selection according to that type. Single and OrderMul selections
 * are broadcast on the "OnInteractionProblemOptionSelect" message, which every enabled option
 * receives, so the other options of the same question can react. OrderMul options take their
 * position from the counter in the OrderData passed in, and IsPass judges this option alone
 * against the right answer or the correct order.
 */
using System;

using DG.Tweening;

using IVG;
using IVG.Protocol.Origin;

using ValleTra;
using ValleTra.YKUI;

using UnityEngine;
using UnityEngine.UI;

using VRStandardAssets.Menu;

public class InteractionProblemOptionItem : MonoBehaviour
{
    [SerializeField]
    private MenuButton _optionMenu;
    [SerializeField]
    private BoxCollider _optineCollider;
    [SerializeField]
    private Image _optionBg;
    [SerializeField]
    private Image _optionIcon;
    [SerializeField]
    private Text _optionText;
    [SerializeField]
    private Image _optionMulUnselect;
    [SerializeField]
    private Image _optionMulSelected;
    [SerializeField]
    private Image _optionSingleSelected;
    [SerializeField]
    private Image _optionSingleUnselect;
    [SerializeField]
    private Image _optionOrderMulUnselect;
    [SerializeField]
    private Image _optionOrderMulSelected;
    [SerializeField]
    private Text _optionOrderMulText;

    public GameObject CacheGameObject;
    public Transform CacheTransform;

    /// <summary>
    /// Setting the value shows only the indicators that match the problem type and state, plus the
    /// order number for a selected OrderMul option; deselecting also removes the hover tint.
    /// </summary>
    public bool Select
    {
        get
        {
            return _select;
        }
        set
        {
            _select = value;
            _optionMulUnselect.enabled = _problemType == InteractionProblemView.ProblemType.CommonMul
                && !_select;
            _optionMulSelected.enabled = _problemType == InteractionProblemView.ProblemType.CommonMul
                && _select;
            _optionSingleSelected.enabled = _problemType == InteractionProblemView.ProblemType.Single
                && _select;
            _optionSingleUnselect.enabled = _problemType == InteractionProblemView.ProblemType.Single
                && !_select;
            _optionOrderMulSelected.enabled = _problemType == InteractionProblemView.ProblemType.OrderMul
                && _select;
            _optionOrderMulUnselect.enabled = _problemType == InteractionProblemView.ProblemType.OrderMul
                && !_select;
            _optionOrderMulText.enabled = _problemType == InteractionProblemView.ProblemType.OrderMul
                && _select;

            if (!_select)
            {
                OnOver(false);
            }
        }
    }

    private InteractionProblemView.ProblemType _problemType;

    private string _currentQpid;

    private IVGStatisticInterface _inter;
    private IVGBlackCatResourceInterface _resManager;
    private bool _select;
    private AnswerQuestionsInfo _info;
    private bool _isRightAnswer;
    private string _problemId;
    /// <summary>
    /// Zero-based order positions, where -1 means no position is held.
    /// </summary>
    private int _correctOrder = -1;
    private int _currentOrder = -1;
    private InteractionProblemView.OrderData _orderData;
    /// <summary>
    /// A single payload object is reused for every broadcast from this option.
    /// </summary>
    private InteractionProblemView.OptionSelectData _selectData = new InteractionProblemView.OptionSelectData();

    /// <summary>
    /// The over and select colours are parsed from the same string in Awake, so a selected option
    /// looks like a hovered one.
    /// </summary>
    private Color overColor;
    private Color normColor;
    private Color selectColor;

    public bool IsPass
    {
        get
        {
            // An OrderMul option passes when its position equals the correct one; an unselected
            // option holds -1, so it passes only if its correct order is also -1. Other types pass
            // when the selection matches correctness, and each mismatch is logged.
            if (_problemType == InteractionProblemView.ProblemType.OrderMul)
            {
                if (_currentOrder != _correctOrder)
                {
                    LogError(string.Format("选项 [{0}],当前顺序[{1}] 不等于 [{2}]"
                                , _info.des, _currentOrder, _correctOrder));
                }

                return _currentOrder == _correctOrder;
            }
            if (_isRightAnswer)
            {
                if (Select)
                {
                    return true;
                }

                LogError(string.Format("选项 [{0}] 为 [正确] 选项,但是[未选择]", _info.des));
                return false;
            }

            if (Select)
            {
                LogError(string.Format("选项 [{0}] 为 [错误] 选项,但是[已选择]", _info.des));
                return false;
            }

            return true;
        }
    }

    private void Awake()
    {
        CacheGameObject = gameObject;
        CacheTransform = transform;
        // One OnOver handler serves both hover events, receiving true on over and false on out.
        _optionMenu.SetOnSelected(null, OnSelected);
        _optionMenu.SetOnOver(true, OnOver);
        _optionMenu.SetOnOut(false, OnOver);

        overColor = YKViewHelper.TryParseHtmlString("#9FBCFFFF");
        normColor = YKViewHelper.TryParseHtmlString("#FFFFFFFF");
        selectColor = YKViewHelper.TryParseHtmlString("#9FBCFFFF");
    }

    private void OnEnable()
    {
        // Selections from other options are received only while this one is enabled.
        VRServiceManager.GetMessageService().RegisterMessageReceiver("OnInteractionProblemOptionSelect", OnInteractionProblemOptionSelect);
    }

    private void OnDisable()
    {
        VRServiceManager.GetMessageService().UnregisterMessageReceiver("OnInteractionProblemOptionSelect", OnInteractionProblemOptionSelect);
    }

    private void OnSelected(object obj)
    {
        YKStatisticMgr.GetInstance().GetStatisticBase().OnIVGRseatClickWithoutIVGR(RPAGE.Current_RPAGE, "answer_sheet", string.Format("{0}_{1}", _problemId, _info.id),
            _inter.getAid(),  _inter.getSqpid(), _inter.getIamvid(),  _inter.getHd_type());
        // For Single, clicking an option that is already selected does nothing; a new selection is
        // broadcast so the other options of the same question deselect.
        if (_problemType == InteractionProblemView.ProblemType.Single)
        {
            if (!Select)
            {
                Select = true;

                _selectData.problemId = _problemId;
                _selectData.selectOptionId = _info.id;
                _selectData.isSelect = Select;
                _selectData.order = _currentOrder;
                VRServiceManager.GetMessageService().SendMessage("OnInteractionProblemOptionSelect", _selectData);
            }

        }
        else if (_problemType == InteractionProblemView.ProblemType.CommonMul)
        {
            // CommonMul toggles locally with no broadcast, so the other options never react to it.
            Select = !Select;
        }
        else
        {
            if (Select)
            {
                // When an OrderMul option is deselected, the broadcast carries its old position,
                // copied before _currentOrder is reset, so options with higher positions can step
                // down; the counter is decremented here.
                Select = false;

                _selectData.problemId = _problemId;
                _selectData.selectOptionId = _info.id;
                _selectData.isSelect = Select;
                _selectData.order = _currentOrder;
                _orderData.currentOrder -= 1;
                _currentOrder = -1;
                VRServiceManager.GetMessageService().SendMessage("OnInteractionProblemOptionSelect", _selectData);

            }
            else
            {
                // When an OrderMul option is selected, the counter is incremented and taken as
                // this option's position, and the label is one-based: a counter of 1 becomes
                // position 2, shown as 3.
                Select = true;
                _orderData.currentOrder += 1;
                _currentOrder = _orderData.currentOrder;

                _selectData.problemId = _problemId;
                _selectData.selectOptionId = _info.id;
                _selectData.isSelect = Select;
                _selectData.order = _currentOrder;
                _optionOrderMulText.text = (_currentOrder + 1).ToString();
                VRServiceManager.GetMessageService().SendMessage("OnInteractionProblemOptionSelect", _selectData);
            }
        }
    }

    private void OnOver(object obj)
    {
        // obj is the bool from the over and out registrations; hovering tints to overColor, and
        // otherwise the tint is the select or normal colour, tweened over 0.1 seconds on both the
        // background and the icon.
        bool isOver = (bool)obj;

        Color normOrSelectColor = _select ? selectColor : normColor;
        _optionBg.DOColor(isOver ? overColor : normOrSelectColor, 0.1f);
        _optionIcon.DOColor(isOver ? overColor : normOrSelectColor, 0.1f);
    }

    private void OnInteractionProblemOptionSelect(object obj)
    {
        var data = (InteractionProblemView.OptionSelectData)obj;
        // Only messages from another option of the same question matter; this option's own
        // broadcasts also arrive here and are filtered out.
        if (_problemId.Equals(data.problemId) && !_info.id.Equals(data.selectOptionId)) //不是自己问题和选项
        {
            if (_problemType == InteractionProblemView.ProblemType.CommonMul)
            {
                return;
            }

            if (_problemType == InteractionProblemView.ProblemType.Single
                && Select
                && _problemId.Equals(data.problemId)
                && !_info.id.Equals(data.selectOptionId))
            {
                Select = false;
            }
            else if (_problemType == InteractionProblemView.ProblemType.OrderMul)
            {
                if (Select)
                {
                    // A deselection below this option shifts it down by one: with positions 0, 1
                    // and 2, removing 0 turns 1 and 2 into 0 and 1, shown as 1 and 2.
                    if (!data.isSelect && _currentOrder > data.order)
                    {
                        _currentOrder--;
                        _optionOrderMulText.text = (_currentOrder + 1).ToString();
                    }
                }
                else
                {
                    // Unselected options are switched off once the counter reaches totalOrder - 1
                    // and every position is taken; with totalOrder 3, that happens when the
                    // counter reaches 2.
                    if (_orderData.currentOrder == _orderData.totalOrder - 1)
                    {
                        _optineCollider.enabled = false;
                    }
                    else
                    {
                        _optineCollider.enabled = true;
                    }
                }
            }
        }
    }

    public void SetOptionData(AnswerQuestionsInfo data, bool isRightAnswer
        , InteractionProblemView.ProblemType problemType, string problemId, int correctOrder
        , InteractionProblemView.OrderData orderData, string currentQpid, IVGStatisticInterface inter, IVGBlackCatResourceInterface resmanager)
    {
        _info = data;
        _isRightAnswer = isRightAnswer;
        // _problemType is set before Select = false, so the setter shows the indicators for the
        // new type.
        _problemType = problemType;
        Select = false;
        _problemId = problemId;
        _correctOrder = correctOrder;
        _orderData = orderData;
        _currentQpid = currentQpid;
        _inter = inter;
        _resManager = resmanager;

        RefreshView();
    }

    public void ResetOption()
    {
        // Clears the data and turns the collider back on; _select is written directly, so the
        // indicators are not refreshed here.
        _info = null;
        _select = false;
        _isRightAnswer = false;
        _optionIcon.sprite = null;
        _optionText.text = string.Empty;
        _problemId = string.Empty;
        _currentOrder = -1;
        _correctOrder = -1;
        _optineCollider.enabled = true;
    }

    private void RefreshView()
    {
        _optionText.text = _info.des;

        // With a resource id, the option shows an icon and hides the background, and the sprite
        // arrives through the LoadAsset callback, which first checks that the icon still exists.
        // Without an id, only the text and the background are shown.
        if (!string.IsNullOrEmpty(_info.resid))
        {
            _optionIcon.enabled = false;
            _optionBg.enabled = true;
            _resManager.LoadAsset<Sprite>(_info.resid, (UnityEngine.Object obj) =>
            {
                if (_optionIcon != null)
                {
                    _optionIcon.sprite = obj as Sprite;
                }
            });
            _optionIcon.enabled = true;
            _optionBg.enabled = false;

        }
        else
        {
            _optionIcon.sprite = null;
            _optionIcon.enabled = false;
            _optionBg.enabled = true;
        }

    }

    void Log(string content)
    {
        DordatorLog.LogDebug(YKDebugLogPrefix.s_ivgAnswerModule, content);
    }

    void LogError(string content)
    {
        DordatorLog.LogError(YKDebugLogPrefix.s_ivgAnswerModule, content, false);
    }
}
