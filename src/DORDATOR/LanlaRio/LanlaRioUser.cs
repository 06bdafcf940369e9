using Eppy;
using ValleTra;
using static ValleTra.LoginService;
using VRThreadPool;
using static ValleTra.DordatorVideo;

namespace DORDATOR.LanlaRio
{
    /// <summary>
    /// The live-show user's requests; LoginService makes one on first use.
    /// </summary>
    public partial class LanlaRioUser
    {
        /// <summary>
        /// Asks for a live room's details on the TVAPI pool; success hands the callback the room's
        /// data, a timeout or passport error is a network error, anything else a failure with the
        /// reply's message.
        /// </summary>
        public void PrepareRoomInfo(long roomid, IRequestCallback callback)
        {
            System.Action<ClientHandle, TaskStatus, System.Object> continueDo = delegate (ClientHandle handle, TaskStatus status, System.Object threadReturn)
            {
                if (null != callback)
                {
                    EppyTuple<int, object> tuple = threadReturn as EppyTuple<int, object>;
                    var resp = tuple.Item2 as RequestLanlarioRoomInfoProto;
                    if (tuple.Item1 == (int)ErrorMessage.Success)
                    {
                        callback.OnSuccess(resp.data);
                    }
                    else if (tuple.Item1 == (int)ErrorMessage.SocketTimeout || tuple.Item1 == (int)ErrorMessage.PassportServerError)
                    {
                        callback.OnNetworkError();
                    }
                    else
                    {
                        callback.OnFailed(tuple.Item1, resp != null ? resp.msg : string.Empty);
                    }
                }
            };
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, this.QueryRoomInfo, continueDo, "LanlaRioUser.PrepareRoomInfo", new RequestLanlarioRoomInfo(roomid));
        }

        private System.Object QueryRoomInfo(System.Object param)
        {
            var task = param as RequestLanlarioRoomInfo;
            int ret = task.Request();
            return new EppyTuple<int, object>(ret, task.Response());
        }
    }
}
