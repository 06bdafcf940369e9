/*
 * Shows a bottom tip panel with a text and up to two buttons, and hides it again on its own after
 * a countdown. Start wires the buttons, subscribes to the EventMgr show and hide events and to
 * page-switch messages, and OnDestroy removes the same subscriptions. Each show stores the
 * callbacks and restarts the countdown that Update runs down. A button click, a page switch or the
 * countdown reaching zero all go through HideBottomTips.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ValleTra;

public class BottomTips : MonoBehaviour
{
    public Text textContent;
    public YKButton button1;
    public YKButton button2;
    public GameObject Root;
    public RectTransform RootRectTransform;
    
    /// <summary>
    /// Stored by ShowBottomTips; a null callback also hides its button, so a click can only come
    /// from a button whose callback was set.
    /// </summary>
    VRStandardAssets.Menu.MenuButton.HandleCallBack _callBack1;
    VRStandardAssets.Menu.MenuButton.HandleCallBack _callBack2;

    /// <summary>
    /// Seconds left before auto-hide; 0 means no countdown. Each ShowBottomTips resets it to
    /// DefaultTime, so a second show restarts the full 8 seconds.
    /// </summary>
    float _time = 0;
    private float DefaultTime = 8;

    void Start()
    {
        YKViewHelper.AddMenuItemPopoutComponent(button1.gameObject, 0.05f);
        YKViewHelper.AddMenuItemPopoutComponent(button2.gameObject, 0.05f);

        button1.SetOnSelected(null, OnClickBtn1);
        button2.SetOnSelected(null, OnClickBtn2);

        // These subscriptions are removed in OnDestroy; if one is added here without a matching
        // removal, the event keeps a reference to a destroyed panel.
        EventMgr.ShowBottomTips += ShowBottomTips;
        EventMgr.HideBottomTips += HideBottomTips;

        ValleTra.VRServiceManager.GetMessageService().RegisterMessageReceiver(ValleTra.MessageServiceKeys.PageSwitchedTo, OnPageSwitchedTo);
        // Root's RectTransform replaces whatever was assigned in the inspector; ShowBottomTips
        // needs it for the layout rebuild, so it must not be called before Start.
        RootRectTransform = Root.transform as RectTransform;
    }
    void OnPageSwitchedTo(object msg)
    {
        HideBottomTips();
    }

    public void ShowBottomTips(string content, VRStandardAssets.Menu.MenuButton.HandleCallBack callBack1, VRStandardAssets.Menu.MenuButton.HandleCallBack callBack2)
    {
        textContent.text = content;
        button1.gameObject.SetActiveBetter(callBack1 != null);
        button2.gameObject.SetActiveBetter(callBack2 != null);
        _callBack1 = callBack1;
        _callBack2 = callBack2;
        _time = DefaultTime;
        Root.SetActiveBetter(true);
        // Rebuilds the layout at once so the panel size matches the new text and button set in
        // this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(RootRectTransform);
    }

    void OnClickBtn1(object agr)
    {
        if (_callBack1 != null)
        {
            // The callback runs before the hide, so a ShowBottomTips call made inside the callback
            // is hidden again right away.
            _callBack1(agr);
        }
        HideBottomTips();
    }

    void OnClickBtn2(object agr)
    {
        if (_callBack2 != null)
        {
            _callBack2(agr);
        }
        HideBottomTips();
    }

    public void HideBottomTips()
    {
        // Zeroing the timer stops Update's countdown along with hiding.
        _time = 0;
        Root.SetActiveBetter(false);
    }

    void Update()
    {
        if (_time > 0)
        {
            // At 60 frames per second, DefaultTime 8 lasts about 480 frames before the hide fires.
            _time -= Time.deltaTime;
            if (_time <= 0) HideBottomTips();
        }
    }

    private void OnDestroy()
    {
        EventMgr.ShowBottomTips -= ShowBottomTips;
        EventMgr.HideBottomTips -= HideBottomTips;

        ValleTra.VRServiceManager.GetMessageService().UnregisterMessageReceiver(ValleTra.MessageServiceKeys.PageSwitchedTo, OnPageSwitchedTo);
    }
}
