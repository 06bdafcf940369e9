/*
 * Sends a comment to a room through the login service's user object, deferring it when the chat
 * connection is not yet logged in. In that case it stores the room, comment and callback in one
 * pending record and subscribes to connect-status messages. The first logged-in status sends the
 * stored values, then EndSendMessage unsubscribes and clears the record. A later call before
 * connection overwrites the pending values, so only the latest comment goes out. It also keeps a
 * first-show flag in PlayerPrefs.
 */
using System;
using UnityEngine;
using DORDATOR.LanlaRio;

public class VoiceDataController
{
    private const string VOICE_FIRST_SHOW_KEY = "voice_first_show_key";

    // 添加到房间之后，才能发送语音消息，因此需要有保存变量
    private VoiceDataInfo voiceDataInfo;

    public void SendMessageToServer(long roomId, string comment, Action<int, object> callback)
    {
        ValleTra.DordatorLog.LogDebug("UNITY","VoiceDataController.SendMessage()" + ValleTra.VRServiceManager.GetLiveChatService().mConnectStatus);
        if (ValleTra.VRServiceManager.GetLiveChatService().mConnectStatus == ValleTra.LiveChatDefs.LiveChatConnectStatusType.UserLoginConnected)
        {
            SendMessageAfterLoginConnected(roomId, comment, callback);
        }
        else
        {
            // 聊天服务器未连接时才走注册消息流程
            ValleTra.VRServiceManager.GetMessageService().RegisterMessageReceiver("MessageKeyRoomConnectCallback", LiveChatConnectStatusCallback);

            if (voiceDataInfo == null)
            {
                voiceDataInfo = new VoiceDataInfo();
            }

            // All three fields are replaced together, so the pending room and callback always
            // match the pending comment.
            voiceDataInfo.roomId = roomId;
            voiceDataInfo.comment = comment;
            voiceDataInfo.callback = callback;
        }
    }

    private void LiveChatConnectStatusCallback(System.Object obj)
    {
        // The payload must be the boxed status enum; any other type throws InvalidCastException on
        // this unboxing cast.
        ValleTra.LiveChatDefs.LiveChatConnectStatusType connectStatus = (ValleTra.LiveChatDefs.LiveChatConnectStatusType)obj;
        ValleTra.DordatorLog.LogDebug("UNITY", "VoiceDataController.SendMessageAfterLoginConnected:connectStatus = ", connectStatus);
        // A status other than logged-in leaves the subscription and pending record in place for a
        // later message.
        if (voiceDataInfo != null && connectStatus == ValleTra.LiveChatDefs.LiveChatConnectStatusType.UserLoginConnected)
        {
            SendMessageAfterLoginConnected(voiceDataInfo.roomId, voiceDataInfo.comment, voiceDataInfo.callback);
            EndSendMessage();
        }
    }

    public void EndSendMessage()
    {
        ValleTra.VRServiceManager.GetMessageService().UnregisterMessageReceiver("MessageKeyRoomConnectCallback", LiveChatConnectStatusCallback);
        voiceDataInfo = null;
    }

    // 服务器连接之后才能发送语音消息
    private void SendMessageAfterLoginConnected(long roomId, string comment, Action<int, object> callback)
    {
        ValleTra.DordatorLog.LogDebug("UNITY", "VoiceDataController.SendMessageAfterLoginConnected:roomId = " + roomId + " comment = " + comment);
        // The caller's callback is wrapped in a CommonCallback for the user object's call.
        ValleTra.VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareSayInfo(roomId, comment, new CommonCallback(callback));
    }

    public bool IsFirstShow()
    {
        if(PlayerPrefs.HasKey(VOICE_FIRST_SHOW_KEY))
        {
            // A stored 0 means first show and any other value means not; after
            // SaveIsFirstShow(false) stores 1, this returns false.
            return PlayerPrefs.GetInt(VOICE_FIRST_SHOW_KEY) == 0 ? true : false;
        }

        // With no key saved yet, the view counts as a first show.
        return true;
    }

    public void SaveIsFirstShow(bool IsFirstShow)
    {
        if (IsFirstShow)
        {
            PlayerPrefs.SetInt(VOICE_FIRST_SHOW_KEY, 0);
        }
        else
        {
            PlayerPrefs.SetInt(VOICE_FIRST_SHOW_KEY, 1);
        }
    }

    public class VoiceDataInfo
    {
        public long roomId;
        public string comment;
        public Action<int, object> callback;
    }
}
