/*
 * Fetches marketing-slot items, VIP offers, cashier links, cashier configs, VIP rights and watch
 * history for the ProxyServer component, and serves them from class fields. Most Prepare methods
 * either answer their PrepareDoneCallback at once from a cached field or pass a Query method to
 * the thread-pool service on the TVAPI pool. That Query method performs the blocking request and
 * returns an EppyTuple of return code and data. The after-callback receives it as threadReturn,
 * unpacks it, updates the cache and calls back with the token and code. Get methods only read
 * those cached fields, so they return data only after the matching Prepare has completed.
 * PrepareAllVipCashierConfig starts four such requests at once and reports one combined result
 * through DoneVipConfig and CheckCallBack, using shared done flags, return codes and tokens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using ValleTra;
using static ValleTra.DordatorVideo;
using Eppy;
using VRThreadPool;
using ClientHandle=VRThreadPool.ClientHandle;
using UserTask=VRThreadPool.UserTask;
using TaskStatus=VRThreadPool.TaskStatus;
using Newtonsoft.Json.Linq;




public partial class ProxyServer : MonoBehaviour
{
    #region 互动营销位

    /// <summary>
    /// Joins two interface codes with a comma so one request covers both. These are the same codes
    /// that GetHuDongYingXiaoWeiTuiJianMianBan and GetHuDongYingXiaoWeiXiangQingMianBan filter on
    /// later.
    /// </summary>
    public void PrepareHuDongYingXiaoWeiForVideoConsole(uint token, PrepareDoneCallback callback)
    {
        string interfaceCode = string.Format("{0},{1}", "a45435e6bdca6b8b", "8b13e06211f92a5d");
        PrepareHuDongYingXiaoWei(token, interfaceCode, callback);
    }

    /// <summary>
    /// Merges the response into _cacheDongYingXiaoWeiList, where items stay until
    /// GetHuDongYingXiaoWeiProto takes or drops them. callback always receives the request's return
    /// code, including when the response carried no items.
    /// </summary>
    private void PrepareHuDongYingXiaoWei(uint token, string interfaceCode, PrepareDoneCallback callback)
    {
        LOG("PrepareHuDongYingXiaoWei:"+interfaceCode);

        // The per-code name lookup runs only when GetQlLogLevel is below 4, so at other levels
        // logging costs just the raw line above.
        if (DordatorLog.GetQlLogLevel() < 4)
        {
            string[] codes = interfaceCode.Split(',');
            for (int i = 0; i < codes.Length; ++i)
            {
                codes[i] = RequestHuDongYingXiaoWei.GetInterfaceCodeName(codes[i]);
            }

            string codeNames = string.Join(",", codes);

            LOG("PrepareHuDongYingXiaoWei:" + codeNames);
        }
        

        // Creates the cache on first use so that the after-callback can insert into data directly.
        // Later calls reuse and extend the same list.
        if (_cacheDongYingXiaoWeiList == null)
        {
            _cacheDongYingXiaoWeiList = new HuDongYingXiaoWeiList();
            _cacheDongYingXiaoWeiList.data = new List<HuDongYingXiaoWeiProto>();
        }

        
        Action<ClientHandle, TaskStatus, object> afterTVAPI = (ClientHandle handle, TaskStatus status, object threadReturn) =>
        {
            LOG("PrepareHuDongYingXiaoWei:OnRequestEnd");

            // Item2 is null whenever QueryDongYingXiaoWei saw a non-success code, which the null
            // check below covers.
            var ret = threadReturn as EppyTuple<int, List<HuDongYingXiaoWeiProto>>;
            int retcode = ret.Item1;
            var dataProto = ret.Item2;

            if (dataProto != null && dataProto.Count > 0)
            {
                foreach (var proto in dataProto)
                {
                    // An item whose interfaceCode, strategyCode and coverCode all match a cached
                    // entry is logged and skipped, so preparing the same codes twice does not
                    // duplicate entries.
                    if (_cacheDongYingXiaoWeiList.Contains(proto.interfaceCode, proto.strategyCode, proto.coverCode))
                    {
                        string logDrop = string.Format("PrepareHuDongYingXiaoWei:OnRequestEnd:drop:{0}:{1}-{2}-{3}", proto.GetInterfaceCodeName(), proto.interfaceCode, proto.strategyCode, proto.coverCode);
                        LOG(logDrop);
                    }
                    else
                    {
                        string logAdd = string.Format("PrepareHuDongYingXiaoWei:OnRequestEnd:add:{0}:{1}-{2}-{3}", proto.GetInterfaceCodeName(), proto.interfaceCode, proto.strategyCode, proto.coverCode);
                        LOG(logAdd);
                        // Inserting at index 0 puts newer items first. If a response brings A then
                        // B, data becomes B, A, older items. GetHuDongYingXiaoWeiProto scans from
                        // index 0, so the newest match decides the strategy group.
                        _cacheDongYingXiaoWeiList.data.Insert(0, proto);
                    }
                }
            }

            // The notification depends only on whether the requested code string contains this
            // code, checked as a substring of the comma-joined list. It is sent whatever retcode
            // is.
            if (interfaceCode.Contains("a79c5a68000baaac"))
            {
                VRServiceManager.GetMessageService().SendMessage("OnPrepareHuDongYingXiaoWeiPopupWindowDone", null);
            }

            if (interfaceCode.Contains("941f4fff414e7b2a"))
            {
                VRServiceManager.GetMessageService().SendMessage("OnPrepareHuDongYingXiaoWeiCloudTextureDone", null);
            }

            if (callback != null)
            {
                callback(token, retcode);
            }
        };

        // Request parameters are read on the calling thread before queueing. P00002, Xp, Qyp, Xu
        // and Pgl start at these defaults and may be overwritten through ref by ScriptManager.
        string P00003 = VRServiceManager.GetLoginService().GetPassportUser().GetUserUid();
        string P00001 = VRServiceManager.GetLoginService().GetAuthCookie();
        string Qyid = VRServiceManager.GetSystemInfoService().DeviceId;
        string Clientversion = VRServiceManager.GetSystemInfoService().AppVersionNameWithChannel;
        string Device = Uri.EscapeUriString(VRServiceManager.GetSystemInfoService().GetDeviceModel());
        int TvOp = VRServiceManager.GetSystemInfoService().GetPhoneOperator(false);
        string Uuid = VrApi.GetVrApi().Uuid;
        string Ce = "YK";
        string P00002 = string.Empty;
        int Xp = 1;
        int Qyp = 2;
        int Xu = 0;
        int Pgl = 0;
        ScriptManager.GetInstance().GetVideoPlayHuDongYingXiaoWeiParams(ref P00002, ref Xp, ref Qyp, ref Xu, ref Pgl);

        RequestHuDongYingXiaoWei request = new RequestHuDongYingXiaoWei(P00003,
            P00001,
            interfaceCode,
            Qyid,
            Clientversion,
            Device,
            TvOp,
            Uuid,
            Ce,
            P00002,
            Xp,
            Qyp,
            Xu,
            Pgl);

        // request is handed to QueryDongYingXiaoWei as its param, and that method's return value
        // reaches afterTVAPI as threadReturn.
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, QueryDongYingXiaoWei, afterTVAPI, "ProxyServer:PrepareHuDongYingXiaoWei", request);
    }

    /// <summary>
    /// Runs the blocking request and pairs its code with the parsed list. The list stays null
    /// unless retcode is ERET_Success.
    /// </summary>
    private object QueryDongYingXiaoWei(object param)
    {
        var request = param as RequestHuDongYingXiaoWei;
        int retcode = request.Request();
        List<HuDongYingXiaoWeiProto> proto = null;
        if (retcode == RetInfo.ERET_Success)
        {
            proto = request.Response() as List<HuDongYingXiaoWeiProto>;
        }

        return new EppyTuple<int, List<HuDongYingXiaoWeiProto>>(retcode, proto);
    }

    /// <summary>
    /// Each of these getters passes one fixed interface code. The first two codes are also the ones
    /// that trigger the popup and cloud-texture messages after a prepare.
    /// </summary>
    public bool GetHuDongYingXiaoWeiYunYingTanChuang(out List<HuDongYingXiaoWeiProto> protoList)
    {
        return GetHuDongYingXiaoWeiProto("a79c5a68000baaac", out protoList);
    }

    public bool GetHuDongYingXiaoWeiYunDuoTieTu(out List<HuDongYingXiaoWeiProto> protoList)
    {
        return GetHuDongYingXiaoWeiProto("941f4fff414e7b2a", out protoList);
    }

    public bool GetHuDongYingXiaoWeiYingYuanDengPai(out List<HuDongYingXiaoWeiProto> protoList)
    {
        return GetHuDongYingXiaoWeiProto("80272f2fa3f7a7bf", out protoList);
    }

    public bool GetHuDongYingXiaoWeiTuiJianMianBan(out List<HuDongYingXiaoWeiProto> protoList)
    {
        return GetHuDongYingXiaoWeiProto("a45435e6bdca6b8b", out protoList);
    }

    public bool GetHuDongYingXiaoWeiXiangQingMianBan(out List<HuDongYingXiaoWeiProto> protoList)
    {
        return GetHuDongYingXiaoWeiProto("8b13e06211f92a5d", out protoList);
    }

    /// <summary>
    /// Consumes matching items: every item returned is removed from the cache, so a repeat call for
    /// the same code returns false until another prepare adds items. Only items with the same
    /// interfaceCode are examined. Expired ones and ones owned by another uid are discarded. Items
    /// with an empty uid or the current user's uid are collected only while their strategyCode
    /// equals that of the first collected item.
    /// </summary>
    private bool GetHuDongYingXiaoWeiProto(string interfaceCode, out List<HuDongYingXiaoWeiProto> protoList)
    {
        LOG("GetHuDongYingXiaoWeiProto:"+RequestHuDongYingXiaoWei.GetInterfaceCodeName(interfaceCode)+":interfaceCode="+interfaceCode);
        protoList = null;
        if (_cacheDongYingXiaoWeiList != null && _cacheDongYingXiaoWeiList.data != null)
        {
            protoList = new List<HuDongYingXiaoWeiProto>();
            string userId = VRServiceManager.GetLoginService().GetPassportUser().GetUserUid();
            // Each removal uses RemoveAt(i--) so that the next ++i revisits the same index. For
            // data [Y, Z], removing Y at 0 sets i to -1, and ++i makes it 0, where Z now sits.
            for (int i = 0; i < _cacheDongYingXiaoWeiList.data.Count; ++i)
            {
                HuDongYingXiaoWeiProto proto = _cacheDongYingXiaoWeiList.data[i];
                if (!string.Equals(proto.interfaceCode, interfaceCode, StringComparison.Ordinal))
                {
                    continue;
                }

                //过期
                if (proto.expire > 0)
                {
                    // An expire of zero or less means the item never expires. Otherwise expire is
                    // compared with TimerService.GetTimeStamp, so both must be in the same unit.
                    long timestamp = TimerService.GetTimeStamp();
                    if (timestamp > proto.expire)
                    {
                        _cacheDongYingXiaoWeiList.data.RemoveAt(i--);
                        LOG("GetHuDongYingXiaoWeiProto:remove:expire=" + proto.expire);
                        continue;
                    }
                }

                //空UID
                if (string.IsNullOrEmpty(proto.uid))
                {
                    // An empty-uid item from a different strategy is not taken here. It falls
                    // through to the uid comparison, and when userId is non-empty that comparison
                    // fails and the item is removed.
                    if(protoList.Count == 0 || string.Equals(protoList[0].strategyCode, proto.strategyCode))
                    {
                        _cacheDongYingXiaoWeiList.data.RemoveAt(i--);
                        protoList.Add(proto);
                        LOG("GetHuDongYingXiaoWeiProto:get:empty uid");
                        continue;
                    }
                }

                //userId相同
                if (string.Equals(proto.uid, userId, StringComparison.Ordinal))
                {
                    // An item of the current user from a different strategy than the first
                    // collected one is neither taken nor removed. It stays cached for a later
                    // call.
                    if (protoList.Count == 0 || string.Equals(protoList[0].strategyCode, proto.strategyCode))
                    {
                        _cacheDongYingXiaoWeiList.data.RemoveAt(i--);
                        protoList.Add(proto);
                        LOG("GetHuDongYingXiaoWeiProto:get:equal uid="+userId);
                        continue;
                    }
                }
                else
                {
                    _cacheDongYingXiaoWeiList.data.RemoveAt(i--);
                    LOG("GetHuDongYingXiaoWeiProto:remove:diff uid:"+proto.uid+","+userId);
                    continue;
                }
            }

            if (protoList.Count > 0)
            {
                LOG("GetHuDongYingXiaoWeiProto:get:found=" + protoList.Count);
                return true;
            }
            // Callers get null rather than an empty list whenever the method returns false.
            protoList = null;
        }
        
        return false;
    }

    #endregion

    #region 下发体育会员

    public void PrepareSendVip(uint token, PrepareDoneCallback callback)
    {
        // Cached for 600 seconds of realtimeSinceStartup. If the data was fetched at 100 s, every
        // call before 700 s succeeds at once without a request. A null cache always forces a
        // fetch.
        if (_cachedSendVip == null || Time.realtimeSinceStartup - _cacheddSendVipTime > 600.0f)
        {
            Action<ClientHandle, TaskStatus, object> afterTVAPI
                   = (ClientHandle handle, TaskStatus status, object threadReturn) =>
            {
                LOG("PrepareSendVip:OnRequestEnd");

                var ret = threadReturn as EppyTuple<int, SendSportVipData>;
                int retcode = ret.Item1;
                var data = ret.Item2;

                // Stores whatever the query returned without checking retcode. A null result
                // therefore makes the next PrepareSendVip fetch again, and the time stamp is reset
                // either way.
                _cachedSendVip = data;
                _cacheddSendVipTime = Time.realtimeSinceStartup;
                if (callback != null)
                {
                    callback(token, retcode);
                }
            };
            VRServiceManager.GetThreadPoolManagerService()
                .QueueUserTask(ThreadPoolType.TVAPI,
                QuerySendVip,
                afterTVAPI,
                "ProxyServer:PrepareSendVip",
                null);
        }
        else
        {
            if (callback != null)
            {
                callback(token, (int)RetInfo.ERET_Success);
            }
        }
    }

    /// <summary>
    /// Assigns _cachedSendVip from within the pool task on success. The tuple carries the Response
    /// value regardless of retcode, and afterTVAPI writes that value into the same field.
    /// </summary>
    private object QuerySendVip(object param)
    {
        RequestSendSportVip request = new RequestSendSportVip();
        int retcode = request.Request();
        LOG("QuerySendVip: ret=" + retcode);
        if (retcode == RetInfo.ERET_Success)
        {
            var data = request.Response();

            _cachedSendVip = data;
        }

        return new EppyTuple<int, SendSportVipData>(retcode, request.Response());
    }

    public SendSportVipData GetSendVip()
    {
        return _cachedSendVip;
    }
    #endregion

    #region 获取离线收银台链接
    /// <summary>
    /// Cache key is type followed by authCookie: type 2 with cookie "abc" gives "2abc", so each
    /// cookie and type pair keeps its own entry.
    /// </summary>
    private string GeteCbPayUrlName(string authCookie, int type)
    {
        return string.Format("{0}{1}", type, authCookie);
    }

    /// <summary>
    /// Answers from _dicCbPayUrlInfos when ChecCacheCbPayUrlValid accepts the entry under the same
    /// key that GetPayUrlInfo reads. Otherwise queues a request. Only a return code of 0 replaces
    /// the entry, with the inner data.data stamped by PsCommonDataInfo. A failure keeps any older
    /// entry.
    /// </summary>
    public void PrepareCbPayUrl(string authCookie, int type, uint token, PrepareDoneCallback callback)
    {
        var isvalid = ChecCacheCbPayUrlValid(GeteCbPayUrlName(authCookie, type));
        if (isvalid)
        {
            LOG("PrepareCbPayUrl");
            if (callback != null)
            {
                callback(token, (int)RetInfo.ERET_Success);
            }
        }
        else
        {
            LOG(PlatformManager.GetLongYuan_p1() + " PrepareCbPayUrl server");

            //after
            Action<ClientHandle, TaskStatus, object> afterTVAPI = (ClientHandle handle, TaskStatus status, object threadReturn) =>
            {
                LOG("PrepareCbPayUrl:OnRequestEnd");
                var ret = threadReturn as EppyTuple<int, CbPayUrlInfoProto>;
                int retcode = ret.Item1;
                var data = ret.Item2;
                if (retcode == 0)
                {
                    var info = new PsCommonDataInfo<CbPayUrlInfo>();
                    info.SetData(data.data);
                    _dicCbPayUrlInfos[GeteCbPayUrlName(authCookie, type)] = info;

                }
                else
                {
                    LOG("PrepareCbPayUrl:ret" + retcode);
                }

                if (callback != null)
                {
                    callback(token, retcode);
                }
            };
            //query
            RequestCbPayUrl request = new RequestCbPayUrl(authCookie, type, PlatformManager.GetPTID());
            VRServiceManager.GetThreadPoolManagerService()
                .QueueUserTask(ThreadPoolType.TVAPI,
                                       QueryCbPayUrlProto, afterTVAPI,
                                       "CBUser.PrepareCbPayUrl",
                                       request);
        }
    }

    private object QueryCbPayUrlProto(object param)
    {
        var request = param as RequestCbPayUrl;
        int retcode = request.Request();

        return new EppyTuple<int, CbPayUrlInfoProto>(retcode, request.Response());
    }

    /// <summary>
    /// Valid means all of these hold: the key is present, the entry is non-null, its data is
    /// non-null, and its age is under SECONDS_OUT_OF_DATE.
    /// </summary>
    private bool ChecCacheCbPayUrlValid(string name)
    {
        if (!_dicCbPayUrlInfos.ContainsKey(name))
        {
            return false;
        }
        if (_dicCbPayUrlInfos[name] == null)
        {
            return false;
        }
        return ChecCacheValid<CbPayUrlInfo>(_dicCbPayUrlInfos[name]);
    }

    private bool ChecCacheValid<T>(PsCommonDataInfo<T> psCommonDataInfo)
    {
        if (psCommonDataInfo == null || psCommonDataInfo.GetData() == null)
        {
            return false;
        }

        // Age is measured in wall-clock seconds from CachedTime to DateTime.Now, so a change of
        // the device clock shifts it.
        return (DateTime.Now - psCommonDataInfo.CachedTime()).TotalSeconds < SECONDS_OUT_OF_DATE;
    }

    //@return null:at least PrepareCbPayUrl once, not null success
    public CbPayUrlInfo GetPayUrlInfo(string authCookie, int type)
    {
        // The entry's age is not checked here, so data older than SECONDS_OUT_OF_DATE is still
        // returned until PrepareCbPayUrl replaces it.
        string name = GeteCbPayUrlName(authCookie, type);
        if (_dicCbPayUrlInfos.ContainsKey(name))
        {
            return _dicCbPayUrlInfos[name].GetData();
        }
        return null;
    }

    #endregion

    #region 钻石用户领体验VIP
    /// <summary>
    /// Follows the same pattern as PrepareCbPayUrl with a single slot, _OndiamondViP. A failed
    /// request leaves the previous value in place, and a valid cache answers with ERET_Success
    /// without any request.
    /// </summary>
    public void PrepareOnDiamondViP(uint token, PrepareDoneCallback callback)
    {
        var isValid = ChecCacheValid<OnDiamondVipData>(_OndiamondViP);
        if (isValid)
        {
            LOG("PrepareOnDiamondViP");
            if (callback != null)
            {
                callback(token, (int)RetInfo.ERET_Success);
            }
        }
        else
        {
            LOG("PrepareOnDiamondViP server");

            //after
            Action<ClientHandle, TaskStatus, object> afterTVAPI
                           = (ClientHandle handle, TaskStatus status, object threadReturn) =>
            {
                LOG("PrepareOnDiamondViP:OnRequestEnd");


                var ret = threadReturn as EppyTuple<int, OnDiamondVipData>;
                int retcode = ret.Item1;
                var data = ret.Item2;
                if (retcode == 0)
                {
                    var info = new PsCommonDataInfo<OnDiamondVipData>();
                    info.SetData(data);
                    _OndiamondViP = info;
                }
                else
                {
                    LOG("PrepareOnDiamondViP:ret" + retcode);
                }
                if (callback != null)
                {
                    callback(token, retcode);
                }
            };

            //query
            RequestOnDiamondVip request = new RequestOnDiamondVip();
            VRServiceManager.GetThreadPoolManagerService()
            .QueueUserTask(ThreadPoolType.TVAPI,
                                   QueryOnDiamondVip, afterTVAPI,
                                   "CBUser.PrepareOnDiamondViP",
                                   request);
        }
    }

    private object QueryOnDiamondVip(object param)
    {
        var request = param as RequestOnDiamondVip;
        int retcode = request.Request();
        return new EppyTuple<int, OnDiamondVipData>(retcode, request.Response());
    }

    /// <summary>
    /// Returns the cached data whatever its age. It is null only before the first successful
    /// prepare.
    /// </summary>
    public OnDiamondVipData GetOnDiamondVip()
    {
        if (_OndiamondViP != null)
        {
            return _OndiamondViP.GetData();
        }
        return null;
    }
    #endregion

 
    /// <summary>
    /// 获取购买页面配置信息
    /// </summary>
    public CashierConfig GetCashierConfig(VIPCashierConfigType type)
    {
        // Only the three CashierConfig types map to fields. SportPay and any other value give null
        // here, and SportPay data is read through SportPayCashierConfig instead.
        if (type == VIPCashierConfigType.VrVip)
        {
            return mVrvipconfig;
        }
        else if (type == VIPCashierConfigType.DiamondVip)
        {
            return mDiamondvipconfig;
        }
        else if (type == VIPCashierConfigType.SportVip)
        {
            return mSportvipconfig;
        }
        return null;
    }

    public PsDynamic.SportPayConfigItem SportPayCashierConfig()
    {
        return mSportPay;
    }

    private bool HasGetVipConfig()
    {
        if (mVrvipconfig == null)
        {
            return false;
        }
        if (mDiamondvipconfig == null)
        {
            return false;
        }
        if (mSportvipconfig == null)
        {
            return false;
        }
        return true;
    }
    private bool HasSportPayConfig()
    {
        return mSportPay != null;
    }

    /// <summary>
    /// True only when all three CashierConfig fields and mSportPay are non-null.
    /// PrepareAllVipCashierConfig uses this to skip every request.
    /// </summary>
    public bool IsValidVipsConfig()
    {
        return HasSportPayConfig() && HasGetVipConfig();
    }

    public void PrepareAllVipCashierConfig(Action<int> callBack)
    {
        // The callback is stored before the cache check so that CheckCallBack can reach it once
        // the asynchronous completions arrive.
        _callBackForGetAllVipConfig = callBack;

        if (IsValidVipsConfig())
        {
            callBack((int)RetInfo.ERET_Success);
        }
        else
        {
            // Resets the done flags and sets the codes to 1 so that CheckCallBack waits for all
            // four completions of this round. Values from an earlier round cannot count toward it.
            mGetVrVipConfigDone = false;
            mGetDiamondVipConfigDone = false;
            mGetSportConfigDone = false;
            mGetSportPayDone = false;

            retcode1 = 1;
            retcode2 = 1;
            retcode3 = 1;
            retcode4 = 1;

            // Each request gets a fresh token stored in t1 to t4, and a completion is applied only
            // if its token still matches the field. A later call of this method therefore makes
            // completions from the earlier round be ignored. Each token is assigned before its
            // request starts, so a synchronous callback already sees the matching value.
            t1 = Inst.GetToken();
            this.PrepareVipCashierConfig(t1, VIPCashierConfigType.VrVip, (uint outtoken, int ret, VIPCashierConfigType viptype, object data) =>
            {
                if (t1 == outtoken)
                {
                    this.DoneVipConfig(viptype, data, ret);
                }
            });

            t2 = Inst.GetToken();
            this.PrepareVipCashierConfig(t2, VIPCashierConfigType.DiamondVip, (uint outtoken, int ret, VIPCashierConfigType viptype, object data) =>
            {
                if (t2 == outtoken)
                {
                    this.DoneVipConfig(viptype, data, ret);
                }
            });
            t3 = Inst.GetToken();

            this.PrepareVipCashierConfig(t3, VIPCashierConfigType.SportVip, (uint outtoken, int ret, VIPCashierConfigType viptype, object data) =>
            {
                if (t3 == outtoken)
                {
                    this.DoneVipConfig(viptype, data, ret);
                }
            });
            t4 = Inst.GetToken();

            this.PrepareDynamicCashier(t4, (uint outtoken, int ret) =>
            {
                if (t4 == outtoken)
                {
                    // For SportPay, DoneVipConfig reads GetDynamicCashier itself rather than the
                    // data argument passed here.
                    this.DoneVipConfig(VIPCashierConfigType.SportPay, Inst.GetDynamicCashier(), ret);
                }
            });
        }
    }

    /// <summary>
    /// Records one type's result, then checks whether the round is complete. The data is cast with
    /// as, so a null or other object leaves the field null. IsValidVipsConfig then stays false, and
    /// the next round requests that type again.
    /// </summary>
    private void DoneVipConfig(VIPCashierConfigType viptype, object data, int ret)
    {

        switch (viptype)
        {
            case VIPCashierConfigType.VrVip:
                retcode1 = ret;
                mGetVrVipConfigDone = true;

                mVrvipconfig = data as CashierConfig;
                break;
            case VIPCashierConfigType.DiamondVip:
                retcode2 = ret;
                mGetDiamondVipConfigDone = true;

                mDiamondvipconfig = data as CashierConfig;
                break;
            case VIPCashierConfigType.SportVip:
                retcode3 = ret;
                mGetSportConfigDone = true;

                mSportvipconfig = data as CashierConfig;
                break;
            case VIPCashierConfigType.SportPay:
                retcode4 = ret;
                mGetSportPayDone = true;
                PsDynamic.CashierConfig cashiercconfig = this.GetDynamicCashier();
                if (cashiercconfig != null)
                {
                    mSportPay = cashiercconfig.sportPay;
                }
                break;
        }

        this.CheckCallBack();
    }


    /// <summary>
    /// Fires only after all four done flags are set. It reports ERET_Success if all four codes
    /// succeeded, 11 if any code is one that CheckNetError accepts, and 1 otherwise. For example,
    /// codes of success, 13, 1 and success give 11.
    /// </summary>
    private void CheckCallBack()
    {
        if (mGetVrVipConfigDone == true &&
            mGetDiamondVipConfigDone == true &&
            mGetSportConfigDone == true &&
            mGetSportPayDone == true &&
             _callBackForGetAllVipConfig != null)
        {
            if (retcode1 == (int)RetInfo.ERET_Success &&
               retcode2 == (int)RetInfo.ERET_Success &&
               retcode3 == (int)RetInfo.ERET_Success &&
               retcode4 == (int)RetInfo.ERET_Success)
            {
                _callBackForGetAllVipConfig((int)RetInfo.ERET_Success);
            }
            else if (CheckNetError(retcode1) || CheckNetError(retcode2) || CheckNetError(retcode3) || CheckNetError(retcode4))
            {
                _callBackForGetAllVipConfig(11);
            }
            else
            {
                _callBackForGetAllVipConfig(1);
            }
        }
    }

    private bool CheckNetError(int retcode)
    {
        if (retcode == 11 || retcode == 13)
        {
            return true;
        }

        return false;
    }

    
    /// <summary>
    /// Answers synchronously with the cached config if one exists. Otherwise it queues
    /// QueryVipCashierConfig with viptype as the param, and the after-callback forwards the code
    /// and data along with the token and type.
    /// </summary>
    private void PrepareVipCashierConfig(uint token, VIPCashierConfigType viptype, Action<uint, int, VIPCashierConfigType, object> callBack)
    {
        int type = (int)viptype;
        CashierConfig cashConifg = this.GetCashierConfig(viptype);

        if (cashConifg == null)
        {
            //after
            Action<ClientHandle, TaskStatus, object> afterTVAPI = (ClientHandle handle, TaskStatus status, object threadReturn) =>
            {
                LOG("PrepareVipRights:OnRequestEnd");
                var ret = threadReturn as EppyTuple<int, CashierConfig>;
                int retcode = ret.Item1;
                var data = ret.Item2;

                if (callBack != null)
                {
                    callBack(token, retcode, viptype, data);
                }
            };
            VRServiceManager.GetThreadPoolManagerService()
            .QueueUserTask(ThreadPoolType.TVAPI,
                                   QueryVipCashierConfig, afterTVAPI,
                                   "ProxyServer:PrepareVipCashierConfig",
                                   viptype);
        }
        else
        {
            if (callBack != null)
            {
                callBack(token, (int)RetInfo.ERET_Success, viptype, this.GetCashierConfig(viptype));
            }
        }
    }

    /// <summary>
    /// param arrives as the boxed VIPCashierConfigType and is sent to the request as an int. The
    /// tuple carries GetData regardless of retcode, so failures may deliver null data to
    /// DoneVipConfig.
    /// </summary>
    private object QueryVipCashierConfig(object param)
    {
        string uname = PlatformManager.GetPTID();
        string authCookie = VRServiceManager.GetLoginService().GetAuthCookie();

        RequestCashierConfig request = new RequestCashierConfig((int)param, authCookie, uname);
        int retcode = request.Request();
        LOG("QueryVipCashierConfig: ret=" + retcode);
        if (retcode == RetInfo.ERET_Success)
        {
            LOG("QueryVipCashierConfig: success=" + retcode + " type=" + param);
        }

        return new EppyTuple<int, CashierConfig>(retcode, request.GetData());
    }


    #region 会员权益配置

    /// <summary>
    /// Uses the same 600-second realtimeSinceStartup cache as PrepareSendVip. The after-callback
    /// stores the returned data and time stamp without checking retcode.
    /// </summary>
    public void PrepareVipRights(uint token, PrepareDoneCallback callback)
    {
        if (_cachedVipRights == null || Time.realtimeSinceStartup - _cachedVipRightsTime > 600.0f)
        {
            Action<ClientHandle, TaskStatus, object> afterTVAPI
                = (ClientHandle handle, TaskStatus status, object threadReturn) =>
                {
                    LOG("PrepareVipRights:OnRequestEnd");

                    var ret = threadReturn as EppyTuple<int, DynamicqVipRights>;
                    int retcode = ret.Item1;
                    var data = ret.Item2;

                    _cachedVipRights = data;
                    _cachedVipRightsTime = Time.realtimeSinceStartup;
                    if (callback != null)
                    {
                        callback(token, retcode);
                    }
                };
            VRServiceManager.GetThreadPoolManagerService()
                .QueueUserTask(ThreadPoolType.TVAPI,
                QueryVipRights,
                afterTVAPI,
                "ProxyServer:PrepareVipRights",
                null);
        }
        else
        {
            if (callback != null)
            {
                callback(token, (int)RetInfo.ERET_Success);
            }
        }
    }

    private object QueryVipRights(object param)
    {
        RequestVipRights request = new RequestVipRights();
        int retcode = request.Request();
        LOG("QueryVipRights: ret=" + retcode);
        if (retcode == RetInfo.ERET_Success)
        {
            var data = request.Response();
            if (data == null)
            {
                // should not happen
                retcode = 4;
            }
            else
            {
                _cachedVipRights = data;
            }
        }

        return new EppyTuple<int, DynamicqVipRights>(retcode, request.Response());
    }

    public DynamicqVipRights GetVipRights()
    {
        return _cachedVipRights;
    }

    #endregion

    #region 观看记录 历史记录
    /// <summary>
    /// Counts the entries of GetAllRecordHistory, giving 0 when it returns null.
    /// </summary>
    public int GetTotalRecordAlbumCount()
    {
        List<PsHistorySquare> psHistorySquareList = this.GetAllRecordHistory();
        return (psHistorySquareList != null)?(psHistorySquareList.Count):0;
    }

    public SquareInterface GetHistorySquare(int index)
    {
        List<PsHistorySquare> psHistorySquareList =this.GetAllRecordHistory();
        // An index at or beyond Count, or a null list, gives null.
        if (psHistorySquareList != null && index < psHistorySquareList.Count)
        {
            return psHistorySquareList[index];
        }
        return null;
    }

    public void PrepareHistorySquareRange(uint token, PrepareDoneCallback callback, int indexS, int indexE)
    {
        // A logged-in user gets a synchronous success without any task being queued. Otherwise the
        // range is read on the pool. The callback gets only a code: 1 if threadReturn is not the
        // expected tuple, else its Item1, which QueryHistorySquareRange sets to 0. The list itself
        // must be read through GetHistorySquareRange.
        if (VRServiceManager.GetLoginService().IsLogin())
        {
            if (callback != null)
            {
                callback(token, RetInfo.ERET_Success);
            }
            return;
        }


        Action<ClientHandle, TaskStatus, object> afterTVAPI
                = (ClientHandle handle, TaskStatus status, object threadReturn) =>
        {
            LOG("PrepareHistorySquareRange:OnUploadEnd");
            var res = threadReturn as EppyTuple<int, List<PsHistorySquare>>;
            int retCode = res == null ? 1 : res.Item1;
            if (callback != null)
            {
                callback(token, retCode);
            }
        };

        // Both indexes travel to QueryHistorySquareRange as one tuple, because a queued task takes
        // a single param.
        EppyTuple<int, int> param = new EppyTuple<int, int>(indexS, indexE);

        VRServiceManager.GetThreadPoolManagerService()
            .QueueUserTask(ThreadPoolType.TVAPI, QueryHistorySquareRange, afterTVAPI, "ProxyServer:PrepareHistorySquareRange", param);
    }

    private object QueryHistorySquareRange(object param)
    {
        var internalParam = param as EppyTuple<int, int>;
        int indexS = internalParam.Item1;
        int indexE = internalParam.Item2;

        var list = this.GetHistorySquareRange(indexS, indexE);

        return EppyTuple.Create<int, List<PsHistorySquare>>(0, list);
    }

    /// <summary>
    /// Returns the inclusive range indexS to indexE, with the end clamped to the last item. With 5
    /// items, indexS 3 and indexE 10, indexE becomes 4 and items 3 and 4 are returned. An indexS of
    /// 6, a negative indexS, or an empty list gives null.
    /// </summary>
    public List<PsHistorySquare> GetHistorySquareRange(int indexS, int indexE)
    {
        List<PsHistorySquare> psHistorySquareList = GetAllRecordHistory();
        int totalCount = psHistorySquareList.Count;
        indexE = Mathf.Min(indexE, totalCount - 1);
        if (indexS >= 0 && indexS <= indexE && indexE < totalCount)
        {
            return psHistorySquareList.GetRange(indexS, (indexE - indexS + 1));
        }

        return null;
    }

    public PsHistorySquare GetRecordHistoryById(long qpId)
    {
        // qpId values whose two low bits equal 1 are compared with RawAlbumId, and all others with
        // QipuId. For example, 101 & 3 is 1, so it takes the album path, while 100 & 3 is 0.
        bool isAlbum = ((qpId & 0x03) == 0x01);
        List<PsHistorySquare> psHistorySquareList = this.GetAllRecordHistory();
        foreach (var psHistorySquare in psHistorySquareList)
        {
            if (isAlbum)
            {
                if (qpId == psHistorySquare.RawAlbumId())
                {
                    return psHistorySquare;
                }
            }
            else
            {
                if (qpId == psHistorySquare.QipuId())
                {
                    return psHistorySquare;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Wraps one record into a one-item list, stamped with the current seconds since 1970, and
    /// forwards it to the list overload with the same token and callback.
    /// </summary>
    public void PrepareUploadHistory(uint token, PrepareDoneCallback callback, long qpId, int videoPlayTime)
    {
        List<HistoryUploadItem> uploadlist = new List<HistoryUploadItem>(1);
        HistoryUploadItem history = new HistoryUploadItem();
        history.addtime = DateUtil.TimeSecondsFrom1970();
        history.rid = qpId;
        history.videoPlayTime = videoPlayTime;
        uploadlist.Add(history);
        this.PrepareUploadHistory(token, callback, uploadlist);
    }

    #endregion
}
