namespace ValleTra
{
    /// <summary>
    /// A countdown advanced by hand each frame; while IsPause it does not advance.
    /// </summary>
    public class TimeScript
    {
        private float mDuration;
        private float mElapsed;
        private bool mLoop;
        private bool mRunning;

        public bool IsPause { get; set; }

        /// <summary>
        /// Starts a countdown of the given seconds; with loop it starts again each time it ends.
        /// </summary>
        public void StartCountTime(float seconds, bool loop)
        {
            mDuration = seconds;
            mElapsed = 0f;
            mLoop = loop;
            mRunning = true;
        }

        /// <summary>
        /// Advances the countdown; true on the call where it ends.
        /// </summary>
        public bool CountTime(float deltaTime)
        {
            if (!mRunning || IsPause)
            {
                return false;
            }
            mElapsed += deltaTime;
            if (mElapsed < mDuration)
            {
                return false;
            }
            if (mLoop)
            {
                mElapsed -= mDuration;
            }
            else
            {
                mRunning = false;
            }
            return true;
        }

        public void ResetCountTime()
        {
            mElapsed = 0f;
            mRunning = false;
        }
    }
}
