/*
 * Bridges a Java chat service to C# through Unity's JNI wrappers. The constructor fetches the Java
 * object and pushes a JSON environment to it. ConnectRoom registers two AndroidJavaProxy
 * listeners, initializes the SDK with the user's details and connects to the room. Java events
 * arrive on the nested proxy classes, which forward them to this object's listener methods; those
 * turn connection events into a status and raw JSON into typed messages. Results reach callers
 * through callback fields declared in the LiveChatService base: SetCallback, ConnectRoom and
 * SendChatMsg fill them, and DisconnectRoom clears them before disconnecting and releasing the
 * Java service.
 */
using System;
using UnityEngine;
using LitJson;

namespace ValleTra
{

    public class AndroidLiveChatService:LiveChatService, IChatConnectListener, IChatMessageListener
    {
        /// <summary>
        /// Handle to the Java ChatService object; every SDK call in this class goes through it.
        /// </summary>
        private AndroidJavaObject mLiveChatService;

        public AndroidLiveChatService()
        {
            LOG("vr.qy: AndroidLiveChatService");
            AndroidJavaClass bridgeClass = new AndroidJavaClass("com.dordator.vr.service.livechat.service.ChatService");
            // The Java object returned by the static getInstance is kept for all later calls.
            mLiveChatService = bridgeClass.CallStatic<AndroidJavaObject>("getInstance");
            // SetEnv is invoked as a static Java method with the JSON from InitParam, before any
            // init or connect call is made.
            mLiveChatService.CallStatic("SetEnv", new object[]{InitParam()});
        }

        /// <summary>
        /// Collects app identity, signing keys, agent type and debug flag into an InitLiveChatParam
        /// and serializes it with Unity's JsonUtility into the string that SetEnv receives.
        /// </summary>
        protected string InitParam()
        {
            LiveChatDefs.InitLiveChatParam param = new LiveChatDefs.InitLiveChatParam();
            param.appId = "YOUR_APP_ID";
            param.appKey = mAppKey;
            param.qishowSignKey = mLanlarioSignKey;
            param.ppcSignKey = mConmmonSignKey;
            param.packageName = Application.identifier;
            param.appVersion = VRServiceManager.GetSystemInfoService().AppVersionName;
            param.agentType = mAgentType;
            param.debug = GetIsDebug();
            return JsonUtility.ToJson(param);
        }

        /// <summary>
        /// Passes the user's login details to the Java init method; ConnectRoom calls it right
        /// before StartSDK on each connect.
        /// </summary>
        protected void InitSDK(int type, string authCookie, string uid, string nickName, string avatar, string deviceId)
        {
            // The log line leaves out authCookie, so the cookie does not reach the log.
            LOG(string.Format("type:{0}, uid:{1}, nickName:{2}, avatar:{3}, deviceId:{4}", type, uid, nickName, avatar, deviceId));
            mLiveChatService.Call("init",new object[]{ type,authCookie,uid, nickName,avatar,deviceId});
        }

        protected void StartSDK(string roomId)
        {

            // The room id arrives already converted to a decimal string, e.g. 12345 becomes
            // "12345".
            mLiveChatService.Call("connect", new object[]{roomId});
        }

        /// <summary>
        /// Disconnects and then releases the Java service; ConnectRoom uses this pair when a
        /// connection is in progress, and DisconnectRoom uses it at the end of teardown.
        /// </summary>
        protected void StopSDK()
        {
            mLiveChatService.Call("disconnect");
            mLiveChatService.Call("release");
        }

        protected void SendLiveChatMsg(string message)
        {
            // The message text is the first argument; the second is always an empty string.
            mLiveChatService.Call("sendMessage", new object[] {message, string.Empty});
        }

