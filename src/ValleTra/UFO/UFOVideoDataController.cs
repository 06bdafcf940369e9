/*
 * Wraps live chat for one room whose id is fixed at construction. ConnectRoom registers the
 * message callback and connects, and LiveChatConnectStatusCallback records each status and
 * reconnects on the others. SendMessage builds a message on the thread pool in GetMessageParams,
 * which needs a UserLoginConnected status and a non-empty auth cookie and also caches the user id.
 * GetMessageParamsCallback then sends the message. Quick-reply templates are fetched separately
 * through ProxyServer using a request token.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VRThreadPool;
using ValleTra;
using ValleTra.LiveChatDefs;
using Passport;

namespace ValleTra.UFO
{
    public class UFOVideoDataController
    {
        //初始化时设置好后就不变了
        private ulong mRoomId;
        /// <summary>
        /// Used for connect, disconnect and send, while ConnectRoom sets the callback through a
        /// fresh VRServiceManager lookup.
        /// </summary>
        LiveChatService mLiveChatService = VRServiceManager.GetLiveChatService();
        /// <summary>
        /// Written by the status callback and read on a thread-pool task by GetMessageParams, which
        /// refuses to build a message unless it is UserLoginConnected.
        /// </summary>
        private LiveChatConnectStatusType mConnectStatus;
        /// <summary>
        /// Kept so that reconnects and DisConnectRoom use the same callback that the caller first
        /// passed.
        /// </summary>
        private Action<LiveChatReceievedMessage> mLiveChatMsgReceiveCallback;
        /// <summary>
        /// Stays null until GetMessageParams succeeds at least once; GetUid prefers it over asking
        /// the login service.
        /// </summary>
        private string mUid;
        /// <summary>
        /// Holds only the latest template request token; a reply carrying an older token fails the
        /// check in the lambda and is dropped.
        /// </summary>
        private uint _token = 0;

        public UFOVideoDataController(ulong roomId)
        {
            mRoomId = roomId;
        }

        private LiveChatConnectStatusType ConnectStatus
        {
            get
            {
                return mConnectStatus;
            }
        }

        public string Uid
        {
            get
            {
                return mUid;
            }
        }

        public void QueryShortCutMessage(Action<List<string>> DataReadyCb)
        {
            DordatorLog.LogInfo("UNITY", "UFOVideoDataController.QueryShortCutMessage");
            _token = ProxyServer.Inst.GetToken();
            ProxyServer.Inst.PrepareChatMsgListTemplate(_token, (token, errorCode) =>
            {
                if (token == _token)
                {
                    List<string> quickMsgList = ProxyServer.Inst.GetChatMsgListTemplate();
                    // DataReadyCb is called only for the latest request, and not at all for
                    // replies with a stale token.
                    DataReadyCb(quickMsgList);
                }
            });            
        }

        public void ConnectRoom(Action<LiveChatReceievedMessage> liveChatMsgReceiveCallback)
        {
            DordatorLog.LogDebug("UNITY", "UFOVideoDataController.ConnectRoom");
            mLiveChatMsgReceiveCallback = liveChatMsgReceiveCallback;
            VRServiceManager.GetLiveChatService().SetCallback(liveChatMsgReceiveCallback, LiveChatMsgCallbackType.CommonMsgCallback);
            // The room id is stored as ulong but the service takes a long, so it is cast at every
            // use.
            mLiveChatService.ConnectRoom(brariVio.DordatorPlayType.Live, (long)mRoomId, LiveChatConnectStatusCallback);
        }

        public void DisConnectRoom()
        {
            DordatorLog.LogDebug("UNITY", "UFOVideoDataController.DisConnectRoom");
            // Passes the callback stored by ConnectRoom, so this has a meaningful argument only
            // after a connect.
            mLiveChatService.DisconnectRoom(mLiveChatMsgReceiveCallback);
        }

        public void SendMessage(string msg)
        {
            DordatorLog.LogDebug("UNITY", "UFOVideoDataController.SendMessage");
            LiveChatMessageParam param = new LiveChatMessageParam();
            param.roomId = (long)mRoomId;
            param.content = msg;
            // The task lambda ignores its own argument and closes over param. The object that
            // GetMessageParams returns reaches GetMessageParamsCallback as paramObj.
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, (parameter) =>
                {
                return GetMessageParams(param);
            },
            GetMessageParamsCallback, "UFOVideoDataController:SendMessage");
        }

        /// <summary>
        /// Any status other than Connected, Disconnected or UserLoginConnected causes an immediate
        /// reconnect with the stored callback. There is no delay or retry limit.
        /// </summary>
        private void LiveChatConnectStatusCallback(LiveChatConnectStatusType connectStatus)
        {
            DordatorLog.LogDebug("UNITY", "UFOVideoDataController.LiveChatMsgReceiveCallback:connectStatus = " + JsonUtility.ToJson(connectStatus));
            // The status is stored before branching, so a send queued during a reconnect sees the
            // new state.
            mConnectStatus = connectStatus;
            if (connectStatus == LiveChatConnectStatusType.Connected ||
                    connectStatus == LiveChatConnectStatusType.Disconnected ||
                    connectStatus == LiveChatConnectStatusType.UserLoginConnected)
            { 
                //do nothing
            }
            else
            {
                ConnectRoom(mLiveChatMsgReceiveCallback);
            }
        }

        private object GetMessageParams(object paramObj)
        {
            DordatorLog.LogDebug("UNITY", "UFOVideoDataController.GetMessageParams");
            // Returning null here, or when the cookie is empty, makes GetMessageParamsCallback log
            // and stop, so the message is not sent.
            if (mConnectStatus != LiveChatConnectStatusType.UserLoginConnected)
            {
                DordatorLog.LogDebug("UNITY", "UFOVideoDataController.GetMessageParams: Error! mConnectStatus = " + mConnectStatus);
                return null;
            }

            string cookie = VRServiceManager.GetLoginService().GetAuthCookie();
            if (!string.IsNullOrEmpty(cookie))
            {
                // Fills in the same LiveChatMessageParam that SendMessage created and returns it,
                // adding the cookie, the nickname and the icon.
                LiveChatMessageParam param = (LiveChatMessageParam)paramObj;
                param.authCookie = cookie;
                PassportUser user = VRServiceManager.GetLoginService().GetPassportUser();
                param.nickName = user.GetUserNickname();
                param.icon = user.GetUserIcon();
                // Caching the uid here lets later GetUid calls skip the login service.
                mUid = user.GetUserUid();
                DordatorLog.LogDebug("UNITY", "UFOVideoDataController.GetMessageParams:param:roomId = " + param.roomId);
                return param;
            }
            else
            {
                DordatorLog.LogError("UNITY", "UFOVideoDataController.GetMessageParams:GetAuthCookie:empty");
                return null;
            }
        }

        private void GetMessageParamsCallback(ClientHandle handle, TaskStatus sta, object paramObj)
        {
            DordatorLog.LogDebug("UNITY", "UFOVideoDataController.GetMessageParamsCallback");
            if (paramObj == null)
            {
                DordatorLog.LogError("UNITY", "UFOVideoDataController.GetMessageParamsCallback: Error! paramObj = null");
                return;
            }
            LiveChatMessageParam param = (LiveChatMessageParam)paramObj;
            DordatorLog.LogDebug("UNITY", "UFOVideoDataController.GetMessageParamsCallback:param:roomId = " + param.roomId);

            // The send result is only logged and not reported back to SendMessage's caller.
            mLiveChatService.SendChatMsg(param, (LiveChatSendMsgResult msgResult) =>
            {
                DordatorLog.LogDebug("UNITY", "UFOVideoDataController.GetMessageParamsCallback:result = " + JsonUtility.ToJson(msgResult));
            });
        }

        public void GetUidByThread(Action<ClientHandle, TaskStatus, object> GetUidCallback)
        {
            DordatorLog.LogDebug("UNITY", "UFOVideoDataController.GetUidByThread()");
            // When no user is logged in, the method returns without queuing and GetUidCallback is
            // never called.
            if (VRServiceManager.GetLoginService().GetLoginType() == LoginService.LoginType.None)
            {
                DordatorLog.LogDebug("UNITY", "UFOVideoDataController.GetUidByThread:用户未登录！ ");
                return;
            }

            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, (parameter) =>
                {
                return GetUid(parameter);
            }, GetUidCallback, string.Empty);
        }

        private object GetUid(object param)
        {
            DordatorLog.LogDebug("UNITY", "UFOVideoDataController.GetUid:param = " + JsonUtility.ToJson(param));
            // If no send has succeeded yet, mUid is null and the uid comes from the passport user
            // instead.
            if (mUid != null)
            {
                return mUid;
            }
            return VRServiceManager.GetLoginService().GetPassportUser().GetUserUid();
        }
    }
}
