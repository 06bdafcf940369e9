/*
 * Keeps one lazily created registry of UI views and pop-up views, each keyed by an enum value and
 * created once when the registry is built. OpenView, HideView, OnBackView and CloseView move a
 * view through its ViewStatus values and call its lifecycle hooks. A view's prefab is loaded
 * through the resource manager and instantiated the first time it is shown, and again after it was
 * closed. Pop-up views are only looked up and handed Show or Hide calls. Nothing is ever removed
 * from either dictionary, so every entry lives as long as the singleton.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using ValleTra.GALDELOR;

namespace ValleTra.YKUI
{
    public class YKViewManager
    {
        /// <summary>
        /// Set on the first GetInstance call. Init runs right after construction, so every
        /// registration has happened before any caller receives the instance.
        /// </summary>
        private static YKViewManager mInstance = null;

        private Transform _alignLayer;
        private Transform _uiLayer;
        private Transform _popLayer;

        public const int MAX_POPVIEW_NUM = 1;

        /// <summary>
        /// Holds one view object per key. The same controller class may be registered under several
        /// keys, and each key then gets its own instance with its own status.
        /// </summary>
        private Dictionary<YKViewType, IYKView> _viewDic = new Dictionary<YKViewType, IYKView>();

        private Dictionary<YKPopViewType, IYKPopView> _popViewDic = new Dictionary<YKPopViewType, IYKPopView>();

        public YKViewManager()
        {

        }


        /// <summary>
        /// 获取UI管理器单例
        /// </summary>
        /// <returns></returns>
        public static YKViewManager GetInstance()
        {
            if (mInstance == null)
            {
                mInstance = new YKViewManager();
                mInstance.Init();
            }
            return mInstance;
        }
        
        private void Init()
        {
            InitView();
            InitPopView();
        }

        #region View
        private void InitView()
        {
            //误操作提示
            RegisterView<YKCommonErrorView>(YKViewType.CommonErrorView);

            RegisterView<Scroll3DWidgetCtrl>(YKViewType.ScrollView);

            RegisterView<PageTitleCtrl>(YKViewType.PageTitle);
            RegisterView<SelectFilmGuideCtrl>(YKViewType.SelectFilmGuide);
            RegisterView<BiDislikeGuideCtrl>(YKViewType.BiDislikeGuide);
            RegisterView<HallAllSelectCtrl>(YKViewType.HallAllSelect);

            //搜索
            RegisterView<SearchResultListCtrl>(YKViewType.SearchResultView);
           RegisterView<SearchingCtrl>(YKViewType.SearchingView);
            RegisterView<HistoryCtrl>(YKViewType.HistoryView);
            RegisterView<NoLoginhistoryCtrl>(YKViewType.NoHistoryView);
            RegisterView<DownloadListView>(YKViewType.YKDownload);

            //登录相关
            RegisterView<YK_Login>(YKViewType.YKLoginBtn);
           RegisterView<YK_keyboardCtrl>(YKViewType.YKkeyboard);
            RegisterView<YK_BindingPhoneCtrl>(YKViewType.YKBindPhone);
            RegisterView<Yk_EmailCtrl>(YKViewType.YKEmailRisk);

            //我的
            RegisterView<MyPageCtrl>(YKViewType.YKMyPage);


            //UFO
            RegisterView<SecondSwiperView>(YKViewType.SecondSwiperView);
            RegisterView<UFOVideoWidgetView>(YKViewType.YKUFONow);
            RegisterView<BarrageWidget>(YKViewType.YKUFOBarrage);
            //视频播放器
            RegisterView<YKVideoPlayView>(YKViewType.YKVideoPlay);
            //视频播放器-视频列表
            RegisterView<YKVideoDetailViewCtrl>(YKViewType.YKVideoDetail);
            //视频播放器-竞技直播间聊天
            RegisterView<YKVideoSportLiveChatViewCtrl>(YKViewType.YKVideoSportLiveChat);
            RegisterView<SportLiveChatSendViewCtrl>(YKViewType.SportLiveSendChat);
            RegisterView<YKVideoDetailDownLoadViewCtrl>(YKViewType.YKVideoDetailDownload);
            RegisterView<YKVideoRecommendViewCtrl>(YKViewType.YKVideoRecommend);

            //视频弹幕相关
            RegisterView<BarrageSendCtrl>(YKViewType.BarrageSend);

            //奇秀相关
            RegisterView<ShowDetailsCtrl>(YKViewType.LanlarioDetail);
            RegisterView<TaskCtrl>(YKViewType.LanlarioGiftBg);
            //礼物界面
            RegisterView<NewGiftTaskCtrl>(YKViewType.GiftGiving);
            RegisterView<Yk_showRechargeCtrl>(YKViewType.LanlarioShowRecharge);
            RegisterView<YKStarModeCtrl>(YKViewType.LanlarioSendLight);
            RegisterView<NewChat>(YKViewType.Voice);
            RegisterView<YK_StartGuidence>(YKViewType.LanlarioGuide);

            RegisterView<SportTagsCtrl>(YKViewType.SportTags);
            RegisterView<SportStartedCtrl>(YKViewType.SportStarted);
            RegisterView<SportPreviewCtrl>(YKViewType.SportPreview);

            // These reuse the classes registered for SportTags, SportStarted and SportPreview, but
            // RegisterView creates a separate object per key, so the Video variants show and hide
            // independently.
            RegisterView<SportTagsCtrl>(YKViewType.VideoSportTags);
            RegisterView<SportStartedCtrl>(YKViewType.VideoSportStarted);
            RegisterView<SportPreviewCtrl>(YKViewType.VideoSportPreview);

            //剧情
            RegisterView<YKStoryLine1ViewCtrl>(YKViewType.StoryLine1View);
            RegisterView<YKStoryLine2ViewCtrl>(YKViewType.StoryLine2View);
            RegisterView<InteractionProblemView>(YKViewType.InteractionProblemView);
            RegisterView<InteractionMapPlayBarView>(YKViewType.InteractionMapPlayBarView);
        }

        /// <summary>
        /// 注册view
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="viewType"></param>
        private void RegisterView<T>(YKViewType viewType) where T : YKBaseView, new()
        {

            // A duplicate key only logs an error and keeps the first registered object; the second
            // type is never instantiated.
            if (_viewDic.ContainsKey(viewType))
            {
                DordatorLog.LogError("UNITY", string.Format("重复添加的View ({0})", viewType.ToString()));
            }
            else
            {
                T view = new T();
                // The key is stored on the view itself; RegisterPopView makes no such assignment
                // for pop-ups.
                view.ViewType = viewType;
                _viewDic.Add(viewType, view);
            }
        }
        #endregion

        #region PopView
        /// <summary>
        /// 注册PopView
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="popViewType"></param>
        private void RegisterPopView<T>(YKPopViewType popViewType) where T : YKBasePopView, new()
        {
            if (_popViewDic.ContainsKey(popViewType))
            {
                DordatorLog.LogError("UNITY", string.Format("重复添加的popView ({0})", popViewType.ToString()));
            }
            else
            {
                T popView = new T();
                _popViewDic.Add(popViewType, popView);
            }
        }
        #endregion

        /// <summary>
        /// 获取view
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public IYKView GetYKView(YKViewType type)
        {
            // Returns null for a type that was never registered. OpenView, HideView,
            // SendMessageToView and CloseView check for that case.
            if (_viewDic.ContainsKey(type))
            {
                return _viewDic[type];
            }
            return null;
        }

        public void OpenView(YKViewType type, ViewData data)
        {
            IYKView IView = GetYKView(type);
            if (IView == null)
            {
                DordatorLog.LogError("UNITY", string.Format("Show null Widget, type.widgetType ({0})", type.ToString()));
            }
            else
            {
                // A prefab load is already pending for this view, so a second request is dropped
                // and only one instance gets created.
                if (IView.ViewStatus == ViewStatus.Creating)
                {
                    DordatorLog.LogError("status is creating. can't repeat open. viewtype="+type);
                    return ;
                }

                if (IView.ViewStatus == ViewStatus.None || IView.ViewStatus == ViewStatus.Destroy)
                {
                    // A view with neither a bundle name nor an asset name has no prefab to load.
                    // It is shown at once, and this manager assigns it no GameObject.
                    if (string.IsNullOrEmpty(IView.AbName) && string.IsNullOrEmpty(IView.AssetName))
                    {
                        IView.ViewType = type;
                        IView.ViewStatus = ViewStatus.Show;
                        IView.OnActive();
                        IView.OnShow(data);
                    }
                    else
                    {



                        // Marking Creating before the load lets HideView cancel it. HideView
                        // resets the status to None, so the callback then sees a status other than
                        // Creating and discards the loaded prefab.
                        IView.ViewStatus = ViewStatus.Creating;
                        ScriptManager.GetInstance().ResMgr.LoadPrefab(IView.AbName, IView.AssetName, (obj) =>
                        {
                            if (IView.ViewStatus == ViewStatus.Creating)
                            {
                                if(obj==null)
                                {
                                    DordatorLog.LogError(Tag,string.Format("loadPrefab is null , AbName = ({0}) ,AssetName = ({1}) ", IView.AbName, IView.AssetName));
                                    // Resetting to None lets a later OpenView retry the load.
                                    IView.ViewStatus = ViewStatus.None;
                                    return;
                                }
                                CreatePrefab(obj as GameObject, type, data);
                            }
                        });
                    }
                }
                else
                {
                    // A Show or Hide status means the view already has its objects, so it is shown
                    // again without reloading. A view that is already showing gets OnActive and
                    // OnShow again with the new data.
                    IView.ViewStatus = ViewStatus.Show;
                    IView.OnActive();
                    IView.OnShow(data);
                }
               
            }

        }

        private void CreatePrefab(GameObject uiPrefab, YKViewType type, ViewData data)
        {
            YKViewType viewType = type;
            // The prefab's own local position is passed on, so the instance keeps its authored
            // position after CreateView reparents it.
            GameObject uiObject = GameObject.Instantiate(uiPrefab);
            CreateView(type, uiObject, uiPrefab.transform.localPosition);
            IYKView view = GetYKView(viewType);
            view.ViewStatus = ViewStatus.Show;
            view.OnActive();
            view.OnShow(data);
        }

        /// <summary>
        /// Prefix used as the log tag for load failures and HideView warnings.
        /// </summary>
        public string Tag
        {
            get
            {
                      return "YKViewManager->";
            }
        }

        /// <summary>
        /// 隐藏界面
        /// </summary>
        /// <param name="type"></param>
        public void HideView(YKViewType type)
        {
            IYKView view = GetYKView(type);
            if (view == null)
            {
                DordatorLog.LogError("UNITY", string.Format("Hide View Fail null widget ({0})", type.ToString()));
            }
            else
            {
                // Hiding during a pending load cancels it. With the status back at None, the load
                // callback drops the prefab, and the next OpenView starts the load again.
                if (view.ViewStatus == ViewStatus.Creating)
                {
                    view.ViewStatus = ViewStatus.None;
                    DordatorLog.LogWarning(Tag,string.Format("HideView Fail viewstatus=ViewStatus.Creating viewtype={0}", type.ToString()));
                    return ;
                }

                // Only a showing view is hidden; views in None, Hide or Destroy are left
                // unchanged.
                if (view.ViewStatus == ViewStatus.Show )
                {
                    view.ViewStatus = ViewStatus.Hide;
                    view.OnInactive();
                    view.OnHide();
                }
            }
        }

        public void CreateView(YKViewType type, GameObject uiObject, Vector3 pos)
        {
            YKViewType viewType = type;
            uiObject.name = viewType.ToString();
            IYKView view = GetYKView(viewType);
            view.viewGameobject = uiObject;
            view.viewTransform = uiObject.transform;
            // SetParent keeps the world transform by default, so local position and scale are set
            // afterwards to place the view relative to the shared widget layer.
            view.viewTransform.SetParent(YKRootReference.Ins.mUIWidgetLayer);
            view.viewTransform.localPosition = pos;
            view.viewTransform.localScale = Vector3.one;
            // OnCreate runs after the GameObject and transform fields are filled in, so the view
            // can use them there.
            view.OnCreate();
        }

        public void SendMessageToView(YKViewType type, UIMessageData data)
        {
            IYKView view = GetYKView(type);
            // A message sent to an unregistered type is dropped without logging.
            if (view != null)
                view.OnMessage(data);
        }

        /// <summary>
        /// 返回
        /// </summary>
        /// <param name="type"></param>
        public void OnBackView(YKViewType type)
        {
            IYKView view = GetInstance().GetYKView(type);
            // Only a hidden view comes back. OnBack runs before OnActive, and OnShow is not
            // called, so no new data is delivered.
            if (view.ViewStatus == ViewStatus.Hide)
            {
                view.ViewStatus = ViewStatus.Show ;
                view.OnBack();
                view.OnActive();
            }
        }

        public void CloseView(YKViewType type)
        {
            IYKView view = GetInstance().GetYKView(type);
            // Views never shown, or already closed, are skipped. A hidden view still gets OnHide
            // again before OnKill. After Destroy, the next OpenView takes the loading path and
            // creates a fresh prefab instance.
            if (view != null
                && view.ViewStatus != ViewStatus.None
                && view.ViewStatus != ViewStatus.Destroy )
            {
                view.OnHide();
                view.OnKill();
                view.ViewStatus = ViewStatus.Destroy;
            }
        }

        #region popView

        private void InitPopView()
        {
            ////各种弹窗
            RegisterPopView<YKSignOutAlert>(YKPopViewType.LoginOutAlert);  
            RegisterPopView<YK_LoginProtocol>(YKPopViewType.YKPhoneProtocol);
            RegisterPopView<LoginAreaCtrl>(YKPopViewType.YKPhoneArea);
            RegisterPopView<YKLoginoutPop>(YKPopViewType.YKLoginOut);
            RegisterPopView<YKCommonAlert>(YKPopViewType.CommonAlert);
            RegisterPopView<YKAuthCommonAlert>(YKPopViewType.AuthDialogBox);

            RegisterPopView<CashierCtrl>(YKPopViewType.YKCashier);
            RegisterPopView<DownloadContentEpisodeListView>(YKPopViewType.YKDownloadEpisodeList);
            RegisterPopView<OperationCtrl>(YKPopViewType.YKOperation);
            RegisterPopView<CashierSingleBuyPop>(YKPopViewType.YKSingleBuyPop);
            RegisterPopView<CashierSendSMSPop>(YKPopViewType.YKSendSMSPop);
            RegisterPopView<YKGetSportVipPop>(YKPopViewType.YKGetSportPop);
            RegisterPopView<RedemptionCtr>(YKPopViewType.YKRedemption);
            RegisterPopView<CommonRedemptionCtr>(YKPopViewType.YKCommonRedemption);



        }



        public void HidePopView(YKPopViewType type, bool useJoystick)
        {
            IYKPopView popView = GetPopView(type);
            if (popView != null)
            {
                // The status is set before Hide is called. ShowPopView, by contrast, sets no
                // status here.
                popView.popViewStatus = YKPopViewStatus.Hide;
                popView.Hide(useJoystick);
            }
        }

        public void ShowPopView(YKPopViewType type, PopViewData data)
        {
            IYKPopView popView = GetPopView(type);
            if (popView != null)
            {
                popView.Show(data);
            }
        }

        public IYKPopView GetPopView(YKPopViewType type)
        {
            // None never maps to a pop-up, so it returns null without a dictionary lookup.
            if (type == YKPopViewType.None)
            {
                return null;
            }
            if (_popViewDic.ContainsKey(type))
            {
                return _popViewDic[type];
            }
            return null;
        }

        #endregion
    }
}
