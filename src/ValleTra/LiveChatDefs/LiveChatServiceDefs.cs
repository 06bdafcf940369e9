/*
 * Plain data classes for the live chat service: request parameters, sender and operation details,
 * received messages, send results and the JSON environment sent to the Java SDK. Apart from the
 * received-message constructor, they hold fields only.
 */
using System;
using LitJson;
using UnityEngine;
namespace ValleTra.LiveChatDefs
{
    public class LiveChatServiceDefs
    {
        public LiveChatServiceDefs()
        {
        }
    }

    /// <summary>
    /// Of these fields, SendChatMsg in AndroidLiveChatService sends only content.
    /// </summary>
    public class LiveChatMessageParam
    {
        public int agentType;
        public string authCookie;
        public string deviceId;
        public long roomId;
        public string nickName;
        public string icon;
        public string content;
        public string msgExt;
        public int mediaType;
        public int msgType;
    }

    public class LiveChatUserInfo
    {
        public Int64 userid;
        public string nickName;
        public string icon; //头像或者小图
        public string user_level; //业务预留字段
        public string charm_level;
        public string badge_level;
        public string guard_level;
    }

    public class LiveChatOperateInfo
    {
        public string content; //留言的内容
        public string pic; //图片
        public int num;
    }
    public class LiveChatReceievedMessage
    {
        public LiveChatDefs.LiveChatMessageType msgType; //消息类型
        public long msgId;
        public long roomId;
        public long timeStamp;
        public int subMsgType;
        public string msgExt;
        public long uid;
        public Boolean isSuperAdmin;
        public string paopaoContent; //泡泡消息中的留言内容
        public string paopaoNickName; //泡泡消息中用户的昵称
        public string paopaoIcon;// 泡泡消息中用户的头像

        public LiveChatUserInfo op_userInfo;
        public LiveChatUserInfo to_userInfo;
        public LiveChatOperateInfo op_info;

        /// <summary>
        /// Creating the three nested objects up front lets decoders assign their fields without
        /// null checks.
        /// </summary>
        public LiveChatReceievedMessage()
        {
            op_userInfo = new LiveChatUserInfo();
            to_userInfo = new LiveChatUserInfo();
            op_info = new LiveChatOperateInfo();
        }
    }
    public class LiveChatSendMsgResult
    {
        public bool sendResult;//请求发送请求是否发送正确
        public string errorCode;// 错误码 如： "M26220068"
        /// <summary>
        /// onSend in AndroidLiveChatService never assigns this, so the results it builds carry the
        /// field's default of 0.
        /// </summary>
        public long msgSeqId;// 留言发送成功时，返回原留言的 msgSeqId ,缺省为-1
        public string errMsg;//错误消息

    }

    /// <summary>
    /// InitParam fills every field and serializes the object with JsonUtility into the SetEnv
    /// argument; agentType and debug are held as strings.
    /// </summary>
    [SerializeField]
    public class InitLiveChatParam
    {
        public string appId;
        public string appKey;
        public string ppcSignKey;
        public string qishowSignKey;
        public string packageName;
        public string appVersion;
        public string agentType;
        public string debug;
    }
}
