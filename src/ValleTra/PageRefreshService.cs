/*
 * Refreshes registered pages on a timer. The timer set up in Initialize calls OnUpdate, which adds
 * the time since its last call to mInterval. Once 5000 ms have built up, it adds that amount to
 * every page's curTime and calls StartUpdate on each active page that has reached its
 * refreshInterval. The public methods register, restart, hide, show and remove pages in the shared
 * mRefreshingPages list. The single instance initializes itself when GetInstance first creates it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValleTra
{
    public class PageRefreshParam
    {
        public DynamicPage page;
        //刷新间隔，毫秒
        public float refreshInterval;
        //当前的计时，超过refreshInterval间隔会刷新一次
        public float curTime;
        //当前页面是否是活跃状态，活跃状态是可以刷新的
        public bool isActive;
        /// <summary>
        /// New entries start active with a zero count, so the first refresh comes one full interval
        /// after registration.
        /// </summary>
        public PageRefreshParam(DynamicPage page,float refreshInterval) {
            this.page = page;
            this.refreshInterval = refreshInterval;
            this.curTime = 0;
            this.isActive = true;
        }

        public void SetCurTime(float time) {
            this.curTime = time;
        }

        public void SetActive(bool active) {
            this.isActive = active;
        }
    }

    /// <summary>
    /// Page刷新服务
    /// </summary>
    public class PageRefreshService : VRService
    {
        private static PageRefreshService mInstance;
        private long mLastCheckTime = 0;
        //检测的采样
        private long mInterval = 0;
        private TimerInterval mTimer;
        //正在刷新的页面
        private List<PageRefreshParam> mRefreshingPages = new List<PageRefreshParam>();
        //检查间隔长度,5000ms记录一次
        private long mRefreshCheckInterval = 5000;
        /// <summary>
        /// Calls Initialize itself, so GetInstance returns a service whose timer is already
        /// registered.
        /// </summary>
        private PageRefreshService()
        {
            Initialize(null);
        }

        public static PageRefreshService GetInstance()
        {
            if (mInstance == null)
            {
                mInstance = new PageRefreshService();
            }

            return PageRefreshService.mInstance;
        }

        //只做刷新计时操作，工作线程
        private void OnUpdate() {
            if (!mIsInitialized) {
                return;
            }

            // Time is batched: with the 1000 timer period, mInterval grows by about 1000 per tick,
            // and pages are checked only once it reaches 5000. A page with the default 600000 ms
            // therefore refreshes on about the 120th batch. Hidden pages keep gaining curTime, so
            // a page shown again after it became due refreshes at the next batch.
            mInterval += TimerService.GetTimeStamp() - mLastCheckTime;
            mLastCheckTime = TimerService.GetTimeStamp();
            if (mInterval >= mRefreshCheckInterval) {
                if (null != mRefreshingPages && mRefreshingPages.Count > 0) {
                    for(int i = mRefreshingPages.Count - 1; i >= 0; --i) {
                        mRefreshingPages[i].curTime += (float)mInterval;
                        // An active page that is due has its count reset to 0 before StartUpdate
                        // runs.
                        if(mRefreshingPages[i].isActive && mRefreshingPages[i].curTime >= mRefreshingPages[i].refreshInterval) {
                            mRefreshingPages[i].curTime = 0;
                            mRefreshingPages[i].page.StartUpdate();
                        }
                    }
                }
                mInterval = 0;
            }            
        }

        public bool HasCurPage(DynamicPage curPage)
        {
            for(int i = 0; i < mRefreshingPages.Count; i++)
            {
                if(mRefreshingPages[i].page == curPage)
                {
                    return true;
                }
            }
            return false;
        }

        public void RegisterPageRefresh(DynamicPage page) {
            // The default term is 10 * 60 * 1000 = 600000 ms.
            long refreshTerm = 10 * 60 * 1000;//10分钟
            RegisterPageRefresh(page, refreshTerm);
        }

        public void RegisterPageRefresh(DynamicPage page,long intervalMs)
        {
            // A page already in the list keeps its original interval; registering it again only
            // restarts its count, and intervalMs is ignored.
            if (HasCurPage(page) == false)
            {
                mRefreshingPages.Add(new PageRefreshParam(page, (float)intervalMs));
            }
            else
            {
                //刷新一下curTime
                for (int i = 0; i < mRefreshingPages.Count; i++)
                {
                    if (mRefreshingPages[i].page == page)
                    {
                        mRefreshingPages[i].curTime = 0;
                    }
                }
            }
        }

        //主线程调用
        public void DoActive(DynamicPage curPage)
        {
            for (int i = 0; i < mRefreshingPages.Count; i++)
            {
                if (mRefreshingPages[i].page == curPage)
                {
                    ValleTra.DordatorLog.LogDebug("UNITY", "DoActive page=============" + curPage);
                    mRefreshingPages[i].curTime = 0;
                }
            }
        }
        //主线程调用，UI页面退出
        public void ExitPage(DynamicPage curPage) {
            for (int i = 0; i < mRefreshingPages.Count; i++)
            {
                if (mRefreshingPages[i].page == curPage)
                {
                    ValleTra.DordatorLog.LogDebug("UNITY", "ExitPage page=============" + curPage);
                    mRefreshingPages.RemoveAt(i);
                }
            }
        }
        //隐藏页面,主线程调用
        public void HidePage(DynamicPage curPage, bool bHide)
        {
            for (int i = 0; i < mRefreshingPages.Count; i++)
            {
                if (mRefreshingPages[i].page == curPage)
                {
                    ValleTra.DordatorLog.LogDebug("UNITY", "hide page============="+bHide+" curPage = "+ curPage);
                    //激活状态和非激活状态是反义的
                    mRefreshingPages[i].SetActive(!bHide);
                }
            }
        }
         
        public override int Initialize(System.Object param)
        {
            // mLastCheckTime is set to now before the timer starts, so the first OnUpdate measures
            // from this moment rather than from 0, which would make mInterval huge and trigger a
            // check at once.
            mLastCheckTime = TimerService.GetTimeStamp();
            mTimer = new TimerInterval(OnUpdate, 1000);
            VRServiceManager.GetTimerService().RegisterTimer(mTimer);
            mIsInitialized = true;
            return 0;
        }

        public override int Uninitialize()
        {
            // After this, OnUpdate also returns early, because mIsInitialized is false.
            VRServiceManager.GetTimerService().UnregisterTimer(mTimer);
            mIsInitialized = false;
            return 0;
        }
    }
}
