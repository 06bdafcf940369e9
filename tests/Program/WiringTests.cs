using System;
using brariVio;
using ValleTra;
using ValleTra.VideoModule;
using ValleTra.YKUI;
using Xunit;

/// <summary>
/// Joins between parts that the compiler cannot see: a message sent under a key that a part
/// must receive, an event raised where a part listens. Each test goes through the running
/// program and leaves it on the page it found.
/// </summary>
[Collection("Program")]
public class WiringTests
{
    const long SingleVideo = 1000100;

    static YKPageType CurrentPage => YKPageManager.GetInstance().GetCurrentPageType();

    static YKSubTheaterPlayManager PlayingManager()
    {
        var manager = UnityEngine.Object.FindObjectOfType<YKSubTheaterPlayManager>();
        return manager != null && CurrentPage == YKPageType.YKVideoPlayPage && ((IVideoPlayPauseSource)manager).IsPlaying()
            && ((IProgressSource)manager).GetVideoDuration() > 0 && !manager.InVideoPrepareRoad ? manager : null;
    }

    /// <summary>
    /// A click while a video plays (the gaze's click, sent to all) shows the console, and the next click hides it.
    /// </summary>
    [Fact]
    public void AClickOnThePlayingVideoTogglesItsConsole()
    {
        YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(SingleVideo, 0, "");
        try
        {
            Assert.True(StartedProgram.RunUntil(() => PlayingManager() != null, 15), "the video did not start");
            var console = UnityEngine.Object.FindObjectOfType<YK2d3dVideoConsole>();
            bool shown = console.Visible();
            Player.Host.Do("click", "videoplane(Clone)");
            Assert.True(StartedProgram.RunUntil(() => console.Visible() != shown, 1), "the click did not reach the console");
            Player.Host.Do("click", "videoplane(Clone)");
            Assert.True(StartedProgram.RunUntil(() => console.Visible() == shown, 1));
        }
        finally
        {
            Back();
        }
    }

    /// <summary>
    /// Starting another video from the play page (the boot's "before manual play" message) saves
    /// where the one left was.
    /// </summary>
    [Fact]
    public void PlayingAnotherVideoSavesThePositionOfTheOneLeft()
    {
        YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(SingleVideo, 0, "");
        try
        {
            YKSubTheaterPlayManager manager = null;
            Assert.True(StartedProgram.RunUntil(() => (manager = PlayingManager()) != null, 15), "the video did not start");
            var progress = (IProgressSource)manager;
            progress.OnSelectProgress(0.3f);
            Assert.True(StartedProgram.RunUntil(() => progress.GetCurrentPosition() >= 18000, 2));

            YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(SingleVideo, 0, "");
            var history = ProxyServer.Inst.GetRecordHistoryById(SingleVideo);
            Assert.NotNull(history);
            Assert.InRange(history.PlayTimeMs(), 18000, 20000);
            StartedProgram.RunUntil(() => PlayingManager() != null, 15);
        }
        finally
        {
            Back();
        }
    }

    /// <summary>
    /// The trigger's raw press and release reach an item under the gaze whose linked area has not
    /// the gaze, as the raw events promise.
    /// </summary>
    [Fact]
    public void TheTriggersRawPressAndReleaseReachAnItemOutsideItsArea()
    {
        var target = new UnityEngine.GameObject("rawItem");
        target.AddComponent<UnityEngine.BoxCollider>();
        var area = new UnityEngine.GameObject("rawArea");
        var item = target.AddComponent<VRStandardAssets.Utils.VRInteractiveItem>();
        item.SetRelyArea(area.AddComponent<VRStandardAssets.Utils.VRRelyInteractiveArea>());
        int down = 0, up = 0;
        item.OnDownRaw += () => down++;
        item.OnUpRaw += () => up++;
        try
        {
            UnityEngine.Physics.aimTarget = target;
            StartedProgram.RunUntil(() => false, 0.2);
            Player.Host.Do("press", "Fire1");
            Assert.True(StartedProgram.RunUntil(() => down == 1 && up == 1, 1), $"raw press {down}, raw release {up}");
        }
        finally
        {
            UnityEngine.Physics.aimTarget = null;
            UnityEngine.Object.Destroy(target);
            UnityEngine.Object.Destroy(area);
        }
    }

    /// <summary>Leaves the play page, if it is open, for the page the video was started from.</summary>
    static void Back()
    {
        if (CurrentPage == YKPageType.YKVideoPlayPage)
        {
            StartedProgram.RunUntil(() => UnityEngine.Object.FindObjectOfType<YKSubVideoPlayBaseManager>()?.InVideoPrepareRoad != true, 5);
            YKPageManager.GetInstance().SwitchToPreviousPage();
            Assert.True(StartedProgram.RunUntil(() => CurrentPage != YKPageType.YKVideoPlayPage, 10));
        }
    }
}
