/*
 * Drives a download-quality dropdown. SetBitStreamData lays the download manager's stream list
 * onto a fixed pool of radio buttons, picks the starting quality and hands it to
 * YKVideoDownloadManager. Expand shows or hides the option list, the background and the arrow
 * together. A VIP-only quality opens the cashier for a user who is not logged in or not VIP, and
 * clicks the same button again once payment succeeds. A listener for download status changes is
 * armed on enable and again on each episode download click, and it removes itself after its first
 * delivery.
 */
using System;
using System.Collections.Generic;
using LibDordatorPlayerTypes;
using LitJson;
using brariVio;
using static brariVio.VideoStream;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI{
	public class YKVideoEpisodeDefinationPanel : YKVideoDefinationPanel {
		public Image mBackGround;
		private GameObject mBackGroundGo;
		public GameObject mDefinationRoot;
		public Text mTextCurDefination;
		/// <summary>
		/// Tracks the last value passed to Expand; OnClickDefination flips it, so the list, arrow
		/// and background must only change through Expand to stay in step with it.
		/// </summary>
		private bool isExpand = false;
		public ArrowButton mMenuButton;
		public RectTransform mArrowIconRectTransform;
		public DownLoadDefinationRadioBtn[] buttons;
		public VRStandardAssets.Menu.MenuButton BgMenuButton;
		/// <summary>
		/// Buttons in use for the current stream list, in stream order, so entry i pairs with
		/// videoStreamList[i]; it is cleared and refilled on every SetBitStreamData.
		/// </summary>
		private List<DownLoadDefinationRadioBtn> curentButtonlist = new List<DownLoadDefinationRadioBtn>();

		/// <summary>
		/// The background is shown only while the list is expanded, and selecting it collapses the
		/// list.
		/// </summary>
		void Awake() {
			mMenuButton.UseSelectionFreeze = false;
			mMenuButton.OnClick = OnClickDefination;
			BgMenuButton.SetOnSelected(null, OnClickBg);
			mBackGroundGo = mBackGround.gameObject;
		}

		//是否展开选择清晰度
		public void Expand(bool expand) {
		    isExpand = expand;
			mDefinationRoot.SetActiveBetter(expand);
			// Expanded leaves the arrow at zero rotation; collapsed turns it 180 degrees about z
			// through _arrowIcon, a field initializer that is already set when Awake runs.
			mArrowIconRectTransform.localEulerAngles = expand ? Vector3.zero : _arrowIcon;
			mBackGroundGo.SetActiveBetter(expand);
		}

		/// <summary>
		/// Hiding always collapses the list, so the panel reopens closed.
		/// </summary>
		public override void Hide(){
			base.Hide();
			Expand(false);
		}

		private void OnHoverDefination(object data) {
			
		}

		private void OnHoverOutDefination(object data) {
			
		}

		private Vector3 _arrowIcon = new Vector3(0, 0, 180);

		protected override void OnEnable() {
			base.OnEnable();
			VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DownloadStatusChangeForUI, OnDownloadStatusChangeForUI);
			VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.ClickEpisodeTryDownload, OnClickEpisodeTryToDownload);
		}

		protected override void OnDisable() {
			base.OnDisable();
			// A disabled panel stops receiving both messages; the status receiver may already be
			// gone because its handler removes itself.
			VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.ClickEpisodeTryDownload, OnClickEpisodeTryToDownload);
			VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DownloadStatusChangeForUI, OnDownloadStatusChangeForUI);
		}

		/// <summary>
		/// Re-arms the status listener after an episode download click, because
		/// OnDownloadStatusChangeForUI unregisters itself on each delivery.
		/// </summary>
		void OnClickEpisodeTryToDownload(object obj)
		{
			VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DownloadStatusChangeForUI, OnDownloadStatusChangeForUI);
		}

		protected override void OnDownloadStatusChangeForUI(object obj) {
			// The handler removes itself first, so only the first status change after each arming
			// reaches the code below.
			VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DownloadStatusChangeForUI, OnDownloadStatusChangeForUI);

			// The first-success guide message goes out only when the manager's IsFirstDownloadSuc
			// flag is already set.
			if (YKVideoDownloadManager.Ins.IsFirstDownloadSuc) {
				YKVideoDownloadManager.Ins.IsFirstDownloadSuc = true;
				VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.ShowDownloadFirstSucGuide, null);
			}
		}

		/// <summary>
		/// Choosing a quality to download collapses the list.
		/// </summary>
		protected override void OnChangeDefinationToDownLoad(YKBitStreamItemUIData uidata) {
		    Expand(false);
		}

		private void OnClickDefination(GameObject go){
			this.Expand(!isExpand);

			YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickDownloadControl(YKVideoPlayStatistic.DownLoadRseat.clarify);
			// Keeps the toggle clickable after each click, so the list can be closed again the
			// same way.
			mMenuButton.SetInteractable(true);
		} 

        void OnClickBg(System.Object data)
        {
            this.Expand(false);
        }

	    protected override void OnChangeDefinationName(string definationName) {
		    // Wraps the name in a rich-text colour tag: "HD" becomes <color=#1B9EFF>HD</color>.
		    mTextCurDefination.text = string.Format("<color=#1B9EFF>{0}</color>", definationName); 
	    }

		public override void SetBitStreamData(IBitStreamDownLoad bitData,
			uint defaultPlayerStream,CodecType currentCodecType,bool isMovie,bool isPanorama,bool is3d,bool isLive,bool defaultStreamIsVip){
			// The switch button beside the list is shown only when the page data asks for it. Its
			// handlers are wired, and OnOut(null) sets its starting not-hovered look.
			_menuButtonGameObject.SetActiveBetter(PageData.IfShowDownloadDolbySwitchButton);
			_menuButton.SetOnSelected(null,OnPointerClick);
			_menuButton.SetOnOut(null,OnOut);
			_menuButton.SetOnOver(null,OnOver);
			ViewUtil.SetVipConner(PageData.IsSportVideoNow ? AppCtrlType.SportVip : AppCtrlType.VRVip, DobiVipiImage);
			OnOut(null);

		    List<VideoStreamData> videoStreamList = YKVideoDownloadManager.Ins.CurVideoStreamListData;
		    VideoStreamData lastUI = null;
		    curentButtonlist.Clear();

                    // When the default stream is VIP and the user is logged out or not VIP, the
                    // default moves to the first non-VIP stream in list order. If every stream is
                    // VIP, it stays unchanged. The log records the value before and after.
                    if (defaultStreamIsVip)
			{
				if (!IsLogin||!IsVip)
				{
					uint preStream = defaultPlayerStream;
					for (int i = 0; i < videoStreamList.Count; i++)
					{
						if (!videoStreamList[i].mIsVip)
						{
							defaultPlayerStream = (uint)videoStreamList[i].mDefinition;
							break;
						}
					}
					DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownload, 
						string.Format("SetBitStreamData() defaultStreamIsVip login={0},isvip={1},pre={2},cur={3}", 
							IsLogin,
							IsVip,
							preStream,
							defaultPlayerStream));
				}
			}


            int j = 0;
			int videoStreamCount =  videoStreamList.Count;
			// The last button in the pool is kept for the final stream. It is hidden here and is
			// placed and shown in the loop only when a stream needs it.
			if (buttons.Length > 0) buttons[buttons.Length-1].gameObject.SetActive(false);
			// Example with 5 buttons and 3 streams: j=0 and j=1 show buttons 0 and 1; j=2 moves
			// button 4 to button 2's spot, shows it and hides button 2; j=3 hides button 3. This
			// yields [b0, b1, b4]. With 0 streams every button stays hidden and the list is empty.
			for (; j < buttons.Length-1; j++)
			{
				//如果UI数量大于视频码流数量
				if (j < videoStreamCount-1) {
					buttons[j].gameObject.SetActive(true);
					curentButtonlist.Add(buttons[j]);
				} else if (j == videoStreamCount-1) { //小于则重新排列控件
					curentButtonlist.Add(buttons[buttons.Length-1]);
					buttons[buttons.Length-1].transform.position = buttons[j].transform.position;
					buttons[buttons.Length-1].gameObject.SetActive(true);
					buttons[j].gameObject.SetActive(false);
				}else{
					buttons[j].gameObject.SetActive(false);
				}

			}
			// mMenuButtons now holds exactly the buttons in use; the fallback below indexes it
			// alongside videoStreamList.
			mMenuButtons.Clear();
			mMenuButtons.AddRange(curentButtonlist);
			for (int i = 0; i < curentButtonlist.Count; i++) {
				DownLoadDefinationRadioBtn radioButton = curentButtonlist[i];
				VideoStreamData newUIData = videoStreamList[i];

					// Matches each stream's definition and codec against the default stream and
					// codec, taking the panorama, 3D and live flags into account. Every matching
					// button is shown checked, while lastUI ends as the last match.
					bool isSame =  brariVio.Tools.VideoPlayTools.CheckSameDefinitionRange(
						videoStreamList[i].mDefinition,
						videoStreamList[i].mCodecType,
						(int)defaultPlayerStream,
						currentCodecType,
						isPanorama,
						is3d,
						isLive);
                        if (isSame){
                            lastUI = videoStreamList[i];
                            OnChangeDefinationName(newUIData.mShowName);
                        }

						radioButton.SetTitle(newUIData.mShowName);
						radioButton.Interactable = true;
						radioButton.SetShowIsCheck(isSame);
						radioButton.VipTip.SetActiveBetter(videoStreamList[i].mIsVip);
						ViewUtil.SetVipConner(PageData.IsSportVideoNow ? AppCtrlType.SportVip : AppCtrlType.VRVip, radioButton.VipTip.GetComponent<Image>());

						// VIP streams are gated: the delegate runs on each selection attempt and
						// records the statistic first.
						if (videoStreamList[i].mIsVip)
						{
							radioButton.canSelectDelegate = delegate()
							{
								if (isMovie)
								{
									YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(StatisticUtil.GetStatisticCurrentPlayVideoType, "download", "download", string.Empty);
								}
								else
								{
									YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickDownloadControl(YKVideoPlayStatistic.DownLoadRseat.clarifySelected);
								}
								
								// Selection is allowed only when logged in and VIP. Otherwise the
								// cashier opens and false blocks the selection for now.
								if (IsLogin && IsVip)
								{
									return true;
								}
								else
								{
									CashierAgent.instance.OpenVipCashier(PageData.IsSportVideoNow ? CashierType.SPORT_VIP_CASHIER : CashierType.VIP_CASHIER, CashierSMSPara.FC_Type.VIP_DOWNLOAD_BITSTREAM, delegate(object bt)
									{
										ECashierStep eCashierStep = (ECashierStep) bt;
										if (eCashierStep == ECashierStep.VIP_CANCEL) return;

										// After VIP_PAID the button is clicked again, so
										// canSelectDelegate runs anew and passes if IsLogin and
										// IsVip now report true.
										if (eCashierStep == ECashierStep.VIP_PAID)
										{
											radioButton.OnPointerClick(null);
										}
										else
										{
											return;
										}
									}, string.Empty);
								}
								return false;
							};
						}
						else
						{
							radioButton.canSelectDelegate = delegate()
							{
								if (isMovie)
								{
									YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(StatisticUtil.GetStatisticCurrentPlayVideoType, "download", "download", string.Empty);
								}
								else
								{
									YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickDownloadControl(YKVideoPlayStatistic.DownLoadRseat.clarifySelected);
								}
								
								return true;

							};

						}

						// Only turning a button on acts: the stream becomes the manager's
						// selection, the list collapses and the label updates.
						radioButton.OnValueChanged = delegate (bool b) {
							if (b) {
								YKVideoDownloadManager.Ins.SetCurSelectedStreamItemData(newUIData);
		                        Expand(false);
		                        OnChangeDefinationName(newUIData.mShowName);
							}
						};
			}
                    // No button matched the default. The fallback takes the first button whose
                    // stream is not VIP, or any stream when IsVip is true; IsLogin is not checked
                    // here. ChooseBtnNoExecuteEvent checks the button without running
                    // OnValueChanged, so the selection is pushed to the manager below.
                    if (lastUI == null)
                    {
                        for (int m = 0; m < mMenuButtons.Count; m++){
                            if(videoStreamList[m].mIsVip && !IsVip)
                                continue;
                            lastUI = videoStreamList[m];
                            RadioButton.ChooseBtnNoExecuteEvent(mMenuButtons[m]);
                            break;
                        }
                    }

                    // With nothing usable, the method logs and returns, leaving the manager's
                    // earlier selection and the label unchanged.
                    if (lastUI == null)
                    {
                        DordatorLog.LogError(YKDebugLogPrefix.s_videoDownload, "YKVideoDefinationPanel::SetBitStreamData Fatal Error Can't find defination in current video list defalutPlayerStream=" + defaultPlayerStream);
                        return;
                    }

                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownload, string.Format("YKVideoDefinationPanel::SetBitStreamData Find Defalut Stream={0}", defaultPlayerStream));

                    // The result, whether matched or from the fallback, becomes the manager's
                    // selection and the label text.
                    YKVideoDownloadManager.Ins.SetCurSelectedStreamItemData(lastUI);
                    OnChangeDefinationName(lastUI.mShowName);
                }



     bool isHasqingxidu(){
        return false;
    }
	}
}