        /// <summary>
        /// Tears down any connection in progress. For LiveChat and Live play types it then
        /// registers fresh listeners, initializes and connects; other play types skip the SDK and
        /// only reach the base ConnectRoom.
        /// </summary>
        public override void ConnectRoom(brariVio.DordatorPlayType playType, long roomId, Action<LiveChatDefs.LiveChatConnectStatusType> roomConnectCallback = null)
        {

            if (is_Connecting)
            {
                StopSDK();
            }
            LOGE("vr.qy: LiveChatService ConnectRoom playType=" + playType);
            // A room id of zero or below is only logged; the connect still proceeds with that id.
            if (roomId <= 0)
            {
                LOGE("ConnectRoom have error ,RoomId must not be 0, roomId = " + roomId);
            }
            if (playType == brariVio.DordatorPlayType.LiveChat || playType == brariVio.DordatorPlayType.Live)
            {
                // A null callback keeps whatever connection callback was stored earlier instead of
                // clearing it.
                if (roomConnectCallback != null)
                {
                    mRoomConnectCallback = roomConnectCallback;
                }
                // New proxy objects are created on every connect, so Java events reach this
                // instance through the latest pair.
                mLiveChatService.Call("setConnectListener", new AndroidLiveChatConnectServiceCallback(this)); //ChatConnectListener
                mLiveChatService.Call("setMessageListener", new AndroidLiveChatMessageServiceCallback(this)); //ChatMessageListener
                
                // init must run before connect; the user details come from base-class getters, and
                // GetPlayType maps the play type to an int.
                InitSDK(GetPlayType(playType), GetAuthCookie(), GetUid(), GetNickName(), GetIcon(),GetDeviceId());
                StartSDK(roomId.ToString());
            }
            
            // The base ConnectRoom runs for every play type, after the SDK calls.
            base.ConnectRoom(playType, roomId, roomConnectCallback);

        }

        //设置接收消息回调
        public override void SetCallback(Action<LiveChatDefs.LiveChatReceievedMessage> msgCallback, LiveChatDefs.LiveChatMsgCallbackType callbackType)
        {

            LOG("callbackType:" + callbackType);
            // CommonMsgCallback receives chat, live and mic state messages, and QuXiuMsgCallback
            // receives the MSG_ kinds, as InternalMsgCallback routes them; any other callbackType
            // is ignored.
            if (callbackType == LiveChatDefs.LiveChatMsgCallbackType.CommonMsgCallback)
            {
                mMsgCallback = msgCallback;
            }
            else if (callbackType == LiveChatDefs.LiveChatMsgCallbackType.QuXiuMsgCallback)
            {
                mMsgScreenModelCallback = msgCallback;
            }
        }

        /// <summary>
        /// Runs the base teardown, drops the status broadcast receivers and nulls all four
        /// callbacks so late Java events find no target. Only after that does it disconnect and
        /// release the SDK.
        /// </summary>
        public override void DisconnectRoom(Action<LiveChatDefs.LiveChatReceievedMessage> msgCallback)
        {
            LOG(" LiveChatService DisconnectRoom");
            base.DisconnectRoom(msgCallback);
            VRServiceManager.GetMessageService().UnregisterMessageReceiverByKey(MessageKeyRoomConnectCallback);
            mMsgCallback = null;
            mMsgScreenModelCallback = null;
            mRoomConnectCallback = null;
            mSendMsgCallback = null;
            StopSDK();

        }
        //发送文字留言
        public override void SendChatMsg(LiveChatDefs.LiveChatMessageParam msgParam, Action<LiveChatDefs.LiveChatSendMsgResult> sendMsgCallback)
        {
            LOGE(" LiveChatService SendChatMsg msgParam.content:" + msgParam.content);
            // Only the latest send callback is kept, so if a second message is sent before the
            // first result arrives, both results go to the second callback.
            mSendMsgCallback = sendMsgCallback;
            SendLiveChatMsg(msgParam.content);

        }

        protected void InternalConnectCallback(LiveChatDefs.LiveChatConnectStatusType internalConnectStatus)
        {
            LOGE("vr.qy: LiveChatService InternalConnectCallback:" + internalConnectStatus);
            // Connected is upgraded to UserLoginConnected when GetLoginStatus reports a logged-in
            // user; every other status is stored unchanged.
            if (internalConnectStatus == LiveChatDefs.LiveChatConnectStatusType.Connected && GetLoginStatus())
            {
                mConnectStatus = LiveChatDefs.LiveChatConnectStatusType.UserLoginConnected;
            }
            else
            {
                mConnectStatus = internalConnectStatus;
            }
            // The stored status is broadcast under MessageKeyRoomConnectCallback before the direct
            // callback runs, so both listener kinds see the same value.
            VRServiceManager.GetMessageService().SendMessage(MessageKeyRoomConnectCallback, mConnectStatus);
            if (mRoomConnectCallback != null)
            {
                mRoomConnectCallback(mConnectStatus);
            }


        }

