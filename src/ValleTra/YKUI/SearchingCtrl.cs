/*
 * Runs a voice-search panel. OnShow checks network reachability, fills the hot-word and history
 * slots from ProxyServer, plays a prompt, and subscribes to the speech recognition service after
 * half a second. Recognition results are handled in a callback registered with the game-object
 * service. Several paths end in OnSearchText, which hides this view and opens the search result
 * view: a final result, a partial result past 16 characters, the stop button, or a tapped history
 * or hot word. mIsVoiceListening keeps subscribe and unsubscribe paired, and is_NetError records
 * whether the network-error UI is showing so that listening is not restarted.
 */
namespace ValleTra.YKUI {
	using HotWordsItem = ValleTra.DordatorVideo.HotWordsItem;
	using UnityEngine;
	using UnityEngine.UI;
	using VRStandardAssets.Menu;

	public class SearchingCtrl : YKBaseView {
		private SearchingView _searchView;
		private ASRService _ASRService;

		private float _hotRectDefaultX = 0.385f;
		/// <summary>
		/// Latest recognized text. It is cleared on show and on a recognition error; if it is still
		/// empty when listening ends, listening restarts.
		/// </summary>
		private string _recognizedVoice = string.Empty;
		private float _hotRectAlignX;

		Color _redColor;
		Color _greenColor;
		/// <summary>
		/// Set by the first real recognition callback of a round so the recognizing layout is
		/// applied once; cleared when a search is triggered or an error arrives.
		/// </summary>
		private bool _voiceCallbackHappen;
		/// <summary>
		/// Guards the OnResult subscription so ListenVoice cannot add OnVoiceResult twice and have
		/// each result handled twice.
		/// </summary>
		private bool mIsVoiceListening; // 是否正在监听,

		/// <summary>
		/// Matched as substrings of ResultString. The error branch lowercases the text first; the
		/// filter at the top of OnVoiceResult does not.
		/// </summary>
		private static string ERROR_NETWORK = "network";
		private static string ERROR_EMPTY = "empty";
		private static string ERROR_PERMISSION = "permission";

		private bool is_NetError;

		public override void OnCreate() {
			// Each history and hot menu is wired with the Text at the same index as its parameter.
			// The click handlers find that index again, so each text list must be at least as long
			// as its menu list.
			_searchView = viewGameobject.AddComponent<SearchingView>();
			_ASRService = VRServiceManager.GetASRService();
			_ASRService.setProcessDelay(0);

			var viewCenter = viewTransform.localPosition;
			// Pushes the panel to a fixed depth of 698 in local space.
			viewCenter.z = 698;
			viewTransform.localPosition = viewCenter;

			_searchView._closeSearchBtn.SetOnSelected(_searchView._closeSearchBtn, OnClickClose);
			_searchView._stopSearchBtn.SetOnSelected(_searchView._stopSearchBtn, OnStop);

			_redColor = ColorUtil.ParseColor("#EF576CFF");
			_greenColor = ColorUtil.ParseColor("#5EAAF5FF");

			for (var i = 0; i < _searchView._historyMenuList.Count; i++) {
				_searchView._historyMenuList[i].SetOnSelected(_searchView._historyTextList[i], OnSearchTextHistory);
			}

			for (var i = 0; i < _searchView._hotMenuList.Count; i++) {
				_searchView._hotMenuList[i].SetOnSelected(_searchView._hotTextList[i], OnSearchTextHot);
			}

			_searchView._delectHistoryBtn.SetOnSelected(_searchView._delectHistoryBtn, OnDeleteHistory);
			UIStateNetError(false);
		}

		private void OnClickClose(object param) {
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(StatisticsWidgetName, "function", "shutdown");
			SwitchToPreviousPage();
		}

		private void OnStop(object param) {
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(
				StatisticsWidgetName, "searchListen", "stopListen");
			// Searches with whatever partial text has arrived so far. If nothing was recognized,
			// this only hides the animation.
			StopRecognizeAndTrigSearch(_recognizedVoice);
		}

		private TipManager tips {
			get { return ScriptManager.GetInstance().TipMgr; }
		}

