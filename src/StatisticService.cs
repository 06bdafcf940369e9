/*
 * Provides the base of the statistics service. Initialize hooks Unity's log stream, initializes
 * StatisticDict and picks the enabled reporting platforms as bit flags, while Uninitialize unhooks
 * the log. Exceptions reaching the log are forwarded to the abstract OnError. The many abstract
 * click, exposure and duration methods are left to the concrete class that Create builds.
 * StatisticTimer measures elapsed time with paused periods subtracted.
 */
using System;
using System.Collections.Generic;
using ValleTra;
using UnityEngine;

public abstract class StatisticService : VRService
{
    /// <summary>
    /// Bit values: 1 and 2 can be OR-ed together, so 3 enables both platforms.
    /// </summary>
    public class StatisticType
    {
        public static int mirrorStatistic = 1;
        public static int babelStatistic = 2;
    }

    /// <summary>
    /// Bit set read by isBableEnable and isMirrorEnable; it stays 0, enabling neither, until
    /// Initialize sets it.
    /// </summary>
    protected int _statisticType;

    private void InitStatisticType(int type)
    {
        _statisticType = type;
    }

    public bool isBableEnable
    {
        // Bit test: type 3 (1|2) has bit 2 set, so this returns true, while type 1 gives false.
        get { return (_statisticType & StatisticType.babelStatistic) > 0; }
    }

    public bool isMirrorEnable
    {
        get { return (_statisticType & StatisticType.mirrorStatistic) > 0; }
    }

    public static StatisticService Create()
    {
        // Returns a new CommonStatisticService on each call, with no platform choice made here.
        return new CommonStatisticService();
    }

    public override int Initialize(object param)
    {
        // Uninitialize removes this handler; calling Initialize twice without it would subscribe
        // OnLog twice.
        Application.logMessageReceived += OnLog;
        StatisticDict.Initialize();
        mIsInitialized = true;

        //根据debug开关设置打点平台
        if (YKDebugerConfig.GetInstance().GetDebugKey("debug_statistic_plantform"))
        {
            string type = YKDebugerConfig.GetInstance().GetDebugValue("debug_statistic_plantform");
            //1:mirror;2:babel,3,both。默认是both，获取开关失败也是both
            int iType = 3;
            // TryParse writes 0 on failure, replacing the 3 assigned above. Only 1, 2 or 3 then
            // call InitStatisticType, so unparsable text or any other number leaves _statisticType
            // unchanged.
            bool result = Int32.TryParse(type, out iType);
            if (result)
            {
                if (iType == 1)
                {
                    InitStatisticType(StatisticType.mirrorStatistic);
                }
                else if (iType == 2)
                {
                    InitStatisticType(StatisticType.babelStatistic);
                }
                else if (iType == 3)
                {
                    InitStatisticType(StatisticType.mirrorStatistic | StatisticType.babelStatistic);
                }
            }
        }
        else
        {
            // Without the debug key both platforms are enabled, giving a value of 3.
            InitStatisticType(StatisticType.mirrorStatistic | StatisticType.babelStatistic);
        }

        return 0;
    }

    public override int Uninitialize()
    {
        Application.logMessageReceived -= OnLog;
        mIsInitialized = false;
        return 0;
    }

    private void OnLog(string logString, string stackTrace, LogType type)
    {
        // Only LogType.Exception is forwarded, and every forwarded exception is reported under the
        // same error id.
        if (type == LogType.Exception)
        {
            OnError("Internal_ErrorCrashCSharp", logString, stackTrace);
        }
    }

    public abstract void OnError(string errorId, string errorTitle, string errorContent);


    public abstract void RecordTechParams(string errorId, string performance, string tm_performance = "",
        string errorTitle = "", string errorContent = "");


    public abstract void RecordPerformParams(string context, float fps, float memUnityReserved, float memUnityAlloc,
        float memMonoHeap, float memMonoUsed);

    public abstract void OnEventStartup(string eventId, int continueStartupDays);

    public abstract void OnEventQuit(string eventId, long duration);

    public abstract void OnBabelEventStartup(StartType startType);

    public abstract void OnBabelEventQuit(long duration);

    public abstract InitType GetBabelInitType();

    public abstract void OnRseatClick(string rpage, string block, string rseat, string vr_cj = "",
        string qpid = "", string s_token = "");

