/*
 * Runs interactive-video lookups off the caller's thread. Each public Prepare method builds a
 * request object and queues it on the TVAPI thread pool, paired with a private Query worker and a
 * continuation. The worker calls Request() for an int status and pairs it with Response() in an
 * EppyTuple. The continuation unpacks that tuple, casts the payload to the proto type for that
 * call and passes it to the caller's PrepareDoneCallback along with the caller's token, unchanged.
 * Only interact-info results are cached, in a per-instance dictionary keyed by unique id and
 * protocol version; a fresh hit answers at once and queues nothing.
 */
using System;
using System.Collections.Generic;

using Eppy;

using DORDATOR.Interactive;

using ValleTra;
using static ValleTra.LoginService;
using VRThreadPool;
using static ValleTra.DordatorVideo;

namespace DORDATOR.Interactive
{
    public class InteractiveUser
    {
        /// <summary>
        /// Cache for PrepareInteractInfo, keyed by GetCacheKey: uniqueId "abc" with protocolVersion
        /// "2" gives "abc_2". Entries are added or replaced but never removed here. A stale entry
        /// stays in place, and CheckCached treats it as a miss, until a later qualifying reply
        /// overwrites it.
        /// </summary>
        Dictionary<string, PsCommonDataInfo<InteractiveInteractInfoProto>> _dicCbPayUrlInfos = new Dictionary<string, PsCommonDataInfo<InteractiveInteractInfoProto>>();

        public InteractiveUser()
        {

        }

        private void LOG(string str)
        {
            DordatorLog.LogInfo("InteractiveUser", str);
        }

        private void LOGE(string str)
        {
            DordatorLog.LogError("InteractiveUser", str, false);
        }

        /// <summary>
        /// Result shape for every Prepare method. token is the caller's own value handed back as
        /// given. status is the int from the request, ErrorMessage.Success on success. param is the
        /// proto cast with as, so it is null when the response is not of the expected type.
        /// </summary>
        public delegate void PrepareDoneCallback(uint token, int status, System.Object param);

        /// <summary>
        /// 获取交互的详细信息，包括剧集相关，鉴权相关等
        /// </summary>
        public void PrepareInteractive(uint token, InteractiveParam interactiveParam, PrepareDoneCallback callback)
        {
            LOG("PrepareInteractive");
            // The continuation ignores handle and status and reads only threadReturn, the tuple
            // built by QueryInteractive. With a null callback the result is simply dropped.
            System.Action<ClientHandle, TaskStatus, System.Object> continueDo = delegate (ClientHandle handle, TaskStatus status, System.Object threadReturn)
            {
                if (null != callback)
                {
                    EppyTuple<int, object> tuple = threadReturn as EppyTuple<int, object>;
                    int ret = tuple.Item1;
                    var retCallback = tuple.Item2 as InteractiveInfoProto;
                    callback(token, ret, retCallback);
                }
            };
            // The request object is the last argument to QueueUserTask and reaches
            // QueryInteractive as its param.
            var task = new RequestInteractive(interactiveParam);
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, this.QueryInteractive, continueDo, "InteractiveUser.PrepareInteractive", task);
        }

        /// <summary>
        /// Worker body run on the pool: Request() performs the call and yields the status code, and
        /// Response() is read only after it returns, so the tuple carries the result of this
        /// request.
        /// </summary>
        private System.Object QueryInteractive(System.Object param)
        {
            var task = param as RequestInteractive;
            int ret = task.Request();
            return new EppyTuple<int, object>(ret, task.Response());
        }

