/*
 * Exercises the live-show room features in the running program, one room job per test. PlayRoom
 * wraps a recommended room's data and plays it, then polls the detail panel until the expected
 * host name shows. Tests that sign in do so with Login, and their finally blocks log out only if
 * signed in, then return to the main page. This leaves the shared program in a known state for the
 * next test. Server answers come through program.Server, which one test overrides for a single
 * path and then resets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORDATOR.LanlaRio;
using UnityEngine;
using UnityEngine.UI;
using ValleTra;
using ValleTra.VideoModule;
using ValleTra.YKUI;
using VRStandardAssets.Utils;
using Xunit;
using static ValleTra.DordatorVideo;
using static Reply;

/// <summary>The live-show room jobs, played from a recommended room as the console's change-room button plays one.</summary>
[Collection("Program")]
public class LiveShowTests
{
    /// <summary>
    /// The shared running program. Tests here use it only to reach its Server, for overriding
    /// answers and reading the requests it received.
    /// </summary>
    readonly StartedProgram program;

    /// <summary>
    /// xUnit hands in the collection's shared StartedProgram, so every test in the "Program"
    /// collection runs against the same program instance.
    /// </summary>
    public LiveShowTests(StartedProgram program)
    {
        this.program = program;
    }

    /// <summary>
    /// Fetched from the login service on every use rather than cached, so it reflects the current
    /// login state.
    /// </summary>
    static LanlaRioUser User => VRServiceManager.GetLoginService().GetLanlaRioUser();

    /// <summary>
    /// Matches the exact string on any Text whose object is active in the hierarchy. This is how
    /// toasts and confirmations are detected without knowing which view shows them.
    /// </summary>
    static bool Shown(string text) => UnityEngine.Object.FindObjectsOfType<Text>().Any(t => t.text == text && t.gameObject.activeInHierarchy);

    /// <summary>Plays a recommended room (the first by default) and waits for its host's name on the detail panel.</summary>
    static ShowDetailsView PlayRoom(int index = 0, string host = "Anchor A")
    {
        // items is indexed directly, so an index beyond the server's recommended list throws here
        // instead of failing an assert.
        var rooms = (LanlarioRecommendInfo)Wait(r => User.PrepareRecommend(r)).Data;
        var square = new LanlaRioChangeController.LanlarioVideoInfo();
        square.SetLanlarioRecliveData(rooms.items[index]);
        YKVideoPlayBoot.Ins.TryPlayVideo(square);
        ShowDetailsCtrl detail = null;
        // RunUntil returns false if the condition never holds in time, so the assert fails with
        // its message instead of hanging.
        Assert.True(StartedProgram.RunUntil(() =>
        {
            detail = YKViewManager.GetInstance().GetYKView(YKViewType.LanlarioDetail) as ShowDetailsCtrl;
            // All three checks are needed. The controller can exist before it is shown, and on a
            // second call the panel still shows the previous room's host until the new room's data
            // arrives.
            return detail != null && detail.ViewStatus == ViewStatus.Show && detail.MShowDetailsView.MNickName.text == host;
        }), "the room's detail panel did not show its host");
        return detail.MShowDetailsView;
    }

    /// <summary>A live-show card opens its room as a recommended room does: its host and audience show.</summary>
    [Fact]
    public void ALiveShowCardOpensItsRoom()
    {
        try
        {
            bool loaded = false;
            // Any nonzero status sets loaded to false, so a failed load shows up as the 10 s
            // timeout below.
            ProxyServer.Inst.PrepareNavCard(ProxyServer.Inst.GetToken(), (t, status) => loaded = status == 0, 1236, 0, 1);
            Assert.True(StartedProgram.RunUntil(() => loaded, 10), "the card did not load");
            // Takes the first entry of the same card (same three numbers) that was just loaded.
            YKVideoPlayBoot.Ins.TryPlayVideo(ProxyServer.Inst.GetCardSquare(1236, 0, 1)[0]);
            ShowDetailsCtrl detail = null;
            // The assignment inside the condition keeps the last fetched controller, which the
            // audience check below needs.
            Assert.True(StartedProgram.RunUntil(() => (detail = YKViewManager.GetInstance().GetYKView(YKViewType.LanlarioDetail) as ShowDetailsCtrl) != null
                && detail.ViewStatus == ViewStatus.Show && detail.MShowDetailsView.MNickName.text == "Anchor A"), "the room's detail panel did not show its host");
            // The audience count is polled separately because it can fill in after the host name.
            Assert.True(StartedProgram.RunUntil(() => detail.MShowDetailsView.MTotalNum.text == "42"), "no audience");
        }
        finally { BackHome(); }
    }

    /// <summary>A room plays on for the length the editor's player gives it, not ending as it starts.</summary>
    [Fact]
    public void ARoomStillPlaysAFewSecondsAfterItStarted()
    {
        try
        {
            PlayRoom();
            // The manager keeps its player's controller to itself: its status says whether the room plays.
            var player = (brariVio.VideoController)typeof(YKSubVideoPlayBaseManager).GetField("m_lab", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(((YKVideoPlayView)YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoPlay)).CurVideoPlayManager);
            // Waits up to 5 s for playback to begin before measuring how long it lasts.
            Assert.True(StartedProgram.RunUntil(() => player.Status.IsPlaying, 5), "the room did not start");
            // The condition never holds, so this just runs 3 s of frames; its false result is
            // ignored.
            StartedProgram.RunUntil(() => false, 3);
            Assert.True(player.Status.IsPlaying, "the room stopped playing");
        }
        finally { BackHome(); }
    }

    /// <summary>Clicks a menu button as the gaze pointer's trigger does.</summary>
    /// The placeholder prefab gives every button a blank gaze area (never entered) that a real prefab leaves unset.
    static bool Click(GameObject button)
    {
        VRInteractiveItem item = button.GetComponent<VRStandardAssets.Menu.MenuButton>().InteractiveItem;
        item.m_relyArea = null;
        // Returns the item's own Click result, which callers assert.
        return item.Click();
    }

    internal static void Login()
    {
        Reply login = Wait(r => VRServiceManager.GetLoginService().LoginByPassword("viewer", "secret", "", r));
        // Checks the service's state rather than the reply, and puts the reply's Data in the
        // failure message.
        Assert.True(VRServiceManager.GetLoginService().IsLogin(), "login failed: " + login.Data);
    }

    static void Logout()
    {
        // The reply is waited for but not checked.
        Wait(r => VRServiceManager.GetLoginService().Logout(r));
    }

    static void BackHome()
    {
        YKPageManager.GetInstance().SwitchToPage(YKPageType.MainPage, null);
        // The wait's result is ignored. An assert here, inside callers' finally blocks, would
        // replace the test's own failure.
        StartedProgram.RunUntil(() => YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.MainPage, 5);
    }

    [Fact]
    public void PlayingARoomShowsItsHostAudienceAndFollows()
    {
        try
        {
            ShowDetailsView view = PlayRoom();
            // Read at once, without polling: PlayRoom has already waited for the host name, and
            // the follow count is expected to be set by then.
            Assert.Equal("12.3万关注", view.MFollowNum.text);
            // The count must be both enabled and showing the server's value.
            Assert.True(StartedProgram.RunUntil(() => view.MTotalNum.enabled && view.MTotalNum.text == "42"), "no audience");
            // The "Normal" object active means the host is not yet followed.
            Assert.True(view.Game_showDetailsInformationPersonalNormal.activeSelf, "the follow button is not offered");

            // Signing in comes after the room is showing, so the follow button is clicked as a
            // signed-in user.
            Login();
            StartedProgram.RunUntil(() => false, 0.5);
            Assert.True(Click(view.Game_showDetailsInformationPersonalNormal));
            // The confirmation is found as any active Text with exactly this string.
            Assert.True(StartedProgram.RunUntil(() => Shown("关注成功")), "follow not confirmed");

            // The next room's host is followed already: the panel offers to unfollow.
            view = PlayRoom(1, "Anchor B");
            Assert.Equal("980关注", view.MFollowNum.text);
            // The "Disabled" object serves as the unfollow button. It is polled because the follow
            // state can arrive after the host name.
            Assert.True(StartedProgram.RunUntil(() => view.Game_showDetailsInformationPersonalDisabled.activeSelf), "unfollow not offered");
            StartedProgram.RunUntil(() => false, 0.3);
            Assert.True(Click(view.Game_showDetailsInformationPersonalDisabled));
            Assert.True(StartedProgram.RunUntil(() => Shown("取消关注成功")), "unfollow not confirmed");
        }
        finally
        {
            // Logout only when signed in, since a failure before Login leaves no session; BackHome
            // runs either way.
            if (VRServiceManager.GetLoginService().IsLogin()) Logout();
            BackHome();
        }
    }

    /// <summary>
    /// Looks the console up on every call and reads its UI data component, which holds the
    /// console's buttons, tip and preview image.
    /// </summary>
    static YKLanlaRioConsoleUIData Console() =>
        ((YKLanlaRioConsole)YKVideoPageUIFactory.Ins.GetVideoUI(YKVideoPageUIFactory.VideoUIType.LanlarioConsole)).GetComponent<YKLanlaRioConsoleUIData>();

    /// <summary>
    /// The as-cast yields null for a controller of another type, so a wrong T keeps polling until
    /// the timeout fails the assert.
    /// </summary>
    internal static T OpenedView<T>(YKViewType type) where T : class, IYKView
    {
        T view = null;
        Assert.True(StartedProgram.RunUntil(() => (view = YKViewManager.GetInstance().GetYKView(type) as T) != null && view.ViewStatus == ViewStatus.Show), type + " did not open");
        return view;
    }

    [Fact]
    public void GiftsComeFromTheListAndBackpackAndPlayTheirEffect()
    {
        try
        {
            // The gift panel itself (console gift button) is not opened here: its quantity list comes
            // from the prefab, and with a placeholder prefab its OnShow throws, which strands the
            // bundle's load queue for the task panel that shares it.
            PlayRoom();
            Login();
            // The first gift list's item names must match in order.
            var lists = (List<LanlarioGiftlistInfo>)Wait(r => User.PrepareGiftlist(1001, r)).Data;
            Assert.Equal(new[] { "Rose", "Car" }, lists[0].items.Select(i => i.name));
            var bag = (List<LanlarioUserEntityInfo>)Wait(r => User.PrepareUserEntity(r)).Data;
            // Single throws if the backpack holds no entry, or more than one, with product id 11.
            Assert.Equal(3, bag.Single(g => g.product_id == 11).total_num);
            var sent = Wait(r => User.PrepareSendGift(2002, "11", 1, 1001, r));
            // The send's reply reports remain_num 2, one below the backpack total of 3 read above.
            Assert.Equal(2, ((LanlarioSendGiftInfo)sent.Data).remain_num);

            var effects = (Dictionary<string, LanlarioEffectInfo>)Wait(r => User.PrepareEffects(r)).Data;
            byte[] effect = null;
            // effect stays null until the download callback runs, so the next line polls for it.
            VRServiceManager.GetWebClientService().PrepareDownload(effects["11_1"].url, o => effect = ((WebClientService.DownLoadResultData)o).data, null);
            Assert.True(StartedProgram.RunUntil(() => effect != null), "the effect did not download");
            var player = new GameObject("effect").AddComponent<APNGPlayer>();
            player.Load(effect);
            // The width comes from the decoded bytes, so a player that failed to load the served
            // file fails here.
            Assert.Equal(4, player.RenderTexture.width);
            // Destroyed so the object does not stay in the shared program's scene.
            UnityEngine.Object.Destroy(player.gameObject);
        }
        finally
        {
            if (VRServiceManager.GetLoginService().IsLogin()) Logout();
            BackHome();
        }
    }

    /// <summary>The gift panel shown again, its routine tab still on, for a room or back from recharge, lists the routine gifts again.</summary>
    [Fact]
    public void TheGiftPanelShownAgainListsItsGiftsAgain()
    {
        var views = YKViewManager.GetInstance();
        var gifts = (NewGiftTaskCtrl)views.GetYKView(YKViewType.GiftGiving);
        // Overrides the gift-list answer with one routine list holding a single item. That is why
        // each pass expects totalCount 1.
        program.Server.SetAnswer("/v2/gift/vr_list.json", "{\"code\":\"A00000\",\"data\":[{\"type\":0,\"items\":[{\"product_id\":11,\"name\":\"Rose\"}]}]}");
        try
        {
            Login();
            // Made as the view manager makes it; its quantity list gets the number a prefab's holds (the placeholder's is empty).
            UnityEngine.Object prefab = null;
            ScriptManager.GetInstance().ResMgr.LoadPrefab(gifts.AbName, gifts.AssetName, o => prefab = o);
            Assert.True(StartedProgram.RunUntil(() => prefab != null));
            // Instantiated at the origin and registered as the GiftGiving view, so OpenView and
            // HideView below act on it.
            views.CreateView(YKViewType.GiftGiving, UnityEngine.Object.Instantiate((GameObject)prefab), Vector3.zero);
            var bag = gifts.viewGameobject.GetComponent<ShowGiftBagView>();
            var numbers = bag.ShowGiftBag_showGiftBtnTextures_NumberListPanel.GetComponent<ShowGiftBagNum>();
            typeof(ShowGiftBagNum).GetField("toggleList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(numbers, new List<Toggle> { numbers.gameObject.AddComponent<Toggle>() });
            // The new view starts as hidden, the same state each loop pass leaves it in after
            // HideView.
            gifts.ViewStatus = ViewStatus.Hide;
            var list = bag.ShowGiftBag_GiftScrollView.GetComponent<LoopScrollRect>();
            for (int shown = 1; shown <= 3; shown++)
            {
                // The third time it comes back from recharge, with no new request.
                views.OpenView(YKViewType.GiftGiving, shown < 3 ? new ViewData(new LanlarioRequest(1001, 2002)) : null);
                // The message names the pass, so a failure shows which showing lost the list.
                Assert.True(StartedProgram.RunUntil(() => list.totalCount == 1), "the gifts are not listed when shown " + shown);
                views.HideView(YKViewType.GiftGiving);
            }
        }
        finally
        {
            // Closed and the override removed even on failure; this test plays no room, so it does
            // not go back home.
            views.CloseView(YKViewType.GiftGiving);
            // A null answer clears the override for the gift-list path.
            program.Server.SetAnswer("/v2/gift/vr_list.json", null);
            if (VRServiceManager.GetLoginService().IsLogin()) Logout();
        }
    }

    [Fact]
    public void StarsAreShownAndSent()
    {
        try
        {
            PlayRoom();
            Login();
            // Calls the button's click handler directly, with null as the second argument, instead
            // of gazing at it.
            Console().mStarBtn.onBtnClick(Console().mStarBtn, null);
            var stars = OpenedView<YKStarModeCtrl>(YKViewType.LanlarioSendLight);
            Text count = stars.viewGameobject.GetComponent<ShowStarLingView>().StartText;
            // The star count arrives from the server after the view opens, so it is polled.
            Assert.True(StartedProgram.RunUntil(() => count.text == "3"), "the user's stars are not shown");
            // The trigger sends in the star mode, which needs the controller model's stick (none here): sent as the trigger sends it.
            Assert.Equal(2, Wait(r => User.PrepareSendStar(1, 1001, 2002, r)).Data);
        }
        finally
        {
            if (VRServiceManager.GetLoginService().IsLogin()) Logout();
            BackHome();
        }
    }

    [Fact]
    public void TasksAreListedAndTheirRewardClaimed()
    {
        try
        {
            PlayRoom();
            Login();
            var console = Console();
            // The task tip is set on hover, before any click.
            console.mTaskBtn.onBtnHover(console.mTaskBtn, null);
            Assert.True(StartedProgram.RunUntil(() => console.mTaskTip.text == "点击领奖励"), "the console does not offer the finished task's reward");
            console.mTaskBtn.onBtnClick(console.mTaskBtn, null);
            var tasks = OpenedView<TaskCtrl>(YKViewType.LanlarioGiftBg);
            Text gold = tasks.viewGameobject.GetComponent<ValleTra.GALDELOR.ShowTaskBagView>().ShowTaskBag_showTaskBagText_showTaskBagBeautyliveTaskDiamondsText.GetComponent<Text>();
            Assert.True(StartedProgram.RunUntil(() => gold.text == "1200"), "the balance is not shown");

            var list = (List<LanlarioTaskListInfo>)Wait(r => User.PrepareTaskList(r)).Data;
            bool? claimed = null;
            // bool? separates "no answer yet" (null) from a refused claim (false). Single requires
            // exactly one task with reward status 1.
            tasks.OnGotTask(list.Single(t => t.rewardStatus == 1), ok => claimed = ok);
            Assert.True(StartedProgram.RunUntil(() => claimed != null));
            Assert.True(claimed.Value);
            Assert.True(StartedProgram.RunUntil(() => Shown("领取成功")));
        }
        finally
        {
            if (VRServiceManager.GetLoginService().IsLogin()) Logout();
            BackHome();
        }
    }

    [Fact]
    public void VoiceCommentsWaitForTheSignedInChatThenAreSaid()
    {
        try
        {
            // Signing in before playing the room lets the status check below expect the signed-in
            // chat connection.
            Login();
            PlayRoom();
            LiveChatService chat = VRServiceManager.GetLiveChatService();
            Assert.Equal(ValleTra.LiveChatDefs.LiveChatConnectStatusType.UserLoginConnected, chat.mConnectStatus);
            var reply = new Reply();
            // Adapts the controller's callback to a Reply: return code 0 succeeds with the
            // payload, and any other code fails with that code.
            new VoiceDataController().SendMessageToServer(1001, "hello", (ret, p) => { if (ret == 0) reply.OnSuccess(p); else reply.OnFailed(ret, null); });
            Assert.True(StartedProgram.RunUntil(() => reply.Done));
            Assert.Equal("hello", ((LanlarioSayInfo)reply.Data).content);

            // Said while the room is not joined: the comment waits and goes out once it is.
            chat.DisconnectRoom(null);
            reply = new Reply();
            new VoiceDataController().SendMessageToServer(1001, "hello", (ret, p) => { if (ret == 0) reply.OnSuccess(p); else reply.OnFailed(ret, null); });
            // Gives the comment one second to go out. It is expected to still be pending
            // afterwards.
            StartedProgram.RunUntil(() => reply.Done, 1);
            Assert.False(reply.Done, "said before the room was joined");
            // Rejoining the room is what releases the queued comment.
            chat.ConnectRoom(brariVio.DordatorPlayType.LiveChat, 1001);
            Assert.True(StartedProgram.RunUntil(() => reply.Done), "the waiting comment was not said");
            Assert.True(reply.Ok);
        }
        finally
        {
            if (VRServiceManager.GetLoginService().IsLogin()) Logout();
            BackHome();
        }
    }

    /// <summary>A comment holding the form's own signs reaches the server as it was typed.</summary>
    [Fact]
    public void ACommentWithAmpersandAndEqualsSignIsSaidWhole()
    {
        try
        {
            Login();
            // The reply is not checked; the test looks at what the server received instead.
            Wait(r => User.PrepareSayInfo(1001, "Tom & Jerry = 100%", r));
            // The body is parsed as a URL-encoded form. An unescaped "&" or "=" would split the
            // content, leaving content as "Tom " instead of the whole text.
            Assert.Contains(program.Server.Received, r => r.Key.StartsWith("/v2/action/say.json")
                && System.Web.HttpUtility.ParseQueryString(r.Value)["content"] == "Tom & Jerry = 100%");
        }
        finally
        {
            if (VRServiceManager.GetLoginService().IsLogin()) Logout();
        }
    }

    [Fact]
    public void TheRoomsLatestMessagesAreFetched()
    {
        // Fetched without signing in.
        var latest = (LiveChatLatestMsgInfo)Wait(r => VRServiceManager.GetLiveChatService().GetChatLatestMsg(1001, r)).Data;
        Assert.Equal(new[] { "Fan A: Hello room", "Fan B: Nice song" }, latest.latest_msg.Select(m => m.nk + ": " + m.ct));
        // supervisor is compared as the string "true", not as a bool.
        Assert.Equal("true", latest.latest_msg[1].msgEx.supervisor);
    }

    [Fact]
    public void BuyingAGiftWithoutCoinsFailsWithTheServersMessage()
    {
        // Buying needs coins the account lacks: the server's refusal reaches the gift panel as a failure with its message.
        Reply bought = Wait(r => User.PrepareBuySend(2002, "12", 1, 1001, r));
        Assert.False(bought.Ok);
        // The server's refusal code and message reach the reply as its Code and Data.
        Assert.Equal(1, bought.Code);
        Assert.Equal("balance not enough", bought.Data);

    }

    [Fact]
    public void AnUnfinishedTasksRewardIsRefusedWithTheServersMessage()
    {
        try
        {
            PlayRoom();
            Login();
            Console().mTaskBtn.onBtnClick(Console().mTaskBtn, null);
            var tasks = OpenedView<TaskCtrl>(YKViewType.LanlarioGiftBg);
            var list = (List<LanlarioTaskListInfo>)Wait(r => User.PrepareTaskList(r)).Data;
            bool? claimed = null;
            // Task "8" is the one the server refuses, so the callback reports false and the
            // server's message is shown.
            tasks.OnGotTask(list.Single(t => t.taskId == "8"), ok => claimed = ok);
            Assert.True(StartedProgram.RunUntil(() => claimed != null));
            Assert.False(claimed.Value);
            Assert.True(StartedProgram.RunUntil(() => Shown("task not finished")));
        }
        finally
        {
            if (VRServiceManager.GetLoginService().IsLogin()) Logout();
            BackHome();
        }
    }

    [Fact]
    public void TheChangeButtonPlaysARecommendedRoom()
    {
        try
        {
            PlayRoom();
            var console = Console();
            bool? played = null;
            MessageService.MessageReceiver onPlayed = o => played = (bool)o;
            // Registered before the hover and click so the played message cannot be missed.
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.MessageBootPrepareVideoDataOver, onPlayed);
            try
            {
                console.mChangeVideoBtn.onBtnHover(console.mChangeVideoBtn, null);
                // The texture is checked for null before its name, since the preview loads after
                // the hover.
                Assert.True(StartedProgram.RunUntil(() => console.mChangeImage.texture != null && console.mChangeImage.texture.name == "person_2001.jpg"), "no room to change to");
                console.mChangeVideoBtn.onBtnClick(console.mChangeVideoBtn, null);
                Assert.True(StartedProgram.RunUntil(() => played != null), "no room was played");
                Assert.True(played.Value);
            }
            finally
            {
                // Unregistered in its own finally so a failed assert does not leave the receiver
                // registered for later tests.
                VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.MessageBootPrepareVideoDataOver, onPlayed);
            }
            var detail = (ShowDetailsCtrl)YKViewManager.GetInstance().GetYKView(YKViewType.LanlarioDetail);
            // Either host is accepted, since the change may play either recommended room.
            Assert.True(StartedProgram.RunUntil(() => detail.MShowDetailsView.MNickName.text == "Anchor A" || detail.MShowDetailsView.MNickName.text == "Anchor B"));
        }
        finally
        {
            BackHome();
        }
    }
}
