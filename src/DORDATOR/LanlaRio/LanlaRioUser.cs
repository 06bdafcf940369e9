/*
 * Each public method builds one request object and passes Send a label, the request's Response
 * accessor and selectors for the reply's data and message. Send queues a TVAPI-pool task whose
 * work calls request.Request() and then response(), and packs the code and the reply into a tuple.
 * The task's continuation turns that code into one callback: OnSuccess with the selected data,
 * OnNetworkError, or OnFailed with the code and message. Methods that take an Action<int, object>
 * wrap it in CommonCallback, so both kinds of caller see the same three outcomes.
 */
using Eppy;
using ValleTra;
using static ValleTra.LoginService;
using VRThreadPool;
using static ValleTra.DordatorVideo;

namespace DORDATOR.LanlaRio
{
    /// <summary>
    /// The live-show user's requests; LoginService makes one on first use. Each is built on the
    /// caller's thread (with the login's auth cookie where it needs one) and sent on the TVAPI pool.
    /// </summary>
    public partial class LanlaRioUser
    {
        public void PrepareRoomInfo(long roomid, IRequestCallback callback)
        {
            var request = new RequestLanlarioRoomInfo(roomid);
            Send<RequestLanlarioRoomInfoProto>("PrepareRoomInfo", request, request.Response, p => p.data, p => p.msg, callback);
        }

        public void PrepareRoomInfo(long roomid, System.Action<int, object> callback)
        {
            // The Action form only adapts the delegate; the request is built and sent by the
            // IRequestCallback form above.
            PrepareRoomInfo(roomid, new CommonCallback(callback));
        }

        public void PrepareAudienceInfo(long roomid, int pageCount, System.Action<int, object> callback)
        {
            var request = new RequestLanlarioAudienceInfo(roomid, pageCount);
            Send<RequestLanlarioAudienceInfoProto>("PrepareAudienceInfo", request, request.Response, p => p.data, p => p.msg, new CommonCallback(callback));
        }

        public void PrepareFollowInfo(long anchorid, System.Action<int, object> callback)
        {
            // The cookie is read when the request is built on the caller's thread, so the request
            // carries the login state current at the call, not at send time.
            var request = new RequestLanlarioFollowInfo(anchorid, AuthCookie());
            Send<RequestLanlarioFollowInfoProto>("PrepareFollowInfo", request, request.Response, p => p.data, p => p.msg, new CommonCallback(callback));
        }

        public void PrepareFollowOnInfo(long anchorid, System.Action<int, object> callback)
        {
            var request = new RequestLanlarioFollowOnInfo(anchorid, AuthCookie());
            Send<RequestLanlarioFollowOnInfoProto>("PrepareFollowOnInfo", request, request.Response, p => p.data, p => p.msg, new CommonCallback(callback));
        }

        public void PrepareFollowOffInfo(long anchorid, System.Action<int, object> callback)
        {
            var request = new RequestLanlarioFollowOffInfo(anchorid, AuthCookie());
            Send<RequestLanlarioFollowOffInfoProto>("PrepareFollowOffInfo", request, request.Response, p => p.data, p => p.msg, new CommonCallback(callback));
        }

        public void PrepareRolesInfo(long roomid, IRequestCallback callback)
        {
            var request = new RequestLanlarioRolesInfo(roomid, AuthCookie());
            Send<RequestLanlarioRolesInfoProto>("PrepareRolesInfo", request, request.Response, p => p.data, p => p.msg, callback);
        }

        public void PrepareRecommend(IRequestCallback callback)
        {
            var request = new RequestLanlarioRecommendInfo();
            Send<RequestLanlarioRecommendInfoProto>("PrepareRecommend", request, request.Response, p => p.data, p => p.msg, callback);
        }

        public void PrepareSayInfo(long roomid, string content, IRequestCallback callback)
        {
            var request = new RequestLanlarioSayInfo(AuthCookie(), roomid, content);
            Send<RequestLanlarioSayInfoProto>("PrepareSayInfo", request, request.Response, p => p.data, p => p.msg, callback);
        }

        public void PrepareGiftlist(long roomid, IRequestCallback callback)
        {
            var request = new RequestLanlarioGiftlistInfo(roomid);
            Send<RequestLanlarioGiftlistInfoProto>("PrepareGiftlist", request, request.Response, p => p.data, p => p.msg, callback);
        }

        /// <summary>Sends gifts from the user's own stock to the anchor.</summary>
        public void PrepareSendGift(long toUserId, string productId, int num, long roomid, IRequestCallback callback)
        {
            // The argument order here differs from this method's own parameters: roomid comes
            // first, and the cookie sits between the user id and the product.
            var request = new RequestLanlarioSendGiftInfo(roomid, toUserId, AuthCookie(), productId, num);
            Send<RequestLanlarioSendGiftInfoProto>("PrepareSendGift", request, request.Response, p => p.data, p => p.msg, callback);
        }

