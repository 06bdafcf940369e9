/*
 * On Start, connects the live chat service to the room given by roomId as a live play type and
 * registers a common-message callback; both callbacks have empty bodies.
 */
using ValleTra.LiveChatDefs;
using UnityEngine;

public class YKVideoSportLiveChatData : MonoBehaviour
{
    private long roomId;
    private ValleTra.LiveChatService mLiveChatService = ValleTra.VRServiceManager.GetLiveChatService();

    void Start()
    {
        mLiveChatService.ConnectRoom(brariVio.DordatorPlayType.Live, roomId, RoomConnectCallback);

        mLiveChatService.SetCallback(MsgCallback, LiveChatMsgCallbackType.CommonMsgCallback);
    }

    public void RoomConnectCallback(LiveChatConnectStatusType type)
    {
    }

    public void MsgCallback(LiveChatReceievedMessage type)
    {
    }
}
