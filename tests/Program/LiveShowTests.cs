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

/// <summary>The live-show room jobs, played from a recommended room as the console's change-room button plays one.</summary>
[Collection("Program")]
public class LiveShowTests
{
    class Reply : LoginService.IRequestCallback
    {
        public bool Done, Ok;
        public object Data;
        public int Code;
        public void OnSuccess(object p) { Data = p; Ok = Done = true; }
        public void OnFailed(int ret, string msg) { Code = ret; Data = msg; Done = true; }
        public void OnNetworkError() { Code = -1; Done = true; }
    }

    static LanlaRioUser User => VRServiceManager.GetLoginService().GetLanlaRioUser();

    static Reply Wait(Action<Reply> call)
    {
        var reply = new Reply();
        call(reply);
        Assert.True(StartedProgram.RunUntil(() => reply.Done, 10), "no reply");
        return reply;
    }

    static bool Shown(string text) => UnityEngine.Object.FindObjectsOfType<Text>().Any(t => t.text == text && t.gameObject.activeInHierarchy);

    /// <summary>Plays the first recommended room and waits for its detail panel.</summary>
    static ShowDetailsView PlayRoom()
    {
        var rooms = (LanlarioRecommendInfo)Wait(r => User.PrepareRecommend(r)).Data;
        var square = new LanlaRioChangeController.LanlarioVideoInfo();
        square.SetLanlarioRecliveData(rooms.items[0]);
        YKVideoPlayBoot.Ins.TryPlayVideo(square);
        ShowDetailsCtrl detail = null;
        Assert.True(StartedProgram.RunUntil(() =>
        {
            detail = YKViewManager.GetInstance().GetYKView(YKViewType.LanlarioDetail) as ShowDetailsCtrl;
            return detail != null && detail.ViewStatus == ViewStatus.Show && !string.IsNullOrEmpty(detail.MShowDetailsView.MNickName.text);
        }), "the room's detail panel did not come up");
        return detail.MShowDetailsView;
    }

    /// <summary>Clicks a menu button as the gaze pointer's trigger does.</summary>
    /// The placeholder prefab gives every button a blank gaze area (never entered) that a real prefab leaves unset.
    static bool Click(GameObject button)
    {
        VRInteractiveItem item = button.GetComponent<VRStandardAssets.Menu.MenuButton>().InteractiveItem;
        item.m_relyArea = null;
        return item.Click();
    }

    static void Login()
    {
        Reply login = Wait(r => VRServiceManager.GetLoginService().LoginByPassword("viewer", "secret", "", r));
        Assert.True(VRServiceManager.GetLoginService().IsLogin(), "login failed: " + login.Data);
    }

    static void Logout()
    {
        Wait(r => VRServiceManager.GetLoginService().Logout(r));
    }

    static void BackHome()
    {
        YKPageManager.GetInstance().SwitchToPage(YKPageType.MainPage, null);
        StartedProgram.RunUntil(() => YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.MainPage, 5);
    }

    [Fact]
    public void PlayingARoomShowsItsHostAudienceAndFollows()
    {
        try
        {
            ShowDetailsView view = PlayRoom();
            Assert.Equal("Anchor A", view.MNickName.text);
            Assert.Equal("12.3万关注", view.MFollowNum.text);
            Assert.True(StartedProgram.RunUntil(() => view.MTotalNum.enabled && view.MTotalNum.text == "42"), "no audience");
            Assert.True(view.Game_showDetailsInformationPersonalNormal.activeSelf, "the follow button is not offered");

            Login();
            StartedProgram.RunUntil(() => false, 0.5);
            Assert.True(Click(view.Game_showDetailsInformationPersonalNormal));
            Assert.True(StartedProgram.RunUntil(() => Shown("关注成功")), "follow not confirmed");
            Assert.True(Wait(r => User.PrepareFollowOffInfo(2002, (ret, p) => r.OnFailed(ret, null))).Code == 0, "unfollow failed");
        }
        finally
        {
            if (VRServiceManager.GetLoginService().IsLogin()) Logout();
            BackHome();
        }
    }

    static YKLanlaRioConsoleUIData Console() =>
        ((YKLanlaRioConsole)YKVideoPageUIFactory.Ins.GetVideoUI(YKVideoPageUIFactory.VideoUIType.LanlarioConsole)).GetComponent<YKLanlaRioConsoleUIData>();

    static T OpenedView<T>(YKViewType type) where T : class, IYKView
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
            PlayRoom();
            Login();
            Console().mGiftBtn.onBtnClick(Console().mGiftBtn, null);
            OpenedView<NewGiftTaskCtrl>(YKViewType.GiftGiving);

            var lists = (List<LanlarioGiftlistInfo>)Wait(r => User.PrepareGiftlist(1001, r)).Data;
            Assert.Equal(new[] { "Rose", "Car" }, lists[0].items.Select(i => i.name));
            var bag = (List<LanlarioUserEntityInfo>)Wait(r => User.PrepareUserEntity(r)).Data;
            Assert.Equal(3, bag.Single(g => g.product_id == 11).total_num);
            var sent = Wait(r => User.PrepareSendGift(2002, "11", 1, 1001, r));
            Assert.Equal(2, ((LanlarioSendGiftInfo)sent.Data).remain_num);

            var effects = (Dictionary<string, LanlarioEffectInfo>)Wait(r => User.PrepareEffects(r)).Data;
            byte[] effect = null;
            VRServiceManager.GetWebClientService().PrepareDownload(effects["11_1"].url, o => effect = ((WebClientService.DownLoadResultData)o).data, null);
            Assert.True(StartedProgram.RunUntil(() => effect != null), "the effect did not download");
            var player = new GameObject("effect").AddComponent<APNGPlayer>();
            player.Load(effect);
            Assert.Equal(4, player.RenderTexture.width);
            UnityEngine.Object.Destroy(player.gameObject);
        }
        finally
        {
            if (VRServiceManager.GetLoginService().IsLogin()) Logout();
            BackHome();
        }
    }
}
