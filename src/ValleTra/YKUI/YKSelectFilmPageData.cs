/*
 * Loads the film-selection page list. GetNavListData first asks the panorama filter manager for
 * data. On success it takes a fresh token and asks ProxyServer to prepare the nav list.
 * OnTokenDown ignores replies for older tokens, then checks reachability and the error code, and
 * either fires onNavListDataError or stores the list with an identity display order and fires
 * onNavListDataDone. Both callbacks receive the cached list's expired flag as isReset.
 * GetLeftAndRightPage finds the pages shown beside a given page.
 */
namespace ValleTra.YKUI {
	using System.Collections.Generic;
	using UnityEngine;

	public class YKSelectFilmPageData : YkBasePageData {
		public const string LOG_SELECTFILM = "selectfilm";

		public OnPageListDataDone onNavListDataDone;

		public OnPageListDataDone onNavListDataError;

		/// <summary>
		/// Token of the latest nav list request; replies carrying another token are dropped.
		/// </summary>
		private uint _token;

		private Scroll3DData _scrollData = new Scroll3DData();

		private TitleModuleInfo _titleInfo;

		/// <summary>
		/// Whether ProxyServer's cached nav list had expired; it is sent to both callbacks as
		/// isReset.
		/// </summary>
		private bool expired;

		public delegate void OnPageListDataDone(Scroll3DData data, bool isReset);

		public YKSelectFilmPageData() {
		}

		private void GetCurrentIndexAry() {
			int _count = _scrollData.mPageDataList.Count;
			const int maxKeepCount = 2;
			var revAry = new List<int>();
			var normalAry = new List<int>();
			var reverseFlag = false;
			for (var i = 0; i < _count; i++) {
				if (reverseFlag) {
					revAry.Add(i);
				} else {
					normalAry.Add(i);
				}

				reverseFlag = !reverseFlag;
			}

			revAry.Reverse();
			while (revAry.Count > maxKeepCount) {
				var tmpIdx = revAry[0];
				revAry.RemoveAt(0);
				normalAry.Add(tmpIdx);
			}

			revAry.AddRange(normalAry);
			_scrollData.indexAry = revAry;
		}

		/// <summary>
		/// Display order matching list order; for example, 3 pages give [0, 1, 2].
		/// </summary>
		private void GetCurrentIndex() {
			var normalAry = new List<int>();
			var _count = _scrollData.mPageDataList.Count;
			for (var i = 0; i < _count; i++) {
				normalAry.Add(i);
			}

			_scrollData.indexAry = normalAry;
		}

		public TitleModuleInfo titleInfo {
			get {
				if (_titleInfo == null) {
					_titleInfo = new TitleModuleInfo();
				}

				return _titleInfo;
			}
		}

		public void GetNavListData() {
			ScriptManager.GetInstance().PanoramaFilterlMgr.GetData(errorCode => {
				if (errorCode != 0) {
					// Code 11 also shows a network toast. Any nonzero code fires the error
					// callback with the current, possibly stale, scroll data.
					if (errorCode == 11) {
						new Toast(YKPageType.None).Show("网络异常，请检查");
					}

					if (onNavListDataError != null) {
						onNavListDataError.Invoke(_scrollData, expired);
					}
				} else {
					GeRealListData();
				}
			});
		}

		private void GeRealListData() {
			_token = ProxyServer.Inst.GetToken();
			// The cached list is read here only for its expired flag. IsNewPlayer is passed on as
			// 0 or 1.
			ProxyServer.Inst.GetNavList(out expired);
			DordatorLog.LogInfo(LOG_SELECTFILM, $"大厅缓存过期 = ({expired})");
			ProxyServer.Inst.PrepareNavList(_token, OnTokenDown, System.Convert.ToInt32(VRServiceManager.GetSystemInfoService().IsNewPlayer()));
		}

		void OnTokenDown(uint token, int errorCode) {
			if (token != _token) {
				return;
			}

			// A reply counts as an error when the device is offline, even if its error code is 0.
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				new Toast(YKPageType.None).Show("网络异常，请检查");
				if (onNavListDataError != null) {
					onNavListDataError.Invoke(_scrollData, expired);
				}

				return;
			}

			if (errorCode != 0) {
				if (errorCode == 11) {
					new Toast(YKPageType.None).Show("网络异常，请检查");
				}

				if (onNavListDataError != null) {
					onNavListDataError.Invoke(_scrollData, expired);
				}
			} else {
				var res = ProxyServer.Inst.GetNavList();
				// The sandbox menus are built from the same list before it is stored and ordered.
				SandBoxManager.GetInstance.InitSandMenus(res, false);

				_scrollData.mPageDataList = res;
				GetCurrentIndex();
				YKStatisticMgr.GetInstance().GetSelectFilmStatistic().SetStatisticData(_scrollData.mPageDataList, _scrollData.indexAry);
				if (onNavListDataDone != null) {
					onNavListDataDone.Invoke(_scrollData, expired);
				}
			}
		}

		public void GetLeftAndRightPage(int pageId, out PsPage leftPage, out PsPage rightPage) {
			leftPage = null;
			rightPage = null;
			if (_scrollData == null) {
				return;
			}

			// The loop does not stop at a match, so with duplicate ids the last match wins. The
			// neighbours are the positions one below and one above the value returned by
			// GetItemAtIndex.
			for (var i = 0; i < _scrollData.mPageDataList.Count; i++) {
				if (pageId != _scrollData.mPageDataList[i].Id()) {
					continue;
				}

				var showIndex = _scrollData.GetItemAtIndex(i);
				var leftIndex = showIndex - 1;
				var rightIndex = showIndex + 1;
				leftPage = _scrollData.GetPageByIndex(leftIndex);
				rightPage = _scrollData.GetPageByIndex(rightIndex);
			}
		}
	}
}
