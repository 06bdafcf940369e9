/*
 * Schedules one-shot and repeating callbacks against a millisecond Unix-epoch clock that is polled
 * on each Update event. Timers sit in a locked dictionary with their user data. Each registration
 * and each notification pass caches the earliest pending notify time, so OnUpdate does nothing
 * until that moment arrives. OnNotifyTimer steps the due timers and drops the non-repeating ones
 * under the lock. Only after leaving the lock and the loop does it invoke callbacks and OnFinish.
 * Initialize must succeed before RegisterTimer accepts anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValleTra
{
    public class TimerService : VRService
    {
        /// <summary>
        /// mBaseTimeStamp is the moment counted from, and the notify time is that base plus the
        /// subclass delay; each constructor sets exactly one of the two callbacks.
        /// </summary>
        public abstract class Timer
        {
            protected Action mOnTimer;
            protected Action<object> mOnTimerWithUserData;
            protected long mBaseTimeStamp;

            protected abstract int GetDelayedTimeMs();
            public abstract bool IsRepeated();

            
            protected Timer(Action onTimer)
            {
                mOnTimer = onTimer;
                mOnTimerWithUserData = null;
            }

            protected Timer(Action<object> onTimer)
            {
                mOnTimer = null;
                mOnTimerWithUserData =onTimer;
            }

            public virtual long GetNotifyTime()
            {
                return mBaseTimeStamp + GetDelayedTimeMs();
            }

            /// <summary>
            /// User data reaches only the Action&lt;object&gt; form; a plain Action callback
            /// ignores it.
            /// </summary>
            public void HandlerOnTimer(object userData)
            {
                if (mOnTimer != null)
                    mOnTimer();

                if (mOnTimerWithUserData != null)
                    mOnTimerWithUserData(userData);
            }

            /// <summary>
            /// Called on every registration, so registering a timer that is already present
            /// restarts its delay from now.
            /// </summary>
            public virtual void OnStart()
            {
                mBaseTimeStamp = GetTimeStamp();
            }

            public virtual void OnStep()
            {
                // Moves the base to the scheduled time, not to now, so the cadence holds. For
                // example, base 1000 with interval 500 is due at 1500; after stepping, it is due
                // at 2000 even if the pass ran at 1720.
                mBaseTimeStamp = GetNotifyTime(); 
            }
            public virtual void OnFinish()
            {
                
            }
        }

        /// <summary>
        /// The base holds a duration from GetDuration instead of a clock time, and the notify time
        /// is timed to land on that duration's next whole-thousand boundary.
        /// </summary>
        public abstract class SecondTimer : Timer
        {
            protected bool isCountDown;
            protected long nextNotifyTimeStemp;

            public SecondTimer(Action onTimer, bool isCountDown) : base(onTimer)
            {

                this.isCountDown = isCountDown;
            }
            protected abstract int GetDuration();

            protected override int GetDelayedTimeMs()
            {
                return 0;
            }

            public override bool IsRepeated()
            {
                // Stays registered while the last GetDuration value is positive; once it returns 0
                // or less, the next pass that steps it removes it.
                return mBaseTimeStamp > 0;
            }

            /// <summary>
            /// Returns the value cached by OnStart or OnStep rather than base plus delay.
            /// </summary>
            public override long GetNotifyTime()
            {
                return nextNotifyTimeStemp;
            }
            protected static long GetNextNotifyTime(long mBaseTimeStamp, bool isCountDown)
            {
                long next = 0;
                if (isCountDown)
                {
                    // Counting down, a duration of 3250 gives now + 250, when 3000 would remain;
                    // an exact 3000 gives now + 10.
                    next = GetTimeStamp() + (mBaseTimeStamp % 1000 == 0 ? 10 : mBaseTimeStamp % 1000);
                }
                
                else
                {
                    // Counting up, a duration of 3250 gives now + 750, reaching 4000; an exact
                    // 3000 gives a full 1000.
                    next = GetTimeStamp() + (1000 - mBaseTimeStamp % 1000);
                }
                return next;
            }

            public override void OnStart()
            {
                mBaseTimeStamp = GetDuration();
                nextNotifyTimeStemp = GetNextNotifyTime(mBaseTimeStamp, isCountDown);
            }

            public override void OnStep()
            {
                mBaseTimeStamp = GetDuration();
                nextNotifyTimeStemp =  GetNextNotifyTime(mBaseTimeStamp,isCountDown);
            }

        }
        /// <summary>
        /// One entry per timer instance, so registering the same instance again only replaces its
        /// user data.
        /// </summary>
        private Dictionary<Timer, object> mAllTimers = new Dictionary<Timer, object>();
        private object mLockAllTimers = new object();
        /// <summary>
        /// Earliest pending notify time in epoch milliseconds, or -1 when nothing is pending.
        /// </summary>
        private long mGlobalNotifyTime = -1;

        

        private TimerService()
        {
        }

        public static TimerService Create()
        {
            return new TimerService();
        }

        public override int Initialize(object param)
        {
            // The service counts as initialized only if OnUpdate was attached to Update events;
            // returns 0 on success, 1 otherwise.
            if (VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, OnUpdate, null, true))
            {
                mIsInitialized = true;
                return 0;
            }

            mIsInitialized = false;
            return 1;
        }

        public override int Uninitialize()
        {
            VRServiceManager.GetGameObjectService().UnregisterEventAction(GameObjectService.EventType.Update, OnUpdate);
            mIsInitialized = false;
            return 0;
        }

        public int RegisterTimer(Timer timer, object userData)
        {
            // Returns 1 and stores nothing for a null timer or before a successful Initialize.
            if (!mIsInitialized || timer == null)
            {
                return 1;
            }

            lock (mLockAllTimers)
            {
                if (mAllTimers.ContainsKey(timer))
                {
                    mAllTimers[timer] = userData;
                }
                else
                {
                    mAllTimers.Add(timer, userData);
                }
                // OnStart runs after insertion so that the scan below sees this timer's fresh
                // notify time.
                timer.OnStart();

                // Rescans every timer rather than comparing with the old cache, since
                // re-registering can move a timer later than the cached minimum.
                long lastNotifyTime = long.MaxValue;
                foreach (Timer singleTimer in mAllTimers.Keys)
                {
                    long singleNotifyTime = singleTimer.GetNotifyTime();
                    lastNotifyTime = singleNotifyTime < lastNotifyTime ? singleNotifyTime : lastNotifyTime;
                }

                mGlobalNotifyTime = (lastNotifyTime == long.MaxValue ? -1 : lastNotifyTime);
            }

            return 0;
        }

        public int RegisterTimer(Timer timer)
        {
            // A new object becomes the user data; Action-style callbacks never see it.
            return RegisterTimer(timer, new System.Object());
        }

        /// <summary>
        /// The cached global time is left as is, so a later pass may find nothing due and simply
        /// recompute it. Here OnFinish runs inside the lock.
        /// </summary>
        public void UnregisterTimer(Timer timer)
        {
            if (timer == null)
            {
                DordatorLog.LogWarning("UNITY","timer is null or haved unregistered");
                return;
            }
            lock(mLockAllTimers)
            {
                if (mAllTimers.ContainsKey(timer))
                {
                    mAllTimers.Remove(timer);
                    timer.OnFinish();
                }
            }
        }

        private void OnUpdate(System.Object param)
        {
            // At -1 nothing is pending; otherwise the full pass waits until the clock reaches the
            // earliest notify time.
            if(mGlobalNotifyTime >= 0 &&  GetTimeStamp() >= mGlobalNotifyTime)
            {
                OnNotifyTimer();
            }
        }

        public void OnNotifyTimer()
        {
            List<KeyValuePair<Timer, object>> outOfDateTimers = new List<KeyValuePair<Timer, object>>();
            List<Timer> haveNotifiedTimers = new List<Timer>();
            lock (mLockAllTimers)
            {
                long newGlobalNotifyTime = long.MaxValue;
                long nowTimeStamp = GetTimeStamp();
                foreach (Timer timer in mAllTimers.Keys)
                {
                    bool outOfDate = false;
                    long notifyTime = timer.GetNotifyTime();

                    // Strictly earlier: a timer due exactly now waits for a later pass.
                    if (notifyTime < nowTimeStamp)
                    {
                        outOfDateTimers.Add(new KeyValuePair<Timer, object>(timer, mAllTimers[timer]));
                        // Stepping comes before IsRepeated so that SecondTimer decides from its
                        // refreshed duration; the user data is captured just before.
                        timer.OnStep();
                        if (!timer.IsRepeated())
                        {
                            haveNotifiedTimers.Add(timer);
                            outOfDate = true;
                        }
                    }

                    // Repeating timers and timers not yet due feed their notify times into the
                    // next minimum; dropped ones do not.
                    if (!outOfDate)
                    {
                        notifyTime = timer.GetNotifyTime();
                        if (notifyTime < newGlobalNotifyTime)
                            newGlobalNotifyTime = notifyTime;
                    }
                }

                if (newGlobalNotifyTime == long.MaxValue)
                    mGlobalNotifyTime = -1;
                else
                    mGlobalNotifyTime = newGlobalNotifyTime;

                // Removal waits until after enumeration, because a Dictionary cannot change while
                // its keys are being enumerated.
                foreach (Timer outOfDateTimer in haveNotifiedTimers)
                {
                    mAllTimers.Remove(outOfDateTimer);
                }
            }

			// Callbacks run outside the lock and after the loop, so they may register or
			// unregister timers without touching the enumeration.
			foreach(KeyValuePair<Timer, object> pair in outOfDateTimers)
            {
                pair.Key.HandlerOnTimer(pair.Value);
            }

            foreach (Timer outOfDateTimer in haveNotifiedTimers)
            {
                outOfDateTimer.OnFinish();

            }

        }


        /// <summary>
        /// UTC milliseconds since the Unix epoch; every notify time in this class uses this scale.
        /// </summary>
        public static long GetTimeStamp()
        {
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds);
        }
        /// <summary>
        /// Reads the value as epoch milliseconds and returns local time;
        /// ConvertUnixTimestamp2DateTime below reads seconds instead.
        /// </summary>
        public static DateTime ConvertUnixTimeStamp2DateTime(ulong timestamp) {
            DateTime dt = DateTime.MinValue;
             dt = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1).AddMilliseconds(timestamp));
             return dt;
         }
        public DateTime ConvertUnixTimestamp2DateTime(int mLastUpdateTimer)
        {
            DateTime dt = DateTime.MinValue;
            dt = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1).AddSeconds(mLastUpdateTimer));
            return dt;
        }
    }

    /// <summary>
    /// One-shot timer: registered at 10000 with a delay of 250, it fires on the first pass after
    /// 10250, then is removed and finished.
    /// </summary>
    public class TimerOut : TimerService.Timer
    {
        private int mDelayTimeMs;

        public TimerOut(Action onTimer, int delayTimeMs) : base(onTimer)
        {
            mDelayTimeMs = delayTimeMs;
        }

        public TimerOut(Action<object> onTimer,int delayTimeMs) : base(onTimer)
        {
            mDelayTimeMs = delayTimeMs;
        }

        public override bool IsRepeated()
        {
            return false;
        }

        protected override int GetDelayedTimeMs()
        {
            return mDelayTimeMs;
        }
    }

    /// <summary>
    /// Repeating timer that stays registered until UnregisterTimer. With the default interval of 0,
    /// OnStep never moves the base, so it fires on every Update once the clock passes the
    /// registration time.
    /// </summary>
    public class TimerInterval : TimerService.Timer
    {
        int mInterval;
        public TimerInterval(Action onTimer, int intervalTimeMs = 0 ) : base(onTimer)
        {
            mInterval = intervalTimeMs;
        }

        public override bool IsRepeated()
        {
            return true;
        }

        protected override int GetDelayedTimeMs()
        {
            return mInterval;
        }
    }
}
