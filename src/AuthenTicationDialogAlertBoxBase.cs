/*
 * Shows a message with up to three labelled buttons and grows its background to fit the text.
 * Awake stores the text position and background size from the layout and binds each button to an
 * action slot by index. ShowAlertBox then refills the slots, sets the text, which lays out again
 * from the stored defaults, and sets the labels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AuthenTicationDialogAlertBoxBase : MonoBehaviour {
    public Text DescText;
    public RectTransform BgRectTransform;
    
    Vector2 _textDefaultPos;
    Vector2 _bgDefaultSize; 
    public List<YKMenuButton> YKMenuButton = new List<YKMenuButton>();
    public List<Text> YKMenuButtonTexts= new List<Text>();

    /// <summary>
    /// One slot per button index. ShowAlertBox always refills this with exactly three entries, null
    /// ones included.
    /// </summary>
    List<System.Action> _actions = new List<System.Action>();

    public float _descTextHeightMin = 13.5f;

    protected virtual void Awake() {
        _textDefaultPos = this.DescText.rectTransform.anchoredPosition;
        _bgDefaultSize = this.BgRectTransform.sizeDelta;
        for (int i = 0; i < this.YKMenuButton.Count; i++) {
            // Copied so each closure keeps its own index rather than the loop's last one. A click
            // does nothing when its slot is missing or null.
            int tempIndex = i;
            this.YKMenuButton[tempIndex].SetOnSelected(null,
                (o) => {
                    if (_actions.Count > tempIndex && _actions[tempIndex] != null) {
                        _actions[tempIndex]();
                    }
                });
        }
    }

    public virtual void ShowAlertBox(string content = "", string firstBtnText = "",System.Action firstAction = null,
      string secondBtnText = "", System.Action secondAction = null,string thirdBtnText = "", System.Action thirdAction = null) {
        SetDesc(content);//设置
        _actions.Clear();
        _actions.Add(firstAction);
        _actions.Add(secondAction);
        _actions.Add(thirdAction);
        SetButtonText(firstBtnText,secondBtnText,thirdBtnText);
    }

    protected virtual void SetButtonText(string firstBtnText, string secondBtnText, string thirdBtnText) {
        if (YKMenuButtonTexts.Count > 0) YKMenuButtonTexts[0].text = firstBtnText;
        if (YKMenuButtonTexts.Count > 1) YKMenuButtonTexts[1].text = secondBtnText;
        if (YKMenuButtonTexts.Count > 2) YKMenuButtonTexts[2].text = thirdBtnText;
    }

    protected virtual void SetDesc(string str) {
        DescText.text = str;
        // Rebuilt first so that a layout-driven height reflects the new text before LayOut reads
        // it.
        LayoutRebuilder.ForceRebuildLayoutImmediate(DescText.rectTransform);
        LayOut();
    }

    protected virtual void LayOut() {
        float textHeight = DescText.rectTransform.sizeDelta.y;
        // For example, a height of 40 against 13.5 gives 26.5, which is added to the background
        // height and to the text's y position. Shorter text clamps to 0, which restores the stored
        // defaults.
        var delta = textHeight - _descTextHeightMin;
        if (delta < 0) delta = 0;
        // The background grows by the same part above the minimum.
        BgRectTransform.sizeDelta = new Vector2(_bgDefaultSize.x,_bgDefaultSize.y + delta);
        DescText.rectTransform.anchoredPosition = new Vector2(_textDefaultPos.x, _textDefaultPos.y + delta);
    }
}
