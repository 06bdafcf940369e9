// Stand-in for the maker's speech recognition SDK (Assets.eagleeyes.EagleMgr): there is no microphone here, so listening never yields a result.
namespace Assets.eagleeyes
{
    public class EagleMgr
    {
        static readonly EagleMgr _inst = new EagleMgr();
        object _listener;

        public static EagleMgr getInstance()
        {
            return _inst;
        }

        /// <summary>The listener (an EagleListener of the program) would get the commands, texts and sound data.</summary>
        public void addListener(object listener)
        {
            _listener = listener;
        }

        public void ListenVoice() { }

        public void ListenCycle() { }

        public void QuitListen() { }

        public void ResultInstant() { }

        public void control(int control) { }

        public void release()
        {
            _listener = null;
        }
    }
}