        /// <summary>Buys gifts with the account's coins (money type 1) and sends them to the anchor.</summary>
        public void PrepareBuySend(long toUserId, string productId, int num, long roomid, IRequestCallback callback)
        {
            var request = new RequestLanlarioBuySendInfo(roomid, toUserId, AuthCookie(), productId, num, 1);
            Send<RequestLanlarioBuySendInfoProto>("PrepareBuySend", request, request.Response, p => p.data, p => p.msg, callback);
        }

        /// <summary>Asks for the whole gift effect table (no position given).</summary>
        public void PrepareEffects(IRequestCallback callback)
        {
            var request = new RequestLanlarioEffectInfo(string.Empty);
            Send<RequestLanlarioEffectInfoProto>("PrepareEffects", request, request.Response, p => p.data, p => p.msg, callback);
        }

        public void PrepareUserEntity(IRequestCallback callback)
        {
            var request = new RequestLanlarioUserEntityInfo(AuthCookie());
            Send<RequestLanlarioUserEntityInfoProto>("PrepareUserEntity", request, request.Response, p => p.data, p => p.msg, callback);
        }

        public void PrepareUserAccount(IRequestCallback callback)
        {
            var request = new RequestLanlarioUserAccountInfo(AuthCookie());
            Send<RequestLanlarioUserAccountInfoProto>("PrepareUserAccount", request, request.Response, p => p.data, p => p.msg, callback);
        }

        public void PrepareGetAccount(IRequestCallback callback)
        {
            var request = new RequestLanlarioGetAccountInfo(AuthCookie());
            Send<RequestLanlarioGetAccountInfoProto>("PrepareGetAccount", request, request.Response, p => p.data, p => p.msg, callback);
        }

        public void PrepareGetStar(IRequestCallback callback)
        {
            var request = new RequestLanlarioStarInfo(AuthCookie());
            Send<RequestLanlarioStarInfoProto>("PrepareGetStar", request, request.Response, p => p.data, p => p.msg, callback);
        }

        public void PrepareSendStar(int num, long roomid, long userId, IRequestCallback callback)
        {
            var request = new RequestLanlarioSendStarInfo(num, roomid, userId, AuthCookie());
            Send<RequestLanlarioSendStarInfoProto>("PrepareSendStar", request, request.Response, p => p.data, p => p.msg, callback);
        }

        public void PrepareTaskList(IRequestCallback callback)
        {
            var request = new RequestLanlarioTaskListInfo(AuthCookie());
            // The message selector always returns an empty string, so a failed task-list request
            // reports only its code.
            Send<RequestLanlarioTaskListInfoProto>("PrepareTaskList", request, request.Response, p => p.data, p => string.Empty, callback);
        }

        public void PrepareTaskReward(string taskId, IRequestCallback callback)
        {
            var request = new RequestLanlarioTaskRewardInfo(taskId, AuthCookie());
            Send<RequestLanlarioTaskRewardInfoProto>("PrepareTaskReward", request, request.Response, p => p.data, p => p.msg, callback);
        }

        private static string AuthCookie()
        {
            // The login service is asked every time and nothing is cached here, so a new login
            // affects the next request built.
            return VRServiceManager.GetLoginService().GetAuthCookie();
        }

        /// <summary>
        /// Sends the request on the TVAPI pool. Result 0 hands the callback the reply's data, 11 and
        /// 13 are network errors, anything else a failure with the reply's message.
        /// </summary>
        private void Send<T>(string name, IRequest request, System.Func<object> response, System.Func<T, object> data, System.Func<T, string> msg, IRequestCallback callback) where T : class
        {
            // The continuation does nothing when callback is null, but the request is still queued
            // and sent.
            System.Action<ClientHandle, TaskStatus, System.Object> continueDo = delegate (ClientHandle handle, TaskStatus status, System.Object threadReturn)
            {
                if (null != callback)
                {
                    // The tuple is the one built by the work function in the last line of Send:
                    // Item1 is the code from request.Request(), Item2 the object from response().
                    EppyTuple<int, object> tuple = threadReturn as EppyTuple<int, object>;
                    // When the reply is not a T, the cast gives null. On failure that null yields
                    // an empty message.
                    var resp = tuple.Item2 as T;
                    if (tuple.Item1 == (int)ErrorMessage.Success)
                    {
                        callback.OnSuccess(data(resp));
                    }
                    else if (tuple.Item1 == 11 || tuple.Item1 == 13)
                    {
                        callback.OnNetworkError();
                    }
                    else
                    {
                        // For example, code 1 (PassportServerError) with a reply whose msg is set
                        // gives OnFailed(1, msg), while the same code with no reply gives
                        // OnFailed(1, "").
                        callback.OnFailed(tuple.Item1, resp != null ? msg(resp) : string.Empty);
                    }
                }
            };
            // The work delegate ignores its parameter and uses the captured request. Its
            // constructor arguments are evaluated left to right, so Request() runs before
            // response() reads the reply. The task name becomes, for example,
            // "LanlaRioUser.PrepareRoomInfo".
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, param => new EppyTuple<int, object>(request.Request(), response()), continueDo, "LanlaRioUser." + name, request);
        }
    }
}
