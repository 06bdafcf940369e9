/*
 * Passes video-playback and UI events on to a BarrageDisplayCtrl, filtered by an
 * IVideoBarrageSource that reports offline state, the global and local barrage switches, barrage
 * type and lock status. InitBarrageManager subscribes OnDORDATORVideoInfoChanged to video-info
 * messages, BindBarrageSource supplies the source, and ShutDownBarrageManager unsubscribes and
 * clears it. Every path stops early for offline playback, and most send nothing further unless the
 * barrage is globally enabled. When the video enters play, the handler rebuilds the display; later
 * Start and ProgressChange statuses drive it through messages, and Error or Stop hide it.
 */
using Eppy;
using ValleTra.VideoModule;
using UnityEngine;

namespace ValleTra.YKUI
{
    public class YKBarrageManager
    {
        /// <summary>
        /// Settings handed to ShowBarrageDisplay when a display is built: video id, barrage type,
        /// whether to show at once, and the screen lock state, which is set after construction.
        /// </summary>
        public class BarrageRefreshData
        {
            public long mQpId;
            public YKBarrageType mBarrageType;
            public bool mStartShow;
            public bool mLockScreen;

            public BarrageRefreshData(long qpId, YKBarrageType type, bool startShow)
            {
                mQpId = qpId;
                mBarrageType = type;
                mStartShow = startShow;
            }
        }

        IVideoBarrageSource mBarrageSource;
        BarrageDisplayCtrl mBarrageDisplayCtrl = new BarrageDisplayCtrl();

        public YKBarrageManager()
        {
        }

        public bool IsCreatingBarrageDisplay()
        {
            return mBarrageDisplayCtrl.InCreating;
        }

