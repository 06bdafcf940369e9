/*
 * Loads a JSON list of debug video items from a fixed file on device storage. On request it
 * schedules a switch from the current sub-theater video to one item's video. Awake sets the static
 * instance and subscribes to the debug events, and Start does the first load. Every reload raises
 * a UI refresh event, whether or not the file was found. TrySwitchVideoNow sets a pending switch
 * time. Update then polls the playback position each frame and forces the switch once that time is
 * reached, after which the pending state is cleared.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using ValleTra.YKUI;
using ValleTra.VideoModule;

namespace ValleTra.Debuger
{
    /// <summary>
    /// Root object for JsonUtility.FromJson. The JSON needs a top-level mItems array whose entries
    /// use VideoDebugItem's field names.
    /// </summary>
    [Serializable]
    public class DebugVideoModuleData
    {
        public List<VideoDebugItem> mItems;
    }

    /// <summary>
    /// 中插控制条数据
    /// </summary>
    [Serializable]
    public class VideoDebugItem
    {
        //奇谱视频ID
        public Int64 qpid;
        //当前视频播放该值后插入
        public float nextvideostarttime;
        //当前视频播放到多少时进行插入
        public Int64 whentoswitchoffset;
        // 剧情插入时长
        public float cutsceneduration;

        //模式 0 普通视频 1互动视频
        public int mode;
    }

    public class YKDebugVideoModule:MonoBehaviour
    {
        /// <summary>
        /// Stays null until a file parses. A missing file leaves the previously loaded data in
        /// place.
        /// </summary>
        private DebugVideoModuleData mData;
        /// <summary>
        /// Position of the last item picked by OnSwtichToNextVideo. It is reset to 0 on every
        /// successful file read.
        /// </summary>
        private int mIndex;
        private static YKDebugVideoModule _instance;

        /// <summary>
        /// Playback position, in GetCurrentPosition's units, at which Update forces the switch. 0
        /// means nothing is pending.
        /// </summary>
        private long forceSwitchtime;

        /// <summary>
        /// True while a scheduled switch is waiting for playback to reach forceSwitchtime.
        /// </summary>
        private bool forceSwitch;
        private string mFilename = "debugvideomoduledata.txt";

        public DebugVideoModuleData Data
        {
            get { return mData; }
        }

        void Awake()
        {
            // The most recently awakened instance is the one Ins returns.
            _instance = this;
            // The panel's item buttons and Reload button reach this module only through these two
            // events.
            EventMgr.OnDebugSwitchToNextVideo += OnSwitchToTargetVideo;
            EventMgr.onDebugReloadVideoData += ReloadData;
        }

        void Start()
        {
            ReloadData();
        }

        public static YKDebugVideoModule Ins
        {
            get { return _instance; }
        }

        string logtag
        {
            get
            {
                return "YKDebugVideoModule";
            }
        }

        private void ReloadData()
        {
            // The path is fixed on external storage, and only the file name part comes from
            // mFilename.
            string filename = "/sdcard/qiyivrdebug/" + mFilename;
            if (!File.Exists(filename))
            {
                DordatorLog.LogInfo(logtag, string.Format("[ERROR]Hasn't Video debug data please set {0}", filename));
            }
            else
            {
                mIndex = 0;
                using (StreamReader sr = new StreamReader(filename))
                {
                    string contentText = sr.ReadToEnd();
                    DordatorLog.LogInfo(logtag, ":" + contentText);
                    mData = UnityEngine.JsonUtility.FromJson<DebugVideoModuleData>(contentText);
                    if (mData == null)
                    {
                        DordatorLog.LogInfo(logtag, "[ERROR]Json Error");
                    }
                    else
                    {
                        DordatorLog.LogInfo(logtag, "Json Success");
                    }
                }
            }

            // Raised even when the file is missing, so the panel redraws its list from whatever
            // mData holds.
            EventMgr.TriggerEvent(EventMgr.onDebubgRefreshVideoItemUI);
        }

        private void OnSwtichToNextVideo()
        {
            if (mData == null || mData.mItems == null)
            {
                DordatorLog.LogInfo(logtag, "[ERROR] Hasn't VideoDebug Data Please Reload");
                return;
            }
            int count = mData.mItems.Count;
            // Wraps around: with 3 items, index 2 becomes 3 and then resets to 0. With 0 items the
            // index becomes 0, which OnSwitchToTargetVideo then rejects.
            mIndex++;
            if (mIndex >= count)
            {
                mIndex = 0;
            }

            OnSwitchToTargetVideo(mIndex);
        }

        private void TrySwitchVideoNow(VideoDebugItem data)
        {
            // Any pending forced switch is cancelled first, so only the latest request can fire.
            forceSwitch = false;
            forceSwitchtime = 0;
            YKVideoPlayView view = YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoPlay) as YKVideoPlayView;
            if (data == null)
            {
                // A null item only tells the current manager SetDebugCompleteToNext(false) and
                // schedules nothing.
                if(view.CurVideoPlayManager != null){
                    YKSubTheaterPlayManager originalManager = view.CurVideoPlayManager as YKSubTheaterPlayManager;
                    if(originalManager != null)
                    {
                        originalManager.SetDebugCompleteToNext(false);
                    }
                }
                DordatorLog.LogInfo(logtag, "TrySwitchVideoNow data is null");
            }
            else
            {
                if (view.CurVideoPlayManager != null)
                {
                    YKSubTheaterPlayManager originalManager = view.CurVideoPlayManager as YKSubTheaterPlayManager;
                    if (originalManager != null)
                    {
                        long qpid = data.qpid;
                        // The qpid is passed as both ids, and nextvideostarttime is truncated to a
                        // long start position for the next video.
                        originalManager.IVGSetNextVodPlay(qpid, qpid, "EMPTY", (long)data.nextvideostarttime);
                        // 1. 获取当前时间进度
                        long cur = originalManager.GetCurrentPosition();
                        DordatorLog.LogInfo(logtag, string.Format("cur={0},qpid={1},nextstarttime={2},whentoswitchoffset={3}", cur,qpid,(int)data.nextvideostarttime,data.whentoswitchoffset));
                        // The end time is relative to now. With cur=10000 and
                        // whentoswitchoffset=5000, the video is set to end at 15000.
                        originalManager.IVGSwitchVideoEndTime(cur + data.whentoswitchoffset);
                        forceSwitch = true;
                        // The same time is kept here so Update can force the switch if playback
                        // reaches it without the manager switching by itself.
                        forceSwitchtime = cur + data.whentoswitchoffset;
                    }
                }
            }
        }

        void Update()
        {
            if (forceSwitch)
            {
                YKVideoPlayView view = YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoPlay) as YKVideoPlayView;
                if (view.CurVideoPlayManager != null)
                {
                    YKSubTheaterPlayManager originalManager = view.CurVideoPlayManager as YKSubTheaterPlayManager;
                    if (originalManager != null)
                    {
                        long cur = originalManager.GetCurrentPosition();
                        // The forceSwitchtime > 0 guard means a target at or below 0 (cur + offset
                        // ≤ 0) never fires.
                        if (cur >= forceSwitchtime && forceSwitchtime > 0)
                        {
                            // force now.
                            DordatorLog.LogInfo(logtag, string.Format("IVGSwitchVideoNow()... cur={0},forcetime={1}", cur,forceSwitchtime));
                            
                            // One-shot: the flags are cleared right after forcing, so it fires
                            // once per TrySwitchVideoNow.
                            originalManager.IVGSwitchVideoNow();
                            forceSwitch = false;
                            forceSwitchtime = 0;
                        }
                    }
                }
            }
        }

        private void OnSwitchToTargetVideo(int index)
        {
            DordatorLog.LogInfo(logtag, "OnSwitchToTargetVideo index=" + index);
            // With no data the count is -1, so any index from -1 up is rejected with the error
            // log.
            int count = mData != null && mData.mItems != null ? mData.mItems.Count : -1;
            if (index >= count)
            {
                DordatorLog.LogInfo(logtag, "[ERROR] OnSwitchToTargetVideo index >= count");
            }
            else if(index == 0)
            {
                TrySwitchVideoNow(null);
            }
            else
            {
                VideoDebugItem data = mData.mItems[index];
                TrySwitchVideoNow(data);
            }
        }
    }
}