		private void OnVoiceResult(ASRService.ASRResult result) {
			VRServiceManager.GetGameObjectService().RegisterEventAction(0, param => {
				// The first callback of a round that carries actual recognition output switches to
				// the recognizing layout. Wave, state, ready, timeout and download-failure results
				// do not count, and neither does text containing an error marker.
				if (result.ResultType != ASRService.ASRResultType.ResultListenWave
				    && result.ResultType != ASRService.ASRResultType.ResultState
				    && result.ResultType != ASRService.ASRResultType.ResultReady
				    && result.ResultType != ASRService.ASRResultType.ResultDownloadFailed
				    && result.ResultType != ASRService.ASRResultType.ResultInputTimeout
				    && !_voiceCallbackHappen
				    && !result.ResultString.Contains(ERROR_NETWORK)
				    && !result.ResultString.Contains(ERROR_EMPTY)
				    && !result.ResultString.Contains(ERROR_PERMISSION)) {
					UIStateSpeakRecognizing();
					_voiceCallbackHappen = true;
				}

				switch (result.ResultType) {
					case ASRService.ASRResultType.ResultReady:
						//准备就绪
						ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
						ShowAnimatorPleaseSpk();
						break;
					case ASRService.ASRResultType.ResultDownloadFailed:
						ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
						UiNetError();
						EndListening();
						break;
					case ASRService.ASRResultType.ResultNormal:
						_recognizedVoice = result.ResultString;
						if (!string.IsNullOrEmpty(_recognizedVoice)) {
							AudioManager.Instance().PlayVoiceSearch();
							HideAnimator();
							StopRecognizeAndTrigSearch(result.ResultString);
						}

						break;
					case ASRService.ASRResultType.ResultPartial:
						ShowAnimatorRecognizing();
						// The check uses the text stored by the previous partial. For example, a
						// 20-character partial is still shown, and the next partial then triggers
						// a search with its first 16 characters.
						if (_recognizedVoice.Length <= 16) {
							// Invalid partial strings are skipped, which keeps the last valid text
							// on screen.
							if (StringUtil.IsValid(result.ResultString)) {
								_recognizedVoice = result.ResultString;

								_searchView._searchIconVoiceIcon.enabled = false;
								_searchView._recognitionText.gameObject.SetActive(true);
								_searchView._recognitionText.text = _recognizedVoice;

								UIStateSpeakRecognizing();
								ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
							}
						} else {
							StopRecognizeAndTrigSearch(_recognizedVoice.Substring(0, 16));
						}

						break;
					case ASRService.ASRResultType.ResultError:
						// Clearing the text lets a later end-of-listening state restart the
						// listener, and clearing the flag lets the next result re-enter the
						// recognizing layout.
						_recognizedVoice = string.Empty;
						_voiceCallbackHappen = false;
						// A network error ends listening. Empty errors restart it through
						// TryListening, a permission error is reported and ends it, and any other
						// error is ignored.
						if (result.ResultString.ToLower().Contains(ERROR_NETWORK)) {
							ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
							UiNetError();
							EndListening();

						} else if (result.ResultString.ToLower().Contains(ERROR_EMPTY)) {
							TryListening();
						} else if (result.ResultString.ToLower().Contains(ERROR_PERMISSION)) {
							new Toast(YKPageType.None).Show("没有麦克风权限");
							HideAnimator();
							EndListening();
						}
						break;
					case ASRService.ASRResultType.ResultState:
						string state = result.ResultString.ToLower();
						// When a round ends with no text and no network error, listening restarts,
						// so silence keeps the panel listening.
						if (state.Equals("监听结束")) {
							if (_recognizedVoice.Length == 0 && !IsNetError) {
								TryListening();
							}
						}

						break;
					case ASRService.ASRResultType.ResultListenWave:
						// The wave level arrives as text. It is parsed as a float and truncated to
						// an int to drive the animation.
						_searchView._voiceAnimation._asrValue = (int)float.Parse(result.ResultString);
						break;
					case ASRService.ASRResultType.ResultInputTimeout:
						break;
					default:
						break;
				}
			}, result);
		}

		private void StopRecognizeAndTrigSearch(string searchText) {
			HideAnimator();
			_voiceCallbackHappen = false;
			if (searchText.Length > 0) {
				OnSearchText(searchText);
			}
		}

