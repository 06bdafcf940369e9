/*
 * Runs the started program against its server to test barrage on video 1000100: per-second
 * sections fetched and cached, comments shown as playback reaches their second, and publishing,
 * which needs a signed-in viewer. Helpers play the video through YKVideoPlayBoot and open the send
 * panel. Cleanup in finally leaves the play page and signs out, so later tests in the collection
 * do not inherit either state. Wait, imported statically from Reply, runs the login and logout
 * calls.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ValleTra;
using ValleTra.VideoModule;
using ValleTra.YKUI;
using Xunit;
using static Reply;

/// <summary>Barrage over an on-demand video: the section zip the server holds, shown at its seconds, and sending.</summary>
[Collection("Program")]
public class BarrageTests
{
    const long Video = 1000100;

    /// <summary>
    /// A Text matches only if its whole hierarchy is active, so hidden objects holding the same
    /// string are ignored.
    /// </summary>
    static bool Shown(string text) => Object.FindObjectsOfType<Text>().Any(t => t.text == text && t.gameObject.activeInHierarchy);

    static void Quit()
    {
        // Does nothing off the play page. Otherwise it waits up to 5 s for InVideoPrepareRoad to
        // clear, switches back and waits up to 10 s for the page to change.
        if (YKPageManager.GetInstance().GetCurrentPageType() != YKPageType.YKVideoPlayPage) return;
        StartedProgram.RunUntil(() => Object.FindObjectOfType<YKSubVideoPlayBaseManager>()?.InVideoPrepareRoad != true, 5);
        YKPageManager.GetInstance().SwitchToPreviousPage();
        StartedProgram.RunUntil(() => YKPageManager.GetInstance().GetCurrentPageType() != YKPageType.YKVideoPlayPage, 10);
    }

    /// <summary>Plays the video and runs until its manager plays it.</summary>
    static YKSubTheaterPlayManager PlayVideo()
    {
        YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(Video, 0, "");
        YKSubTheaterPlayManager manager = null;
        // Both must hold within 15 s: the manager exists and reports playing through
        // IVideoPlayPauseSource.
        Assert.True(StartedProgram.RunUntil(() => (manager = Object.FindObjectOfType<YKSubTheaterPlayManager>()) != null
            && ((IVideoPlayPauseSource)manager).IsPlaying(), 15), "the video did not start");
        return manager;
    }

    /// <summary>Signs the viewer in, plays the video and opens its send-comment panel, as the play page's button does.</summary>
    internal static BarrageSendView OpenSendPanel()
    {
        Wait(r => VRServiceManager.GetLoginService().LoginByPassword("viewer", "secret", "", r));
        Assert.True(VRServiceManager.GetLoginService().IsLogin());
        PlayVideo().TryOpenSendBarrageView();
        BarrageSendCtrl send = null;
        // The panel counts as open only once its controller is registered as the BarrageSend view
        // with status Show.
        Assert.True(StartedProgram.RunUntil(() => (send = YKViewManager.GetInstance().GetYKView(YKViewType.BarrageSend) as BarrageSendCtrl) != null
            && send.ViewStatus == ViewStatus.Show), "the send panel did not open");
        return send.viewGameobject.GetComponent<BarrageSendView>();
    }

    /// <summary>Leaves the play page and signs the viewer out.</summary>
    internal static void QuitSignedOut()
    {
        Quit();
        if (VRServiceManager.GetLoginService().IsLogin()) Wait(r => VRServiceManager.GetLoginService().Logout(r));
    }

    [Fact]
    public void CommentsFromTheServerShowAtTheirSecond()
    {
        try
        {
            var progress = (IProgressSource)PlayVideo();
            // The first comment must show while the position is below 5000 and the later one only
            // at or after it, tying each comment to its second.
            Assert.True(StartedProgram.RunUntil(() => Shown("First comment"), 5), "the first comment was not shown");
            Assert.True(progress.GetCurrentPosition() < 5000);
            Assert.False(Shown("Later comment"), "a comment came before its second");
            Assert.True(StartedProgram.RunUntil(() => Shown("Later comment"), 8), "the later comment was not shown");
            Assert.True(progress.GetCurrentPosition() >= 5000);
        }
        finally
        {
            Quit();
        }
    }

    [Fact]
    public void ASpokenCommentIsPublishedAndShownAtOnce()
    {
        try
        {
            BarrageSendView view = OpenSendPanel();
            view.voiceText.text = "So good";  // what the speech recogniser heard
            VRStandardAssets.Utils.VRInteractiveItem item = view.sendMenuButton.InteractiveItem;
            item.m_relyArea = null;  // the placeholder prefab's blank gaze area (see LiveShowTests.Click)
            Assert.True(item.Click());
            Assert.True(StartedProgram.RunUntil(() => YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.YKVideoPlayPage && Shown("So good")), "the sent comment is not shown");
        }
        finally { QuitSignedOut(); }
    }

    [Fact]
    public void SectionsAreKeptPerVideoAndSecond()
    {
        var danmu = VRServiceManager.GetDeCompressDanmuService();
        int answered = 0;
        // One request for second 1 fills the section: seconds 1 and 5 then hold their comments and
        // second 2 holds null.
        danmu.PrepareBarrageList(Video, 1, (q, t) => answered++);
        Assert.True(StartedProgram.RunUntil(() => answered == 1, 10));
        Assert.Equal("First comment", danmu.GetBarrageItemDataList(1).Single().content);
        Assert.Null(danmu.GetBarrageItemDataList(2));
        Assert.Equal("Later comment", danmu.GetBarrageItemDataList(5).Single().content);

        // The same section answers from memory; a video without comments on the server leaves nothing from the previous one.
        danmu.PrepareBarrageList(Video, 5, (q, t) => answered++);
        // The cached section answers synchronously, so the count is 2 without running any frames.
        Assert.Equal(2, answered);
        danmu.PrepareBarrageList(Video + 4, 1, (q, t) => answered++);
        // This condition never holds, so the program just runs for 1 s to let the other video's
        // request finish.
        StartedProgram.RunUntil(() => false, 1);
        Assert.Null(danmu.GetBarrageItemDataList(1));
    }

    [Fact]
    public void PublishingNeedsASignedInUser()
    {
        var danmu = VRServiceManager.GetDeCompressDanmuService();
        var reply = new Reply();
        // Signed out, the reply is still not done after 1 s; after login the same call completes
        // with Ok.
        danmu.PreparePublish(Video.ToString(), "Hi", Color.white, 3, reply);
        StartedProgram.RunUntil(() => reply.Done, 1);
        Assert.False(reply.Done, "published without a user");

        Wait(r => VRServiceManager.GetLoginService().LoginByPassword("viewer", "secret", "", r));
        try
        {
            reply = new Reply();
            danmu.PreparePublish(Video.ToString(), "Hi", Color.white, 3, reply);
            Assert.True(StartedProgram.RunUntil(() => reply.Done, 10));
            Assert.True(reply.Ok);
        }
        finally
        {
            Wait(r => VRServiceManager.GetLoginService().Logout(r));
        }
    }
}