        protected void InternalSendMsgCallback(LiveChatDefs.LiveChatSendMsgResult internalSendMsgResult)
        {
            LOGE("vr.qy: LiveChatService InternalSendMsgCallback" + internalSendMsgResult.sendResult + internalSendMsgResult.errMsg);
            // A result with no stored callback, e.g. after DisconnectRoom, is logged and dropped.
            if (mSendMsgCallback == null)
            {
                LOG("vr.qy: LiveChatService mSendMsgCallback==null");
                return;
            }
            mSendMsgCallback(internalSendMsgResult);

        }

        public override void OnApplicationQuit(object param)
        {
            base.OnApplicationQuit(param);

            // DisconnectRoom nulls the callbacks whatever its argument is, so passing null here
            // still clears everything before the SDK is released.
            DisconnectRoom(null);
        }


        #region IChatConnectListener implementation
        /// <summary>
        /// Each Java connection event maps to one status: onConnected to Connected, onError to
        /// ConnectFailure without passing on code or message, and onRoomClosed to Disconnected.
        /// </summary>
        public void onConnected()
        {
            InternalConnectCallback(LiveChatDefs.LiveChatConnectStatusType.Connected);

        }

        public void onError(string code, string message)
        {
            InternalConnectCallback(LiveChatDefs.LiveChatConnectStatusType.ConnectFailure);
        }

        public void onRoomClosed()
        {
            InternalConnectCallback(LiveChatDefs.LiveChatConnectStatusType.Disconnected);
        }
        #endregion


        #region IChatMessageListener implementation

        public void onSend(bool success, string errorCode, string errorMsg)
        {
            //            judge againt "A00000"
            LiveChatDefs.LiveChatSendMsgResult liveChatSendMsgResult = new LiveChatDefs.LiveChatSendMsgResult();
            // errorCode "A00000" also counts as success; because of ||, errorCode is only read
            // when success is false.
            if (success || errorCode.Equals("A00000"))
            {
                liveChatSendMsgResult.sendResult = true;
            }
            else
            {
                liveChatSendMsgResult.sendResult = false;
            }

            // errorCode and errMsg are copied for both outcomes; msgSeqId is not set here.
            liveChatSendMsgResult.errorCode = errorCode;
            liveChatSendMsgResult.errMsg = errorMsg;
            InternalSendMsgCallback(liveChatSendMsgResult);
        }

        public void onReceive(string message)
        {
            HandleMessage(message);
        }

