/*
 * Runs a gift panel for a live room with two tabs, a routine gift list and the user's backpack.
 * Each tab's list is fetched through the LanlaRio user service on first use and kept in _DataPool
 * until the panel hides. Picking a gift and a count enables the give button, which sends by
 * buy-and-send or by backpack send. A successful reply plays an effect animation, posts a chat
 * gift message and refreshes the balance or the backpack. It then opens a continuous-send window
 * in which each main-camera click sends sentGift again. OnCreate must run before OnShow, and the
 * first OnShow must carry a LanlarioRequest, since every request and send reads its room, user and
 * 3D flag.
 */
using static ValleTra.DordatorVideo;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using DG.Tweening;

namespace ValleTra.YKUI
{
	/// <summary>
	/// Gift panel view that switches its console and guide state on show and off on hide, and owns
	/// the continuous-send window for the gift last sent.
	/// </summary>
	public class NewGiftTaskCtrl : YKBaseView
    {

        /// <summary>
        /// Asset bundle name; YKGiftGiving also loads the giftBg prefab from this same bundle.
        /// </summary>
        public override string AbName
        {
            get
            {
                return "yk_showGiftTask";
            }
        }


        public override string AssetName
        {
            get
            {
                return "showGiftBag";
            }
        }

        /// <summary>
        /// Count of gifts per send, starting at 1. The number panel sets it and InitSelect resets
        /// it to 1 on each fresh show. Every send, the effect threshold and lookup key, and the
        /// chat message read it.
        /// </summary>
        private int _Num=1;
        private ShowGiftBagView mShowGiftBagView;
        /// <summary>
        /// Panel buttons under fixed keys, filled by InitView and read through GetDate, so every
        /// key passed to GetDate must be one of the six added there.
        /// </summary>
        private Dictionary<string, MenuButton> saveDirectory = new Dictionary<string, MenuButton>();
        /// <summary>
        /// Loaded gift lists per tab type; a present key means that list is loaded and
        /// RequestGiftData rebuilds from it without a request. OnHide clears it all, and a backpack
        /// send removes the backpack entry.
        /// </summary>
        private Dictionary<YKGiftType, List<YKIGiftData>> _DataPool = new Dictionary<YKGiftType, List<YKIGiftData>>();
        private LanlarioRequest lanlarioRequest;
        private APNGPlayer _EffectPlayer;
        /// <summary>
        /// Tab last asked for. Async list replies rebuild this tab, not the type they fetched, so a
        /// reply arriving after a tab switch shows the newer tab.
        /// </summary>
        private YKGiftType _SelectedType;
        private GiftInitStart initStart;
        /// <summary>
        /// Gift picked in the scroll view. ClickGift sets it and every list rebuild clears it, and
        /// the give button is enabled only while it is set.
        /// </summary>
        private YKIGiftData currentSelctGift;
        // The gift last given from the give button. Its reply, effect, chat message and repeat
        // window use it, since the backpack rebuild after a send clears currentSelctGift.
        private YKIGiftData sentGift;
        /// <summary>
        /// Set only when the recharge button opens the recharge view. OnHide then skips restoring
        /// console and guide state, and the next OnShow skips setting it again, so gift mode lasts
        /// through the recharge round trip.
        /// </summary>
        private bool is_OpenInterface;
        private Text showText;
        /// <summary>
        /// Downloaded effect bytes keyed by URL. Hides leave them in place and only OnKill clears
        /// them, so an effect downloads once per view life.
        /// </summary>
        private Dictionary<string, byte[]> _cachedGifByteses = new Dictionary<string, byte[]>();
        private ShowGiftBagNum showGiftBagNum;
        /// <summary>
        /// Sender details for chat gift messages; OnShow requests them and OnHide clears them.
        /// </summary>
        private DordatorVideo.LanlarioRolesInfo lanlarioRolesInfo;
        /// <summary>
        /// Effect table keyed "productId_num". It stays null until the first effect request
        /// succeeds and nothing here clears it.
        /// </summary>
        private Dictionary<string, LanlarioEffectInfo> keyValuePairs;

        /// <summary>
        /// Builds the view once: adds the view component if absent, wires all buttons in InitView,
        /// binds the number panel and hides the hover card.
        /// </summary>
        public override void OnCreate()
        {
            viewTransform.SetLocalPosition(0, 0, 692);
            if (mShowGiftBagView == null)
            {
                mShowGiftBagView = viewGameobject.AddComponent<ShowGiftBagView>();
            }
            // The scroll view's GiftInitStart fills the gift items and takes ClickGift and
            // SetOverPostion as item callbacks.
            initStart = mShowGiftBagView.ShowGiftBag_GiftScrollView.GetComponent<GiftInitStart>();
            InitView();
            showGiftBagNum = mShowGiftBagView.ShowGiftBag_showGiftBtnTextures_NumberListPanel.GetComponent<ShowGiftBagNum>();
            // The number panel reports its pick as a string; int.Parse throws on a non-numeric
            // one. For example "10" shows 10 and sets _Num to 10.
            showGiftBagNum.InitBind((param) =>
            {
                showText.text = param;
                _Num = int.Parse(param);
            });
            // A null argument hides the hover card, so the panel opens with no card shown.
            SetOverPostion(null);
        }

