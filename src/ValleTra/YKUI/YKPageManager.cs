/*
 * Lazily created singleton that owns one instance of each page type and a stack of open pages
 * whose last entry is the current page. SwitchToPage pushes a new page after hiding the current
 * one, or unwinds the stack down to a page already open; SwitchToPreviousPage pops the current
 * page if it agrees, and on the last page turns two back presses within a timer window into an app
 * quit. Switch events go out through the message service using one shared SwitchToPrePageData
 * instance.
 */
using System;
using System.Collections.Generic;

namespace ValleTra.YKUI
{
    public class YKPageManager
    {
        /// <summary>
        /// One instance is reused for every PageSwitchedTo and PageBackSwitched message, so its
        /// fields change on the next switch.
        /// </summary>
        public class SwitchToPrePageData
        {
            public YKPageType prePage;
            public YKPageType curPage;
            public bool useJoyStick = false;
        }

        private static YKPageManager mInstance = null;

        /// <summary>
        /// When false, a joystick back press skips closing the alert dialog and goes straight to
        /// page back.
        /// </summary>
        public bool enableHandleBack = true;

        /// <summary>
        /// Set by the first accepted back press on the last page; a second press while it is set
        /// quits, and the exit timer clears it.
        /// </summary>
        private bool _clickBackToExit;
        private const string logPrefix = "YKPageManager->";
        /// <summary>
        /// Page stack; SwitchToPage adds only types not already present, so each type appears at
        /// most once.
        /// </summary>
        private List<YKPageType> _pageQueue = new List<YKPageType>();

        private TimerOut mExitTimer = null;

        private Dictionary<YKPageType, IYKPage> _pageDict = new Dictionary<YKPageType, IYKPage>();
        private SwitchToPrePageData mSwitchPageData = new SwitchToPrePageData();

        /// <summary>
        /// Init runs once, on the first call, and registers every page type.
        /// </summary>
        public static YKPageManager GetInstance()
        {
            if (mInstance == null)
            {
                mInstance = new YKPageManager();
                mInstance.Init();
            }
            return mInstance;
        }

        void Init()
        {
            AddPage<YKSelectFilmPage>(YKPageType.MainPage);
            AddPage<YKSelectFilmSecondPage>(YKPageType.SecondPage);
            AddPage<YKHallSelectPage>(YKPageType.HallSelectPage);
            AddPage<YKSearchFilmPage>(YKPageType.SearchPage);
            AddPage<YKHistoryPage>(YKPageType.HistoryPage);
            AddPage<YKLoginPage>(YKPageType.LoginPage);
            AddPage<YKMyPage>(YKPageType.MyPage);
            AddPage<YKDownloadPage>(YKPageType.DownloadPage);
            AddPage<YKVideoPlayPage>(YKPageType.YKVideoPlayPage);
            AddPage<YkBarrageSendPage>(YKPageType.BarrageSendPage);
            AddPage<YkSportLiveChatSendPage>(YKPageType.SportLiveChatSendPage);
            AddPage<YKSportPage>(YKPageType.SportPage);
            AddPage<YKStoryLine1Page>(YKPageType.StoryLine1Page);
            AddPage<YKStoryLine2Page>(YKPageType.StoryLine2Page);

            // When this timer fires it clears _clickBackToExit, which ends the window for the
            // second back press; 4000 is passed to TimerOut as given.
            mExitTimer = new TimerOut(() => 
            {
                _clickBackToExit = false;
            }, 4000);
        }

        /// <summary>
        /// Creates one page per type through its parameterless constructor and sets its type before
        /// storing it; Dictionary.Add throws if a type is registered twice.
        /// </summary>
        private void AddPage<T>(YKPageType type) where T : IYKPage, new()
        {
            T page = new T();
            page.type = type;
            _pageDict.Add(type, page);
        }

        public IYKPage GetYKPage(YKPageType type)
        {
            if (_pageDict.ContainsKey(type))
            {
                return _pageDict[type];
            }
            return null;
        }

        /// <summary>
        /// The cast throws InvalidCastException if the stored page is not a T.
        /// </summary>
        public T GetYKPage<T>(YKPageType type) where T : IYKPage
        {
            IYKPage page = GetYKPage(type);
            return (T)page;
        }

        public IYKPage GetCurrentPage()
        {
            YKPageType curType = GetCurrentPageType();
            return curType == YKPageType.None ? null : GetYKPage(curType);
        }

        public YKBasePage GetCurrentBasePage()
        {
            IYKPage currentPage = GetCurrentPage();
            return currentPage as YKBasePage;
        }

        /// <summary>
        /// None when the stack is empty, otherwise the top entry.
        /// </summary>
        public YKPageType GetCurrentPageType()
        {
            if (_pageQueue.Count > 0)
            {
                return _pageQueue[_pageQueue.Count - 1];
            }
            return YKPageType.None;
        }
        
        public static void LogInfo( string str )
        {
            DordatorLog.LogInfo(logPrefix,str);
        }