        /// <summary>
        /// Parses the JSON once with LitJson, lets MsgTypeDecodeJsonArray pick the type, and drops
        /// ChatNone messages before building anything.
        /// </summary>
        private void HandleMessage(string msg)
        {
            LOGE(" LiveChatService HandleMessage msg:" + msg);
            JsonData jsonData = JsonMapper.ToObject(msg);

            LiveChatDefs.LiveChatMessageType msgType = MsgTypeDecodeJsonArray(msg,jsonData);
            if (msgType == LiveChatDefs.LiveChatMessageType.ChatNone)
            {
                return;
            }

            LiveChatDefs.LiveChatReceievedMessage receievedMessage = new LiveChatDefs.LiveChatReceievedMessage();
            // ChatMsg is fully decoded and live and mic state changes carry only their type. The
            // MSG_ kinds are decoded by LiveMessageDecodeJson, whose returned object replaces the
            // one built here.
            switch (msgType)
            {
                case LiveChatDefs.LiveChatMessageType.ChatMsg:
                    receievedMessage = ReceivedMessageDecodeJson(jsonData,msgType);
                    break;
                case LiveChatDefs.LiveChatMessageType.LiveStart:
                case LiveChatDefs.LiveChatMessageType.LiveEnd:
                case LiveChatDefs.LiveChatMessageType.MicOn:
                case LiveChatDefs.LiveChatMessageType.MicOff:
                    receievedMessage.msgType = msgType;
                    break;

                case LiveChatDefs.LiveChatMessageType.MSG_GIFT:
                case LiveChatDefs.LiveChatMessageType.MSG_LIGHTEN:
                case LiveChatDefs.LiveChatMessageType.MSG_ENTER:
                case LiveChatDefs.LiveChatMessageType.MSG_CHAT:
                case LiveChatDefs.LiveChatMessageType.MSG_OnlineNum:
                case LiveChatDefs.LiveChatMessageType.MSG_STAR:
                    receievedMessage.msgType = msgType;
                    receievedMessage = LiveMessageDecodeJson(jsonData, msgType);
                    break;
            }

            // A null result from a decode helper stops here instead of reaching
            // InternalMsgCallback.
            if (receievedMessage != null)
            {
                InternalMsgCallback(receievedMessage);
            }
        }
        /// <summary>
        /// Routes by type: chat, live and mic messages go to mMsgCallback and the MSG_ kinds go to
        /// mMsgScreenModelCallback. Any other type, or a missing callback, drops the message.
        /// </summary>
        protected void InternalMsgCallback(LiveChatDefs.LiveChatReceievedMessage internalReceiveMsg)
        {

            switch (internalReceiveMsg.msgType)
            {
                case LiveChatDefs.LiveChatMessageType.LiveStart:
                case LiveChatDefs.LiveChatMessageType.LiveEnd:
                case LiveChatDefs.LiveChatMessageType.MicOn:
                case LiveChatDefs.LiveChatMessageType.MicOff:
                case LiveChatDefs.LiveChatMessageType.ChatMsg:
                    if (mMsgCallback != null)
                    {
                        mMsgCallback(internalReceiveMsg);
                    }
                    break;
                case LiveChatDefs.LiveChatMessageType.MSG_GIFT:
                case LiveChatDefs.LiveChatMessageType.MSG_LIGHTEN:
                case LiveChatDefs.LiveChatMessageType.MSG_ENTER:
                case LiveChatDefs.LiveChatMessageType.MSG_CHAT:
                case LiveChatDefs.LiveChatMessageType.MSG_OnlineNum:
                case LiveChatDefs.LiveChatMessageType.MSG_STAR:
                    if (mMsgScreenModelCallback != null)
                    {
                        mMsgScreenModelCallback(internalReceiveMsg);
                    }
                    break;
            }
        }


        #endregion
        /// <summary>
        /// AndroidJavaProxy for the Java ChatConnectListener interface; Unity dispatches the
        /// interface's Java calls to the matching methods below by name and signature.
        /// </summary>
        public class AndroidLiveChatConnectServiceCallback : AndroidJavaProxy
        {
            private readonly IChatConnectListener chatConnectListener;

            public AndroidLiveChatConnectServiceCallback(IChatConnectListener chatConnectListener)
                : base("com.dordator.vr.service.livechat.listener.ChatConnectListener")
            {
                // The listener is the owning AndroidLiveChatService, which ConnectRoom passes as
                // this.
                this.chatConnectListener = chatConnectListener;
            }

            void onConnected()
            {
                chatConnectListener.onConnected();
            }

            void onError(string code, string message)
            {
                chatConnectListener.onError(code, message);
            }

            void onRoomClosed()
            {
                chatConnectListener.onRoomClosed();
            }
        }

        /// <summary>
        /// Same pattern for ChatMessageListener: send results and raw received JSON are forwarded
        /// unchanged to the owning service.
        /// </summary>
        public class AndroidLiveChatMessageServiceCallback : AndroidJavaProxy
        {
            private readonly IChatMessageListener chatMessageListener;

            public AndroidLiveChatMessageServiceCallback(IChatMessageListener chatMessageListener)
                : base("com.dordator.vr.service.livechat.listener.ChatMessageListener")
            {
                this.chatMessageListener = chatMessageListener;
            }

            void onSend(bool success, string errorCode, string errorMsg)
            {
                chatMessageListener.onSend(success, errorCode, errorMsg);
            }

            void onReceive(string message)
            {
                chatMessageListener.onReceive(message);
            }
        }
    }


}