		/// <summary>
		/// Finds the index of the tapped Text and reads the history keyword at that index; the
		/// statistic position is 1-based. If no slot matches, the search text stays empty.
		/// </summary>
		private void OnSearchTextHistory(object obj) {
			var btn = obj as Text;
			var historyList = ProxyServer.Inst.GetSearchHistory();
			var searchText = string.Empty;
			for (int i = 0; i < _searchView._historyTextList.Count; i++) {
				if (_searchView._historyTextList[i] == btn) {
					searchText = historyList[i].keyword;
					YKStatisticMgr.GetInstance().GetStatisticBase()
						.OnRseatClickWithPosition(StatisticsWidgetName, "searchListen", "searchHistory", (i + 1).ToString());
					break;
				}
			}

			OnSearchText(searchText);
		}

		/// <summary>
		/// Works like OnSearchTextHistory but reads the content of the hot word at the matched
		/// index.
		/// </summary>
		private void OnSearchTextHot(object obj) {
			var btn = obj as Text;
			var hotWords = ProxyServer.Inst.GetHotWords();
			var searchText = string.Empty;
			for (var i = 0; i < _searchView._hotTextList.Count; i++) {
				if (_searchView._hotTextList[i] != btn) {
					continue;
				}

				searchText = hotWords[i].content;
				YKStatisticMgr.GetInstance().GetStatisticBase()
					.OnRseatClickWithPosition(StatisticsWidgetName, "searchListen", "searchHot", (i + 1).ToString());
				break;
			}

			OnSearchText(searchText);
		}

		private void OnDeleteHistory(object obj) {
			ProxyServer.Inst.ClearSearchHistory();
			YKStatisticMgr.GetInstance().GetStatisticBase()
				.OnRseatClick(StatisticsWidgetName, "searchListen", "searchClear");
			// With the history cleared, the first-time layout hides the history area and centers
			// the hot words.
			UIStateSpeakingFirstTime();
			new Toast(YKPageType.None).Show("删除成功");
		}

		void OnSearchText(string text) {
			// This view is hidden before the result view opens. The text and this view's type
			// travel in the ViewData.
			HideView(ViewType);
			var viewData = new ViewData(text, YKPageType.SearchPage, YKViewType.SearchingView);
			OpenView(YKViewType.SearchResultView, viewData);
		}

		public override void OnKill() {
			EndListening();
			base.OnKill();
		}

		public override void OnHide() {
			// Reverses OnShow: hides the panel, restores the scene color, drops the cancel handler
			// registered there, and stops listening.
			_searchView.gameObject.SetActive(false);

			ScriptManager.GetInstance().ThreeDScene.ResetHomeBoxColor();

			VRServiceManager.GetMessageService().UnregisterMessageReceiver("HandleJoystickCancel", OnGlobalCancel);
			EndListening();
		}

		private void ListenVoice() {
			if (!mIsVoiceListening && _ASRService != null) {
				_ASRService.OnResult += OnVoiceResult;
				_ASRService.ListenVoice();
				mIsVoiceListening = true;
			}
		}

		private void EndListening() {
			if (mIsVoiceListening && _ASRService != null) {
				_ASRService.OnResult -= OnVoiceResult;
				_ASRService.QuitVoice();
				mIsVoiceListening = false;
			}
		}

		/// <summary>
		/// Listening restarts half a second later through a coroutine on the view component. Unity
		/// stops such coroutines if that component's game object is deactivated first.
		/// </summary>
		private void TryListening() {
			EndListening();
			_searchView.StartCoroutine(ListenVoiceDelay());
		}

		private void OnGlobalCancel(object obj) {
			// The cancel is only recorded when the current page has no popup open.
			if (YKPageManager.GetInstance().GetCurrentBasePage().HasViewPop()) {
				return;
			}
			YKStatisticMgr.GetInstance().GetStatisticBase()
				.OnRseatClick("search_pg", "function", "control_shutdown");
		}