        /// <summary>
        /// Returns the new top page after a successful back, the unchanged current page when it
        /// refuses, and null in the last-page branch.
        /// </summary>
        public IYKPage SwitchToPreviousPage(bool usedJoystick = false)
        {
            if (_pageQueue.Count > 1)
            {
                LogInfo(string.Format("_pageQueue count = ({0}),usedJoyStick={1}", _pageQueue.Count, usedJoystick));

                YKPageType curPage = _pageQueue[_pageQueue.Count - 1];

                IYKPage currentPage = GetYKPage(curPage);
                // The page may refuse because it only closed a pop view or still has views being
                // created; the stack then stays unchanged.
                if (currentPage.CanSwitchToPreviousPage(usedJoystick))
                {
                    LogInfo(string.Format("当前({0})可以返回", curPage));
                    YKPageType oldPageType = currentPage.type;
                    currentPage.OnClose();
                    // Remove deletes the first match, which is the top entry because types are
                    // unique in the stack.
                    _pageQueue.Remove(curPage);
                    curPage = _pageQueue[_pageQueue.Count - 1];
                    currentPage = GetYKPage(curPage);
                    // OnBack on the revealed page reshows only the views it had showing when it
                    // was hidden.
                    currentPage.OnBack();


                    mSwitchPageData.curPage = currentPage.type;
                    mSwitchPageData.prePage = oldPageType;
                    mSwitchPageData.useJoyStick = usedJoystick;
                    VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.PageBackSwitched, mSwitchPageData);
                }
                else
                {
                    LogInfo(string.Format("当前({0})无法返回", curPage));
                }
                return currentPage;
            }
            else
            {
                // 两次按back退出应用
                YKPageType curPage = _pageQueue[0];
                IYKPage currentPage = GetYKPage(curPage);
                // Example: the first back shows the toast, registers the timer and sets the flag;
                // a second back before the timer fires quits; if the page refuses instead, for
                // example because it closed a pop view, the flag is cleared and the count starts
                // over.
                if (_clickBackToExit)
                {
                    if (currentPage.CanSwitchToPreviousPage(usedJoystick))
                    {
                        UnityEngine.Util.AppQuit();
                    }
                    else
                    {
                        _clickBackToExit = false;
                    }
                }
                else
                {
                    if (currentPage.CanSwitchToPreviousPage(usedJoystick))
                    {
                        new Toast(YKPageType.None).Show( "再按一次退出" , false, ToastStyleEnum.Normal);
                        VRServiceManager.GetTimerService().RegisterTimer(mExitTimer);
                        _clickBackToExit = true;
                    }
                    else
                    {
                        // Clears the flag and unregisters the exit timer, so the next accepted
                        // press shows the toast again.
                        _clickBackToExit = false;
                        VRServiceManager.GetTimerService().UnregisterTimer(mExitTimer);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A visible alert dialog, when enableHandleBack is true, consumes the joystick back press;
        /// otherwise the press goes to SwitchToPreviousPage with usedJoystick set.
        /// </summary>
        public void SwitchToPreviousPageByJoystick()
        {
            if (ScriptManager.GetInstance().DialogBoxController.AlertVisiable && enableHandleBack)
            {
                LogInfo(string.Format("enableHandleBack = ({0})", enableHandleBack));
                ScriptManager.GetInstance().DialogBoxController.AutoBackCloseAlertDialogBox();
                return;
            }
            this.SwitchToPreviousPage(true);
        }

        /// <summary>
        /// Unknown types are logged and return null without touching the stack.
        /// </summary>
        public IYKPage SwitchToPage(YKPageType pageType, ViewData data)
        {
            IYKPage page = GetYKPage(pageType);
            if (page == null)
            {
                DordatorLog.LogError("UNITY", string.Format("{0}Open Invalid Page pagetype={1}", logPrefix, pageType.ToString()), false);
                return null;
            }
            DordatorLog.LogInfo("UNITY", string.Format("{0}SwitchToPage pagetype={1}", logPrefix, pageType.ToString()));
            int index = _pageQueue.IndexOf(pageType);
            if (index == -1)
            {
                IYKPage currentPage = GetCurrentPage();
                if (currentPage != null)
                {
                    currentPage.OnHide();
                }
                _pageQueue.Add(pageType);
                page.OnShow(data);

                mSwitchPageData.curPage = pageType;
                mSwitchPageData.prePage = YKPageType.None;
                mSwitchPageData.useJoyStick = false;
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.PageSwitchedTo, mSwitchPageData);
            }
            else
            {
                // Example: with stack [MainPage, SecondPage, SearchPage], switching to MainPage
                // closes SearchPage, then SecondPage, leaving [MainPage]; no switch message is
                // sent on this path.
                while (_pageQueue.Count - 1 > index)
                {
                    IYKPage delPage = GetYKPage(_pageQueue[_pageQueue.Count - 1]);
                    delPage.OnClose();
                    _pageQueue.RemoveAt(_pageQueue.Count - 1);
                }
                // OnShow runs again on the revealed page, which reopens its cached views with the
                // new data.
                page.OnShow(data);
            }
            return page;
        }

        /// <summary>
        /// Forwards the message to every cached view of the top page.
        /// </summary>
        public void SendMsgToPage(UIMessageData data)
        {
            IYKPage page = GetCurrentPage();

            page.SendMessageToCacheView(data);
        }
    }
}
