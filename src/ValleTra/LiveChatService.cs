/*
 * Forms the shared base for live-chat room services. It holds the signing keys, the agent type and
 * the per-room callback slots, and it turns LitJson message data into LiveChatReceievedMessage
 * objects. The base ConnectRoom and DisconnectRoom only flip is_Connecting, SetCallback does
 * nothing, and SendChatMsg reports success at once, so any real room work has to come from an
 * override. The identity helpers query the login service on every call, so they always reflect the
 * current login state. Both decode methods catch every exception and return null, so callers must
 * check for null.
 */
using System;
using UnityEngine;
using LitJson;
using DORDATOR.LiveChat;
namespace ValleTra
{
    public abstract class LiveChatService : VRService
    {
        /// <summary>
        /// Set true by ConnectRoom and false by Initialize and DisconnectRoom; nothing in this
        /// class reads it.
        /// </summary>
        protected bool is_Connecting = false;
        protected static string mAppKey = "YOUR_APP_KEY";
        /// <summary>
        /// These static initializers run once, when the type is first initialized rather than per
        /// instance, so the keys and agent type are computed a single time.
        /// </summary>
        protected static string mLanlarioSignKey = DordatorVideo.GetLanlarioLiveChatSignKey();
        protected static string mConmmonSignKey = DordatorVideo.GetSportLiveChatSignKey();
        protected static string mAgentType = PlatformManager.GetAgentType();
        public const string MessageKeyRoomConnectCallback = "MessageKeyRoomConnectCallback";

        protected System.Action<LiveChatDefs.LiveChatReceievedMessage> mMsgCallback;
        protected System.Action<LiveChatDefs.LiveChatReceievedMessage> mMsgScreenModelCallback;
        protected System.Action<LiveChatDefs.LiveChatConnectStatusType> mRoomConnectCallback;
        protected System.Action<LiveChatDefs.LiveChatSendMsgResult> mSendMsgCallback;

        public LiveChatDefs.LiveChatConnectStatusType mConnectStatus;

        /// <summary>
        /// Always builds the Android implementation, whatever platform the app runs on.
        /// </summary>
        public static LiveChatService Create()
        {
            return new AndroidLiveChatService();
        }

        /// <summary>
        /// Hooks OnApplicationQuit to the AppQuit event, then resets is_Connecting so a
        /// re-initialized service starts out not connecting; always returns 0.
        /// </summary>
        public override int Initialize(System.Object param)
        {
            VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.AppQuit, OnApplicationQuit, null, true);
            mIsInitialized = true;
            is_Connecting = false;
            return 0;
        }

        public override int Uninitialize()
        {
            mIsInitialized = false;
            return 0;
        }

        protected void LOG(string str)
        {
            DordatorLog.LogDebug("LiveChatService", str);
        }

        protected void LOGE(string str)
        {
            DordatorLog.LogInfo("LiveChatService", str);
        }

        /// <summary>
        /// Empty here, but Initialize registers it for AppQuit, so an override runs on quit without
        /// registering anything itself.
        /// </summary>
        public virtual void OnApplicationQuit(System.Object param)
        {
            
        }

        /// <summary>
        /// Creates the LiveChatUser on first read and reuses it after that.
        /// </summary>
        protected LiveChatUser MLiveChatUser { get{
                if (mLiveChatUser == null)
                {
                    mLiveChatUser = new LiveChatUser();
                }
                return mLiveChatUser;
            } }
        private LiveChatUser mLiveChatUser;

        /// <summary>
        /// Only marks the service as connecting; playType, roomId and roomConnectCallback are
        /// unused here, so the callback is never invoked by this version.
        /// </summary>
        public virtual void ConnectRoom(brariVio.DordatorPlayType playType, long roomId, System.Action<LiveChatDefs.LiveChatConnectStatusType> roomConnectCallback=null)
        {
            is_Connecting = true;
        }

        public virtual void SetCallback(System.Action<LiveChatDefs.LiveChatReceievedMessage> msgCallback, LiveChatDefs.LiveChatMsgCallbackType callbackType)
        {
        
        }

        public virtual void DisconnectRoom(System.Action<LiveChatDefs.LiveChatReceievedMessage> msgCallback)
        {
            is_Connecting = false;
        }

        /// <summary>
        /// Sends nothing and calls sendMsgCallback synchronously with sendResult true, so callers
        /// see success before this method returns; a null callback throws NullReferenceException.
        /// </summary>
        public virtual void SendChatMsg(LiveChatDefs.LiveChatMessageParam msgParam, System.Action<LiveChatDefs.LiveChatSendMsgResult> sendMsgCallback)
        {
            LiveChatDefs.LiveChatSendMsgResult result = new LiveChatDefs.LiveChatSendMsgResult();
            result.sendResult = true;
            sendMsgCallback(result);
        }

