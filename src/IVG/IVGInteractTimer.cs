/*
 * One-shot timer: the delay given to the base timer is whatever SetDuration last stored, zero
 * until then, and IsRepeated returns false so it does not repeat.
 */
using static ValleTra.TimerService;
using System;

namespace IVG
{
    public class IVGInteractTimer : Timer
    {
        private int mDuration;

        public IVGInteractTimer(Action onTimer) : base(onTimer)
        {
        }

        protected override int GetDelayedTimeMs()
        {
            return this.mDuration;
        }

        public override bool IsRepeated()
        {
            return false;
        }

        public void SetDuration(int duration)
        {
            this.mDuration = duration;
        }
    }
}