        /// <summary>
        /// 获取交互的详细信息，包括剧集相关，鉴权相关等
        /// </summary>
        public void PrepareInteractiveEx(uint token, InteractiveParamEx interactiveParam, PrepareDoneCallback callback)
        {
            LOG("PrepareInteractiveEx");
            // Same flow as PrepareInteractive, except that the request is built from an
            // InteractiveParamEx; the reply is still cast to InteractiveInfoProto.
            System.Action<ClientHandle, TaskStatus, System.Object> continueDo = delegate (ClientHandle handle, TaskStatus status, System.Object threadReturn)
            {
                if (null != callback)
                {
                    EppyTuple<int, object> tuple = threadReturn as EppyTuple<int, object>;
                    int ret = tuple.Item1;
                    var retCallback = tuple.Item2 as InteractiveInfoProto;
                    callback(token, ret, retCallback);
                }
            };
            var task = new RequestInteractiveEx(interactiveParam);
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, this.QueryInteractiveEx, continueDo, "InteractiveUser.PrepareInteractive", task);
        }

        /// <summary>
        /// Worker for PrepareInteractiveEx; it reads its argument as RequestInteractiveEx, the type
        /// PrepareInteractiveEx queues.
        /// </summary>
        private System.Object QueryInteractiveEx(System.Object param)
        {
            var task = param as RequestInteractiveEx;
            int ret = task.Request();
            return new EppyTuple<int, object>(ret, task.Response());
        }

        /// <summary>
        /// 获取交互版本最新的播放位置
        /// </summary>
        public void PrepareLastPoint(uint token, string uniqueId, string fileName, string version, string protocolVersion, PrepareDoneCallback callback)
        {
            LOG("PrepareLastPoint");
            // The reply is cast to InteractiveLastPointInfoProto, the same type used by
            // PrepareLastPointEx.
            System.Action<ClientHandle, TaskStatus, System.Object> continueDo = delegate (ClientHandle handle, TaskStatus status, System.Object threadReturn)
            {
                if (null != callback)
                {
                    EppyTuple<int, object> tuple = threadReturn as EppyTuple<int, object>;
                    int ret = tuple.Item1;
                    var retCallback = tuple.Item2 as InteractiveLastPointInfoProto;
                    callback(token, ret, retCallback);
                }
            };
            var task = new RequestInteractiveLastPoint(uniqueId, fileName, version, protocolVersion);
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, this.QueryLastPoint, continueDo, "InteractiveUser.PrepareLastPoint", task);
        }

        /// <summary>
        /// 获取交互版本最新的播放位置
        /// </summary>
        public void PrepareLastPointEx(uint token, string uniqueId, string fileName, string version, string protocolVersion, PrepareDoneCallback callback)
        {
            LOG("PrepareLastPointEX");
            // Same continuation as PrepareLastPoint, so both variants deliver an
            // InteractiveLastPointInfoProto to the callback.
            System.Action<ClientHandle, TaskStatus, System.Object> continueDo = delegate (ClientHandle handle, TaskStatus status, System.Object threadReturn)
            {
                if (null != callback)
                {
                    EppyTuple<int, object> tuple = threadReturn as EppyTuple<int, object>;
                    int ret = tuple.Item1;
                    var retCallback = tuple.Item2 as InteractiveLastPointInfoProto;
                    callback(token, ret, retCallback);
                }
            };
            var task = new RequestInteractiveLastPointEx(uniqueId, fileName, version, protocolVersion);
            // This variant builds RequestInteractiveLastPointEx but shares QueryLastPoint as its
            // worker with PrepareLastPoint.
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, this.QueryLastPoint, continueDo, "InteractiveUser.PrepareLastPoint", task);
        }

        /// <summary>
        /// Worker for both last-point methods: it reads its argument as
        /// RequestInteractiveLastPoint, then calls Request() and Response() in that order.
        /// </summary>
        private System.Object QueryLastPoint(System.Object param)
        {
            var task = param as RequestInteractiveLastPoint;
            int ret = task.Request();
            return new EppyTuple<int, object>(ret, task.Response());
        }

        /// <summary>
        /// 获取交互版本的动作节点列表
        /// </summary>
        public void PrepareFullPoints(uint token, string uniqueId, string fileName, string version, string protocolVersion, PrepareDoneCallback callback)
        {
            LOG("PrepareFullPoints");
            // Delivers the action-node list cast to InteractiveFullPointsInfoProto.
            System.Action<ClientHandle, TaskStatus, System.Object> continueDo = delegate (ClientHandle handle, TaskStatus status, System.Object threadReturn)
            {
                if (null != callback)
                {
                    EppyTuple<int, object> tuple = threadReturn as EppyTuple<int, object>;
                    int ret = tuple.Item1;
                    var retCallback = tuple.Item2 as InteractiveFullPointsInfoProto;
                    callback(token, ret, retCallback);
                }
            };
            // Takes the same four identifiers as the last-point, story-line and story-point
            // lookups.
            var task = new RequestInteractiveFullPoints(uniqueId, fileName, version, protocolVersion);
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, this.QueryFullPoints, continueDo, "InteractiveUser.PrepareFullPoints", task);
        }

        private System.Object QueryFullPoints(System.Object param)
        {
            var task = param as RequestInteractiveFullPoints;
            int ret = task.Request();
            return new EppyTuple<int, object>(ret, task.Response());
        }

        /// <summary>
        /// 获取交互版本的剧情线路，包括剧情线路，不用玩法的剧情线路等
        /// </summary>
        public void PrepareStoryLine(uint token, string uniqueId, string fileName, string version, string protocolVersion, PrepareDoneCallback callback)
        {
            LOG("PrepareStoryLine");
            // Delivers the story line cast to InteractiveStoryLineProto.
            System.Action<ClientHandle, TaskStatus, System.Object> continueDo = delegate (ClientHandle handle, TaskStatus status, System.Object threadReturn)
            {
                if (null != callback)
                {
                    EppyTuple<int, object> tuple = threadReturn as EppyTuple<int, object>;
                    int ret = tuple.Item1;
                    var retCallback = tuple.Item2 as InteractiveStoryLineProto;
                    callback(token, ret, retCallback);
                }
            };
            var task = new RequestInteractiveStoryLine(uniqueId, fileName, version, protocolVersion);
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, this.QueryStoryLine, continueDo, "InteractiveUser.PrepareStoryLine", task);
        }

        private System.Object QueryStoryLine(System.Object param)
        {
            var task = param as RequestInteractiveStoryLine;
            int ret = task.Request();
            return new EppyTuple<int, object>(ret, task.Response());
        }

        /// <summary>
        /// The underscore joins the two parts without escaping, so "a_b" with "c" and "a" with
        /// "b_c" both give "a_b_c" and share one cache entry.
        /// </summary>
        private string GetCacheKey(string uniqueId, string protocolVersion)
        {
            return string.Format("{0}_{1}", uniqueId, protocolVersion);
        }

        /// <summary>
        /// 获交互玩法的详细信息
        /// </summary>
        public void PrepareInteractInfo(uint token, string uniqueId, string protocolVersion, PrepareDoneCallback callback)
        {
            // The cache is checked first. A fresh entry calls the callback synchronously, on the
            // caller's thread, with ErrorMessage.Success and the stored proto, and the method
            // returns without queuing a request. A miss goes through the thread pool instead.
            string keyname = GetCacheKey(uniqueId, protocolVersion);
            if (CheckCached(keyname))
            {
                LOG(string.Format("PrepareInteractInfo hitCache uniqueId={0},protocolVersion={1}", uniqueId, protocolVersion));
                // CheckCached has just confirmed that this key exists and holds non-null, fresh
                // data.
                PsCommonDataInfo<InteractiveInteractInfoProto> cache = _dicCbPayUrlInfos[keyname];
                if (null != callback)
                {
                    callback(token, (int)ErrorMessage.Success, cache.GetData());
                }
                return;
            }

            LOG(string.Format("PrepareInteractInfo uniqueId={0},protocolVersion={1}", uniqueId, protocolVersion));

            System.Action<ClientHandle, TaskStatus, System.Object> continueDo = delegate (ClientHandle handle, TaskStatus status, System.Object threadReturn)
            {
                if (null != callback)
                {
                    // Status and payload come from the tuple built by QueryInteractInfo.
                    EppyTuple<int, object> tuple = threadReturn as EppyTuple<int, object>;
                    int ret = tuple.Item1;
                    var retCallback = tuple.Item2 as InteractiveInteractInfoProto;

                    // Only a successful reply whose interactInfo.operationVideoInfo.scriptUrl is
                    // non-empty is stored. Failures and replies without a script URL still reach
                    // the callback but are not cached, so the next call fetches again. This step
                    // sits inside the null-callback check, so a call made without a callback never
                    // fills the cache.
                    if (ret == (int)ErrorMessage.Success && retCallback != null && retCallback.interactInfo != null && retCallback.interactInfo.operationVideoInfo != null && !string.IsNullOrEmpty(retCallback.interactInfo.operationVideoInfo.scriptUrl))
                    {
                        PsCommonDataInfo<InteractiveInteractInfoProto> psInfo = new PsCommonDataInfo<InteractiveInteractInfoProto>();
                        psInfo.SetData(retCallback);
                        // The key is rebuilt from the captured arguments and equals keyname from
                        // the top of the method. SetData stamps DateTime.Now, which starts the
                        // entry's freshness window.
                        _dicCbPayUrlInfos[GetCacheKey(uniqueId, protocolVersion)] = psInfo;
                    }

                    callback(token, ret, retCallback);
                }
            };
            var task = new RequestInteractiveInteractInfo(uniqueId, protocolVersion);
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, this.QueryInteractInfo, continueDo, "InteractiveUser.PrepareInteractInfo", task);
        }

        /// <summary>
        /// Returns true only when the key exists, its entry is non-null and ChecCacheValid accepts
        /// it.
        /// </summary>
        private bool CheckCached(string keyname)
        {
            if (!_dicCbPayUrlInfos.ContainsKey(keyname))
            {
                return false;
            }

            if (_dicCbPayUrlInfos[keyname] == null)
            {
                return false;
            }
            return ChecCacheValid(_dicCbPayUrlInfos[keyname]);

        }
        /// <summary>
        /// 缓存数据是否可用
        /// </summary>
        private bool ChecCacheValid<T>(PsCommonDataInfo<T> psCommonDataInfo)
        {
            // A holder with null data counts as a miss even if it was stored recently.
            if (psCommonDataInfo == null || psCommonDataInfo.GetData() == null)
            {
                return false;
            }
            var time = DateTime.Now;
            var cachedTime = psCommonDataInfo.CachedTime();
            // Age is measured in seconds since SetData, with both times taken from local
            // DateTime.Now.
            double spanSeconds = (time - cachedTime).TotalSeconds;
            // The comparison is strict, so with a limit of L seconds an entry exactly L seconds
            // old is already a miss.
            return spanSeconds < ProxyServer.SECONDS_OUT_OF_DATE_MEDIUM;
        }

        private System.Object QueryInteractInfo(System.Object param)
        {
            var task = param as RequestInteractiveInteractInfo;
            int ret = task.Request();
            return new EppyTuple<int, object>(ret, task.Response());
        }

        /// <summary>
        /// 获取可互动的视频列表
        /// </summary>
        public void PrepareNodeInfo(uint token, PrepareDoneCallback callback)
        {
            LOG("PrepareNodeInfo");
            System.Action<ClientHandle, TaskStatus, System.Object> continueDo = delegate (ClientHandle handle, TaskStatus status, System.Object threadReturn)
            {
                if (null != callback)
                {
                    EppyTuple<int, object> tuple = threadReturn as EppyTuple<int, object>;
                    int ret = tuple.Item1;
                    var retCallback = tuple.Item2 as InteractiveNodeInfoProto;
                    callback(token, ret, retCallback);
                }
            };
            // This request is built with no arguments from the caller.
            var task = new RequestInteractiveNodeInfo();
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, this.QueryNodeInfo, continueDo, "InteractiveUser.PrepareNodeInfo", task);
        }

        private System.Object QueryNodeInfo(System.Object param)
        {
            var task = param as RequestInteractiveNodeInfo;
            int ret = task.Request();
            return new EppyTuple<int, object>(ret, task.Response());
        }

        /// <summary>
        /// 获取交互版本的剧情节点列表
        /// </summary>
        public void PrepareStoryPoints(uint token, string uniqueId, string fileName, string version, string protocolVersion, PrepareDoneCallback callback)
        {
            LOG("PrepareStoryPoints");
            // Delivers the story-node list cast to InteractiveStoryPointsInfoProto.
            System.Action<ClientHandle, TaskStatus, System.Object> continueDo = delegate (ClientHandle handle, TaskStatus status, System.Object threadReturn)
            {
                if (null != callback)
                {
                    EppyTuple<int, object> tuple = threadReturn as EppyTuple<int, object>;
                    int ret = tuple.Item1;
                    var retCallback = tuple.Item2 as InteractiveStoryPointsInfoProto;
                    callback(token, ret, retCallback);
                }
            };
            var task = new RequestInteractiveStoryPoints(uniqueId, fileName, version, protocolVersion);
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, this.QueryStoryPoints, continueDo, "InteractiveUser.PrepareStoryPoints", task);
        }

        private System.Object QueryStoryPoints(System.Object param)
        {
            var task = param as RequestInteractiveStoryPoints;
            int ret = task.Request();
            return new EppyTuple<int, object>(ret, task.Response());
        }

        /// <summary>
        /// 获取剧情线路，包括剧情线路，不用玩法的剧情线路等
        /// </summary>
        public void PrepareLinearStoryLine(uint token, string uniqueId, string fileName, string version, string protocolVersion, string scrn_res, PrepareDoneCallback callback)
        {
            LOG("PrepareLinearStoryLine");
            // Delivers the linear story cast to InteractiveLinearStoryInfoProto, not the
            // InteractiveStoryLineProto used by PrepareStoryLine.
            System.Action<ClientHandle, TaskStatus, System.Object> continueDo = delegate (ClientHandle handle, TaskStatus status, System.Object threadReturn)
            {
                if (null != callback)
                {
                    EppyTuple<int, object> tuple = threadReturn as EppyTuple<int, object>;
                    int ret = tuple.Item1;
                    var retCallback = tuple.Item2 as InteractiveLinearStoryInfoProto;
                    callback(token, ret, retCallback);
                }
            };
            // Unlike PrepareStoryLine, this request also carries scrn_res alongside the four
            // identifiers.
            var task = new RequestInteractiveLinearStoryLineEx(uniqueId, fileName, version, protocolVersion, scrn_res);
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, this.QueryLinearStoryLine, continueDo, "InteractiveUser.PrepareLinearStoryLine", task);
        }

        private System.Object QueryLinearStoryLine(System.Object param)
        {
            var task = param as RequestInteractiveLinearStoryLine;
            int ret = task.Request();
            return new EppyTuple<int, object>(ret, task.Response());
        }

        /// <summary>
        /// 口令验证
        /// </summary>
        public void PreparePassphraseverify(uint token, string passphraseCode, int type, string protocolVersion, PrepareDoneCallback callback)
        {
            LOG("PreparePassphraseverify");
            // Delivers the verification result cast to InteractiveverifyProto.
            System.Action<ClientHandle, TaskStatus, System.Object> continueDo = delegate (ClientHandle handle, TaskStatus status, System.Object threadReturn)
            {
                if (null != callback)
                {
                    EppyTuple<int, object> tuple = threadReturn as EppyTuple<int, object>;
                    int ret = tuple.Item1;
                    var retCallback = tuple.Item2 as InteractiveverifyProto;
                    callback(token, ret, retCallback);
                }
            };
            // passphraseCode, type and protocolVersion go to the request unchanged, with no check
            // here.
            var task = new RequestInteractiveverify(passphraseCode, type, protocolVersion);
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, this.QueryPassphraseverify, continueDo, "InteractiveUser.PreparePassphraseverify", task);
        }

        private System.Object QueryPassphraseverify(System.Object param)
        {
            var task = param as RequestInteractiveverify;
            int ret = task.Request();
            return new EppyTuple<int, object>(ret, task.Response());
        }

        /// <summary>
        /// 获取交互版本的鉴权信息
        /// </summary>
        public void PrepareAuthentication(uint token, long tvId, PrepareDoneCallback callback)
        {
            LOG("PrepareAuthentication");
            System.Action<ClientHandle, TaskStatus, System.Object> continueDo = delegate (ClientHandle handle, TaskStatus status, System.Object threadReturn)
            {
                if (null != callback)
                {
                    EppyTuple<int, object> tuple = threadReturn as EppyTuple<int, object>;
                    int ret = tuple.Item1;
                    var retCallback = tuple.Item2 as InteractiveInfoProto;
                    callback(token, ret, retCallback);
                }
            };
            // Authentication is looked up by tvId alone, and the reply is read as
            // InteractiveInfoProto, the same type PrepareInteractive returns.
            var task = new RequestInteractiveauthentication(tvId);
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, this.QueryAuthentication, continueDo, "InteractiveUser.PrepareAuthentication", task);
        }

        private System.Object QueryAuthentication(System.Object param)
        {
            var task = param as RequestInteractiveauthentication;
            int ret = task.Request();
            return new EppyTuple<int, object>(ret, task.Response());
        }
    }

}
