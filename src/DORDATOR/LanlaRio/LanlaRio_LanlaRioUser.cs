/*
 * Provides a timestamped holder for cached data, plus two adapters that turn the success, failure
 * and network-error calls of IRequestCallback into a single delegate taking a status code.
 * PsCommonDataInfo records DateTime.Now on each SetData, and callers compare against that time to
 * judge freshness. CommonParamCallback also hands back an extra object given at construction.
 */
using System;
using DORDATOR;
using DORDATOR.LanlaRio;
using ValleTra;
using static ValleTra.LoginService;
using VRThreadPool;
using static ValleTra.DordatorVideo;

/// <summary>
/// 缓存数据
/// </summary>
/// <typeparam name="T"></typeparam>
public class PsCommonDataInfo<T>
{
    /// <summary>
    /// Holds default(DateTime) until SetData is first called, so an unset holder looks very old;
    /// GetData returns default(T) until then.
    /// </summary>
    private DateTime _cachedTime;
    private T _data;

    public void SetData(T data)
    {
        _data = data;
        _cachedTime = DateTime.Now;
    }

    public T GetData()
    {
        return _data;
    }

    public DateTime CachedTime()
    {
        return _cachedTime;
    }
}

namespace DORDATOR.LanlaRio
{
    public class CommonCallback : IRequestCallback
    {
        System.Action<int, System.Object> callAction;
        public CommonCallback(System.Action<int, System.Object> callAction)
        {
            this.callAction = callAction;
        }

        public void OnFailed(int ret, string msg)
        {
            // The failure message string is passed on as the payload object.
            callAction(ret, msg);
        }

        public void OnNetworkError()
        {
            // Network errors are reported as PassportServerError with a null payload, the same
            // code a caller may see from a failed request.
            callAction((int)ErrorMessage.PassportServerError, null);
        }

        public void OnSuccess(object param)
        {
            callAction((int)ErrorMessage.Success, param);
        }
    }

    public class CommonParamCallback : IRequestCallback
    {
        System.Action<int, System.Object, System.Object> callAction;
        System.Object obj;
        public CommonParamCallback(System.Action<int, System.Object, System.Object> callAction, object param)
        {
            this.callAction = callAction;
            // Stored once and passed unchanged as the third argument for every outcome.
            obj = param;
        }

        public void OnFailed(int ret, string msg)
        {
            callAction(ret, msg, obj);
        }

        public void OnNetworkError()
        {
            callAction((int)ErrorMessage.PassportServerError, null, obj);
        }

        public void OnSuccess(object param)
        {
            callAction((int)ErrorMessage.Success, param, obj);
        }
    }
}
