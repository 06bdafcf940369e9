/*
 * Batches statistic entities in a keyed in-memory cache and posts them as a JSON array to a base
 * URL plus a path that each subclass supplies. Entities enter through AddToCache, which calls
 * CheckSendStatistic. The same check also runs on a repeating timer: it trims an oversized cache,
 * then starts a send when enough entities are waiting or the send interval has passed.
 * InvokeSendStatistic takes up to SIZE entries under the cache lock and hands them to the
 * SendStatistic coroutine, which removes them from the cache only after the server accepts them. A
 * shared busy flag stops a second send from starting while a send or load is marked in progress,
 * and SaveStatistic and LoadStatistic write the cache to a per-Tag text file on an IO thread and
 * read it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using ValleTra;
using LitJson;
using System.IO;

/// <summary>
/// Derives from TimerService.Timer so that, once EnableCheckTimer(true) registers it, the timer
/// service calls CheckSendStatistic again after every interval.
/// </summary>
public abstract class StatisticWorker : TimerService.Timer
{

    /// <summary>
    /// Cache size above which CheckSendStatistic trims the cache; subclasses can replace it by
    /// overriding ThresholdMaxEntityCount.
    /// </summary>
    public const int DefaultThresholdMaxEntityCount = 200;

    /// <summary>
    /// Fraction of the maximum kept after a trim: 200 * 0.75 keeps 150 entries.
    /// </summary>
    public const float DefaultScaleTrimEntity = 0.75f;

    /// <summary>
    /// Three minutes (180000 ms), used both as the timer delay and as the age of mLastSendTimestamp
    /// that forces a send even below the count threshold.
    /// </summary>
    public const int DefaultThresholdSendIntervalMs = 3 * 60 * 1000;

    /// <summary>
    /// Static and changed by every constructor call, so all workers share the value set by the most
    /// recently built one.
    /// </summary>
    private static int DefaultThresholdSendEntityCount = 20;

    /// <summary>
    /// Mutable static base URL: GetBaseUrl returns it in release mode, and the constructor can
    /// replace it with the debug address for all workers at once.
    /// </summary>
    public static string RELEASE_MOJING_ADDRESS = "https://msg.pingback.example";

    /// <summary>
    /// Base URLs that GetBaseUrl picks in non-release builds when the matching back-door switch is
    /// on.
    /// </summary>
    public static string DEBUG_MOJING_ADDRESS = "http://10.123.19.81";
    public static string DEBUG_QA_MOJING_ADDRESS = "http://10.3.37.8";

    /// <summary>
    /// Pending entities keyed by GenerateCacheId, or by their saved statisticId after a load; it is
    /// touched from coroutines and IO pool tasks, so writes go through mLockMemCache.
    /// </summary>
    private Dictionary<string, StatisticEntity> mMemCache = new Dictionary<string, StatisticEntity>();

    private object mLockMemCache = new object();

    private object mLockSendingOrLoading = new object();

    /// <summary>
    /// Set by InvokeSendStatistic or LoadStatistic and cleared when the send coroutine or load task
    /// ends; it is checked and set inside mLockSendingOrLoading so that two callers cannot both
    /// start a send.
    /// </summary>
    private volatile bool mIsSendingOrLoading = false;

    /// <summary>
    /// Starts at construction time, so the first timed send is due one interval after the worker is
    /// built; LoadStatisticTask sets it to 0 so that the next check sends at once.
    /// </summary>
    protected long mLastSendTimestamp = TimerService.GetTimeStamp();

    /// <summary>
    /// Largest batch a single request carries, and also the non-release count threshold when the
    /// back-door cache switch is on.
    /// </summary>
    private const int SIZE = 20;

    /// <summary>
    /// Response header key that IsSendSuccess reads to accept a request that reports an error but
    /// carries a 200 status.
    /// </summary>
    private const string STATUS = "STATUS";

    private const string STATUS_LINE = "HTTP/1.1 200 OK";

    /// <summary>
    /// Shared by every PrintLog call and cleared at the start of each one, which is why PrintLog
    /// holds mLogLock.
    /// </summary>
    private StringBuilder mLogSB;

    /// <summary>
    /// The base constructor argument cannot refer to this, so a null action is passed and mOnTimer
    /// is set to the instance method afterwards.
    /// </summary>
    public StatisticWorker() : base((Action)null)
    {
        this.mOnTimer = this.CheckSendStatistic;
        this.mLogSB = new StringBuilder();

        // In non-release builds the back-door cache switch chooses batches of SIZE (20) or a send
        // for every single entity.
        if (!DORDATORReleaseMode.Ins.IsRelease)
        {
            DefaultThresholdSendEntityCount = BackDoorUtil.IsPingbackUseCache()? SIZE : 1;
        }
        else
        {
            // A release build with the debug_statistic key sends each entity at once and points
            // every worker at the debug address, because both fields are static.
            if (YKDebugerConfig.GetInstance().GetDebugKey("debug_statistic"))
            {
                DefaultThresholdSendEntityCount = 1;
                RELEASE_MOJING_ADDRESS = DEBUG_MOJING_ADDRESS;
            }
        }


    }

    /// <summary>
    /// The timer fires once per send interval, so CheckSendStatistic also runs when no new entity
    /// arrives.
    /// </summary>
    protected override int GetDelayedTimeMs()
    {
        return ThresholdSendIntervalMs();
    }

    public override bool IsRepeated()
    {
        return true;
    }

    protected virtual int ThresholdSendIntervalMs()
    {
        return DefaultThresholdSendIntervalMs;
    }

    /// <summary>
    /// Registering makes the timer service start calling CheckSendStatistic; unregistering stops
    /// the timed sends, but AddToCache still sends on count.
    /// </summary>
    public void EnableCheckTimer(bool isEnable)
    {
        if (isEnable)
        {
            VRServiceManager.GetTimerService().RegisterTimer(this);
        }
        else
        {
            VRServiceManager.GetTimerService().UnregisterTimer(this);
        }
    }

    /// <summary>
    /// Does nothing while the statistics switch is closed; otherwise it adds the entity under the
    /// cache lock and checks straight away, so a threshold of 1 sends each entity at once.
    /// Dictionary.Add throws if GenerateCacheId ever repeats a key.
    /// </summary>
    public void AddToCache(StatisticEntity statisticEntity)
    {
        if (StatisticsSwitch.IsOpen())
        {
            lock (this.mLockMemCache)
            {
                this.mMemCache.Add(GenerateCacheId(), statisticEntity);
            }
            CheckSendStatistic();
        }
    }

    protected virtual int ThresholdMaxEntityCount()
    {
        return DefaultThresholdMaxEntityCount;
    }

    protected virtual float ScaleTrimEntity()
    {
        return DefaultScaleTrimEntity;
    }

    /// <summary>
    /// Err and Stp workers return 1 here and so send on every added entity.
    /// </summary>
    protected virtual int ThresholdSendEntityCount()
    {
        return DefaultThresholdSendEntityCount;
    }

    /// <summary>
    /// Appended to GetBaseUrl to form the request URL; SendStatistic logs an error when this is
    /// empty but still sends.
    /// </summary>
    protected abstract string GetUrlPath();

    /// <summary>
    /// Used in the log tag and as the save file name, so two workers with the same Tag would share
    /// one file.
    /// </summary>
    protected abstract string Tag();

    /// <summary>Called from the main thread and the sending thread, which share the one builder.</summary>
    protected void PrintLog(string format, params object[] args)
    {
        // The builder is cleared and then filled in two steps, so without the lock one thread
        // could overwrite another thread's message halfway through.
        lock (mLogLock)
        {
        if (this.mLogSB == null)
        {
            this.mLogSB = new StringBuilder();
        }
        this.mLogSB.Length = 0;
        // The debug_statistic key raises these messages from debug to info level.
        if (YKDebugerConfig.GetInstance().GetDebugKey("debug_statistic"))
        {
            DordatorLog.LogInfo(string.Format("StatisticWorker_{0}", Tag()), this.mLogSB.AppendFormat(format, args).ToString());
        }
        else
        {
            DordatorLog.LogDebug(string.Format("StatisticWorker_{0}", Tag()), this.mLogSB.AppendFormat(format, args).ToString());
        }
        }
    }

    private readonly object mLogLock = new object();

    /// <summary>
    /// Called from AddToCache, from the timer and after each successful send. With a threshold of
    /// 20, the twentieth entity starts a send, while 5 entities wait until 180000 ms have passed
    /// since mLastSendTimestamp.
    /// </summary>
    public void CheckSendStatistic()
    {
        PrintLog("CheckSendStatistic : {0}, {1}, {2}", mMemCache.Count, mLastSendTimestamp, TimerService.GetTimeStamp());
        // The trim runs first, so a send never starts with more than ThresholdMaxEntityCount
        // entries in the cache.
        if (this.mMemCache.Count > ThresholdMaxEntityCount())
        {
            this.TrimStatisticCache();
        }
        if (this.mMemCache.Count >= ThresholdSendEntityCount() || TimerService.GetTimeStamp() >= this.mLastSendTimestamp + DefaultThresholdSendIntervalMs)
        {
            this.InvokeSendStatistic();
        }
    }

    /// <summary>
    /// Rebuilds the cache from its entries sorted in descending StatisticEntity.CompareTo order and
    /// keeps the first keepCount. With the defaults, 201 entries shrink to 150 and the
    /// lowest-sorting 51 are dropped.
    /// </summary>
    private void TrimStatisticCache()
    {
        lock (this.mLockMemCache)
        {
            KeyValuePair<string, StatisticEntity>[] entries = this.mMemCache.ToArray<KeyValuePair<string, StatisticEntity>>();
            // Negating the comparison reverses the ascending sort, so the entries that sort
            // highest come first.
            Array.Sort<KeyValuePair<string, StatisticEntity>>(entries, (KeyValuePair<string, StatisticEntity> e1, KeyValuePair<string, StatisticEntity> e2) => -e1.Value.CompareTo(e2.Value));
            this.mMemCache.Clear();
            int addedCount = 0;
            // The cast truncates: 200 * 0.75 gives 150, and a fraction that yields 150.9 would
            // still keep 150.
            int keepCount = (int)(ThresholdMaxEntityCount() * ScaleTrimEntity());
            foreach (KeyValuePair<string, StatisticEntity> keyValuePair in entries)
            {
                this.mMemCache.Add(keyValuePair.Key, keyValuePair.Value);
                // The count rises before the test, so exactly keepCount entries are added; a
                // keepCount of 0 or less still keeps one entry.
                if (++addedCount >= keepCount)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Test-and-set on the busy flag: if a send or load is marked in progress, this returns at once
    /// and leaves mLastSendTimestamp unchanged.
    /// </summary>
    public void InvokeSendStatistic()
    {
        PrintLog("InvokeSendStatistic : {0}", mIsSendingOrLoading);
        bool isDoBusiness = false;
        lock (this.mLockSendingOrLoading)
        {
            if (!this.mIsSendingOrLoading)
            {
                this.mIsSendingOrLoading = true;
                isDoBusiness = true;
            }
        }
        if (isDoBusiness)
        {
            KeyValuePair<string, StatisticEntity>[] entities = null;
            KeyValuePair<string, StatisticEntity>[] subset = null;
            lock (this.mLockMemCache)
            {
                // Takes the first SIZE entries in dictionary order and leaves the rest for later
                // rounds. For example, 45 cached entries go out as 20, then 20 (through the
                // recheck after each success), then 5 once the count or the interval allows.
                entities = this.mMemCache.ToArray<KeyValuePair<string, StatisticEntity>>();
                if (entities.Count() > SIZE)
                {
                    subset = new KeyValuePair<string, StatisticEntity>[SIZE];
                    for (int i = 0; i <SIZE; ++i)
                    {
                        subset[i] = entities[i];
                    }
                    entities = subset;
                }
            }
            // No coroutine will run to clear the flag, so it is cleared here, or every later send
            // would be blocked.
            if (entities == null || entities.Count() == 0)
            {
                lock (this.mLockSendingOrLoading)
                {
                    this.mIsSendingOrLoading = false;
                }
            }
            else
            {
                // The busy flag stays set until the coroutine finishes, whatever the result.
                VRServiceManager.GetGameObjectService().StartCoroutine(SendStatistic(entities));
            }
            // Stamped when a send starts, or when an empty cache was found, which also delays the
            // next timed attempt by a full interval.
            mLastSendTimestamp = TimerService.GetTimeStamp();
        }
    }

    /// <summary>
    /// Posts one batch and removes it from the cache only on success, so failed entities are
    /// retried in a later round. It always clears the busy flag, and after a success it checks
    /// again so that any backlog keeps draining.
    /// </summary>
    protected IEnumerator SendStatistic(KeyValuePair<string, StatisticEntity>[] entities)
    {
        string url = GetBaseUrl() + GetUrlPath();
        if (string.IsNullOrEmpty(GetUrlPath()))
        {
            DordatorLog.LogError(Tag(), "error : GetUrlPath is empty or null", false);
        }

        byte[] data = buildStatisticPostData(entities);
        PrintLog("SendStatistic {0}\n[body] {1}",url, Encoding.UTF8.GetString(data));
        WWW www = null;
        Dictionary<string, string> header = GetStatisticPostHeader();
        // GetStatisticPostHeader returns null by default, so subclasses that add headers use the
        // three-argument overload; posting data makes WWW send a POST.
        if (null == header)
        {
            www = new WWW(url, data);
        }
        else
        {
            www = new WWW(url, data, header);
        }
        yield return www;
        if (IsSendSuccess(www))
        {
            this.PrintLog("SendStatistic : succeed, {0}", entities.Count());
            lock (this.mLockMemCache)
            {
                // Removes only the keys in this batch, so entities added during the request stay
                // cached; ContainsKey covers keys that a trim dropped while the request was
                // running.
                foreach (KeyValuePair<string, StatisticEntity> keyValuePair in entities)
                {
                    if (this.mMemCache.ContainsKey(keyValuePair.Key))
                    {
                        this.mMemCache.Remove(keyValuePair.Key);
                    }
                }
            }
            // Deletes the file that SaveStatisticTask wrote, running the file work on an IO pool
            // thread instead of inside the coroutine.
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.IO, new VRThreadPool.UserTask((object param) =>
            {
                DeleteStatisticTask(null);
                return null;
            }), null, "StatisticWorker::SendStatistic", null);
        }
        else
        {
            PrintLog("SendStatistic : failed, {0}\nwww.error = {1}", entities.Count(), www.error);
            // The failed entities stay in the cache; the response headers are logged only when
            // there are any.
            if (www.responseHeaders.Count() > 0)
            {
                StringBuilder headerString = new StringBuilder();
                foreach (var item in www.responseHeaders)
                {
                    headerString.Append(item.Key).Append(" = ").Append(item.Value).AppendLine();
                }
                PrintLog("SendStatistic : failed!!! \n{0}", headerString.ToString());
            }
        }
        // Cleared after both outcomes, so the next check may resend the same failed batch.
        lock (this.mLockSendingOrLoading)
        {
            this.mIsSendingOrLoading = false;
        }
        // Only a success triggers an immediate recheck; after a failure the next try waits for
        // AddToCache or the timer.
        if (IsSendSuccess(www))
        {
            this.CheckSendStatistic();
        }
    }

    private bool IsSendSuccess(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            return true;
        }
        if (www.responseHeaders.Count() > 0 && www.responseHeaders.ContainsKey(STATUS))
        {
            var status = www.responseHeaders[STATUS];
            if (!string.IsNullOrEmpty(status) && status.Contains("200"))
            {
                return true;  // success but do not read www.text
            }
        }
        return false;
    }

    public void SaveStatistic()
    {
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.IO, new VRThreadPool.UserTask((object param) =>
        {
            SaveStatisticTask(null);
            return null;
        }), null, "StatisticWorker::SaveStatistic", null);
    }

    /// <summary>
    /// Writes the whole cache as a JSON array whose objects hold statisticId plus the entity's own
    /// properties; the default properties are added only when sending. An empty cache returns early
    /// and leaves any older file in place.
    /// </summary>
    public void SaveStatisticTask(object param)
    {
        KeyValuePair<string, StatisticEntity>[] entities = null;
        lock (this.mLockMemCache)
        {
            entities = this.mMemCache.ToArray<KeyValuePair<string, StatisticEntity>>();
        }
        if (entities == null || entities.Count() == 0)
        {
            return;
        }
        StringBuilder stringBuilder = new StringBuilder();
        JsonWriter writer = new JsonWriter(stringBuilder);
        writer.WriteArrayStart();
        foreach (KeyValuePair<string, StatisticEntity> keyValuePair in entities)
        {
            writer.WriteObjectStart();
            // The key is stored so that LoadStatisticTask can restore each entity under its
            // original id.
            WriteProperties(writer, "statisticId", keyValuePair.Key);
            this.WriteProperties(writer, keyValuePair.Value);
            writer.WriteObjectEnd();
        }
        writer.WriteArrayEnd();
        string content = stringBuilder.ToString();
        try
        {
            string filePath = GetSavePath();
            PrintLog("SaveStatisticTask : start : {0}, {1}", entities.Count(), filePath);
            FileInfo fileInfo = new FileInfo(filePath);
            // The existing file is deleted and a new one created, so each save replaces the
            // previous snapshot; IO exceptions are only logged.
            if (fileInfo.Exists)
            {
                fileInfo.Delete();
            }
            StreamWriter streamWriter = fileInfo.CreateText();
            streamWriter.WriteLine(content);
            streamWriter.Close();
            streamWriter.Dispose();
        }
        catch (Exception arg)
        {
            PrintLog("SaveStatisticTask : exception : {0}", arg);
        }
        PrintLog("SaveStatisticTask : finish : {0}", content);
    }

    /// <summary>
    /// Sets the busy flag before queueing the load, so no send starts from a half-loaded cache; the
    /// load task clears the flag when it ends.
    /// </summary>
    public void LoadStatistic()
    {
        lock (this.mLockSendingOrLoading)
        {
            if (!this.mIsSendingOrLoading)
            {
                this.mIsSendingOrLoading = true;
            }
        }
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.IO, new VRThreadPool.UserTask((object param) =>
        {
            LoadStatisticTask(null);
            return null;
        }), null, "StatisticWorker::LoadStatistic", null);
    }

    /// <summary>
    /// Reads the JSON array back into entities, turning statisticId into the key and every other
    /// member into a string property, and merges them without replacing keys already cached. Any
    /// loaded entry resets mLastSendTimestamp to 0, which forces the next check to send.
    /// </summary>
    private void LoadStatisticTask(object param)
    {
        string filePath = GetSavePath();
        PrintLog("LoadStatisticTask : begin : {0}", filePath);
        FileInfo fileInfo = new FileInfo(filePath);
        if (fileInfo.Exists)
        {
            try
            {
                StreamReader streamReader = fileInfo.OpenText();
                if (streamReader != null)
                {
                    string json = streamReader.ReadToEnd();
                    streamReader.Close();
                    streamReader.Dispose();
                    List<KeyValuePair<string, StatisticEntity>> list = new List<KeyValuePair<string, StatisticEntity>>();
                    JsonData jsonData = JsonMapper.ToObject(json);
                    if (jsonData != null && jsonData.IsArray)
                    {
                        for (int i = 0; i < jsonData.Count; i++)
                        {
                            string key = string.Empty;
                            List<KeyValuePair<string, string>> properties = new List<KeyValuePair<string, string>>();
                            IEnumerator<string> enumerator = jsonData[i].Keys.GetEnumerator();
                            while (enumerator.MoveNext())
                            {
                                string propertyName = enumerator.Current;
                                if ("statisticId" == propertyName)
                                {
                                    key = jsonData[i][propertyName].ToString();
                                }
                                else
                                {
                                    properties.Add(new KeyValuePair<string, string>(propertyName, jsonData[i][propertyName].ToString()));
                                }
                            }
                            list.Add(new KeyValuePair<string, StatisticEntity>(key, new StatisticEntity(properties)));
                        }
                    }
                    PrintLog("LoadStatisticTask : finish : {0}, {1}", list.Count, json);
                    lock (this.mLockMemCache)
                    {
                        foreach (var item in list)
                        {
                            // Keys already in the cache win over saved copies, so an entity
                            // present in both places is not duplicated.
                            if (!this.mMemCache.ContainsKey(item.Key))
                            {
                                this.mMemCache.Add(item.Key, item.Value);
                            }
                        }
                        if (list.Count() > 0)
                        {
                            this.mLastSendTimestamp = 0;
                        }
                    }
                }
                // The file is deleted once it has been read, even if it held no entries; an
                // exception before this line leaves the file in place.
                fileInfo.Delete();
            }
            catch (Exception arg)
            {
                PrintLog("LoadStatisticTask : failed to loadFile : {0}", arg);
            }
        }
        // Runs whether or not the file existed or parsing failed, so a load never leaves the busy
        // flag stuck.
        lock (this.mLockSendingOrLoading)
        {
            this.mIsSendingOrLoading = false;
        }
    }

    private void DeleteStatisticTask(object param)
    {
        string filePath = GetSavePath();
        PrintLog("DeleteStatisticTask : {0}", filePath);
        FileInfo fileInfo = new FileInfo(filePath);
        if (fileInfo.Exists)
        {
            fileInfo.Delete();
            PrintLog("DeleteStatisticTask : finish : {0}", fileInfo);
        }
    }

    /// <summary>
    /// Joins the local storage directory, a '/' when it does not already end in a slash or
    /// backslash, the Tag and ".txt", so the Act worker uses &lt;dir&gt;/Act.txt.
    /// </summary>
    protected string GetSavePath()
    {
        StringBuilder stringBuilder = new StringBuilder(VRServiceManager.GetSystemInfoService().GetLocalStoragePathByModuleType(SystemInfoService.LocalStorageType.Others));
        if (stringBuilder[stringBuilder.Length - 1] != '/' && stringBuilder[stringBuilder.Length - 1] != '\\')
        {
            stringBuilder.Append('/');
        }
        stringBuilder.Append(this.Tag());
        stringBuilder.Append(".txt");
        return stringBuilder.ToString();
    }

    [Obsolete]
    protected WWWForm buildStatisticPostForm(KeyValuePair<string, StatisticEntity>[] entities)
    {
        StringBuilder stringBuilder = new StringBuilder();
        JsonWriter writer = new JsonWriter(stringBuilder);
        writer.WriteArrayStart();
        foreach (KeyValuePair<string, StatisticEntity> keyValuePair in entities)
        {
            writer.WriteObjectStart();
            WriteDefaultProperties(writer);
            this.WriteProperties(writer, keyValuePair.Value);
            writer.WriteObjectEnd();
        }
        writer.WriteArrayEnd();
        string s = stringBuilder.ToString();
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("msg", s);
        return wwwform;
    }

    /// <summary>
    /// Writes each entity as one JSON object, with the default properties first and the entity
    /// properties after them, then prefixes the array with "msg=" and encodes it as UTF-8. Only the
    /// values are URL-escaped, through WriteProperties, not the JSON around them.
    /// </summary>
    protected virtual byte[] buildStatisticPostData(KeyValuePair<string, StatisticEntity>[] entities)
    {
        PrintLog("buildStatisticPostData : {0}", entities.Count());
       
        StringBuilder stringBuilder = new StringBuilder();
        JsonWriter writer = new JsonWriter(stringBuilder);
        writer.WriteArrayStart();
        foreach (KeyValuePair<string, StatisticEntity> keyValuePair in entities)
        {
            writer.WriteObjectStart();
            WriteDefaultProperties(writer);
            this.WriteProperties(writer, keyValuePair.Value);
            writer.WriteObjectEnd();
        }
        writer.WriteArrayEnd();
        string postBody = ("msg=" + stringBuilder);
        return Encoding.UTF8.GetBytes(postBody);
    }

    /// <summary>
    /// Fields added to every record; subclasses call the base method first and then append their
    /// own.
    /// </summary>
    protected virtual void WriteDefaultProperties(JsonWriter writer)
    {
        WriteProperties(writer, "p1", PlatformManager.GetLongYuan_p1());
        WriteProperties(writer, "p2", GetP2());
        WriteProperties(writer, "u", GetU());
        WriteProperties(writer, "pu", GetPu());
        WriteProperties(writer, "ua_model", GetUA());
        WriteProperties(writer, "qyid", VRServiceManager.GetSystemInfoService().Qyid);
        WriteProperties(writer, "qyidv2", VRServiceManager.GetSystemInfoService().Qyidv2);
    }

    protected virtual Dictionary<string, string> GetStatisticPostHeader()
    {
        return null;
    }

    protected void WriteProperties(JsonWriter writer, StatisticEntity entity)
    {
        KeyValuePair<string, string>[] properties = entity.Properties;
        for (int i = 0; i < properties.Length; i++)
        {
            KeyValuePair<string, string> keyValuePair = properties[i];
            WriteProperties(writer, keyValuePair.Key, keyValuePair.Value);
        }
    }

    /// <summary>
    /// Null or empty values are written as an empty string, and every other value is URL-escaped
    /// before LitJson writes it.
    /// </summary>
    protected static void WriteProperties(JsonWriter writer, string propertyName, string propertyValue)
    {
        writer.WritePropertyName(propertyName);
        if (string.IsNullOrEmpty(propertyValue))
        {
            writer.Write(string.Empty);
        }
        else
        {
            writer.Write(WWW.EscapeURL(propertyValue));
        }
    }

    protected static void WriteBabelProperties(JsonWriter writer, KeyValuePair<string, string> item)
    {
        writer.WritePropertyName(item.Key);
        if (string.IsNullOrEmpty(item.Value))
        {
            writer.Write(string.Empty);
        }
        else
        {
            writer.Write(WWW.EscapeURL(item.Value));
        }
    }

    /// <summary>
    /// Non-release builds check the QA switch before the debug switch and fall back to the release
    /// address; release builds always use RELEASE_MOJING_ADDRESS, which the constructor may have
    /// redirected.
    /// </summary>
    protected virtual string GetBaseUrl()
    {
        if (!DORDATORReleaseMode.Ins.IsRelease)
        {
            if(BackDoorUtil.IsPingbackQATools()){
                return DEBUG_QA_MOJING_ADDRESS;
            } else if(BackDoorUtil.IsPingbackDebug()){
                return DEBUG_MOJING_ADDRESS;
            } else{
                return RELEASE_MOJING_ADDRESS;
            }
        }
        else
        {
            return RELEASE_MOJING_ADDRESS;
        }
    }

    /// <summary>
    /// The timestamp digits and the random number are joined with no separator.
    /// </summary>
    private static string GenerateCacheId()
    {
        return TimerService.GetTimeStamp().ToString() + Util.GetRandomInt(int.MaxValue).ToString();
    }

    /// <summary>
    /// The passport user's uid when logged in, "0" otherwise.
    /// </summary>
    public static string GetPu()
    {
        bool isLogin = VRServiceManager.GetLoginService().IsLogin();
        if (isLogin)
        {
            return VRServiceManager.GetLoginService().GetPassportUser().GetUserUid();
        }
        else
        {
            return "0";
        }
    }

    protected string GetPru()
    {
        return string.Empty;
    }

    /// <summary>
    /// When logged in, builds a comma-separated list with one code for each valid membership, or
    /// "-1" if there is none; returns an empty string when logged out.
    /// </summary>
    [Obsolete("不在维护")]
    protected string GetHu()
    {
        Passport.PassportUser passportUser = VRServiceManager.GetLoginService().GetPassportUser();
        string result;
        bool isLogin = VRServiceManager.GetLoginService().IsLogin();
        if (isLogin)
        {
            StringBuilder stringBuilder = new StringBuilder();
            if (passportUser.IsVRVip() && passportUser.GetVRVipStatus() == EnumVipStatus.Valid)
            {
                stringBuilder.Append(50);
            }
            if (passportUser.IsSportNormalVip() && passportUser.GetSportNormalVipStatus() == EnumVipStatus.Valid)
            {
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append(",");
                }
                stringBuilder.Append(14);
            }
            if (passportUser.IsSportSuperVip() && passportUser.GetSportSuperVipStatus() == EnumVipStatus.Valid)
            {
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append(",");
                }
                stringBuilder.Append(18);
            }
            if (stringBuilder.Length == 0)
            {
                stringBuilder.Append("-1");
            }
            result = stringBuilder.ToString();
        }
        else
        {
            result = string.Empty;
        }
        return result;
    }

    /// <summary>
    /// Computed once from the first two characters of the channel-qualified version name and then
    /// cached for all workers; an unknown prefix caches an empty string, so the name is not read
    /// again.
    /// </summary>
    private static string mP2 = null;
    public static string GetP2()
    {
        if (mP2 == null)
        {
            string channelExt = VRServiceManager.GetSystemInfoService().AppVersionNameWithChannel;
            string channelIdent = channelExt.Substring(0, 2);
            if ("CB".Equals(channelIdent))
            {
                mP2 = "3401";
            }
            else if ("CK".Equals(channelIdent))
            {
                mP2 = "3402";
            }
            else if ("CJ".Equals(channelIdent))
            {
                mP2 = "3403";
            }
            else if ("YK".Equals(channelIdent))
            {
                mP2 = "3404";

            }
            else
            {
                mP2 = string.Empty;
            }
        }
        return mP2;
    }

    public static string GetU()
    {
        return VRServiceManager.GetSystemInfoService().DeviceId;
    }

    public static string GetOS()
    {
        return VRServiceManager.GetSystemInfoService().GetOsSummary();
    }

    public static string GetOSVersion()
    {
        return VRServiceManager.GetSystemInfoService().GetOsRelease();
    }

    public static string GetUA()
    {
        return VRServiceManager.GetSystemInfoService().GetDeviceUaModel();

    }

    public static string GetChannel()
    {
        return VRServiceManager.GetSystemInfoService().ChannelName;
    }
}
