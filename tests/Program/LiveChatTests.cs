// Live chat through the started program: its chat service reaches the chat SDK's Java service through the bridge, which sends to the server stand-in and hands the room's messages back.
using System.Collections.Generic;
using System.Linq;
using ValleTra;
using ValleTra.LiveChatDefs;
using ValleTra.VideoModule;
using ValleTra.YKUI;
using Xunit;

[Collection("Program")]
public class LiveChatTests
{
    readonly StartedProgram _program;

    public LiveChatTests(StartedProgram program)
    {
        _program = program;
    }

    [Fact]
    public void ALineSentToALiveRoomReachesTheServerAndComesBackToTheRoom()
    {
        // As the sport live's chat view joins its room and sends.
        LiveChatService chat = VRServiceManager.GetLiveChatService();
        var received = new List<LiveChatReceievedMessage>();
        LiveChatConnectStatusType? status = null;
        LiveChatSendMsgResult sent = null;
        try
        {
            chat.SetCallback(received.Add, LiveChatMsgCallbackType.CommonMsgCallback);
            chat.ConnectRoom(brariVio.DordatorPlayType.Live, 5001, s => status = s);
            Assert.True(StartedProgram.RunUntil(() => status != null, 5), "the room did not connect");
            Assert.Equal(LiveChatConnectStatusType.Connected, status);

            chat.SendChatMsg(new LiveChatMessageParam { roomId = 5001, content = "What a goal" }, r => sent = r);
            Assert.True(StartedProgram.RunUntil(() => sent != null && received.Count > 0, 10), "no send result or message");
            Assert.True(sent.sendResult);
            Assert.Contains(_program.Server.Received, r => r.Key == "/chat/send" && r.Value.Contains("room_id=5001") && r.Value.Contains("content=What+a+goal"));
            Assert.Equal(("What a goal", 5001L), (received.Single().paopaoContent, received.Single().roomId));
        }
        finally
        {
            chat.DisconnectRoom(null);
        }
    }

    /// <summary>Signs in, plays the sport live (1000423) and waits until its chat board has joined the room.</summary>
    static YKSubTheaterPlayManager JoinSportLiveRoom()
    {
        LiveShowTests.Login();
        YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(1000423, 0, "");
        YKSubTheaterPlayManager manager = null;
        Assert.True(StartedProgram.RunUntil(() => (manager = UnityEngine.Object.FindObjectOfType<YKSubTheaterPlayManager>()) != null && manager.IsPlaying(), 15), "the live did not start");
        LiveShowTests.OpenedView<YKVideoSportLiveChatViewCtrl>(YKViewType.YKVideoSportLiveChat);
        Assert.True(StartedProgram.RunUntil(() => VRServiceManager.GetLiveChatService().mConnectStatus == LiveChatConnectStatusType.UserLoginConnected), "the room was not joined");
        return manager;
    }

    /// <summary>Opens the send page, takes the line as the speech recogniser heard it and gazes at send.</summary>
    static SportLiveChatSendView SayOnSendPage(YKSubTheaterPlayManager manager, string line)
    {
        manager.TryOpenSendChatView();
        var send = LiveShowTests.OpenedView<SportLiveChatSendViewCtrl>(YKViewType.SportLiveSendChat).viewGameobject.GetComponent<SportLiveChatSendView>();
        send.voiceText.text = line;
        VRStandardAssets.Utils.VRInteractiveItem item = send.sendMenuButton.InteractiveItem;
        item.m_relyArea = null;  // the placeholder prefab's blank gaze area (see LiveShowTests.Click)
        Assert.True(item.Click());
        return send;
    }

    /// <summary>A sport live's chat board joins its room on entering, so a line said on the send page goes out and its result comes back.</summary>
    [Fact]
    public void ASportLivesBoardJoinsItsRoomAndALineSentThereComesBack()
    {
        try
        {
            YKSubTheaterPlayManager manager = JoinSportLiveRoom();
            Assert.Contains(_program.Server.Received, r => r.Key.StartsWith("/livechat/latest_msg?") && r.Key.Contains("roomId=7001"));

            SayOnSendPage(manager, "What a goal");
            Assert.True(StartedProgram.RunUntil(() => YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.YKVideoPlayPage, 10), "the send page stayed loading");
            Assert.Contains(_program.Server.Received, r => r.Key == "/chat/send" && r.Value.Contains("room_id=7001") && r.Value.Contains("content=What+a+goal"));
        }
        finally { BarrageTests.QuitSignedOut(); }
    }

    /// <summary>A line the chat server refuses is not shown as sent: the send page stays open for another try, and nothing is sent again unasked.</summary>
    [Fact]
    public void ALineTheChatServerRefusesKeepsTheSendPageOpen()
    {
        try
        {
            YKSubTheaterPlayManager manager = JoinSportLiveRoom();
            _program.Server.SetAnswer("/chat/send", "{\"code\":\"E00001\",\"msg\":\"refused\"}");
            int sends = _program.Server.Received.Count(r => r.Key == "/chat/send");

            var send = SayOnSendPage(manager, "Offside");
            Assert.True(StartedProgram.RunUntil(() => send.sendBoxCollider.enabled, 10), "the send page stayed loading");
            StartedProgram.RunUntil(() => false, 1);
            Assert.Equal(YKPageType.SportLiveChatSendPage, YKPageManager.GetInstance().GetCurrentPageType());
            Assert.Equal(sends + 1, _program.Server.Received.Count(r => r.Key == "/chat/send"));
        }
        finally
        {
            _program.Server.SetAnswer("/chat/send", null);
            BarrageTests.QuitSignedOut();
        }
    }
}
