/*
 * Controls the title bar used above the home, search and my pages. OnCreate adds a PageTitleView
 * to the view object and routes its buttons to page switches, statistics and a long-press log
 * upload. OnShow and OnBack refresh the login layout and listen for user info changes. OnHide
 * stops listening and releases the avatar texture reference. Other views drive the titles through
 * OnMessage: main, left and right titles, the subtitle with its "more" and dislike buttons, and a
 * reset when scrolling begins. A main title that arrives before the view exists is buffered until
 * OnCreate runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    /**
     * 它是首页，搜索页，我的页面的二级页面标题栏
     */
    public class PageTitleCtrl : YKBaseView
    {
        /// <summary>
        /// Set in OnCreate and null before that, which RefreshMainTitle checks.
        /// </summary>
        PageTitleView _pageTitleView;

        PageSubtitleView _subtitleView;

        /// <summary>
        /// Format strings take the count as {0} and a suffix as {1}, both filled by
        /// MoreContainTotal; the string without placeholders is used when there is AI data but no
        /// count to show.
        /// </summary>
        const string _moreStr = "共{0}{1}个视频";
        const string _moreAiStr = "为你推荐";
        const string _moreAiWithCountStr = "为你推荐{0}{1}个视频";

        /// <summary>
        /// Last data from an UpdateSecondTitle message; OnMore and OnDislike read it, so they rely
        /// on that message having arrived first.
        /// </summary>
        private TitleModuleInfo _titleData;
        /// <summary>
        /// Main title received before the view existed; it is applied at the end of OnCreate.
        /// </summary>
        private string _title = string.Empty;

        public PageTitleCtrl()
        {
        }

        public override void OnCreate()
        {
            // AddComponent runs the view's Awake when the object is active, so SubtitleView and
            // the buttons are in place by the next line.
            this._pageTitleView = this.viewGameobject.AddComponent<PageTitleView>();

            this._subtitleView = this._pageTitleView.SubtitleView;

            // Clearing both titles hides their text and backgrounds until a message supplies one.
            this._pageTitleView.mainTitleText = string.Empty;

            this._subtitleView.MainTitle = string.Empty;

            // A single UploadFunction serves both the sign-in icon and the user photo, so a long
            // press on either starts and stops the same timer.
            UploadFunction mUploadFunction = new UploadFunction();

            //点击登录
            this._pageTitleView._loginButton.SetOnSelected(this._pageTitleView._loginButton,OnLogin);
            this._pageTitleView._loginButton.SetLongClickEnter(this._pageTitleView._loginButton, mUploadFunction.OnUploadStart);
            this._pageTitleView._loginButton.SetLongClickEnd(this._pageTitleView._loginButton, mUploadFunction.OnUploadEnd);

            //点击退出登录
            this._pageTitleView._signOutButton.SetOnSelected(this._pageTitleView._signOutButton, OnSignOut);
            this._pageTitleView._signOutButton.SetLongClickEnter(this._pageTitleView._signOutButton, mUploadFunction.OnUploadStart);
            this._pageTitleView._signOutButton.SetLongClickEnd(this._pageTitleView._signOutButton, mUploadFunction.OnUploadEnd);

            //点击搜索
            this._pageTitleView._searchButton.SetOnSelected(this._pageTitleView._searchButton, this.OnSearch);

            //点击历史记录
            this._pageTitleView._historyButton.SetOnSelected(this._pageTitleView._historyButton, this.OnHistory);

            //点击下载列表
            this._pageTitleView._downloadButton.SetOnSelected(this._pageTitleView._downloadButton, this.OnDownload);

            // The subtitle buttons belong to the view's PageSubtitleView.
            this._subtitleView.SecondaryButton.SetOnSelected(this._subtitleView.SecondaryButton, this.OnMore);
            this._subtitleView.DislikeButton.SetOnSelected(this._subtitleView.DislikeButton, this.OnDislike);

            // Applies a main title buffered by RefreshMainTitle before the view existed.
            if (!String.IsNullOrEmpty(this._title))
            {
                this._pageTitleView.mainTitleText = _title;
            }
        }

        /**
     * 判断登录状态的信息
     */
        void OnLoginState()
        {
            // Setting the logged-out layout first and switching only if logged in means each call
            // starts from a known state.
            SetUILogin( false );
            LoginService _loginService = VRServiceManager.GetLoginService();
            //用户已登录
            if (_loginService.IsLogin())
            {
                SetUILogin(true);

                // The VIP badge is set after SetUILogin(true), because that call turns the badge
                // off.
                bool isVip = Passport.PassportUtil.IsVipUser();
                _pageTitleView._vipIcon.SetActive(isVip);
                // The default avatar is shown while the user's photo loads.
                if (this._pageTitleView._userDefaultTexture != null)
                {
                    this._pageTitleView._userIcon.material.mainTexture = this._pageTitleView._userDefaultTexture;
                }
                SetHeadIcon(_loginService.GetPassportUser().GetUserIcon());
            }
            //用户未登录      
            else
            {
                SetDefaultHeadIcon();
            }
        }

        //设置已登录的用户, 优先采用此方法
        void SetUILogin(bool is_login)
        {
            // Logged out shows the sign-in icon and its background; logged in shows the user photo
            // and its background. Both branches hide the VIP badge and leave it to the caller.
            if (!is_login)
            {
                this._pageTitleView._signInIcon.gameObject.SetActive(true);
                this._pageTitleView._signImageBg.gameObject.SetActive(true);
                this._pageTitleView._userBg.gameObject.SetActive(false);
                this._pageTitleView._userIcon.gameObject.SetActive(false);
                this._pageTitleView._vipIcon.SetActive(false);
            }
            else
            {
                this._pageTitleView._signInIcon.gameObject.SetActive(false);
                this._pageTitleView._signImageBg.gameObject.SetActive(false);
                this._pageTitleView._userBg.gameObject.SetActive(true);
                this._pageTitleView._userIcon.gameObject.SetActive(true);
                this._pageTitleView._vipIcon.SetActive(false);
            }
        }

        void SetHeadIcon(string userIcon)
        {
            // The name taken from the URL is passed to the image manager along with the URL.
            string userIconName = ImageUtils.GetImageUrlName(userIcon);

            ImageMgrMono.Inst.PrepareTexture(
                ImageMgrMono.Inst.GetToken(),
                userIconName,
                userIcon,
                delegate (uint token, ImageRef imageRef, PosterImageFlag flag, System.Object obj)
                {
                    // Returns when the view is gone by the time the image callback runs.
                    if (this._pageTitleView == null)
                    {
                        return;
                    }
                    // A loading flag, no flag, or no image reference all fall back to the default
                    // avatar.
                    if (flag == PosterImageFlag.LoadingTexutre || flag == PosterImageFlag.None || imageRef == null)
                    {
                        SetDefaultHeadIcon();
                        return;
                    }

                    var tex = imageRef.Ref();
                    if (tex != null)
                    {
                        this._pageTitleView._userIcon.material.mainTexture = tex;
                    }
                    // Disabling and re-enabling the Image marks it dirty, so it redraws with the
                    // new material texture.
                    this._pageTitleView._userIcon.enabled = false;
                    this._pageTitleView._userIcon.enabled = true;
                },
                null
                );
        }

        void SetDefaultHeadIcon()
        {
            // The cached default is used when present; otherwise the empty sign-in texture is
            // loaded from the common bundle and kept as the default for later calls.
            if (_pageTitleView._userDefaultTexture != null)
            {
                this._pageTitleView._userIcon.material.mainTexture = this._pageTitleView._userDefaultTexture;
            }
            else
            {
                ScriptManager.GetInstance().ResMgr.LoadTexture(
                    "yk_common",
                    "launcherIconSignInEmpty",
                    delegate (UnityEngine.Object objs)
                    {
                        var tex = objs as Texture;
                        this._pageTitleView._userIcon.material.mainTexture = tex;
                        this._pageTitleView._userDefaultTexture = tex;
                    });
            }
        }


        /// <summary>
        /// Records a "mine" function click, then opens My page.
        /// </summary>
        void OnLogin(System.Object param)
        {
            string rpage = YKStatisticMgr.GetInstance().GetSelectFilmStatistic().GetRpage();
            YKStatisticMgr.GetInstance().GetSelectFilmStatistic().ClickFunction("mine");
            SwitchToPage(YKPageType.MyPage , null);
        }

        /// <summary>
        /// The click is always recorded as "mine", but My page opens only while the user is still
        /// logged in.
        /// </summary>
        void OnSignOut(System.Object param)
        {
            YKStatisticMgr.GetInstance().GetSelectFilmStatistic().ClickFunction("mine");
            var _loginService = VRServiceManager.GetLoginService();
            if (_loginService.IsLogin())
            {
                SwitchToPage(YKPageType.MyPage, null);
            }
        }

        //打开历史记录
        void OnHistory(System.Object param)
        {
            //BI
            YKStatisticMgr.GetInstance().GetSelectFilmStatistic().ClickFunction("history");

            SwitchToPage(YKPageType.HistoryPage, null);
        }

        //打开下载管理
        void OnDownload(System.Object param)
        {
            //BI
            YKStatisticMgr.GetInstance().GetSelectFilmStatistic().ClickFunction("download");

            SwitchToPage(YKPageType.DownloadPage, null);

            // With the debug key set, the downloading list is also printed.
            if (YKDebugerConfig.GetInstance().GetDebugKey("debug_printdownloadlist")==true)
            {
               VRServiceManager.GetVideoDownloadService().PrintDownloadingList(true);
            }
        }


        void OnMore(System.Object param)
        {
            // Without connectivity, a toast is shown and nothing else happens.
            if (CheckNetworkState() == false)
            {
                new Toast(YKPageType.None).Show("网络异常，请检查", false, ToastStyleEnum.Normal);
                return;
            }

            SecondViewData secondData = new SecondViewData();
            secondData.data = null;
            // Built from the card of the last UpdateSecondTitle, with no data and index 0.
            secondData.extraCard = this._titleData.card;
            secondData.index = 0;
            secondData.block = this._titleData.card.block;
            secondData.secondParam = this._titleData.BiInfo;

            YKStatisticMgr.GetInstance().GetSecondPageStatistic().SetMoreData(_titleData.card);

            YKStatisticMgr.GetInstance().GetSelectFilmStatistic().ClickMore("more");
            ViewData _viewData = new ViewData(secondData, YKPageType.None, YKViewType.None);
            YKPageManager.GetInstance().SwitchToPage(YKPageType.SecondPage, _viewData);
        }

        void OnDislike(System.Object param)
        {
            if (CheckNetworkState() == false)
            {
                new Toast(YKPageType.None).Show("网络异常，请检查", false, ToastStyleEnum.Normal);
                return;
            }

            // Dislike only acts when the module carries BiInfo; the scroll view receives that
            // BiInfo in the message.
            if (this._titleData.BiInfo != null)
            {
                YKStatisticMgr.GetInstance().GetSelectFilmStatistic().ClickDislike();
                var message = new UIMessageData(MessageKey.OnDislikeClicked, _titleData.BiInfo);
                YKViewManager.GetInstance().SendMessageToView(YKViewType.ScrollView, message);
            }
        }

        void OnSearch(System.Object param)
        {
            CheckHasSystemAllow();
        }

        //进行搜索 主线程
        void CheckHasSystemAllow()
        {
            // Asks for the record-audio permission; search opens from the callback, not from here.
            ScriptManager.GetInstance().MyBasePermission.StartPermission("android.permission.RECORD_AUDIO", new BasePermission.PrivilegeInstance(PermissionCallbackToMainThread));
        }

        void PermissionCallbackToMainThread(int ret)
        {
            // The callback work is queued on the game-object service's Update event, so IntoSearch
            // runs there; search opens whatever value ret has.
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update,
                value =>
                {
                    this.IntoSearch();
                }, null, false);
        }

        void IntoSearch()
        {
            //BI
            YKStatisticMgr.GetInstance().GetSelectFilmStatistic().ClickFunctionSearch("search");
            SwitchToPage(YKPageType.SearchPage, null);
        }

        bool CheckNetworkState()
        {
            // Only NotReachable counts as offline; either carrier or local network reachability
            // passes.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return false;
            }
            return true;
        }

        public override void OnInactive()
        {

        }

        public override void OnHide()
        {
            viewGameobject.SetActive(false);
            // Releases the image manager's reference under the current avatar texture's name,
            // which may also be the default texture's name.
            if ( this._pageTitleView._userIcon.material.mainTexture != null)
            {
                ImageMgrMono.Inst.UnRef(this._pageTitleView._userIcon.material.mainTexture.name);
            }
            // Pairs with the registration made in OnShow and OnBack.
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.UserInfoChange, this.OnUserInfoChange);
        }

        public override void OnShow(ViewData data)
        {
            OnLoginState();
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.UserInfoChange, this.OnUserInfoChange);
        }

        void OnUserInfoChange(object param)
        {
            DordatorLog.LogInfo("PageTitleCtrl", "OnUserInfoChange");
            this.OnLoginState();
        }

        public override void OnBack()
        {
            viewGameobject.SetActive(true);
            OnLoginState();
            // Unregistering before registering leaves one subscription of this handler, whether or
            // not OnHide ran before.
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.UserInfoChange, this.OnUserInfoChange);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.UserInfoChange, this.OnUserInfoChange);
        }

        public override void OnActive()
        {

        }

        public override void OnMessage(UIMessageData messageData)
        {
            var messageKey = messageData.messageKey;
            // Each message key updates one part of the bar; unknown keys are ignored.
            if (messageKey == MessageKey.UpdateMainTitle)
            {
                // The content is cast directly, so it must be a string or null.
                string title = (string)messageData.messageContent;
                this.RefreshMainTitle(title);
            }
            else if (messageKey == MessageKey.UpdateSecondTitle)
            {
                var titleData = messageData.messageContent as TitleModuleInfo;

                if (titleData != null)
                {
                    this.RefreshSecondTitle(titleData);
                    // The dislike button shows only for modules with BiInfo.
                    this._subtitleView.DislikeEnable = (titleData.BiInfo != null);
                }
            }
            else if (messageKey == MessageKey.UpdateMainSubTitleLeft)
            {
                var content = (string)messageData.messageContent;
                this._pageTitleView.leftTitle = content;
            }
            else if (messageKey == MessageKey.UpdateMainSubTitleRight)
            {
                var content = (string)messageData.messageContent;
                this._pageTitleView.rightTitle = content;
            }
            else if (messageData.messageKey == MessageKey.ScrollBegin)
            {
                // When scrolling begins, every title, background and subtitle button is cleared or
                // hidden until new title messages arrive.
                this._pageTitleView.rightTitle = string.Empty;
                this._pageTitleView.leftTitle = string.Empty;
                this.RefreshMainTitle(string.Empty);
                this._subtitleView.MainTitle = string.Empty;
                this._subtitleView.SecondaryEnable = false;
                this._subtitleView.DislikeEnable = false;
                this._subtitleView.AiEnable = false;
                this._subtitleView.SecondaryClickable = false;
                this._subtitleView.SecondaryEnable = false;

                // An optional bool in the message sets the subtitle's main point.
                if (messageData.messageContent != null && messageData.messageContent is bool)
                {
                    this._subtitleView.SetMainPoint = (bool)messageData.messageContent;
                }
            }
            // 因为 Scroll3D 创建时机而导致的层次问题
            else if (messageData.messageKey == MessageKey.OnCreateScroll3DSuccess
                && ViewStatus == ViewStatus.Show)
            {
                // Moving to the last sibling draws the title bar above the 3D scroll view created
                // after it; this only happens while the bar is shown.
                this.viewTransform.SetAsLastSibling();
            }
        }

        void RefreshMainTitle(string title)
        {
            // If the view does not exist yet, the title is kept in _title for OnCreate; otherwise
            // it is applied and the buffer cleared.
            if (this._pageTitleView != null)
            {
                this._pageTitleView.mainTitleText = title;
                this._title = string.Empty;
            }
            else
            {
                this._title = title;
            }
        }

        void RefreshSecondTitle(TitleModuleInfo moreInfo)
        {
            this._titleData = moreInfo;
            this._subtitleView.MainTitle = moreInfo.card.name;
            this._subtitleView.AiEnable = (moreInfo.BiInfo != null);
            // The "more" button starts hidden and unclickable before the checks below.
            this._subtitleView.SecondaryClickable = false;
            this._subtitleView.SecondaryEnable = false;

            // For example, a total of 250 in a module that allows more and shows fewer items gives
            // a clickable button reading 200 with "+". With no extra items but AI data, only the
            // plain AI text shows, and it stays unclickable.
            if (WidgetModuleUtils.CanShowMore(moreInfo.card.module) && moreInfo.totalNum > WidgetModuleUtils.GetItemNum(moreInfo.card.module))
            {
                this._subtitleView.SecondaryEnable = true;
                this._subtitleView.SecondaryClickable = true;
                string formator = this._subtitleView.AiEnable ? _moreAiWithCountStr : _moreStr;
                this._subtitleView.SecondaryTitle = MoreContainTotal(moreInfo.totalNum, formator);
            }
            else if (this._subtitleView.AiEnable)
            {
                this._subtitleView.SecondaryEnable = true;
                this._subtitleView.SecondaryTitle = _moreAiStr;
            }

            // Module value 10009 alone turns on SecondaryBg1.
            if (moreInfo.card.module == 10009)
            {
                this._subtitleView.SecondaryBg1 = true;
            }
            else
            {
                this._subtitleView.SecondaryBg1 = false;
            }
        }

        /// <summary>
        /// Buckets the count: below 100 it stays exact with no suffix (99 gives 99); 500 or more is
        /// capped at 500 with "+"; otherwise it is rounded down to hundreds with "+" (250 gives
        /// 200+, 100 gives 100+).
        /// </summary>
        private string MoreContainTotal(int num, string formator)
        {
            if (num < 100)
            {
                return string.Format(formator, num, string.Empty);
            }
            else if (num >= 500)
            {
                return string.Format(formator, 500, "+");
            }
            // num / 100 is already integer division, so FloorToInt only converts the result back
            // to int.
            num = Mathf.FloorToInt(num / 100);

            return string.Format(formator, num * 100, "+");
        }

        /// <summary>
        /// Fixed bundle and asset names returned to the base view.
        /// </summary>
        public override string AbName
        {
            get
            {
                return "yk_launcherTitleC";
            }
        }

        public override string AssetName
        {
            get
            {
                return "launcherTitleC";
            }
        }
    }
}
