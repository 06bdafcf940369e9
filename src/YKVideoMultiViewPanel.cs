/*
 * Displays the multi-view choice strip. The first button in the data becomes the toggle icon, and
 * the rest fill a pool of cloned template buttons laid out left to right. Show records the block,
 * reports a block-show statistic and fills the buttons. Clicking the toggle animates the strip
 * between collapsed and expanded, and an expanded strip collapses itself after five seconds.
 * Clicking a fully expanded choice reports a statistic and runs its action through the executer.
 * The parallel lists mBtns, mRawImages, mTransforms, mGameObjects and mPosXs share one index and
 * only grow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using IVG;
using IVG.Protocol;
using ValleTra;
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

/// <summary>
/// 多视角产品形态
/// </summary>
public class YKVideoMultiViewPanel : MonoBehaviour,IYkVideoInteractiveCtrl
{
    public List<MenuButton> mBtns;
    public List<RawImage> mRawImages;
    public List<RectTransform> mTransforms;
    public List<GameObject> mGameObjects;
    /// <summary>
    /// Stores the expanded x position of each pooled slot. It is set once when the slot is created
    /// and is used both as the expand target and for the click check.
    /// </summary>
    public List<float> mPosXs;
    public int eachitemwidth = 100;
    public int eachitemheight = 80;
    public int eachoffset = 40;
    public int closewidth = 40;
    public int closeheight = 80;

    public float firstbtnposx = 52;

    public MenuButton mTemplate;
    public MenuButton mBtnClose;
    public RawImage mCloseImage;
    public RectTransform mCloseRect;

    private List<IXVAFENInteractButton> _buttons;
    private IVGInteractExecuter _executer;
    private IXVAFENProtocolInteractCtrlCountDown _ctrl;
    private IXVAFENIndexInteractBlock _curblock;

    private bool _expand = true;
    private float _duration = 0.3f;

    public RectTransform mBtnsRoot;
    public InterBaseData _basedata;
    // Use this for initialization
    void Awake ()
    {
        // Index -1 marks the toggle button, which OnClickButton treats as expand or collapse
        // rather than as a choice.
        mBtnClose.SetOnSelected(-1,OnClickButton);
    }

    // Use this for initialization
    void Start () {
        // The panel and the template start hidden; clones are made visible only through
        // ShowButton.
        gameObject.SetActiveBetter(false);
        mTemplate.gameObject.SetActiveBetter(false);
    }

    public void Show(InterBaseData data)
    {
        DordatorLog.LogInfo(YKDebugLogPrefix.s_ivg, "YKVideoMultiViewPanel Show:");
        gameObject.SetActiveBetter(true);
        // A null data keeps the previous block.
        if (data != null) _curblock = data.CurInteractBlock;
        var pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
        var iface = pageData.GetStatisticInterface;
        if (iface != null) {
            string blockid, seat, blocktype;
            iface.getPageBlockSeat(_curblock,out blockid, out seat, out blocktype);
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlockWithIVG(seat, iface.getAid(), iface.getQpid(_curblock), iface.getSqpid(), iface.getIamvid(), iface.getHd_type());
        }
        SetButtonsData(data);
    }

    public IXVAFENIndexInteractBlock GetCurInteractBlock()
    {
        return _curblock;
    }

    void ShowButton(int index,bool show)
    {
        // Indices outside the pool are ignored.
        if (index < 0 || index >= mBtns.Count)
            return;
        mGameObjects[index].SetActiveBetter(show);
        if(show)
            mTransforms[index].anchoredPosition3D = new Vector3(mPosXs[index],0,0);
    }

    void HighlightButton(int index, bool hightlight)
    {
        if (index < 0 || index >= mBtns.Count)
            return;
        mRawImages[index].color = hightlight ? Color.white : Color.gray;
    }

    void SetButtonsData(InterBaseData data)
    {
        _expand = true;
        // A null or empty list returns here, leaving the previous buttons and data as they were;
        // only _expand is reset.
        if(data == null || data.Buttons == null || data.Buttons.Count == 0)
        {
            DordatorLog.LogWarning(YKDebugLogPrefix.s_ivg, "YKVideoMultiViewPanel buttons is invalid ");
            return;
        }

        var path = string.Format("file:///{0}/{1}", data.mLocalpath, data.Buttons[0].backImgNormal);
        ViewUtil.SetHeadIcon(mCloseImage, path);
        mCloseRect.sizeDelta = new Vector2(closewidth,closeheight);

        // The first entry only supplies the toggle icon. Removing it changes the caller's list
        // too, so choice index i now means the entry that was at i+1.
        data.Buttons.RemoveAt(0);
        _basedata = data;
        _buttons = data.Buttons;
        _executer = data.Executer;
        var btnscount = data.Buttons.Count;
        // dis is positive when there are more buttons than pooled slots, and those slots are
        // created in the loop below. Leftover slots from an earlier, longer list are hidden
        // here.
        int dis = btnscount - mBtns.Count;

        // For example, 2 buttons with 4 pooled slots gives dis -2 and hides slots 2 and 3. 5
        // buttons with 3 slots gives dis 2, hides nothing, and slots 3 and 4 are created below.
        for (var i = 0; i < -dis; i++)
            ShowButton(btnscount + i, false);

        for (var i = 0; i < data.Buttons.Count; i++)
        {
            var button = data.Buttons[i];
            path = string.Format("file:///{0}/{1}", data.mLocalpath, button.backImgNormal);
            if (i >= mBtns.Count)
            {
                var go = Instantiate(mTemplate.gameObject);
                var menubtn = go.GetComponent<MenuButton>();
                var rimg = go.GetComponent<RawImage>();
                var ttrans = go.GetComponent<RectTransform>();
                ttrans.parent = mBtnsRoot;
                ttrans.localScale = Vector3.one;
                ttrans.localPosition = Vector3.zero;
                ttrans.localRotation = Quaternion.identity;
                // Slots are spaced by item width plus gap, starting at firstbtnposx. With the
                // default sizes the first three sit at 52, 192 and 332.
                var positionx = firstbtnposx + i*(eachitemwidth + eachoffset);
                ttrans.sizeDelta = new Vector2(eachitemwidth, eachitemheight);
                ttrans.anchoredPosition3D = new Vector3(positionx, 0, 0);
                menubtn.SetOnSelected(i, OnClickButton);

                mBtns.Add(menubtn);
                mRawImages.Add(rimg);
                mTransforms.Add(ttrans);
                mPosXs.Add(positionx);
                mGameObjects.Add(go);
            }
            ViewUtil.SetHeadIcon(mRawImages[i], path);
            ShowButton(i,true);
            // Choices that fail the executer's show condition are drawn gray, and the others
            // white.
            HighlightButton(i, _executer.CheckIfButtonMeetShowCondition(button));
        }
    }

    public void Hide()
    {
        Clear();
        gameObject.SetActiveBetter(false);
    }

    /// <summary>
    /// Drops every data reference but leaves the button objects, their images and their positions
    /// as they are.
    /// </summary>
    public void Clear() {
        _ctrl = null;
        _buttons = null;
        _executer = null;
        _basedata = null;
        _curblock = null;
    }

    private void OnClickButton(object obj) {
        var index = (int)obj;
        DordatorLog.LogInfo(YKDebugLogPrefix.s_ivg, "YKVideoMultiViewPanel OnClickButton:" + index);
        if (index == -1)
            DoButtonExpand(!_expand);
        else
        {
            if (_basedata == null || index >= _basedata.Buttons.Count)
                return;
            var pos = mTransforms[index].anchoredPosition3D;
            // A choice acts only when it sits exactly at its expanded x, so clicks while it is
            // sliding or collapsed do nothing.
            if (pos.x.Equals(mPosXs[index]))
            {
                var pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                var iface = pageData.GetStatisticInterface;
                if (iface != null)
                {
                    YKStatisticMgr.GetInstance().GetStatisticBase().OnIVGRseatClick("hd_full_ply", _basedata.Buttons[index].statistics.block, _basedata.Buttons[index].statistics.rseat,iface.getAid(), iface.getBtnQpid(_basedata.Buttons[index]), iface.getSqpid(), iface.getIamvid(), iface.getHd_type());
                }
                // Index is within the current Buttons count; leftover pooled buttons are ignored
                // above.
                _executer.ExecuteAction(_basedata.Buttons[index],false);
            }
        }
    }

    void DoButtonExpand(bool expand)
    {
        for (var i = 0; i < mGameObjects.Count; i++)
        {
            // Each of these checks returns from the whole method. So _expand and the auto-collapse
            // timer change only when the loop finishes; a slot already in the target active state
            // also ends it.
            if (i >= mPosXs.Count)
                return;
            if (i >= mTransforms.Count)
                return;
            if (i >= mRawImages.Count)
                return;
            // Leftover pooled buttons beyond the current list stay hidden.
            if (_buttons != null && i >= _buttons.Count)
                return;
            if (expand == mGameObjects[i].activeSelf)
                return;
            var itemObj = mGameObjects[i];
            var itemT = mTransforms[i];
            var rimg = mRawImages[i];
            var dsttransposx = firstbtnposx;
            float alpha = 0;
            // Expanding activates the slot first so the slide and fade are visible. Collapsing
            // deactivates it only when the fade completes.
            if (expand)
            {
                dsttransposx = mPosXs[i];
                alpha = 1;
                itemObj.SetActiveBetter(true);
            }
            // Collapsing slides every slot to firstbtnposx, so they stack at the first position
            // while fading out.
            DOTween.To(() => { return itemT.anchoredPosition3D; }, (v) => { itemT.anchoredPosition3D = v; },
                new Vector3(dsttransposx, 0, 0), _duration);
            var tweener = rimg.DOFade(alpha, _duration);
            tweener.OnComplete(() =>
            {
                itemObj.SetActiveBetter(expand);
            });
            tweener.SetAutoKill();
        }
        _expand = expand;
        if (_expand)
        {
            // Stopping earlier coroutines keeps a single pending auto-collapse and restarts the
            // five-second wait on each expand.
            StopAllCoroutines();
            StartCoroutine(DelayClose());
        }
    }

    IEnumerator DelayClose()
    {
        yield return new WaitForSeconds(5f);
        DoButtonExpand(false);
    }

    private void OnHoverButton(object obj) {
        var index = (int)obj;
    }

    private void OnHoverOutButton(object obj)
    {
        var index = (int)obj;
    }

    public bool IsShow()
    {
        // Reports only this object's own active flag, not whether its parents are active.
        return gameObject.activeSelf;
    }
}