        /// <summary>
        /// Passes the room, the static agent type and the caller's callback to the lazily created
        /// LiveChatUser; nothing is returned here.
        /// </summary>
        public virtual void GetChatLatestMsg(long roomId, LoginService.IRequestCallback callback)
        {
            MLiveChatUser.PrepareLatestMsgInfo(roomId, mAgentType, callback);
        }

        /// <summary>
        /// The Get* helpers below depend on this check, so each returns an empty string, or 3 for
        /// the authentication type, when nobody is logged in.
        /// </summary>
        protected bool GetLoginStatus()
        {
            LoginService loginService = VRServiceManager.GetLoginService();
            return loginService.IsLogin();
        }

        protected string GetDeviceId()
        {
            return VRServiceManager.GetSystemInfoService().MobileDeviceId;
        }

        protected string GetAuthCookie()
        {
            return GetLoginStatus() ? VRServiceManager.GetLoginService().GetAuthCookie() : string.Empty;
        }

        protected string GetUid()
        {
            return GetLoginStatus() ? VRServiceManager.GetLoginService().GetPassportUser().GetUserUid() : string.Empty;
        }

        protected string GetNickName()
        {
            return GetLoginStatus() ? VRServiceManager.GetLoginService().GetPassportUser().GetUserNickname() : string.Empty;
        }

        protected string GetIcon()
        {
            return GetLoginStatus() ? VRServiceManager.GetLoginService().GetPassportUser().GetUserIcon() : string.Empty;
        }

        /// <summary>
        /// Returns 2 while logged in and 3 otherwise.
        /// </summary>
        protected int GetAuthenticationType()
        {
            return GetLoginStatus() ? 2 : 3;
        }

        /// <summary>
        /// Maps LiveChat to 1 and every other play type to 0.
        /// </summary>
        protected int GetPlayType(brariVio.DordatorPlayType playType)
        {
            int type = 0;
            if (playType == brariVio.DordatorPlayType.LiveChat)
            {
                type = 1;
            }
            return type;
        }

        /// <summary>
        /// Returns the flag as text: "0" in release mode, "1" otherwise.
        /// </summary>
        protected string GetIsDebug()
        {
            if (DORDATORReleaseMode.Ins.IsRelease)
            {
                return "0";
            }
            return "1";
        }

        /// <summary>
        /// Decodes the compact shape with keys id, r, st, ts, u, ct, nk and ex. These are read with
        /// the indexer and Parse, so a missing key, non-numeric text or a non-string ct raises an
        /// exception that the catch turns into a null result. msgType comes from the argument, not
        /// from the JSON.
        /// </summary>
        protected LiveChatDefs.LiveChatReceievedMessage ReceivedMessageDecodeJson(JsonData jsonData, LiveChatDefs.LiveChatMessageType msgType)
        {
            LiveChatDefs.LiveChatReceievedMessage msg = new LiveChatDefs.LiveChatReceievedMessage();
            try
            {
                msg.msgId = Int64.Parse(jsonData["id"].ToString());
                msg.roomId = Int64.Parse(jsonData["r"].ToString());
                msg.msgType = msgType;
                msg.subMsgType = Int32.Parse(jsonData["st"].ToString());
                msg.timeStamp = Int64.Parse(jsonData["ts"].ToString());
                msg.uid = Int64.Parse(jsonData["u"].ToString());
                JsonData ctObj = jsonData["ct"];
                msg.paopaoContent = (string)(ctObj);
                msg.paopaoNickName = jsonData["nk"].ToString();
                // The supervisor flag is read only when ex is a JSON object. If it is absent or
                // empty, isSuperAdmin keeps its default. Text other than true or false in any case
                // makes bool.Parse throw, which drops the whole message.
                JsonData exObj = jsonData["ex"];
                if (exObj.IsObject)
                {
                    string isSupervisorStr = getJsonStr(exObj, "supervisor");
                    if (!string.IsNullOrEmpty(isSupervisorStr))
                    {
                        msg.isSuperAdmin = bool.Parse(isSupervisorStr);
                    }
                }
                LOG(" LiveChatService ReceivedMessageDecodeJson Live(paopao),msg.msgId=" + msg.msgId + ",msg.authCookieOrDeviceId="
                    + msg.uid + ",msg.roomId=" + msg.roomId + ",msg.msgType=" + msg.msgType
                    + ",msg.subMsgType=" + msg.subMsgType + ",msg.timeStamp=" + msg.timeStamp + ",msg.paopaoContent=" + msg.paopaoContent);
            }
            catch (Exception e)
            {
                msg = null;
                LOGE("LiveChatService ReceivedMessageDecodeJson error=" + e.ToString());
            }
            return msg;
        }

