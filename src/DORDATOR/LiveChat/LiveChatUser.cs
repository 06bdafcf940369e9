/*
 * Fetches the chat room's latest-message push address on the TVAPI thread pool and reports it
 * through an IRequestCallback. The request is built from the agent type, platform id, device id
 * and room id. A worker runs the request and returns the status code with the parsed response, and
 * a continuation maps that code to one of the callback's three methods.
 */
using System;

using Eppy;

using DORDATOR.LiveChat;

using ValleTra;
using static ValleTra.LoginService;
using VRThreadPool;
using static ValleTra.DordatorVideo;

namespace DORDATOR.LiveChat
{
    public class LiveChatUser
    {
        public LiveChatUser()
        {

        }

        private void LOG(string str)
        {
            DordatorLog.LogInfo("LiveChatUser", str);
        }

        private void LOGE(string str)
        {
            DordatorLog.LogError("LiveChatUser", str, false);
        }

        /// <summary>
        /// 业务端获取聊天室最新消息推送地址
        /// </summary>
        public void PrepareLatestMsgInfo(long roomid, string agentType, IRequestCallback callback)
        {
            LOG("PrepareLatestMsgInfo");
            System.Action<ClientHandle, TaskStatus, System.Object> continueDo = delegate (ClientHandle handle, TaskStatus status, System.Object threadReturn)
            {
                // With a null callback the result is dropped.
                if (null != callback)
                {
                    EppyTuple<int, object> tuple = threadReturn as EppyTuple<int, object>;
                    int ret = tuple.Item1;

                    var retCallback = tuple.Item2 as RequestLiveChatLatestMsgInfoProto;
                    // Success passes only the reply's data field. SocketTimeout and
                    // PassportServerError both count as network errors. Any other code goes to
                    // OnFailed with the reply's msg, or with an empty string when no reply of the
                    // expected type came back.
                    if (ret == (int)ErrorMessage.Success)
                    {
                        callback.OnSuccess(retCallback.data);
                    }
                    else if (ret == (int)ErrorMessage.SocketTimeout || ret == (int)ErrorMessage.PassportServerError)
                    {
                        callback.OnNetworkError();
                    }
                    else
                    {
                        callback.OnFailed(ret, retCallback != null ? retCallback.msg : string.Empty);
                    }
                }
            };

            // PTID and DeviceId are read on the calling thread when the request is built, not when
            // the worker runs it.
            var task = new RequestLiveChatLatestMsgInfo(agentType, PlatformManager.GetPTID(), VRServiceManager.GetSystemInfoService().DeviceId, roomid);
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, this.QueryPrepareLatestMsgInfoInfo, continueDo, "LanlaRioUser.PrepareLatestMsgInfo", task);
        }

        /// <summary>
        /// Worker run on the pool: Request() yields the status, then Response() is read.
        /// </summary>
        private System.Object QueryPrepareLatestMsgInfoInfo(System.Object param)
        {
            var task = param as RequestLiveChatLatestMsgInfo;
            int ret = task.Request();
            return new EppyTuple<int, object>(ret, task.Response());
        }
    }

}