    //【位置曝光】点击事件
    public abstract void OnRseatPositionClick(string rpage, string block, string rseat, string position,
        string vr_cj = "", string qpid = "");

    public abstract void OnRseatPositionAndCRTypeClick(string rpage, string block, string rseat,
        string position,
        string vr_cj, string qpid, int c_rtype);

    public abstract void OnRseatPositionAndCustomClick(string rpage, string block, string rseat,
        string position,
        string vr_cj, string qpid, int c_rtype, Dictionary<string, string> customDict);

    public abstract void OnRseatIVGClick(string rpage, string block, string rseat,
        Dictionary<string, string> customDict);

    public abstract void OnRseatClickWithBSTP(string rpage, string block, string rseat,
        Dictionary<string, string> customDict, string bstp);

    public abstract void OnRseatClickWithPositionAndBSTP(string rpage, string block, string rseat, string position,
        Dictionary<string, string> customDict, string bstp);


    //接口babel版本
    public abstract void OnBabelClick(string rpage, string block, string rseat,
        string position = "", string r = "", int stype = -1, string s_token = "",
        Dictionary<string, string> customDict = null, string a = "");

    //页面曝光
    public abstract void OnActionShowPage(string rpage, string fromRpage, string fromBlock, string fromRseat);

    public abstract void OnBabelActionShowPage(string rpage, string fromRpage, string fromBlock, string fromRseat);

    public abstract void OnBabelActionShowTmpltPpge(string rpage, string fromRpage, string fromBlock,
        string fromRseat,
        string tmplt);

    //1封面曝光
    public abstract void OnActionShowBlock(string block, string fromRpage);


    public abstract void OnActionShowBlockWithCRType(string block, string fromRpage, int c_rtype);

    public abstract void OnActionShowBlockWithCustom(string block, string rpage, int c_rtype,
        Dictionary<string, string> customDict,
        string bstp = "0");


    public abstract void OnActionShowIVGBlock(string block, string fromRpage, Dictionary<string, string> customDict);

    //Babel模板封面曝光，暂定接收参数
    public abstract void OnBabelActionShowBlock(string rpage, string block, string position = "", int stype = -1,
        string blctmplt = "",
        Dictionary<string, string> customDict = null);


    //页面停留
    public abstract void OnBabelActionPageHold(string rpage, string time, string tmplt);

    public abstract void OnBabelActionShowContent(string rpage, string block, string rseat,
        int stype, string qpid, string position,
        Dictionary<string, string> customDic = null);


    public abstract void OnLocalPlayDuration(string name, string size,
        string ext, string height, string width, string vra, string pv, string ptp, string vtm,
        string ptm, string vs, string video, string audio);

    public abstract void OnAppLaunch();

    //计时器
    public class StatisticTimer
    {
        private long timestampBeg = 0; //从调用reset开始计时
        private long pauseDuration; //一次计时过程不可能上千年吧！
        private long timestampPause = -1;

        public StatisticTimer()
        {
            Reset();
        }

        public void Reset()
        {
            timestampBeg = TimerService.GetTimeStamp();
            pauseDuration = 0;
        }

        public long GetDuration()
        {
            // Elapsed time is now minus start minus paused time. For example, Reset at 1000, Pause
            // at 1500 and Resume at 1800 give a pauseDuration of 300, so a read at 2000 returns
            // 700. While paused, the time since the pause is not yet subtracted.
            var time = TimerService.GetTimeStamp() - timestampBeg - pauseDuration;
            // Clamped so that a timestamp moving backwards never yields a negative duration.
            if (time < 0)
            {
                time = 0;
            }

            return time;
        }

        public void Pause()
        {
            // A second Pause before Resume overwrites the mark, so only the last pause start
            // counts.
            timestampPause = TimerService.GetTimeStamp();
        }

        public void Resume()
        {
            // A mark of -1 means no pause is pending, so Resume without an earlier Pause does
            // nothing.
            if (timestampPause > 0)
            {
                var time = TimerService.GetTimeStamp() - timestampPause;
                // A gap that is not positive, from a timestamp stepping back, adds nothing.
                if (time > 0)
                {
                    pauseDuration += time;
                }

                // Clearing the mark stops a repeated Resume from adding the same pause twice.
                timestampPause = -1;
            }
        }
    }
}
