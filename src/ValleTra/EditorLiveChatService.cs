namespace ValleTra
{
    /// <summary>
    /// The editor has no chat SDK: a room connects at once, as the signed-in user when there is
    /// one, and its status goes out as the SDK's would.
    /// </summary>
    internal class EditorLiveChatService:LiveChatService
    {
        public EditorLiveChatService()
        {
        }

        public override void ConnectRoom(brariVio.DordatorPlayType playType, long roomId, System.Action<LiveChatDefs.LiveChatConnectStatusType> roomConnectCallback = null)
        {
            base.ConnectRoom(playType, roomId, roomConnectCallback);
            mRoomConnectCallback = roomConnectCallback;
            mConnectStatus = GetLoginStatus() ? LiveChatDefs.LiveChatConnectStatusType.UserLoginConnected : LiveChatDefs.LiveChatConnectStatusType.Connected;
            VRServiceManager.GetMessageService().SendMessage(MessageKeyRoomConnectCallback, mConnectStatus);
            if (mRoomConnectCallback != null)
            {
                mRoomConnectCallback(mConnectStatus);
            }
        }

        public override void DisconnectRoom(System.Action<LiveChatDefs.LiveChatReceievedMessage> msgCallback)
        {
            base.DisconnectRoom(msgCallback);
            mConnectStatus = LiveChatDefs.LiveChatConnectStatusType.Disconnected;
            mRoomConnectCallback = null;
        }
    }

}
