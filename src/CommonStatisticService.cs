/*
 * Routes statistic calls to nine workers held in mStatistics, one for each StatisticType, all
 * created in the constructor. Most public On* and Record* methods log their inputs through
 * PrintLog, build the matching entity and queue it with AddToCache on its worker; sending and
 * storage are left to the workers. Only after Initialize succeeds are the pause and quit handlers
 * registered, each worker's check timer started and LoadStatistic called. Uninitialize removes the
 * handlers and stops the timers. On pause every worker saves and then sends. On quit every worker
 * saves on a separate thread.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading;
using UnityEngine;

using ValleTra;

/// <summary>
/// 通用统计服务。
/// </summary>
public class CommonStatisticService : StatisticService
{
    /// <summary>
    /// One key per worker, and the constructor adds an entry for every value, so the
    /// mStatistics[...] lookups below cannot miss. A new value also needs a worker added there;
    /// otherwise indexing with it throws KeyNotFoundException.
    /// </summary>
    private enum StatisticType
    {
        Act,
        Stp,
        Ply,
        Err,
        LocalPlay,
        Performance,
        Performance2,
        BabelStp,
        BabelAct
    }
    
    /// <summary>
    /// Entries are added only in the constructor. After that, the handlers and the quit thread only
    /// enumerate the dictionary or index into it.
    /// </summary>
    private Dictionary<StatisticType, StatisticWorker> mStatistics = new Dictionary<StatisticType, StatisticWorker>();
    public CommonStatisticService()
    {
        // The dictionary is new at this point, so Clear has nothing to remove. Each Add throws
        // ArgumentException if a key is repeated.
        mStatistics.Clear();
        mStatistics.Add(StatisticType.Act, new ActStatisticWorker());
        mStatistics.Add(StatisticType.Stp, new StpStatisticWorker());
        mStatistics.Add(StatisticType.Ply, new PlyStatisticWorker());
        mStatistics.Add(StatisticType.Err, new ErrStatisticWorker());
        mStatistics.Add(StatisticType.LocalPlay, new LocalPlayStatisticWorker());
        mStatistics.Add(StatisticType.Performance, new PerformanceStatisticWorker());
        mStatistics.Add(StatisticType.Performance2, new Performance2StatisticWorker());
        mStatistics.Add(StatisticType.BabelStp, new BabelStpStatisticWorker());
        mStatistics.Add(StatisticType.BabelAct, new BabelActStatisticWorker());
    }

    #region Initialize
    public override int Initialize(object param)
    {
        // The base result decides everything. On any code other than StatisticReturn_Success, no
        // handler is registered and no worker is started, and that code is returned unchanged.
        int result = base.Initialize(param);
        if (result == (int)StatisticReturnCode.StatisticReturn_Success)
        {
            VRServiceManager.GetGameObjectService().RegisterEventAction(
                GameObjectService.EventType.AppPause,
                OnApplicationPause);
            VRServiceManager.GetGameObjectService().RegisterEventAction(
                GameObjectService.EventType.AppQuit,
                OnApplicationQuit);

            // 初始化统计工作器。
            foreach(var kvp in mStatistics)
            {
                // For every worker in turn, the timer is enabled before LoadStatistic is called.
                kvp.Value.EnableCheckTimer(true);
                kvp.Value.LoadStatistic();
            }
        }
        return result;
    }

    public override int Uninitialize()
    {
        // Mirrors Initialize: only on success are the same two handlers removed and every worker's
        // timer turned off. Queued data is neither saved nor sent by this method.
        int result = base.Uninitialize();
        if (result == (int)StatisticReturnCode.StatisticReturn_Success)
        {
            VRServiceManager.GetGameObjectService().UnregisterEventAction(
                GameObjectService.EventType.AppPause,
                OnApplicationPause);
            VRServiceManager.GetGameObjectService().UnregisterEventAction(
                GameObjectService.EventType.AppQuit,
                OnApplicationQuit);

            // 反初始化统计工作器。
            foreach (var kvp in mStatistics)
            {
                kvp.Value.EnableCheckTimer(false);
            }
        }
        return result;
    }
    
    /// <summary>
    /// 检测统计队列中是否有统计数据可以发送。
    /// </summary>
    private void OnCheckStatisticTimer()
    {
        PrintLog("OnCheckStatisticTimer");
        foreach (var kvp in mStatistics)
        {
            kvp.Value.CheckSendStatistic();
        }
    }
    /// <summary>
    /// Runs on the AppPause event, and param is not used. Workers are handled one at a time, and
    /// each one's SaveStatistic is called before its InvokeSendStatistic.
    /// </summary>
    private void OnApplicationPause(object param)
    {
        PrintLog("OnApplicationPause");
        // 退出到后台时，直接发送统计数据。
        foreach (var kvp in mStatistics)
        {
            kvp.Value.SaveStatistic();
            kvp.Value.InvokeSendStatistic();
        }
    }
    /// <summary>
    /// Runs on the AppQuit event, and param is not used. The saves run on a new Thread that is
    /// started and never joined, so the handler returns at once. The nine SaveStatisticTask(null)
    /// calls then happen in the background, in the dictionary's enumeration order.
    /// </summary>
    private void OnApplicationQuit(object param)
    {
        PrintLog("OnApplicationQuit");
        // 退出时，保存统计队列中的数据到磁盘。
        new Thread(new ThreadStart(() =>{
            foreach (var kvp in mStatistics)
            {
                kvp.Value.SaveStatisticTask(null);
            }
        })).Start();
    }
    #endregion

    #region AddToStatistic
    /// <summary>
    /// 错误日志统计。
    /// </summary>
    /// <param name="errorId">错误类型ID。</param>
    /// <param name="errorTitle">错误标题</param>
    /// <param name="errorContent">错误内容</param>
    public override void OnError(string errorId, string errorTitle, string errorContent)
    {
        // errorId becomes a code through StatisticEntity.GetErrorCode before the entity is built.
        // The title and content are passed through as given.
        PrintLog("OnError : {0}, {1}", errorTitle, errorContent);
        mStatistics[StatisticType.Err].AddToCache(
            new ErrorStatisticEntity(
                StatisticEntity.GetErrorCode(errorId),
                errorTitle,
                errorContent));
    }

    /// <summary>
    /// 性能日志统计。
    /// </summary>
    public override void RecordTechParams(string errorId, string performance, string tm_performance, string errorTitle, string errorContent)
    {
        // Goes to the Performance worker; Performance2 is used only by RecordPerformParams below.
        PrintLog("RecordTechParams : {0}, {1}={2}, {3}, {4}", errorId, performance, tm_performance, errorTitle, errorContent);
        mStatistics[StatisticType.Performance].AddToCache(
            new PerformanceStatisticEntity(
                StatisticEntity.GetErrorCode(errorId),
                performance,
                tm_performance,
                errorTitle,
                errorContent));
    }

    /// <summary>
    /// 性能日志统计。
    /// </summary>
    public override void RecordPerformParams(string context, float fps, float memUnityReserved, float memUnityAlloc, float memMonoHeap, float memMonoUsed)
    {
        // The five readings are passed as floats, in the order they arrive. Only the log line
        // formats them as text.
        PrintLog("RecordPerformParams : context={0},fps={1},mem_u_alloc={2},mem_u_used={3},mem_m_alloc={4},mem_m_used={5}", context, fps, memUnityReserved, memUnityAlloc, memMonoHeap, memMonoUsed);
        mStatistics[StatisticType.Performance2].AddToCache(
            new Performance2StatisticEntity(
                context,
                fps,
                memUnityReserved,
                memUnityAlloc,
                memMonoHeap,
                memMonoUsed));
    }

    /// <summary>
    /// 事件统计(启动)。
    /// </summary>
    /// <param name="eventId"></param>
    public override void OnEventStartup(string eventId, int continueStartupDays)
    {
        PrintLog("OnEvent : {0}, {1}", eventId, continueStartupDays);
        // A negative type drops the event without any error: nothing is queued. A type of 0 or
        // above goes to the Stp worker.
        int type = StatisticEntity.GetPingbackType(eventId);
        if (type >= 0)
        {
            mStatistics[StatisticType.Stp].AddToCache(
            new EventStartupStatisticEntity(type, continueStartupDays));
        }
    }

    /// <summary>
    /// 事件统计(退出)。
    /// </summary>
    /// <param name="eventId"></param>
    public override void OnEventQuit(string eventId, long duration)
    {
        PrintLog("OnEvent : {0}, {1}", eventId, duration);
        // Same negative-type rule as startup. The literal "2" is always passed along with the
        // duration.
        int type = StatisticEntity.GetPingbackType(eventId);
        if (type >= 0)
        {
            mStatistics[StatisticType.Stp].AddToCache(
            new EventQuitStatisticEntity(type, duration, "2"));
        }
    }

    /// <summary>
    /// Holds the last start-type mapping. Before any OnBabelEventStartup call it is
    /// default(InitType), the enum's zero value.
    /// </summary>
    private InitType _initType;
    /// <summary>
    /// 内部接口。统计(启动)。
    /// </summary>
    public override void OnBabelEventStartup(StartType startType)
    {
        // Uses the same rule as the "inittype" key of the startup record: coolStart gives Normal,
        // anything else gives Resume. The field is assigned before the message below is sent, so
        // GetBabelInitType already returns the new value when the message goes out.
        _initType = startType == StartType.coolStart ? InitType.Normal : InitType.Resume;
        mStatistics[StatisticType.BabelStp].AddToCache(new BabelStatisticEntity.BabelEventStartupStatisticEntity(startType));
        VRServiceManager.GetMessageService().SendMessage("UpdateSDKPingbackSidInistype");
    }

    /// <summary>
    /// 内部接口。统计(退出)。
    /// </summary>
    public override void OnBabelEventQuit(long duration)
    {
        // Queued on the BabelStp worker, whose send threshold is one entity.
        mStatistics[StatisticType.BabelStp].AddToCache(
            new BabelStatisticEntity.BabelEventQuitStatisticEntity(duration));
    }

    /// <summary>
    /// 获取统计 初始化类型
    /// </summary>
    /// <returns>The babel init type.</returns>
    public override InitType GetBabelInitType()
    {
        return _initType;
    }

    /// <summary>
    /// 标准接口。动作统计(click)。
    /// </summary>
    public override void OnRseatClick(string rpage, string block, string rseat, string vr_cj, string qpid, string s_token)
    {
        PrintLog("OnRseatClick : rpage={0}, block={1}, rseat={2}, qpid = {3} , s_token = {4}", rpage, block, rseat,qpid,s_token);
        // Forwards the true flag and s_token. Among the Act click methods here, this is the only
        // one that passes the caller's s_token; the position variants pass string.Empty.
        mStatistics[StatisticType.Act].AddToCache(
            new ActionClickStatisticEntity(rpage, block, rseat, true, vr_cj, qpid , s_token));
    }

    /// <summary>
    /// 带有客户端定位的点击事件统计
    /// </summary>
    /// <param name="rpage"></param>
    /// <param name="block"></param>
    /// <param name="rseat"></param>
    /// <param name="position"></param>
    /// <param name="vr_cj"></param>
    public override void OnRseatPositionClick(string rpage, string block, string rseat, string position, string vr_cj, string qpid)
    {
        PrintLog("OnRseatPositionClick : rpage={0}, block={1}, rseat={2}, position={3}, qpid={4}", rpage, block, rseat, position, qpid);
        // position is a string, so it picks a different constructor overload from the bool flag in
        // OnRseatClick. s_token is fixed to string.Empty.
        mStatistics[StatisticType.Act].AddToCache(
            new ActionClickStatisticEntity(rpage, block, rseat, position, vr_cj , qpid , string.Empty));
    }

    /// <summary>
    /// 带有客户端定位的点击事件统计,并带有子分区id
    /// </summary>
    /// <param name="rpage"></param>
    /// <param name="block"></param>
    /// <param name="rseat"></param>
    /// <param name="position"></param>
    /// <param name="vr_cj"></param>
    public override void OnRseatPositionAndCRTypeClick(string rpage, string block, string rseat, string position, string vr_cj, string qpid, int c_rtype)
    {
        PrintLog("OnRseatPositionClick : rpage={0}, block={1}, rseat={2}, position={3}, qpid={4} , c_rtype={5}", rpage, block, rseat, position, qpid,c_rtype);
        // c_rtype is sent as its decimal string, so 3 becomes "3".
        mStatistics[StatisticType.Act].AddToCache(
            new ActionClickStatisticEntity(rpage, block, rseat, position, vr_cj, qpid, string.Empty , c_rtype.ToString()));
    }

    /// <summary>
    /// 带有客户端定位的点击事件统计,带有子分区id,并带有Custom自定义参数（包含r）
    /// </summary>
    /// <param name="rpage"></param>
    /// <param name="block"></param>
    /// <param name="rseat"></param>
    /// <param name="position"></param>
    /// <param name="vr_cj"></param>
    public override void OnRseatPositionAndCustomClick(string rpage, string block, string rseat, string position, string vr_cj, string qpid, int c_rtype,Dictionary<string, string> customDict)
    {
        PrintLog("OnRseatPositionClick : rpage={0}, block={1}, rseat={2}, position={3}, qpid={4} , c_rtype={5},{6}", rpage, block, rseat, position, qpid, c_rtype,GetDictStr(customDict));
        // customDict is forwarded as is; ActionClickStatisticEntity decides how an "r" entry in it
        // is used.
        mStatistics[StatisticType.Act].AddToCache(
            new ActionClickStatisticEntity(rpage, block, rseat, position, vr_cj, qpid, string.Empty, c_rtype.ToString(), customDict));
    }

    /// <summary>
    /// IVG = Input - V - Group
    /// 带有 ivg 入参方式的点击事件统计
    /// </summary>
    public override void OnRseatIVGClick(string rpage, string block, string rseat, Dictionary<string, string> customDict)
    {
        PrintLog("OnRseatPositionClick : rpage={0}, block={1}, rseat={2},{3}", rpage, block, rseat, GetDictStr(customDict));
        // bstp is fixed to "0". OnRseatClickWithBSTP below makes the same call with the caller's
        // bstp.
        mStatistics[StatisticType.Act].AddToCache(
            new ActionClickStatisticEntity(rpage, block, rseat, customDict, "0"));
    }

    public override void OnRseatClickWithBSTP(string rpage, string block, string rseat, Dictionary<string, string> customDict, string bstp)
    {
        PrintLog("OnRseatPositionClick : rpage={0}, block={1}, rseat={2},{3} , bstp = {4}", rpage, block, rseat, GetDictStr(customDict),bstp);
        mStatistics[StatisticType.Act].AddToCache(
            new ActionClickStatisticEntity(rpage, block, rseat, customDict, bstp));
    }

    /// <summary>
    /// 带有客户端定位的点击事件统计,带有子分区id,并带有Custom自定义参数（包含r）
    /// </summary>
    public override void OnRseatClickWithPositionAndBSTP(string rpage, string block, string rseat, string position, Dictionary<string, string> customDict, string bstp)
    {
        PrintLog("OnRseatPositionClick : rpage={0}, block={1}, rseat={2},{3} , bstp = {4}", rpage, block, rseat, GetDictStr(customDict), bstp);
        // Like OnRseatClickWithBSTP, but position is forwarded as well.
        mStatistics[StatisticType.Act].AddToCache(
                    new ActionClickStatisticEntity(rpage, block, rseat, position, customDict, bstp));
    }

    /// <summary>
    /// 内部接口。点击
    /// </summary>
    /// <param name="block"></param>
    /// <param name="rseat"></param>
    /// <param name="position"></param>
    public override void OnBabelClick(string rpage, string block, string rseat, string position, string babelR, int stype = -1, string s_token = "", Dictionary<string, string> customDict = null, string a = "")
    {
        PrintLog("OnRseatClick : rpage={0}, block={1}, rseat={2}, position = {3} , r = {4} , s_token = {5} stype = {6} ,{7}, a= {8} ", rpage, block, rseat, position, babelR, s_token, stype, GetDictStr(customDict), a);
        // Goes to the BabelAct worker, not Act. The defaults stype = -1, s_token = "", customDict
        // = null and a = "" are the values BabelActionClickStatisticEntity treats as absent.
        mStatistics[StatisticType.BabelAct].AddToCache(
            new BabelStatisticEntity.BabelActionClickStatisticEntity(rpage, block, rseat, position, babelR, s_token, stype, customDict, a));
    }

    /// <summary>
    /// 标准接口。动作统计(展示界面) PV
    /// </summary>
    /// <param name="rpage"></param>
    /// <param name="fromRpage"></param>
    /// <param name="fromBlock"></param>
    /// <param name="fromRseat"></param>
    public override void OnActionShowPage(string rpage, string fromRpage, string fromBlock, string fromRseat)
    {
        PrintLog("OnActionShowPage : block={0}, parentRpage={1}, parentBlock={2}, parentRseat={3}, t = (22)", rpage, fromRpage, fromBlock, fromRseat);
        // Arguments are passed in the order they arrive, unlike the Babel page view below, which
        // reorders them.
        mStatistics[StatisticType.Act].AddToCache(
            new ActionShowStatisticEntity(rpage,fromRpage,fromBlock,fromRseat));
    }

    /// <summary>
    /// 标准接口。动作统计(展示 Block) PB
    /// </summary>
    /// <param name="block"></param>
    /// <param name="rpage"></param>
    public override void OnActionShowBlock(string block, string rpage)
    {
        PrintLog("OnActionShowBlock : block={0}  Rpage = ({1}), t = (21)", block, rpage);
        // Two-string constructor overload; ActionShowStatisticEntity decides what each argument
        // means.
        mStatistics[StatisticType.Act].AddToCache(
            new ActionShowStatisticEntity(block, rpage));
    }
    
    /// <summary>
    /// 标准接口。动作统计(展示 Block) PB
    /// </summary>
    /// <param name="block"></param>
    /// <param name="rpage"></param>
    public override void OnActionShowBlockWithCRType(string block, string rpage,int c_rtype)
    {
        PrintLog("OnActionShowBlock : block={0}  Rpage = ({1}),c_rtype =({2}), t = (21)", block, rpage, c_rtype);
        mStatistics[StatisticType.Act].AddToCache(
            new ActionShowStatisticEntity(block, rpage,c_rtype.ToString()));
    }

    /// <summary>
    /// 标准接口。动作统计(展示 Block) PB 带有c_rtype 以及custom参数（包含 r）
    /// </summary>
    /// <param name="block"></param>
    /// <param name="rpage"></param>
    public override void OnActionShowBlockWithCustom(string block, string rpage, int c_rtype, Dictionary<string, string> customDict, string bstp = "0")
    {
        PrintLog("OnActionShowBlock : block={0}  Rpage = ({1}),c_rtype = ({2}) ({3}), t = (21)", block, rpage, c_rtype,GetDictStr(customDict));
        // customDict and bstp are forwarded. bstp defaults to "0", the value the IVG variant below
        // always uses.
        mStatistics[StatisticType.Act].AddToCache(
            new ActionShowStatisticEntity(block, rpage, string.Empty, customDict, bstp));
    }

    /// <summary>
    /// IVG = Input - V - Group
    /// 标准接口。动作统计(展示 Block) PB  带有 ivg 入参方式
    /// </summary>
    /// <param name="block"></param>
    /// <param name="rpage"></param>
    public override void OnActionShowIVGBlock(string block, string rpage,Dictionary<string, string> customDict)
    {
        PrintLog("OnActionShowBlock : block={0}  Rpage = ({1}), ({2}), t = (21)", block, rpage,GetDictStr(customDict));
        // Same call as OnActionShowBlockWithCustom, with bstp fixed to "0".
        mStatistics[StatisticType.Act].AddToCache(
            new ActionShowStatisticEntity(block, rpage, string.Empty, customDict, "0"));
    }

    /// <summary>
    /// Used only for log lines. Each pair becomes " key = (value)" in enumeration order, so {"r":
    /// "5", "x": "1"} gives " r = (5) x = (1)". A null dictionary returns an empty string, and so
    /// does an empty one, because the loop never runs.
    /// </summary>
    private string GetDictStr(Dictionary<string, string> customDict)
    {
        if (customDict == null)
        {
            return string.Empty;
        }
        string retStr = string.Empty;
        foreach(var item in customDict)
        {
            retStr += string.Format(" {0} = ({1})",item.Key,item.Value);
        }
        return retStr;
    }

    /// <summary>
    /// 内部接口。展示
    /// </summary>
    /// <returns>The action show page.</returns>
    /// <param name="rpage">Rpage.</param>
    /// <param name="fromRpage">From rpage.</param>
    /// <param name="fromBlock">From block.</param>
    /// <param name="fromRseat">From rseat.</param>
    public override void OnBabelActionShowPage(string rpage, string fromRpage, string fromBlock, string fromRseat)
    {
        PrintLog("OnBabelActionShowPage : rpage={0}, parentRpage={1}, parentBlock={2}, parentRseat={3}, t = (22)", rpage, fromRpage, fromBlock, fromRseat);
        // The argument order changes here: fromRpage, fromBlock and fromRseat become the entity's
        // s2, s3 and s4, and rpage moves to the last slot. tmplt keeps its "" default, so no
        // "tmplt" key is written.
        mStatistics[StatisticType.BabelAct].AddToCache(
            new BabelStatisticEntity.BabelActionShowStatisticEntity(fromRpage, fromBlock, fromRseat, rpage));
    }

    /// <summary>
    /// 内部接口。展示 tmplt
    /// </summary>
    public override void OnBabelActionShowTmpltPpge(string rpage, string fromRpage, string fromBlock, string fromRseat, string tmplt)
    {
        PrintLog("OnBabelActionShowPage : rpage={0}, parentRpage={1}, parentBlock={2}, parentRseat={3}, tmplt = {4} ,t = (22)", rpage, fromRpage, fromBlock, fromRseat, tmplt);
        // Same reordering as OnBabelActionShowPage, plus tmplt, which the entity writes only when
        // it is non-empty.
        mStatistics[StatisticType.BabelAct].AddToCache(
            new BabelStatisticEntity.BabelActionShowStatisticEntity(fromRpage, fromBlock, fromRseat, rpage, tmplt));
    }

    /// <summary>
    /// 内部接口。展示页面停留时间
    /// </summary>
    public override void OnBabelActionPageHold(string rpage, string time, string tmplt)
    {
        PrintLog("OnBabelActionPageHold : rpage={0}, holdtime={1} , t = (30)", rpage, time);
        // time is forwarded unparsed and stored under "tm". tmplt is forwarded even though the log
        // line does not include it.
        mStatistics[StatisticType.BabelAct].AddToCache(
                new BabelStatisticEntity.BabelActionHoldStatisticEntity(rpage, time, tmplt));
    }

    /// <summary>
    /// 内部接口。展示
    /// </summary>
    public override void OnBabelActionShowBlock(string rpage, string block, string position = "", int stype = -1, string blctmplt = "", Dictionary<string, string> customDict = null)
    {
        // No log line here. The defaults "", -1, "" and null are exactly the values the entity
        // skips, so a call with only rpage and block writes no position, stype, blctmplt or custom
        // key.
        mStatistics[StatisticType.BabelAct].AddToCache(
            new BabelStatisticEntity.BableActionShowBlockStatisticEntity(rpage, block, position, stype, blctmplt, customDict));
    }

    /// <summary>
    /// 内部接口。展示
    /// </summary>
    /// <param name="rpage"></param>
    /// <param name="block"></param>
    /// <param name="rseat"></param>
    /// <param name="position"></param>
    public override void OnBabelActionShowContent(string rpage, string block, string rseat, int stype, string qpid, string position, Dictionary<string, string> customDic = null)
    {
        // No log line here. qpid becomes the record's "r" value, and customDic may stay null.
        mStatistics[StatisticType.BabelAct].AddToCache(
            new BabelStatisticEntity.BabelActionShowContentStatisticEntity(rpage, block, rseat, stype, qpid, position, customDic));
    }

    /// <summary>
    /// 本地播放统计
    /// </summary>
    /// <param name="name"></param>
    /// <param name="size"></param>
    /// <param name="ext"></param>
    /// <param name="height"></param>
    /// <param name="width"></param>
    /// <param name="vra"></param>
    /// <param name="pv"></param>
    /// <param name="ptp"></param>
    /// <param name="vtm"></param>
    /// <param name="ptm"></param>
    /// <param name="vs"></param>
    /// <param name="video"></param>
    /// <param name="audio"></param>
    public override void OnLocalPlayDuration(string name, string size, string ext, 
        string height, string width,
        string vra, string pv, string ptp, string vtm,
        string ptm, string vs,
        string video, string audio)
    {
        PrintLog(
            "OnLocalPlayDuration : name={0}, size={1}, ext={2}, height={3}, width={4}, vra={5}, pv={6}, ptp={7}, vtm={8}, ptm={9}, vs={10}, video={11}, audio={12}",
            name, size, ext,
            height, width,
            vra, pv, ptp, vtm, ptm, vs,
            video, audio);
        // All thirteen strings are forwarded in the order received, with no parsing or checks.
        mStatistics[StatisticType.LocalPlay].AddToCache(
            new LocalPlayStatisticEntiry(name, size, ext,
                                         height, width,
                                         vra, pv, ptp, vtm, ptm, vs,
                                         video, audio));
    }
    #endregion

    /// <summary>
    /// A single static buffer shared by every PrintLog call. It is cleared by setting Length to 0
    /// instead of being reallocated.
    /// </summary>
    private static StringBuilder mLogSB = new StringBuilder();
    private void PrintLog(string format, params object[] args)
    {
        mLogSB.Length = 0;
        mLogSB.Append("StatisticService.");
        // AppendFormat returns the same builder, so logStr is mLogSB itself. For example,
        // PrintLog("OnError : {0}, {1}", "a", "b") passes "statistic_log" and
        // "StatisticService.OnError : a, b" to DordatorLog.LogInfo.
        var logStr = mLogSB.AppendFormat(format, args);
        DordatorLog.LogInfo("statistic_log", logStr.ToString());
    }
    public override void OnAppLaunch()
    {
        // The launch event does not go through mStatistics; it is handed straight to
        // AppLaunchStatisticWorker.SharedInstance.
        AppLaunchStatisticWorker.SharedInstance.SendAppLaunchPinkback();
    }
}
