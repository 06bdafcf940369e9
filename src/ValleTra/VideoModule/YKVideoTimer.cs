/*
 * Keeps one timer object per VideoTimerType in a dictionary that the constructor fills once, and
 * routes each timer's firing to a callback chosen by the caller. StartTimer stores the caller's
 * callback on that type's entry and clears the other callback slot. It sets a delay on timers that
 * accept one, then registers the timer with the shared timer service. Each timer's constructor
 * handler forwards to OnTimer, which looks the type up again and invokes whatever callback is
 * stored there. StopTimer and ShutDown unregister timers from the same service. Because every type
 * has a single timer and a single pair of callback slots, starting a type again replaces its
 * earlier callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValleTra.VideoModule
{
    public class YKVideoTimer
    {
        /// <summary>
        /// Pairs one timer with two callback slots; every StartTimer overload fills one slot and
        /// nulls the other, so at most one is set after a start.
        /// </summary>
        protected class TimerConfig
        {
            public TimerConfig(TimerService.Timer timer)
            {
                this.timer = timer;
            }

            /// <summary>
            /// Built once in InitTimer and reused for every start of its type, so state held by the
            /// timer, such as a set duration, carries over between starts.
            /// </summary>
            public TimerService.Timer timer;

            public Action onTimer;

            public Action<object> onTimerWithUserData;
        }
        #region TimerSet
        /// <summary>
        /// Each subclass in this region fixes its delay in milliseconds and whether it repeats:
        /// only this timer (1000 ms) and VideoProgressMoreFrequentTimer (500 ms) repeat, and all
        /// the others fire once.
        /// </summary>
        protected class VideoProgressTimer : TimerService.Timer
        {
            public VideoProgressTimer(System.Action onTimer) : base(onTimer)
            {
            }

            protected override int GetDelayedTimeMs()
            {
                return 1000;
            }

            public override bool IsRepeated()
            {
                return true;
            }
        }

        class VideoProgressMoreFrequentTimer : TimerService.Timer
        {
            public VideoProgressMoreFrequentTimer(System.Action onTimer) : base(onTimer)
            {
            }

            protected override int GetDelayedTimeMs()
            {
                return 500;
            }

            public override bool IsRepeated()
            {
                return true;
            }
        }

        /// <summary>
        /// This timer and RefreshPurchaseInfoTimer are the only ones built with an
        /// Action&lt;object&gt; handler, so their types must be started through an overload taking
        /// Action&lt;object&gt;, or OnTimer finds no callback to run.
        /// </summary>
        protected class CheckPurchaseInfoStatusTimer : TimerService.Timer
        {
            public CheckPurchaseInfoStatusTimer(System.Action<object> onTimer) : base(onTimer)
            {
            }

            protected override int GetDelayedTimeMs()
            {
                return 500;
            }

            public override bool IsRepeated()
            {
                return false;
            }
        }

        protected class RefreshPurchaseInfoTimer: TimerService.Timer
        {
            public RefreshPurchaseInfoTimer(System.Action<object> onTimer) : base(onTimer)
            {
            }

            protected override int GetDelayedTimeMs()
            {
                return 500;
            }

            public override bool IsRepeated()
            {
                return false;
            }
        }

        protected class AcquireVideoInfoPurchaseTimer : TimerService.Timer
        {
            public AcquireVideoInfoPurchaseTimer(Action onTimer) : base(onTimer)
            {
            }

            protected override int GetDelayedTimeMs()
            {
                return 1000;
            }

            public override bool IsRepeated()
            {
                return false;
            }
        }

        protected class DowngradeBitStreamTimer : TimerService.Timer
        {
            public DowngradeBitStreamTimer(Action onTimer) : base(onTimer)
            {
            }

            /// <summary>
            /// 5s
            /// </summary>
            protected override int GetDelayedTimeMs()
            {
                return 5 * 1000;
            }

            public override bool IsRepeated()
            {
                return false;
            }
        }

        protected class LongBuffTipsTimer : TimerService.Timer
        {
            public LongBuffTipsTimer(System.Action onTimer) : base(onTimer)
            {
            }

            protected override int GetDelayedTimeMs()
            {
                return 1000 * 7;
            }

            public override bool IsRepeated()
            {
                return false;
            }
        }

        /// <summary>
        /// The delay is read from duration, which is 0 until SetDuration runs; since the object is
        /// reused, StartTimer(NextVideoTip, cb, 3000) followed by StartTimer(NextVideoTip, cb2)
        /// fires the second start after 3000 ms as well.
        /// </summary>
        protected class NextVideoTipTimer : TimerService.Timer, ITimerSetDuration
        {
            public NextVideoTipTimer(Action onTimer) : base(onTimer)
            {
            }

            int duration;

            protected override int GetDelayedTimeMs()
            {
                return duration;
            }

            public override bool IsRepeated()
            {
                return false;
            }

            public void SetDuration(int duration)
            {
                this.duration = duration;
            }
        }

        /// <summary>
        /// Same settable-delay pattern as NextVideoTipTimer, with its own duration field.
        /// </summary>
        protected class TryStartLiveTimer : TimerService.Timer, ITimerSetDuration
        {
            public TryStartLiveTimer(Action onTimer) : base(onTimer)
            {
            }

            int duration;

            protected override int GetDelayedTimeMs()
            {
                return duration;
            }

            public override bool IsRepeated()
            {
                return false;
            }

            public void SetDuration(int duration)
            {
                this.duration = duration;
            }
        }

        /// <summary>
        /// Same settable-delay pattern, registered under VideoTimerType.TryEndLive.
        /// </summary>
        protected class EndLiveTimer : TimerService.Timer, ITimerSetDuration
        {
            public EndLiveTimer(Action onTimer) : base(onTimer)
            {
            }

            int duration;

            protected override int GetDelayedTimeMs()
            {
                return duration;
            }

            public override bool IsRepeated()
            {
                return false;
            }

            public void SetDuration(int duration)
            {
                this.duration = duration;
            }
        }


        /// <summary>
        /// StartTimer tests the timer against this interface before applying a positive duration;
        /// only NextVideoTipTimer, TryStartLiveTimer and EndLiveTimer implement it.
        /// </summary>
        protected interface ITimerSetDuration
        {
            void SetDuration(int duration);
        }
        #endregion

        /// <summary>
        /// Guards InitTimer so a second call does not make Dictionary.Add throw on duplicate keys.
        /// </summary>
        bool hasInit = false;

        /// <summary>
        /// Holds exactly the ten types added in InitTimer; StartTimer logs any other type and does
        /// nothing with it, and StopTimer skips it without logging.
        /// </summary>
        protected Dictionary<VideoTimerType, TimerConfig> mDictTimerConfig = new Dictionary<VideoTimerType, TimerConfig>();


        public YKVideoTimer()
        {
            InitTimer();
        }

        /// <summary>
        /// Unregisters every entry but keeps the dictionary and stored callbacks, so StartTimer can
        /// register the same timers again afterwards.
        /// </summary>
        public void ShutDown()
        {
            foreach (TimerConfig timerConfig in mDictTimerConfig.Values)
            {
                VRServiceManager.GetTimerService().UnregisterTimer(timerConfig.timer);
            }
        }

        void InitTimer()
        {
            if (hasInit) { return; }
            hasInit = true;

            mDictTimerConfig.Add(VideoTimerType.AcquireVideoInfoPurchase, new TimerConfig(new AcquireVideoInfoPurchaseTimer(OnAcquireVideoInfoPurchaseTimer)));
            mDictTimerConfig.Add(VideoTimerType.CheckPurchaseInfoStatus, new TimerConfig(new CheckPurchaseInfoStatusTimer(OnCheckPurchaseInfoStatusTimer)));
            mDictTimerConfig.Add(VideoTimerType.DowngradeBitStream, new TimerConfig(new DowngradeBitStreamTimer(OnDowngradeBitStreamTimer)));
            mDictTimerConfig.Add(VideoTimerType.NextVideoTip, new TimerConfig(new NextVideoTipTimer(OnNextVideoTipTimer)));
            mDictTimerConfig.Add(VideoTimerType.VideoProgress, new TimerConfig(new VideoProgressTimer(OnVideoProgressTimer)));
            mDictTimerConfig.Add(VideoTimerType.VideoProgressMoreFrequent, new TimerConfig(new VideoProgressMoreFrequentTimer(OnVideoProgressMoreFrequentTimer)));
            mDictTimerConfig.Add(VideoTimerType.RefreshPurchaseInfor, new TimerConfig(new RefreshPurchaseInfoTimer(OnRefreshPurchaseInfoTimer)));
            mDictTimerConfig.Add(VideoTimerType.TryStartLive, new TimerConfig(new TryStartLiveTimer(OnTryStartLiveTimer)));
            mDictTimerConfig.Add(VideoTimerType.TryEndLive, new TimerConfig(new EndLiveTimer(OnEndLiveTimer)));
            mDictTimerConfig.Add(VideoTimerType.LongBuffTips, new TimerConfig(new LongBuffTipsTimer(OnLongBuffTipsTimer)));

            DordatorLog.LogInfo(YKDebugLogPrefix.s_ykVideotimer, "Init Video Timer");
        }

        /// <summary>
        /// The indexer would throw for a missing key, but the only callers pass types added in
        /// InitTimer; if the type was last started with an Action&lt;object&gt; overload, onTimer
        /// is null and nothing runs.
        /// </summary>
        protected void OnTimer(VideoTimerType type)
        {
            var c = mDictTimerConfig[type];
            if (c.onTimer != null)
            {
                c.onTimer();
            }
        }

        /// <summary>
        /// Counterpart for the two object-taking timers; it runs only when the type was started
        /// with an Action&lt;object&gt; overload, and otherwise the slot is null and the call is
        /// skipped.
        /// </summary>
        protected void OnTimer(VideoTimerType type, object userData)
        {
            var c = mDictTimerConfig[type];
            if (c.onTimerWithUserData != null)
            {
                c.onTimerWithUserData(userData);
            }
        }

        protected void OnVideoProgressTimer()
        {
            OnTimer(VideoTimerType.VideoProgress);
        }

        protected void OnVideoProgressMoreFrequentTimer()
        {
            OnTimer(VideoTimerType.VideoProgressMoreFrequent);
        }

        /// <summary>
        /// Receives the object argument from its timer and passes it on unchanged to the stored
        /// callback.
        /// </summary>
        protected void OnCheckPurchaseInfoStatusTimer(object userData)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ykVideotimer, "OnCheckPurchaseInfoStatusTimer Start");
            OnTimer(VideoTimerType.CheckPurchaseInfoStatus, userData);
        }

        protected void OnRefreshPurchaseInfoTimer(object userData)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ykVideotimer, "OnCheckPurchaseInfoStatusTimer Start");
            OnTimer(VideoTimerType.RefreshPurchaseInfor, userData);
        }

        protected void OnAcquireVideoInfoPurchaseTimer()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ykVideotimer, "OnAcquireVideoInfoPurchaseTimer start");
            OnTimer(VideoTimerType.AcquireVideoInfoPurchase);
        }

        protected void OnDowngradeBitStreamTimer()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ykVideotimer, "DowngradeBitStreamTimer()");
            OnTimer(VideoTimerType.DowngradeBitStream);
        }

        protected void OnLongBuffTipsTimer()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ykVideotimer, "OnLongBuffTipsTimer() called");
            OnTimer(VideoTimerType.LongBuffTips);
        }

        protected void OnNextVideoTipTimer()
        {
            OnTimer(VideoTimerType.NextVideoTip);
        }

        protected void OnTryStartLiveTimer()
        {
            OnTimer(VideoTimerType.TryStartLive);
        }

        protected void OnEndLiveTimer()
        {
            OnTimer(VideoTimerType.TryEndLive);
        }

        /// <summary>
        /// Only a positive duration is applied. The default -1 or 0 leaves the timer's current
        /// delay in place. A positive value on a fixed-delay type is logged and ignored:
        /// StartTimer(DowngradeBitStream, cb, 2000) still waits 5000 ms.
        /// </summary>
        public void StartTimer(VideoTimerType type, System.Action onTimer, int duration = -1)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ykVideotimer, $"StartTimer type={type.ToString()}, duration={duration}");
            if (mDictTimerConfig.ContainsKey(type))
            {
                var c = mDictTimerConfig[type];
                // Overwrites any callback from an earlier start of this type and clears the
                // object-taking slot, so only this callback can run.
                c.onTimer = onTimer;
                c.onTimerWithUserData = null;
                if (duration > 0)
                {
                    var durT = c.timer as ITimerSetDuration;
                    if (durT != null)
                    {
                        durT.SetDuration(duration);
                    }
                    else
                    {
                        DordatorLog.LogWarning(YKDebugLogPrefix.s_ykVideotimer, "Start Time isn't SetDuration Type");
                    }
                }
                VRServiceManager.GetTimerService().RegisterTimer(c.timer);

            }
            else
            {
                DordatorLog.LogWarning(YKDebugLogPrefix.s_ykVideotimer, $"Start Time Error Type={type.ToString()}");
            }
        }

        /// <summary>
        /// A call with exactly three arguments binds here rather than to the next overload, because
        /// C# prefers the candidate that needs no omitted optional parameter; no duration is
        /// applied on this path.
        /// </summary>
        public void StartTimer(VideoTimerType type, System.Action<object> onTimer, object userData)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ykVideotimer, $"StartTimer type={type.ToString()}");
            if (mDictTimerConfig.ContainsKey(type))
            {
                var c = mDictTimerConfig[type];
                c.onTimer = null;
                c.onTimerWithUserData = onTimer;
                VRServiceManager.GetTimerService().RegisterTimer(c.timer, userData);
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ykVideotimer, $"Start Time Error Type={type.ToString()}");
            }
        }

        /// <summary>
        /// NextVideoTip is left out of the start log.
        /// </summary>
        public void StartTimer(VideoTimerType type, System.Action<object> onTimer, object userData, int duration = -1)
        {
            
            if (type != VideoTimerType.NextVideoTip)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ykVideotimer, $"StartTimer type={type.ToString()}, duration={duration}");
            }
            if (mDictTimerConfig.ContainsKey(type))
            {
                var c = mDictTimerConfig[type];
                c.onTimer = null;
                c.onTimerWithUserData = onTimer;

                if (duration > 0)
                {
                    var durT = c.timer as ITimerSetDuration;
                    if (durT != null)
                    {
                        durT.SetDuration(duration);
                    }
                    else
                    {
                        DordatorLog.LogWarning(YKDebugLogPrefix.s_ykVideotimer, "Start Time isn't SetDuration Type");
                    }
                }
                // Uses the same duration rule as the Action overload, then registers with userData
                // so the object-taking handler can pass it on.
                VRServiceManager.GetTimerService().RegisterTimer(c.timer, userData);
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ykVideotimer, $"Start Time Error Type={type.ToString()}");
            }
        }

        /// <summary>
        /// Only unregisters the timer: stored callbacks and any set duration remain on the entry
        /// until the next StartTimer replaces them.
        /// </summary>
        public void StopTimer(VideoTimerType type)
        {
            if (mDictTimerConfig.ContainsKey(type))
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ykVideotimer, "StopTimer() type=" + type);
                TimerConfig t = mDictTimerConfig[type];
                VRServiceManager.GetTimerService().UnregisterTimer(t.timer);
            }
        }
    }
}