        public void InitBarrageManager()
        {
            // Unregistering before registering stops repeated Init calls from adding the handler a
            // second time, as long as the service drops a receiver that is already registered.
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, OnDORDATORVideoInfoChanged);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, OnDORDATORVideoInfoChanged);
        }

        public void BindBarrageSource(IVideoBarrageSource source)
        {
            mBarrageSource = source;
        }

        public void ShutDownBarrageManager()
        {
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, OnDORDATORVideoInfoChanged);
            // Clearing the source makes a late DORDATORVideoInfoChanged message return early in
            // the handler.
            mBarrageSource = null;
        }
        
        public void ScreenBrightnessChanged(float value)
        {
            // Needs a bound source, since the source is used here without a null check; offline
            // playback ignores brightness changes.
            if (mBarrageSource.IsOffline())
            {
                return;
            }
            if (mBarrageSource.IsGlobalEnableBarrage())
            {
                UIMessageData msg = new UIMessageData(MessageKey.VideoScreenBrightnessChanged, value);
                mBarrageDisplayCtrl.DealMessage(msg);
            }
        
        }


        public void OnYKMessage(UIMessageData msg)
        {
            if (msg != null)
            {
                bool doNextOper = true;
                // A sent barrage goes on only if a source is bound and fake writing is enabled. If
                // barrages are globally on but locally off, the local switch is turned on so the
                // sent item can appear. Every other message key is passed on unchanged.
                if (msg.messageKey == MessageKey.SendBararge)
                {
                    if (mBarrageSource == null || !mBarrageSource.IsFakeWriteBarrageEnable())
                    {
                        doNextOper = false;
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_barrageModule, "OnYKMessage() IsFakeWriteBarrageEnable()=false");
                    }
                    else if (mBarrageSource.IsGlobalEnableBarrage() && !mBarrageSource.GetLocalBarrageStatus())
                    {
                        mBarrageSource.SetLocalBarrageStatus(true);
                    }
                }
                if (doNextOper)
                {
                    mBarrageDisplayCtrl.DealMessage(msg);
                }
            }
        }

        public void OnScreenSizeChanged(Vector3 top, float width, float height)
        {
            // Like the brightness path, this needs a bound source and does nothing for offline
            // playback.
            if (mBarrageSource.IsOffline())
            {
                return;
            }
            if (mBarrageSource.IsGlobalEnableBarrage())
            {
                YKVideoPlayPage playPage = YKPageManager.GetInstance().GetCurrentPage() as YKVideoPlayPage;
                // The screen's top position, width and height travel together as one payload.
                UIMessageData msg = new UIMessageData(MessageKey.VideoScreenSizeChanged, new Video2DScreenSizeData(top, width, height));
                mBarrageDisplayCtrl.DealMessage(msg);
            }
        }

        public void LocalBarrageStatusChange()
        {
            if (mBarrageSource.IsOffline())
            {
                return;
            }
            if(mBarrageSource.IsGlobalEnableBarrage())
            {
                YKVideoPlayPage playPage = YKPageManager.GetInstance().GetCurrentPage() as YKVideoPlayPage;
                // The local switch decides whether the display gets a show or a close message.
                if (mBarrageSource.GetLocalBarrageStatus())
                {
                    UIMessageData msg = new UIMessageData(MessageKey.ShowBararge);
                    mBarrageDisplayCtrl.DealMessage(msg);
                }
                else
                {
                    UIMessageData msg = new UIMessageData(MessageKey.CloseBararge);
                    mBarrageDisplayCtrl.DealMessage(msg);
                }
            }
        }

        void OnDORDATORVideoInfoChanged(object obj)
        {
            if (mBarrageSource == null)
            {
                return;
            }
            // The payload is expected to be a status/object tuple; for progress updates, Item2
            // carries the position.
            EppyTuple<brariVio.VideoInfoStatus, object> eppyTuple = obj as EppyTuple<brariVio.VideoInfoStatus, object>;

            if (mBarrageSource.IsOffline())
            {
                // Offline playback never builds a display; it is only hidden when entering play,
                // on error, or on stop.
                if (eppyTuple.Item1 == brariVio.VideoInfoStatus.BeforeEnterVideoPlay || eppyTuple.Item1 == brariVio.VideoInfoStatus.Error || eppyTuple.Item1 == brariVio.VideoInfoStatus.Stop)
                {
                    mBarrageDisplayCtrl.HideBarrageDisplay();
                }

                return;
            }

            // The page data provides the id of the video now playing, which the new display is
            // built for.
            YKVideoPlayPageData mPageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;

            if (mBarrageSource.IsGlobalEnableBarrage())
            {
                if (eppyTuple.Item1 == brariVio.VideoInfoStatus.RealGetDataForEnterVideoPlay)
                {
                    // Any display from the previous video is hidden before a new one is built. It
                    // is created with startShow false and is shown later by the Start status if
                    // the local switch is on.
                    mBarrageDisplayCtrl.HideBarrageDisplay();
                    long qpid = mPageData.CurPlayVideoQpid;
                    YKBarrageType type = mBarrageSource.GetBarrageType();
                    BarrageRefreshData data = new BarrageRefreshData(qpid, type, false);
                    data.mLockScreen = mBarrageSource.GetLockStatus();
                    mBarrageDisplayCtrl.ShowBarrageDisplay(data);
                }
                else if (eppyTuple.Item1 == brariVio.VideoInfoStatus.Start)
                {
                    if (mBarrageSource.GetLocalBarrageStatus())
                    {
                        UIMessageData msg = new UIMessageData(MessageKey.ShowBararge);
                        mBarrageDisplayCtrl.DealMessage(msg);
                    }
                }
                else if (eppyTuple.Item1 == brariVio.VideoInfoStatus.Error || eppyTuple.Item1 == brariVio.VideoInfoStatus.Stop)
                {
                    mBarrageDisplayCtrl.HideBarrageDisplay();
                }
                else if (eppyTuple.Item1 == brariVio.VideoInfoStatus.ProgressChange)
                {
                    if (mBarrageSource.GetLocalBarrageStatus())
                    {
                        // Item2 is cast to long, so a ProgressChange payload must be a boxed long
                        // or the cast throws.
                        UIMessageData msg = new UIMessageData(MessageKey.VideoInfoProgress, (long)eppyTuple.Item2);
                        mBarrageDisplayCtrl.DealMessage(msg);
                    }
                }
            }
            else
            {
                // With barrages globally disabled, every status hides the display.
                mBarrageDisplayCtrl.HideBarrageDisplay();
            }
        }
    }
}