        /// <summary>
        /// 数据传输
        /// </summary>
        /// <param name="date"></param>
        public override void OnShow(ViewData date)
        {
            base.OnShow(date);
            // 数据校验
            bool isRequest = true;
            if (date != null && date.content is LanlarioRequest)
            {
                this.lanlarioRequest = (LanlarioRequest)date.content;
            }
            else if (lanlarioRequest == null)
            {
                HideView(YKViewType.GiftGiving);
                return;
            }else
            {
                isRequest = false;
            }
            // Disables the room console and handle, enters star active mode and limits the guide
            // to back. OnHide reverses all four unless recharge was opened.
            if (!is_OpenInterface)
            {
                ScriptManager.GetInstance().GuideManager.SetGuideState = YKMiControlleGuideManager.GuideState.YKLanlaRio_OnlyBack;
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioConsole, false);
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioIsHandle, false);
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnEnterStarActiveMode, null);
            }
            is_OpenInterface = false;
            if (isRequest)
            {
                RefreshWidget();
            }
            else
            {
                // Back from recharge: OnHide cleared the list, so the selected tab's list is loaded
                // again.
                RequestGiftData(_SelectedType);
            }
            // Sender details are fetched on every show because OnHide drops them; RolesInfo stores
            // them with no pending message.
            VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareRolesInfo(
               this.lanlarioRequest.RoomId, new DORDATOR.LanlaRio.CommonParamCallback(RolesInfo, null));
        }

        /// <summary>
        /// Called once from OnCreate. Clearing first keeps the Dictionary.Add calls from throwing
        /// on duplicate keys if it ever runs again.
        /// </summary>
        private void InitView()
        {
            saveDirectory.Clear();
            mShowGiftBagView.ShowGiftBag_GiftEffect.gameObject.SetActive(false);
            mShowGiftBagView.ShowGiftBag_showGiftBtnTextures_NumberListPanel.gameObject.SetActive(false);

            saveDirectory.Add("RoutineNormal", mShowGiftBagView.ShowGiftBag_showGiftTextures_showGiftTabRoutineNormal.GetComponent<MenuButton>());
            saveDirectory.Add("KnapsackNormal", mShowGiftBagView.ShowGiftBag_showGiftTextures_showGiftTabKnapsackNormal.GetComponent<MenuButton>());
            saveDirectory.Add("BtnRecharge", mShowGiftBagView.ShowGiftBag_showGiftBtnTextures_showGiftBtnRecharge.GetComponent<MenuButton>());
            saveDirectory.Add("BtnGiveNormal", mShowGiftBagView.ShowGiftBag_showGiftBtnTextures_showGiftBtnGive.GetComponent<MenuButton>());
            saveDirectory.Add("CloseBtn", mShowGiftBagView.ShowGiftBag_showGiftPromptCloseTextures_showGiftPromptCloseBg.GetComponent<MenuButton>());
            saveDirectory.Add("ListBtn", mShowGiftBagView.ShowGiftBag_showGiftBtnTextures_showGiftBtnListNumberBtn2.GetComponent<MenuButton>());

            // The effect player is taken from the effect object, or added to it when absent.
            _EffectPlayer = mShowGiftBagView.ShowGiftBag_GiftEffect.GetComponent<APNGPlayer>();
            if (_EffectPlayer == null)
            {
                _EffectPlayer = mShowGiftBagView.ShowGiftBag_GiftEffect.gameObject.AddComponent<APNGPlayer>();
            }
            // The flag is set before HideView so that OnHide keeps the console and guide in gift
            // mode while recharge is open.
            GetDate("BtnRecharge").GetComponent<MenuButton>().SetOnSelected(null, (obj) =>
            {
                is_OpenInterface = true;
                // 跳转充值页面
                OpenView(YKViewType.LanlarioShowRecharge, null);
                HideView(YKViewType.GiftGiving);
            });
            // tab栏日常
            Toggle tempRoutineToggle = mShowGiftBagView.ShowGiftBag_showGiftTextures_showGiftTabRoutineNormal.GetComponent<Toggle>();

            // Hovering a tab passes its toggle to OnTabSelected, which turns it on, so hover alone
            // selects a tab.
            GetDate("RoutineNormal").SetOnOver(tempRoutineToggle, OnTabSelected);

            // 监听按钮的状态改变吧
            tempRoutineToggle.onValueChanged.AddListener((selected) =>
            {
                OnToggleValueChanged(tempRoutineToggle, selected);
                if (selected)
                {
                    RequestGiftData(YKGiftType.Routine);
                }
            });
            // tab栏背包
            Toggle tempKnapsackToggle = mShowGiftBagView.ShowGiftBag_showGiftTextures_showGiftTabKnapsackNormal.GetComponent<Toggle>();

            GetDate("KnapsackNormal").SetOnOver(tempKnapsackToggle, OnTabSelected);

            // 监听按钮的状态改变吧
            tempKnapsackToggle.onValueChanged.AddListener((selected) =>
            {
                OnToggleValueChanged(tempKnapsackToggle, selected);
                if (selected)
                {
                    RequestGiftData(YKGiftType.Knapsack);
                }
            });

            // 礼物个数
            MenuButton tempMenuButton = mShowGiftBagView.ShowGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBg.GetComponent<MenuButton>();
            // Leaving the number list background closes the number panel and its label.
            tempMenuButton.SetOnOut(null, (param) =>
            {
                if (tempMenuButton != null)
                {
                    mShowGiftBagView.ShowGiftBag_showGiftBtnTextures_NumberListPanel.gameObject.SetActive(false);
                    mShowGiftBagView.ShowGiftBag_UnderText_showGiftBtnListText.gameObject.SetActive(false);
                }
            });
            // 赠送礼物按钮
            GetDate("BtnGiveNormal").enabled = false;
            GetDate("BtnGiveNormal").SetOnSelected(null, OnGiveBtnClicked);
            GetDate("BtnGiveNormal").SetOnOver(null, OnGiveBtnOver);
            GetDate("BtnGiveNormal").SetOnOut(null, OnGiveBtnOut);

            GetDate("CloseBtn").SetOnSelected(null, obj =>
            {
                HideView(YKViewType.GiftGiving);
            });
            // Hovering the count button opens the number panel that the exit handler above closes.
            GetDate("ListBtn").SetOnOver(null, obj =>
            {
                mShowGiftBagView.ShowGiftBag_showGiftBtnTextures_NumberListPanel.gameObject.SetActive(true);
                mShowGiftBagView.ShowGiftBag_UnderText_showGiftBtnListText.gameObject.SetActive(true);
            });
            showText = mShowGiftBagView.ShowGiftBag_UnderText_showGiftBtnListNumberText.GetComponent<Text>();
        }

        /// <summary>
        /// 从字典中拿出数据
        /// </summary>
        /// <param name="temp"></param>
        /// <returns></returns>
        private MenuButton GetDate(string temp)
        {
            MenuButton temps = null;
            bool isContain = saveDirectory.TryGetValue(temp, out temps);
            if (isContain)
            {
                return temps;
            }
            else
            {
                DordatorLog.LogError("UNITY", "没有存在字典中", false);
                return null;
            }
        }

        /// <summary>
        /// 去请求拿字典中的数据
        /// </summary>
        /// <param name="type"></param>
        /// <param name="isRequest"></param>
        private void RequestGiftData(YKGiftType type, bool isRequest = true)
        {
            _SelectedType = type;
            if (_DataPool.ContainsKey(type))
            {
                currentSelctGift = null;
                GetDate("BtnGiveNormal").enabled = false;
                // Hides the focused count background along with the cleared selection.
                mShowGiftBagView.ShowGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBgFocussed.gameObject.SetActive(false);
                initStart.AddGiftItem(_DataPool[type], ClickGift, SetOverPostion);
            }
            else if (isRequest)
            {
                if (type == YKGiftType.Knapsack)
                {
                    // Backpack comes from the user entity request; any other type comes from the
                    // room gift list.
                    VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareUserEntity(new DORDATOR.LanlaRio.CommonCallback(RequestKnapsack));
                }
                else
                {
                    VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareGiftlist(lanlarioRequest.RoomId, new DORDATOR.LanlaRio.CommonCallback(RequestGiftlis));
                }
            }else
            {
                currentSelctGift = null;
                GetDate("BtnGiveNormal").enabled = false;
                mShowGiftBagView.ShowGiftBag_showGiftBtnTextures_NumberListPanel_showGiftBtnListNumberBgFocussed.gameObject.SetActive(false);
                List<YKIGiftData> yKGiftDatas = new List<YKIGiftData>();
                initStart.AddGiftItem(yKGiftDatas, ClickGift, SetOverPostion);
            }
        }

        /// <summary>
        /// 请求背包
        /// </summary>
        /// <param name="ret"></param>
        /// <param name="param"></param>
        private void RequestKnapsack(int ret, object param)
        {

            if (ViewStatus == ViewStatus.Show && ret == 0)
            {
                List<LanlarioUserEntityInfo> datas = (List<LanlarioUserEntityInfo>)param;
                // 数据清洗
                if (datas != null && datas.Count > 0)
                {
                    var p = new List<YKIGiftData>();
                    p.Clear();
                    for (int i = 0; i < datas.Count; i++)
                    {
                        LanlarioUserEntityInfo temp = datas[i];
                        // Each entity is wrapped as YKPackageGiftData so both tabs share the
                        // YKIGiftData interface.
                        YKIGiftData yKPackageGiftData = new YKPackageGiftData(temp);
                        p.Add(yKPackageGiftData);
                    }
                    var temp2 = YKGiftType.Knapsack;
                    // Replaces an entry that an overlapping request (a repeat send, a quick tab
                    // switch) stored first. The pool is only cleared in OnHide.
                    _DataPool[temp2] = p;
                }
                // Passing false rebuilds from the cache or as empty with no new request. Example:
                // the backpack reply lands while Routine is selected and its reply is still out,
                // so Routine shows empty until its own reply arrives.
                RequestGiftData(_SelectedType, false);
            }
        }

        /// <summary>
        /// 请求日常
        /// </summary>
        /// <param name="ret"></param>
        /// <param name="param"></param>
        private void RequestGiftlis(int ret, object param)
        {
            if (ViewStatus == ViewStatus.Show && ret == 0)
            {
                List<LanlarioGiftlistInfo> datas = (List<LanlarioGiftlistInfo>)param;

                if (datas != null && datas.Count > 0)
                {
                    for (int i = 0; i < datas.Count; i++)
                    {
                        var p = new List<YKIGiftData>();
                        p.Clear();

                        // The group's numeric type is cast straight to YKGiftType, so its values
                        // must match that enum.
                        YKGiftType ykGiftType = (YKGiftType)datas[i].type;

                        List<LanlarioGiftItem> items = datas[i].items;

                        // A group with no items still stores an empty list, so that tab shows
                        // empty without asking again.
                        if (items != null && items.Count > 0)
                        {
                            for (int j = 0; j < items.Count; j++)
                            {
                                p.Add(new YKGiftData(items[j], ykGiftType));
                            }
                        }
                        // A later group, or an overlapping request's answer, replaces the entry.
                        _DataPool[ykGiftType] = p;
                    }
                }
                // Rebuilds the selected tab from what was just stored.
                RequestGiftData(_SelectedType, false);
            }
        }

        /// <summary>
        /// Records the picked gift and enables give. A null pick is ignored and the earlier
        /// selection stays.
        /// </summary>
        private void ClickGift(YKIGiftData yKIGiftData)
        {
            if (yKIGiftData != null)
            {
                currentSelctGift = yKIGiftData;
                GetDate("BtnGiveNormal").enabled = true;
            }
        }


        /// <summary>
        /// 设置礼物选中显示
        /// </summary>
        /// <param name="giftOverTran"></param>
        private void SetOverPostion(GiftOverTran giftOverTran)
        {

            if (giftOverTran == null)
            {
                mShowGiftBagView.ShowGiftBgNum.SetActive(false);
                return;
            }

            mShowGiftBagView.ShowGiftBgNum.transform.position = giftOverTran.SavePostion;
            if (giftOverTran.Is_Show)
            {
                mShowGiftBagView.NameText.text = giftOverTran.GiftName;
                mShowGiftBagView.NumText.text = giftOverTran.GiftNum;
                mShowGiftBagView.IcoRawImage.texture = giftOverTran.IcoImage;
                mShowGiftBagView.ShowGiftBgNum.SetActive(true);
            }
            else
            {
                mShowGiftBagView.ShowGiftBgNum.SetActive(false);
            }

        }

        /// <summary>
        /// 赠送按钮送礼物
        /// </summary>
        /// <param name="obj"></param>
        private void OnGiveBtnClicked(object obj)
        {
            if (currentSelctGift != null)
            {
                sentGift = currentSelctGift;
                DoSendGift(currentSelctGift.GetGiftType(), currentSelctGift.GetProductId(), _Num, currentSelctGift.IsVrGift(), false);
            }
        }

        /// <summary>
        /// 显示赠送按钮的提示
        /// </summary>
        /// <param name="obj"></param>
        private void OnGiveBtnOver(object obj)
        {
            mShowGiftBagView.ShowGiftBag_UnderText_showGiftBtnGiveToastText.gameObject.SetActive(true);
            mShowGiftBagView.ShowGiftBag_showGiftBtnTextures_showGiftBtnGiveToast.gameObject.SetActive(true);
        }

        private void OnGiveBtnOut(object obj)
        {
            mShowGiftBagView.ShowGiftBag_UnderText_showGiftBtnGiveToastText.gameObject.SetActive(false);
            mShowGiftBagView.ShowGiftBag_showGiftBtnTextures_showGiftBtnGiveToast.gameObject.SetActive(false);
        }

        /// <summary>
        /// Total of the first backpack entry with this product id, or 0 when the backpack is not
        /// loaded or has no such entry. Example: a total of 3 with _Num 5 makes DoSendGift refuse
        /// the send.
        /// </summary>
        public int GetPackageItemCount(int productId)
        {
            if (_DataPool.ContainsKey(YKGiftType.Knapsack))
            {
                List<YKIGiftData> datas = _DataPool[YKGiftType.Knapsack];
                YKIGiftData data = datas.Find((YKIGiftData d) =>
                {
                    return d.GetProductId() == productId;
                });
                if (data != null)
                {
                    return data.GetTotal();
                }
            }
            return 0;
        }
        /// <summary>
        /// 送出礼物
        /// </summary>
        /// <param name="giftType"></param>
        /// <param name="productId"></param>
        /// <param name="num"></param>
        /// <param name="isVr"></param>
        /// <param name="isContinuous"></param>
        private void DoSendGift(YKGiftType giftType, int productId, int num, bool isVr, bool isContinuous = false)
        {
            if (lanlarioRequest.Is3d && isVr)
            {
                new Toast(YKPageType.YKVideoPlayPage).Show("暂不支持为3D主播赠送此类礼物",false, ToastStyleEnum.Normal);
                return;
            }
            if (giftType == YKGiftType.Knapsack)
            {
                if (GetPackageItemCount(productId) < num)
                {
                    new Toast(YKPageType.YKVideoPlayPage).Show("当前礼物库存不足", false, ToastStyleEnum.Normal);
                    return;
                }

                // isContinuous rides through the callback and comes back to SendGift as param1.
                VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareSendGift(lanlarioRequest.UserId, productId + "", num, lanlarioRequest.RoomId, new DORDATOR.LanlaRio.CommonParamCallback(SendGift, isContinuous));
            }
            else
            {
                VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareBuySend(lanlarioRequest.UserId, productId + "", num, lanlarioRequest.RoomId, new DORDATOR.LanlaRio.CommonParamCallback(SendGift, isContinuous));
            }
        }
        /// <summary>
        /// 送出礼物的结果
        /// </summary>
        /// <param name="ret"></param>
        /// <param name="param"></param>
        /// <param name="param1"></param>
        private void SendGift(int ret, object param, object param1)
        {
            // 送出礼物
            if (ViewStatus == ViewStatus.Show)
            {
                if (ret == 0)
                {
                    // param1 is the boxed bool given in DoSendGift.
                    var isContinous = (bool)param1;
                    OnGiftGived(isContinous);
                }
                else
                {
                    // The default toast text is replaced only by a non-empty string in param.
                    var msg = "网络异常请重试";
                    // 如果返回预料之外的错误码，后台会发回有语义的消息
                    if (param != null)
                    {
                        var message = (String)param;
                        if (!String.IsNullOrEmpty(message)) msg = message;
                    }
                    new Toast(YKPageType.YKVideoPlayPage).Show(msg, false, ToastStyleEnum.Normal);
                }
            }
        }

        /// <summary>
        /// 送出礼物
        /// </summary>
        private void OnGiftGived(bool isContinouse)
        {
            if (mShowGiftBagView == null)
            {
                return;
            }
            // This uses the gift given, even if a backpack rebuild has cleared the selection since.
            var data = sentGift;
            // The effect plays only when the count reaches the gift's effect threshold. Example:
            // threshold 10, _Num 1 gives no effect; _Num 10 plays the "id_10" entry.
            if (_Num >= data.GetEffectNum())
            {
                PlayGiftEffect(data.GetProductId(), _Num);
            }
            this.AddGiftGivingMessage(isContinouse);
            // Paid gifts change the balance; backpack gifts change stock instead.
            if (data.GetGiftType() != YKGiftType.Knapsack)
            {
                RefreshUserMoney();
            }
            if (data.GetGiftType() == YKGiftType.Knapsack)
            {
                // Removing the entry makes the next call fetch, not rebuild the old counts, and it
                // also selects the backpack tab.
                _DataPool.Remove(YKGiftType.Knapsack);
                RequestGiftData(YKGiftType.Knapsack);
            }
            // Opens or continues the continuous-send window after each success.
            YKGiftGiving();

        }


        /// <summary>
        /// 得到详情
        /// </summary>
        /// <param name="ret"></param>
        /// <param name="param"></param>
        private void RolesInfo(int ret, object param, object param1)
        {
            if (ret == 0)
            {
                lanlarioRolesInfo = (DordatorVideo.LanlarioRolesInfo)param;
                // This reads as (param1 is bool) == true, a plain type check.
                if (param1 != null && param1 is bool==true)
                {
                    var isContinous = (bool)param1;
                    AddGiftGivingMessage(isContinous, false);
                }
            }
        }

        /// <summary>
        /// 抛出一个送出了礼物的消息
        /// </summary>
        /// <param name="isContinous"></param>
        private void AddGiftGivingMessage(bool isContinous, bool isRequest = true)
        {
            if (lanlarioRolesInfo != null)
            {
                LanlarioRolesInfo temp = lanlarioRolesInfo;
                GiftMessageData giftMessageData = new GiftMessageData();
                giftMessageData.UserName = temp.nick_name;
                giftMessageData.GiftName = sentGift.GetName();
                giftMessageData.CharmLevel = temp.charm_level.ToString();
                giftMessageData.BadgeLevel = temp.badge_level.ToString();
                giftMessageData.GuardLevel = temp.guardLevel.ToString();
                giftMessageData.GiftNum = this._Num;
                giftMessageData.GiftIcon = sentGift.GetUrl();
                giftMessageData.IsContinuous = isContinous;
                giftMessageData.UseExternalData = true;
                YKLanlarioModel.Instance.AddGiftMessage(giftMessageData);
            }
            else if (isRequest)
            {
                VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareRolesInfo(
               this.lanlarioRequest.RoomId, new DORDATOR.LanlaRio.CommonParamCallback(RolesInfo,isContinous));
            }
        }

        /// <summary>
        /// 播放礼物
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="num"></param>
        private void PlayGiftEffect(int productId, int num)
        {
            if (keyValuePairs == null)
            {
                VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareEffects(
                    new DORDATOR.LanlaRio.CommonCallback(GetEffects));
            }
            else
            {
                LanlarioEffectInfo info;
                keyValuePairs.TryGetValue(string.Format("{0}_{1}", (productId), (num)), out info);
                if (info != null)
                {
                    String url = info.url;
                    if (!String.IsNullOrEmpty(url))
                    {
                        byte[] datas = null;
                        // Cached bytes play at once; otherwise the file downloads and plays on
                        // arrival.
                        if (_cachedGifByteses.TryGetValue(url, out datas))
                        {
                            SetGifBytes(datas);
                        }
                        else
                        {
                            VRServiceManager.GetWebClientService().PrepareDownload(url, (obj) =>
                            {
                                // The download may finish after the view is gone, so the reply is
                                // dropped then.
                                if (mShowGiftBagView == null)
                                {
                                    return;
                                }
                                var result = (WebClientService.DownLoadResultData)obj;
                                if (result.ret == WebClientService.DownloadResult.DownloadSucceed)
                                {
                                    // Only successful downloads are cached, so a failed one is
                                    // retried on the next matching send.
                                    _cachedGifByteses[url] = result.data;
                                    SetGifBytes(result.data);
                                }
                            }, null);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 拿到送出礼物的动效
        /// </summary>
        /// <param name="ret"></param>
        /// <param name="param"></param>
        private void GetEffects(int ret, object param)
        {
            if (ret == 0)
            {
                keyValuePairs = (Dictionary<string, LanlarioEffectInfo>)param;

                // 送完之后把动效显示一下吧
                PlayGiftEffect(sentGift.GetProductId(), _Num);
            }
        }
        /// <summary>
        /// 设置动效渲染
        /// </summary>
        /// <param name="data"></param>
        private void SetGifBytes(byte[] data)
        {
            StopGiftEffect(_EffectPlayer);
            _EffectPlayer.OnComplete = StopGiftEffect;
            _EffectPlayer.Load(data);
            // The render texture is read after Load so the image shows the newly loaded animation.
            mShowGiftBagView.EffectRawImage.texture = _EffectPlayer.RenderTexture;
            mShowGiftBagView.EffectRawImage.gameObject.SetActive(true);
            _EffectPlayer.Play();
        }

        /// <summary>
        /// 关闭送出礼物的动效
        /// </summary>
        /// <param name="aPNGPlayer"></param>
        private void StopGiftEffect(APNGPlayer aPNGPlayer)
        {
            if (mShowGiftBagView != null)
            {
                aPNGPlayer.Stop();
                mShowGiftBagView.EffectRawImage.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// 刷新页面
        /// </summary>
        private void RefreshWidget()
        {
            RefreshUserInfo();
            // Turning the routine tab on fires its listener, which loads or rebuilds the routine
            // list. A tab still on from the last show fires nothing, so its list is loaded here.
            Toggle routineToggle = mShowGiftBagView.ShowGiftBag_showGiftTextures_showGiftTabRoutineNormal.GetComponent<Toggle>();
            if (routineToggle.isOn)
            {
                RequestGiftData(YKGiftType.Routine);
            }
            routineToggle.isOn = true;
            // Resets the count only after the list load has started, so the new list opens with a
            // count of 1.
            InitSelect();
        }

        /// <summary>
        /// 初始化选项
        /// </summary>
        private void InitSelect() {

            _Num = 1;
            showText.text = _Num.ToString();
            showGiftBagNum.ReInit();
        }

        /// <summary>
        /// 刷新用户数据
        /// </summary>
        private void RefreshUserInfo()
        {
            RefreshUserMoney();
        }
        /// <summary>
        /// 刷新用户的金额
        /// </summary>
        private void RefreshUserMoney()
        {
            VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareUserAccount(new DORDATOR.LanlaRio.CommonCallback(GetUserAccount));
        }
        /// <summary>
        /// 刷新用户的金额
        /// </summary>
        /// <param name="ret"></param>
        /// <param name="param"></param>
        private void GetUserAccount(int ret, object param)
        {
            if (ret == 0)
            {
                LanlarioUserAccountInfo data = (LanlarioUserAccountInfo)param;
                // The view may be gone when the reply lands, so the reply is dropped then.
                if (mShowGiftBagView == null)
                {
                    return;
                }
                int num = data.bean_balance;
                if (num == 0)
                {
                    mShowGiftBagView.ShowGiftBag_showGiftBtnTextures_UserMoney.gameObject.SetActive(false);
                    mShowGiftBagView.ShowGiftBag_UnderText_showGiftBtnMoneyText.gameObject.SetActive(false);

                    mShowGiftBagView.ShowGiftBag_showGiftBtnTextures_showGiftBtnRecharge.gameObject.SetActive(true);
                    mShowGiftBagView.ShowGiftBag_UnderText_showGiftBtnRechargeText.gameObject.SetActive(true);
                }
                else
                {
                    mShowGiftBagView.ShowGiftBag_showGiftBtnTextures_UserMoney.gameObject.SetActive(true);
                    mShowGiftBagView.ShowGiftBag_UnderText_showGiftBtnMoneyText.gameObject.SetActive(true);

                    mShowGiftBagView.ShowGiftBag_showGiftBtnTextures_showGiftBtnRecharge.gameObject.SetActive(false);
                    mShowGiftBagView.ShowGiftBag_UnderText_showGiftBtnRechargeText.gameObject.SetActive(false);
                    mShowGiftBagView.ShowGiftBag_UnderText_showGiftBtnMoneyText.GetComponent<Text>().text = num.ToString();
                }
            }
            else
            {
                mShowGiftBagView.ShowGiftBag_showGiftBtnTextures_UserMoney.gameObject.SetActive(false);
                mShowGiftBagView.ShowGiftBag_UnderText_showGiftBtnMoneyText.gameObject.SetActive(false);

                mShowGiftBagView.ShowGiftBag_showGiftBtnTextures_showGiftBtnRecharge.gameObject.SetActive(true);
                mShowGiftBagView.ShowGiftBag_UnderText_showGiftBtnRechargeText.gameObject.SetActive(true);

            }
        }

        /// <summary>
        /// tab栏的选中
        /// </summary>
        /// <param name="obj"></param>
        private void OnTabSelected(object obj)
        {
            Toggle toggle = obj as Toggle;
            toggle.isOn = true;
        }

        // 设置按钮点击时候的长和宽
        private void OnToggleValueChanged(Toggle toggle, bool selected)
        {
            if (toggle.image != null)
            {
                toggle.image.sprite = selected ? toggle.spriteState.pressedSprite : toggle.spriteState.highlightedSprite;
                Vector2 sizeDelta = selected ? LanlarioHelper.foucsSize : LanlarioHelper.defaultSize;
                toggle.GetComponent<RectTransform>().sizeDelta = sizeDelta;
            }
        }

        /// <summary>
        /// 页面卸载当中
        /// </summary>
        public override void OnKill()
        {
            _cachedGifByteses.Clear();
            initStart.ShutDown();
            base.OnKill();
            ScriptManager.GetInstance().MainCameraVrInput.OnClick -= OnClick;
            lanlarioRequest = null;
            currentSelctGift = null;
            if (this.mYKGiftContinuousManager != null)
            {
                GameObject.Destroy(this.mYKGiftContinuousManager.gameObject);
            }
        }


        /// <summary>
        /// 页面隐藏中
        /// </summary>
        public override void OnHide()
        {
            initStart.ShutDown();
            // Clearing the pool makes the next show fetch fresh lists.
            _DataPool.Clear();
            lanlarioRolesInfo = null;

            base.OnHide();
            // Restores console, handle, star mode and guide only when recharge was not opened. In
            // that case the flag stays true for OnShow to clear.
            if (!is_OpenInterface)
            {
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioConsole, true);
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioIsHandle, true);
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnExitStarActiveMode, null);
                ScriptManager.GetInstance().GuideManager.SetGuideState = YKMiControlleGuideManager.GuideState.YKLanlaRioCommon;
                is_OpenInterface = false;
            }
            // Any effect still playing is stopped and hidden.
            StopGiftEffect(_EffectPlayer);
        }

        /// <summary>
        /// 送出礼物的资源动画加载
        /// </summary>
        private void YKGiftGiving()
        {
            if (mYKGiftContinuousManager == null)
            {
                string abName = this.AbName;
                string assetName = "giftBg";
                ScriptManager.GetInstance().ResMgr.LoadPrefab(abName, assetName, (objs) =>
                {
                    if (objs != null)
                    {
                        DordatorLog.LogInfo("UNITY", "YKGiftGiving():LoadPrefab sucessfull");
                        GameObject layout = objs as GameObject;
                        GameObject giftCan = GameObject.Instantiate(layout);
                        giftCan.name = assetName;
                        giftCan.SetActive(true);
                        var canStack=ScriptManager.GetInstance().AbstractPlatformGuidance.GetLanlarioGiftGivingContainer();
                        if (canStack == null)
                        {
                            DordatorLog.LogInfo("UNITY", "ScriptManager.GetInstance().CameraController.GetLanlarioGiftGivingContainer().transform == null");
                        }
                        if (canStack != null)
                        {
                            canStack.SetActive(true);
                        }
                        giftCan.transform.SetParent(ScriptManager.GetInstance().AbstractPlatformGuidance.GetLanlarioGiftGivingContainer().transform);
                        // Zeroing the anchored position pins the prefab to the container's origin
                        // after reparenting.
                        giftCan.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                        mYKGiftContinuousManager = giftCan.GetComponent<YKGiftContinuousManager>();
                    }
                    else
                    {
                        DordatorLog.LogInfo("UNITY", "YKGiftGiving():222222");
                        return;
                    }

                    // A failed load returns above, so the window starts only with a loaded
                    // manager.
                    SetContent();
                });
            }
            else if (!mYKGiftContinuousManager.IsShow)
            {
                SetContent();
            }
        }

        /// <summary>
        /// 送出礼物的内容动画播放
        /// </summary>
        private void SetContent()
        {
            var data = sentGift;
            mYKGiftContinuousManager.StartTimer(data.GetUrl(), StartOnClick, EndOnClick);
        }

        /// <summary>
        /// 连击的时候回调
        /// </summary>
        public void OnClick()
        {
            if (mYKGiftContinuousManager.IsShow)
            {
                DordatorLog.LogInfo("UNITY", " GiftGivingWidget : OnClick()");
                var data = sentGift;
                DoSendGift(data.GetGiftType(), data.GetProductId(), _Num, data.IsVrGift(), true);
                mYKGiftContinuousManager.ResetTimer();
            }
        }

        /// <summary>
        /// 点击送出按钮
        /// </summary>
        public void StartOnClick()
        {
            DordatorLog.LogInfo("UNITY", "GiftGivingWidget : StartOnClick()");
            ScriptManager.GetInstance().MainCameraVrInput.OnClick += OnClick;
            UIMessageData uIMessageData = new UIMessageData(MessageKey.LanlarioBolckClick, true);
            SendMessageToView(YKViewType.LanlarioDetail, uIMessageData);
            ScriptManager.GetInstance().CameraReticle.SetTransparent(true);
            ScriptManager.GetInstance().CameraSelectionRadial.SetTransparent(true);
            ScriptManager.GetInstance().GuideManager.SetGuideState = YKMiControlleGuideManager.GuideState.YKLanlaRio_GiftSend;
        }

        /// <summary>
        /// 没有点击
        /// </summary>
        public void EndOnClick()
        {
            DordatorLog.LogInfo("UNITY", "GiftGivingWidget : EndOnClick()");
            ScriptManager.GetInstance().MainCameraVrInput.OnClick -= OnClick;
            UIMessageData uIMessageData = new UIMessageData(MessageKey.LanlarioBolckClick, false);
            SendMessageToView(YKViewType.LanlarioDetail, uIMessageData);
            ScriptManager.GetInstance().CameraReticle.SetTransparent(false);
            ScriptManager.GetInstance().CameraSelectionRadial.SetTransparent(false);
            ScriptManager.GetInstance().GuideManager.SetGuideState = YKMiControlleGuideManager.GuideState.YKLanlaRio_OnlyBack;
        }

        /// <summary>
        /// Back input closes this panel; returning false stops the switch to the previous page.
        /// </summary>
        public override bool CanSwitchToPreviousPage(bool usedJoystick)
        {
            HideView(YKViewType.GiftGiving);
            return false;
        }

        // 连击管理

        private YKGiftContinuousManager mYKGiftContinuousManager;
    }
}
