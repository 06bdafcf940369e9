/*
 * Runs a marketing carousel popup. On show, the HuDongYingXiaoWeiProto list is flattened into one
 * card record per image, up to five cards are taken from a pool, and DOTween sequences highlight
 * one card at a time. currentPost is a step counter that GetRealIndex wraps onto the card
 * dictionary. Auto-play, swipes and the first entrance all use the same switch step. Gaze over the
 * focus button stops auto-play and gaze out restarts it. Selecting the highlighted card opens a
 * diamond or VR VIP cashier by its jump type and asks the scroll view to stay paused meanwhile.
 * Hiding returns the cards to the pool and stops the view's coroutines.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using VRStandardAssets.Utils;
using VRStandardAssets.Menu;
using static ValleTra.DordatorVideo;

namespace ValleTra.YKUI
{
    public class OperationCtrl : YKBasePopView
    {
        /// <summary>
        /// Upper bound on cards taken from the pool; DealData still builds records for every image,
        /// but only the first five become cards.
        /// </summary>
        const int cardCount = 5;
        OperationView mView;
        /// <summary>
        /// Copy of the list passed on show; if a show passes no such list, the previous value
        /// stays.
        /// </summary>
        List<HuDongYingXiaoWeiProto> info;
        ObjectVoidCallBack operationlCallBack;
        /// <summary>
        /// Rebuilt for every card switch; only a sequence that is still playing gets killed first.
        /// </summary>
        Sequence scrollSequence;
        /// <summary>
        /// Card controllers keyed by slot 0..n-1; GetRealIndex maps currentPost onto these keys.
        /// </summary>
        Dictionary<int, OperateDecorateCtrl> operateDecorates = new Dictionary<int, OperateDecorateCtrl>();
        /// <summary>
        /// Auto-play holds a card for 2.8 s and then allows 0.8 s for the switch, so the cards
        /// advance about every 3.6 s.
        /// </summary>
        WaitForSeconds showSeconds = new WaitForSeconds(2.8f);
        WaitForSeconds cutoverSeconds = new WaitForSeconds(0.8f);
        /// <summary>
        /// Jump type of the highlighted card, updated on every switch; OnSelected acts only on
        /// DiamVip and VrVip.
        /// </summary>
        HuDongYingXiaoWeiProto.JumpTo is_Jump;
        /// <summary>
        /// One-based number of the highlighted card (Num + 1), reported as the click position; it
        /// stays 0 until a first card is set, which OnOver and OnOut check.
        /// </summary>
        int currentCard;
        /// <summary>
        /// Cleared when a cashier is opened so that repeated selects do not open it again; reset on
        /// every show.
        /// </summary>
        bool is_CanClick = true;
        public override string AbName
        {
            get
            {
                return "yk_launcherTips";
            }
        }

        public override string AssetName
        {
            get
            {
                return "launcherTipsOperate";
            }
        }

        protected override void OnCreate()
        {
            mView = popViewGameobject.GetComponent<OperationView>();
            BindEvent();
            
        }

        void BindEvent() {

            // All buttons are bound with a null parameter, so the handlers ignore their argument.
            mView.focusButton.SetOnOut(null, OnOut);
            mView.focusButton.SetOnOver(null, OnOver);
            mView.focusButton.SetOnSelected(null, OnSelected);
            mView.closeButton.SetOnSelected(null, OnClose);

            //滑动时间
            mView.focustVRInteractiveItem.OnSwipe += MoveByOnSwipe;
        }
       

        /// <summary>
        /// Reports the close against the highlighted card's block, then moves to the next popup and
        /// tries the sport prompt.
        /// </summary>
        void OnClose(object obj) {
            PopRseatClick(GetOperateDecorateCtrl(GetRealIndex()).Block, "shutdown");
            TriggerNextPop();
            YKViewHelper.TryShowGetSport();
        }

        void OnSelected(object obj) {
            if (is_CanClick) {

                OperateDecorateCtrl ctrl = GetOperateDecorateCtrl(GetRealIndex());
                // The one-based card number is sent as the position of the click.
                PopRseatClickWithPosition(ctrl.Block, ctrl.Rseat, currentCard.ToString());
                switch (is_Jump) {
                    case HuDongYingXiaoWeiProto.JumpTo.DiamVip:
                        is_CanClick = false;
                        // Tells the scroll view to stay put while the cashier is open;
                        // OnCashierClose sends false afterwards.
                        SendMsg(true);
                        CashierAgent.instance.OpenDiamondCashier(CashierSMSPara.FC_Type.VIP_RECOMMEND_POPUP, OnCashierClose, ctrl._OperateDecorateDate.fcType);
                        TriggerNextPop();
                        break;
                    case HuDongYingXiaoWeiProto.JumpTo.VrVip:
                        is_CanClick = false;
                        SendMsg(true);
                        CashierAgent.instance.OpenVipCashier(CashierType.VIP_CASHIER, CashierSMSPara.FC_Type.VIP_RECOMMEND_POPUP, OnCashierClose, string.Empty, CashierAction.RenewVip, ctrl._OperateDecorateDate.fcType);
                        TriggerNextPop();
                        break;
                    default:
                        break;
                }
                    
                

                    
            }
        }
        //通知关闭滑动条
        void SendMsg(bool msg) {
            // Delivers the StayCashier key with the flag to the scroll view through the view
            // manager.
            UIMessageData data = new UIMessageData(MessageKey.StayCashier, msg);
            YKViewManager.GetInstance().SendMessageToView(YKViewType.ScrollView, data);
        }


        //user status
        bool _isLogin;
        bool _isVRVip;
        bool _isSportVip;
        DateTime _vrDateTime;
        /// <summary>
        /// Snapshots the login state, VR VIP, sport VIP and VR VIP deadline from the passport user
        /// on each show.
        /// </summary>
        void RefreshUserStatus()
        {
            _isLogin = VRServiceManager.GetLoginService().IsLogin();
            _isVRVip = VRServiceManager.GetLoginService().GetPassportUser().IsVRVip();
            _isSportVip = VRServiceManager.GetLoginService().GetPassportUser().IsSportNormalVip() || VRServiceManager.GetLoginService().GetPassportUser().IsSportSuperVip();
            _vrDateTime = VRServiceManager.GetLoginService().GetPassportUser().GetVRVipDeadline();
        }

        void ReStartView() {
            DordatorLog.LogInfo("OnPrepareHuDongYingXiaoWei", "ReStartView");
        }
        //收银台关闭
        void OnCashierClose(object obj)
        {
            // The cashier passes its final step as the callback object. Both branches show the
            // sport prompt and log the restart, and the scroll view is released in either case.
            var step = (ECashierStep)obj;
            DordatorLog.LogInfo("yk download", string.Format("收银弹窗回调成功 ({0})", step));
            if (step == ECashierStep.VIP_PAID)
            {
                YKViewHelper.TryShowGetSport();
                ReStartView();

            }
            else
            {
                YKViewHelper.TryShowGetSport();
                ReStartView();


            }
            SendMsg(false);
        }

        System.Collections.IEnumerator OpenCashierNextFrame()
        {
            // 推广位手写板没收起，不能立即打开收银台 (其实就是有无渐隐顺序的问题，收银台即使开始加载，主场景没有隐藏，
            // 仍然会有一点点开销)
            yield return null;
            CashierAgent.instance.Log("运营推广位 打开收银台");
            CashierAgent.instance.OpenVipCashier(CashierType.VIP_CASHIER, CashierSMSPara.FC_Type.VIP_RECOMMEND_POPUP, OnCashierClose, string.Empty, CashierAction.OpenVip, string.Empty);
        }

        /// <summary>
        /// Gaze leaving restarts auto-play only when there is more than one image, and clears the
        /// hover state of the current card once a card has been set.
        /// </summary>
        void OnOut(object obj) {
            if (getCount > 1)
            {
                StartPlayAnimation();
            }
            if (currentCard > 0) {
                GetOperateDecorateCtrl(GetRealIndex()).OnOut();
            }

        }

        /// <summary>
        /// Gaze entering reports a focus event with the card position, applies the card's hover
        /// state, and stops auto-play.
        /// </summary>
        void OnOver(object obj) {

            if (currentCard > 0)
            {
                PopRseatClickWithPosition(GetOperateDecorateCtrl(GetRealIndex()).Block, "alertDetail_Focus", currentCard.ToString());
                GetOperateDecorateCtrl(GetRealIndex()).OnOver();
            }
            StopPlayAnimation();
        }

        /// <summary>
        /// Ignored when there are fewer than two images. A right swipe steps back (-1) and a left
        /// swipe steps forward (+1), and the page event is reported before the move.
        /// </summary>
        void MoveByOnSwipe(VRStandardAssets.Utils.VRInput.SwipeDirection direction)
        {
            if (getCount <= 1)
            {
                return;
            }
            if (direction == VRInput.SwipeDirection.RIGHT)
            {
                PopRseatClick(GetOperateDecorateCtrl(GetRealIndex()).Block, "pageLeft");
                MoveCurrenAnimation(-1);
            }
            else if (direction == VRInput.SwipeDirection.LEFT)
            {
                PopRseatClick(GetOperateDecorateCtrl(GetRealIndex()).Block, "pageRight");
                MoveCurrenAnimation(1);
            }
        }
        /// <summary>
        /// GetOperateDecorateCtrl returns null when no card exists for the index, in which case the
        /// report is skipped; the sport prompt is tried either way.
        /// </summary>
        protected override void OnJoystickClick()
        {
            OperateDecorateCtrl ctrl = GetOperateDecorateCtrl(GetRealIndex());
            if (ctrl != null)
            {
                PopRseatClick(ctrl.Block, "control_shutdown");
            }
            YKViewHelper.TryShowGetSport();
        }


        /// <summary>
        /// All three statistics helpers send the same custom config and the same fixed type string,
        /// so every event from this popup carries one tag.
        /// </summary>
        void PopRseatClick(string block, string rseat) {
            YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClickWithCustomAndBSTP(block, rseat, YkStatisticConfig.custom, "56");
        }

        void PopBlock(string block) {
            YKStatisticMgr.GetInstance().GetPopStatistic().ShowPopBlockWithCustomAndBSTP(block, YkStatisticConfig.custom, "56", "bt_Marketing_");
        }

        void PopRseatClickWithPosition(string block, string rseat, string position) {
            YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClickWithPositionAndCustomAndBSTP(block, rseat, position, YkStatisticConfig.custom, "56");
        }

        protected override void OnPopHide()
        {

            // Recycles the cards before the object is deactivated, while mView and its coroutines
            // are still reachable.
            RecyclingInstantiation();
            operationlCallBack = null;
            popViewGameobject.SetActive(false);
        }

        protected override void OnPopShow(PopViewData data)
        {
            popViewGameobject.SetActive(true);
            //弹窗层没有传  获取到数据为null
            if (data.param is List<HuDongYingXiaoWeiProto>)
            {
                // Copies the list so that later changes to the caller's list do not reach the
                // carousel.
                info = new List<HuDongYingXiaoWeiProto>((List<HuDongYingXiaoWeiProto>)data.param);
            }
            // A new sequence on each show; CutoverAnimation kills it only while it is playing and
            // then builds a fresh one for each switch.
            scrollSequence = DOTween.Sequence();

            operationlCallBack = data.closeCall;
            is_CanClick = true;
            // Must run after info and the close callback are set, because it reads getCount and
            // info and may trigger the next popup right away.
            DealData();

            RefreshUserStatus();
        }


        /// <summary>
        /// Builds one record per image URL across all entries, numbered by position in the flat
        /// list. With no images, or no records built, the popup passes straight to the next one.
        /// </summary>
        void DealData()
        {
            int availableCount = getCount;
            if (availableCount > 0)
            {

                //期望展示的个数
                int showForecastCount = Mathf.Min(cardCount, availableCount);

                // Starts at the last visible slot; StartInstantiation then advances once, so the
                // entrance switch goes from that slot to slot 0. E.g. with 3 images, currentPost 2
                // becomes 3, which wraps to 0.
                currentPost = showForecastCount - 1;

                List<OperateDecorateCtrl.OperateDecorateDate> decorateDates = new List<OperateDecorateCtrl.OperateDecorateDate>();

                decorateDates.Clear();
                
                //将传入的多维数据转为一维数据
                foreach (HuDongYingXiaoWeiProto v in info)
                {
                    if (v.imgUrlList != null)
                    {
                        for (int i = 0; i < v.imgUrlList.Count; i++)
                        {
                            OperateDecorateCtrl.OperateDecorateDate operateDecorateDate = new OperateDecorateCtrl.OperateDecorateDate();

                            operateDecorateDate._num = decorateDates.Count;
                            operateDecorateDate._currentNum = currentPost;
                            // Half the visible count minus one, rounded down: 5 cards give 2, and
                            // 4 cards give 1.
                            operateDecorateDate.perNum = (showForecastCount - 1) / 2;
                            operateDecorateDate._distance = mView.Distance;
                            operateDecorateDate.url = v.imgUrlList[i];

                            // Read at the same index as imgUrlList, so each entry needs at least
                            // as many unique names as URLs.
                            operateDecorateDate.imgUniqueName = v.imgUniqueNameList[i];

                            operateDecorateDate.fcType = v.fc;
                            operateDecorateDate.jumpTo = v.jump;


                            operateDecorateDate.linkPage = StringUtil.JonitWithNull(v.interfaceCode, "_", v.strategyCode, "_", v.coverCode);
                            decorateDates.Add(operateDecorateDate);
                        }
                    }
                }
                if (decorateDates.Count == 0)
                {
                    TriggerNextPop();
                    return;
                }
                // Started on the view so that the cards are allocated one per frame; after the
                // entrance switch, one of the two actions runs depending on gaze.
                mView.StartCoroutine(StartInstantiation(StopPlayAnimation, StartPlayAnimation, decorateDates)); //实例化触发动画
            }
            else {

                TriggerNextPop();
            }
        }
        /// <summary>
        /// Ignored while is_Playing is true, which StartPlayAnimation sets and StopPlayAnimation
        /// clears; otherwise it steps by value and animates from the old card to the new one.
        /// </summary>
        public void MoveCurrenAnimation(int value) {
            if (!is_Playing)
            {
                OperateDecorateCtrl currentDecorateCtrl = GetOperateDecorateCtrl(GetRealIndex());
                currentPost += value;
                OperateDecorateCtrl nextDecorateCtrl = GetOperateDecorateCtrl(GetRealIndex());
                CutoverAnimation(currentDecorateCtrl, nextDecorateCtrl);
                
            }
        }

        /// <summary>
        /// Returns null for a missing key instead of throwing; CutoverAnimation and OnJoystickClick
        /// check for that null.
        /// </summary>
        OperateDecorateCtrl GetOperateDecorateCtrl(int num)
        {
            if (operateDecorates.ContainsKey(num))
            {
                return operateDecorates[num];
            }
            return null;
        }

        //获取一共有多少个支付位图片
        int getCount {
            // Adds up each entry's imgUniqueNameList count, skipping null lists, and returns 0
            // when info is null.
            get{
                int number = 0;
                if (info != null) { 
                    foreach (HuDongYingXiaoWeiProto v in info)
                    {
                        if (v.imgUniqueNameList != null)
                        {
                            number += v.imgUniqueNameList.Count;
                        }
                    }
                }
                return number;
            }
        }

        /// <summary>
        /// With two or more records, it allocates up to cardCount cards one per frame, waits half a
        /// second, and performs the entrance switch. After a further 0.8 s it stops or starts
        /// auto-play depending on gaze. With a single record, that card is initialised with true as
        /// its second argument and becomes card 1, with no switching.
        /// </summary>
        IEnumerator StartInstantiation(System.Action focusAction, System.Action focusNoAction, List<OperateDecorateCtrl.OperateDecorateDate> data) {
            //实例化个数
            operateDecorates.Clear();
            int smallCoun = Mathf.Min(data.Count, cardCount);
            if (smallCoun > 1)
            {
                for (int i = 0; i < smallCoun; i++)
                {
                    OperateDecorateCtrl tempTransform = mView._GameObjectPool.AllocateItem().GetComponent<OperateDecorateCtrl>();
                    tempTransform.Init(data[i], false);
                    operateDecorates.Add(i, tempTransform);
                    yield return null;
                }

                
                yield return new WaitForSeconds(0.5f);
                OperateDecorateCtrl currentDecorateCtrl = GetOperateDecorateCtrl(GetRealIndex());
                // The jump type and card number are taken from the starting slot before the
                // counter advances, and then CutoverAnimation overwrites them with the next card.
                is_Jump = currentDecorateCtrl.Is_Jump;
                currentCard = currentDecorateCtrl.Num + 1;
                currentPost++;
                PopBlock(currentDecorateCtrl.Block);
                OperateDecorateCtrl nextDecorateCtrl = GetOperateDecorateCtrl(GetRealIndex());
                CutoverAnimation(currentDecorateCtrl, nextDecorateCtrl);
                yield return cutoverSeconds;
                if (mView.focustVRInteractiveItem.IsOver)
                {
                    if (focusAction != null)
                    {
                        focusAction.Invoke();
                    }
                }
                else if (focusNoAction != null)
                {
                    focusNoAction.Invoke();
                }
            }
            else {
                OperateDecorateCtrl tempTransform = mView._GameObjectPool.AllocateItem().GetComponent<OperateDecorateCtrl>();
                tempTransform.Init(data[0], true);
                PopBlock(tempTransform.Block);
                operateDecorates.Add(0, tempTransform);
                currentCard = 1;
                is_Jump = tempTransform.Is_Jump;
            }

            // When setup ends with gaze already on the focus button, the hover handling runs now:
            // auto-play stops and the current card shows its focus state.
            if (mView.focustVRInteractiveItem.IsOver) {
                OnOver(null);
            }
        }

        /// <summary>
        /// Unbounded step counter; right swipes can make it negative, and GetRealIndex handles
        /// that.
        /// </summary>
        int currentPost;

        /// <summary>
        /// Returns the pooled items, un-initialises each card, clears the playing flag, and stops
        /// all coroutines started on the view, including instantiation and auto-play.
        /// </summary>
        public void RecyclingInstantiation()
        {

            // Nothing to recycle until OnCreate has set mView.
            if (mView == null) {
                return;
            }


            mView._GameObjectPool.ReleaseItemsToPool();
            foreach (KeyValuePair<int, OperateDecorateCtrl> v in operateDecorates)
            {
                v.Value.UnInit();
            }
            is_Playing = false;
            mView.StopAllCoroutines();
        }

        Coroutine coroutinePlay;


        /// <summary>
        /// Stops any running auto-play first, so at most one PlayAnimation coroutine is tracked at
        /// a time.
        /// </summary>
        void StartPlayAnimation() {

            StopPlayAnimation();
            coroutinePlay = mView.StartCoroutine(PlayAnimation());
            is_Playing = true;
            
        }

        public void StopPlayAnimation() {
            if (coroutinePlay != null) {
                mView.StopCoroutine(coroutinePlay);
                is_Playing = false;
            }
        }



        /// <summary>
        /// Loops until stopped: holds the current card for 2.8 s, advances one step, then waits 0.8
        /// s for the switch.
        /// </summary>
        IEnumerator PlayAnimation() {

            while (true) {
                yield return showSeconds;
                OperateDecorateCtrl currentDecorateCtrl = GetOperateDecorateCtrl(GetRealIndex());
                currentPost++;
                OperateDecorateCtrl nextDecorateCtrl = GetOperateDecorateCtrl(GetRealIndex());
                CutoverAnimation(currentDecorateCtrl, nextDecorateCtrl);
                yield return cutoverSeconds;
            }
          
        }

        bool is_Playing;

        /// <summary>
        /// Wraps currentPost into 0..Count-1 even when it is negative. With 4 cards, -1 gives ((-1
        /// % 4) + 4) % 4 = 3, and 9 gives 1. Returns 0 when there are no cards.
        /// </summary>
        int GetRealIndex() {
            if (operateDecorates.Count == 0) {
                return 0;
            }
            return ((currentPost % operateDecorates.Count) + operateDecorates.Count) % operateDecorates.Count;
        }


        /// <summary>
        /// Does nothing if either card is missing. Otherwise it kills a still-playing sequence
        /// without completing it, and joins the outgoing card's default tweens and the incoming
        /// card's select tweens into one parallel sequence. The incoming card then becomes the
        /// source of the jump type and position.
        /// </summary>
        void CutoverAnimation(OperateDecorateCtrl currentDecorateCtrl,OperateDecorateCtrl nextDecorateCtrl) {
            if (currentDecorateCtrl != null && nextDecorateCtrl != null)
            {
                if (scrollSequence != null && scrollSequence.IsPlaying())
                {
                    scrollSequence.Kill(false);
                }
                scrollSequence = DOTween.Sequence();

                List<Tween> tweens = currentDecorateCtrl.SwitchDefaultDecorate();
                tweens.AddRange(nextDecorateCtrl.SwitchSelectDecorate());
                for (int i = 0; i < tweens.Count; i++)
                {
                    scrollSequence.Join(tweens[i]);
                }

                scrollSequence.Play();

                is_Jump = nextDecorateCtrl.Is_Jump;

                currentCard = nextDecorateCtrl.Num + 1;
                // Hover moves from the old card to the new one only while gaze is on the focus
                // button.
                if (mView.focustVRInteractiveItem.IsOver)
                {
                    currentDecorateCtrl.OnOut();
                    nextDecorateCtrl.OnOver();
                }
            }
        }


       

    }
}