		public override void OnShow(ViewData data) {
			_searchView.gameObject.SetActive(true);

			// Recognition timeout setting applied each time the panel is shown.
			_ASRService.SetOverTime(5000);

			ScriptManager
				.GetInstance()
				.ThreeDScene
				.TurnDark(new Color32(128, 128, 128, 128));

			VRServiceManager.GetMessageService()
			                .RegisterMessageReceiver("HandleJoystickCancel", OnGlobalCancel);

			_recognizedVoice = string.Empty;
			CheckNetworkState();
		}

		/// <summary>
		/// When offline, the panel is hidden and the common error view opens with code 11 and
		/// ReloadData as its retry action. Otherwise the block is logged, the panel is shown and
		/// listening begins.
		/// </summary>
		private void CheckNetworkState() {
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				new Toast(YKPageType.None).Show("网络异常，请检查");
				_searchView.gameObject.SetActive(false);
				var errorInfo = new ErrorInfo(11, ReloadData);
				var viewData = new ViewData(errorInfo, YKPageType.None, YKViewType.None);
				OpenView(YKViewType.CommonErrorView, viewData);
				ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
				return;
			}

			YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("searchListen");
			_searchView.gameObject.SetActive(true);
			OnListening();
		}

		/// <summary>
		/// Retry from the error view: restarts the loading animation, closes the error view and
		/// repeats the reachability check.
		/// </summary>
		private void ReloadData() {
			ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);
			HideView(YKViewType.CommonErrorView);
			CheckNetworkState();
		}

		public override string AbName {
			get { return "yk_searchWidget"; }
		}

		public override string AssetName {
			get { return "searchingView"; }
		}

		public string StatisticsWidgetName {
			get { return "search_pg"; }
		}

		private void OnListening() {
			ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);
			// On first use, only hot words are loaded and first use is recorded. Later uses also
			// load history, whose callback can fall back to the first-time layout when the history
			// is empty.
			if (SearchModel.GetInstance.GetIsFirstUseSearch()) {
				UIStateSpeakingFirstTime();
				GetHotWords();
				SearchModel.GetInstance.RecordUseSearch(true);
			} else {
				UIStateSpeakingNonFirstTime();
				GetHotWords();
				GetHistoryWords();
			}

			ShowAnimatorPleaseSpk();
			AudioManager.Instance().PlayVoiceSearch();
			_searchView.StartCoroutine(ListenVoiceDelay());
		}

		private System.Collections.IEnumerator ListenVoiceDelay() {
			yield return new WaitForSeconds(0.5f);
			ListenVoice();
		}

		private void GetHotWords() {
			var token = ProxyServer.Inst.GetToken();
			ProxyServer.Inst.PrepareHotWords(token, PrepareHotWordsDoneCallback);
		}

		private void PrepareHotWordsDoneCallback(uint token, int ret) {
			// The token and result code are not checked; the ProxyServer list is read directly. A
			// null list hides the whole hot-word area.
			var hotWords = ProxyServer.Inst.GetHotWords();
			if (hotWords == null) { //所有热词都为空
				_searchView.hotWordVisiable = false;
				return;
			}

			_searchView.hotWordVisiable = true;
			for (var i = 0; i < _searchView._hotBgList.Count; i++) {
				if (i < hotWords.Count) {
					var hotWord = hotWords[i];
					_searchView._hotBgList[i].gameObject.SetActive(true);
					_searchView._hotTextList[i].text = hotWord.content;
					_searchView._hotTextList[i].gameObject.SetActive(true);
					// A state of 0 hides the arrow. A state of 1 colors it red, and any other
					// state colors it green.
					_searchView._hotArrowIconList[i].gameObject.SetActive(!(hotWord.state == 0));
					_searchView._hotArrowIconList[i].color = hotWord.state == 1 ? _redColor : _greenColor;
					_searchView._hotColliderList[i].enabled = true;
				} else {
					// Extra slots beyond the list length have their text hidden and their collider
					// disabled, so they cannot be selected.
					_searchView._hotTextList[i].gameObject.SetActive(false);
					_searchView._hotColliderList[i].enabled = false;
				}
			}
		}

		private void GetHistoryWords() {
			var token = ProxyServer.Inst.GetToken();
			ProxyServer.Inst.PrepareSearchHistory(token, PrepareSearchHistoryCallback);
		}

		private void PrepareSearchHistoryCallback(uint token, int ret) {
			var hisList = ProxyServer.Inst.GetSearchHistory();
			// An empty or null history switches to the first-time layout before hiding the history
			// area.
			if (hisList == null || hisList.Count == 0) { //历史记录为空
				UIStateSpeakingFirstTime();
				_searchView.historyWordVisiable = false;
				return;
			}

			_searchView.historyWordVisiable = true;
			for (var i = 0; i < _searchView._historyImageList.Count; i++) {
				if (i < hisList.Count) {
					_searchView._historyImageList[i].gameObject.SetActive(true);
					_searchView._historyTextList[i].text = hisList[i].keyword;
					_searchView._historyTextList[i].gameObject.SetActive(true);
					_searchView._historyColliderList[i].enabled = true;
				} else {
					_searchView._historyTextList[i].gameObject.SetActive(false);
					_searchView._historyColliderList[i].enabled = false;
				}
			}
		}

		private void ShowAnimatorPleaseSpk() {
			_searchView._voiceAnimation.enabled = true;
			_searchView._voiceText.text = "请说话";
			UIStateNetError(false);
		}

		private void ShowAnimatorRecognizing() {
			_searchView._voiceText.text = "识别中";
		}

		private void HideAnimator() {
			_searchView._voiceAnimation.enabled = false;
			// The prompt text is reset here as well, so the next round starts with the speak
			// prompt.
			_searchView._voiceText.text = "请说话";
		}

		private void UIStateSpeakRecognizing() {
			_searchView._searchIconVoiceIcon.enabled = true;
			_searchView._voiceAnimation.gameObject.SetActive(true);
			_searchView.historyWordVisiable = false;
			_searchView.hotWordVisiable = false;
			_searchView._recognitionText.gameObject.SetActive(true);
			_searchView.recognitionBtnVisiable = true;
			_searchView._launcherBtnBg.gameObject.SetActive(true);
		}

		private void UIStateSpeakingFirstTime() {
			// During a network error the voice icon and animation are left alone, so the error
			// icon set by UIStateNetError stays visible.
			if (!is_NetError) {
				HideAnimator();
				_searchView._searchIconVoiceIcon.enabled = true;
				_searchView._voiceAnimation.gameObject.SetActive(true);
				_searchView._recognitionText.gameObject.SetActive(false);
				_searchView.recognitionBtnVisiable = false;
			}

			_searchView.historyWordVisiable = false;
			_searchView.hotWordVisiable = true;
			_searchView._launcherBtnBg.gameObject.SetActive(true);
			_searchView.centerHotWord = true;
		}

		private void UIStateSpeakingNonFirstTime() {
			_searchView._searchIconVoiceIcon.enabled = true;
			_searchView._voiceAnimation.gameObject.SetActive(true);
			_searchView.historyWordVisiable = true;
			_searchView.hotWordVisiable = true;
			_searchView._recognitionText.gameObject.SetActive(false);
			_searchView.recognitionBtnVisiable = false;
			_searchView._launcherBtnBg.gameObject.SetActive(true);
			_searchView.centerHotWord = false;
		}
	
		private void UiNetError() {
			_searchView._voiceAnimation.gameObject.SetActive(false);
			// Hides the animation and prompt text, then switches the icons to their error state.
			_searchView._voiceText.enabled = false;
			UIStateNetError(true);
		}

		private void UIStateNetError(bool isNetError) {
			// The view may not exist yet, in which case the view status is logged and no state
			// changes.
			if (_searchView == null) {
				DordatorLog.LogError(SearchModel.LOG_SEARCH, $"当前view状态 = ({ViewStatus})", false);
				return;
			}
			is_NetError = isNetError;
			_searchView._searchIconVoiceIcon.enabled = !isNetError;
			_searchView._searchNetErrorIcon.gameObject.SetActive(isNetError);
			_searchView._netErrorText.enabled = isNetError;
		}

		public override void OnBack() {
			// Returning to this view reruns the full show sequence with no data, including the
			// network check and the restart of listening.
			OnShow(null);
			base.OnBack();
		}

        private bool IsNetError {
			get { return is_NetError; }
		}
	}
}