        /// <summary>
        /// Returns an empty string for a missing key, so callers test with IsNullOrEmpty instead of
        /// handling a lookup error.
        /// </summary>
        public static string getJsonStr(JsonData jsonData, string id)
        {
            if (jsonData.Keys.Contains(id))
            {
                return jsonData[id].ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Decodes the richer shape built from op_userInfo and op_info. Inside those objects,
        /// missing keys come back as empty strings. user_id uses TryParse, so a missing or
        /// non-numeric id yields 0. The num fields use Int32.Parse, so a gift, lighten,
        /// online-count or star message without its count throws and returns null. msgId is not
        /// filled here and keeps its default.
        /// </summary>
        protected LiveChatDefs.LiveChatReceievedMessage LiveMessageDecodeJson(JsonData jsonData, LiveChatDefs.LiveChatMessageType msgType)
        {
            LiveChatDefs.LiveChatReceievedMessage msg = new LiveChatDefs.LiveChatReceievedMessage();
            try
            {
                msg.msgType = msgType;
                //用户信息
                JsonData opUserInfoData = jsonData["op_userInfo"];
                LiveChatDefs.LiveChatUserInfo userInfo = msg.op_userInfo;
                long useridData;
                long.TryParse( getJsonStr(opUserInfoData, "user_id"), out useridData);
                userInfo.userid = useridData;
                userInfo.nickName = getJsonStr(opUserInfoData, "nick_name");
                userInfo.user_level = getJsonStr(opUserInfoData, "user_level");
                userInfo.badge_level = getJsonStr(opUserInfoData, "badge_level");
                userInfo.charm_level = getJsonStr(opUserInfoData, "charm_level");
                userInfo.guard_level = getJsonStr(opUserInfoData, "guard_level");

                //信息
                JsonData opInfoData = jsonData["op_info"];
                LiveChatDefs.LiveChatOperateInfo operateInfo = msg.op_info;
                // Which op_info keys are read depends on msgType; for example, a MSG_GIFT with
                // name "Rose" and num "3" yields content "Rose" and num 3, while an unlisted type
                // leaves op_info unchanged.
                if (msgType == LiveChatDefs.LiveChatMessageType.MSG_CHAT)
                {
                    //聊天
                    operateInfo.content = getJsonStr(opInfoData, "msg");
                }
                else if (msgType == LiveChatDefs.LiveChatMessageType.MSG_GIFT)
                {
                    //礼物
                    operateInfo.content = getJsonStr(opInfoData, "name");
                    operateInfo.pic = getJsonStr(opInfoData, "pic");
                    operateInfo.num = Int32.Parse(getJsonStr(opInfoData, "num"));
                }
                else if (msgType == LiveChatDefs.LiveChatMessageType.MSG_LIGHTEN)
                {
                    //灯塔
                    operateInfo.num = Int32.Parse(getJsonStr(opInfoData, "star_num"));
                    operateInfo.pic = getJsonStr(opInfoData, "pic");
                }
                else if (msgType == LiveChatDefs.LiveChatMessageType.MSG_OnlineNum)
                {
                    //在线人数
                    operateInfo.num = Int32.Parse(getJsonStr(opInfoData, "total_num"));
                }
                else if (msgType == LiveChatDefs.LiveChatMessageType.MSG_STAR)
                {
                    //明星指数
                    operateInfo.num = Int32.Parse(getJsonStr(opInfoData, "star_num"));
                }
                LOG("vr.qy: LiveChatService LiveMessageDecodeJson," 
                    + "msg.msgType=" + msg.msgType + ",msg.msgId=" + msg.msgId 
                    + ",userid=" + userInfo.userid + ",nickName=" + userInfo.nickName 
                    + ",content=" + operateInfo.content + ",pic=" + operateInfo.pic 
                    + ",num=" + operateInfo.num );
            }
            catch (Exception e)
            {
                msg = null;
                LOGE("LiveChatService LiveMessageDecodeJson error=" + e.ToString());
            }
            return msg;
        }

        /// <summary>
        /// Reads msgType first and falls back to t when that is missing or empty. If neither exists
        /// or the text is not an integer, the result is 0 cast to the enum. For example, {"t":"3"}
        /// yields (LiveChatMessageType)3. The cast does not check that the number names a defined
        /// member.
        /// </summary>
        protected LiveChatDefs.LiveChatMessageType MsgTypeDecodeJsonArray(string msgJson, JsonData jsonData)
        {
            int liveMsgType = 0;
            string typeStr = getJsonStr(jsonData, "msgType");
            if (string.IsNullOrEmpty(typeStr))
            {
                typeStr = getJsonStr(jsonData, "t");
            }
            if (!string.IsNullOrEmpty(typeStr))
            {
                Int32.TryParse(typeStr, out liveMsgType);
            }
            return (LiveChatDefs.LiveChatMessageType)liveMsgType;
        }
    }
}
