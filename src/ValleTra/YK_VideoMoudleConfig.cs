/*
 * Static tuning values for the video module: durations in milliseconds, button captions, storage
 * key names and one statistic holder. The fields are static but neither const nor readonly, so any
 * code can change them at runtime.
 */
namespace ValleTra
{
    public static class YK_VideoMoudleConfig
    {
        //操作台自动隐藏时间
        public static int s_consoleStartUpAutoHideTime = 4 * 1000;
        public static int s_consoleAutoHideTime = 2 * 1000;

        //操作手柄自动隐藏时间
        public static int s_controllerAutoHideTime = 3 * 1000;
        public static int s_controllerFollowConsole = 1 * 1000;

        //按键上显示的文案
        public static float s_maxVolume = 1f;
        public static string resumeVideoText = "恢复播放";
        public static string pauseVideoText = "暂停播放";
        public static string DoBiOpenVideoText = "开启杜比音效";
        public static string DoBiCloseVideoText = "关闭杜比音效";
        
        //本地数据库保存的数据字段key
        public static string localBarrageEnable = "barrage_enable";
        public static string localVideoDolbyEnable = "dolby_enable";
        public static string localDownloadDolbyEnable = "dolby_download_enable";
        public static string localSkipHeaderAndTailer = "skiphat_enable";

        public class ClickVideoItemStatistic
        {
            /// <summary>
            /// An instance starts invalid, with episode -1, until its fields are filled.
            /// </summary>
            public bool valid = false;
            public ulong albumqpid;
            public int episode = -1;
        }
    }
}
