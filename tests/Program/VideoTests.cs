using System;
using System.Collections.Generic;
using System.Linq;
using brariVio;
using UnityEngine;
using ValleTra;
using ValleTra.VideoModule;
using ValleTra.YKUI;
using VRStandardAssets.Utils;
using Xunit;

/// <summary>
/// Video jobs through the running program: a video is started the way a card click starts it
/// (YKVideoPlayBoot), the play page picks its play manager, the editor's stand-in player plays
/// the clip as time passing, and the console's sources drive it. Each test goes back to the
/// page it came from.
/// </summary>
[Collection("Program")]
public class VideoTests
{
    const long SingleVideo = 1000100;
    const long Album = 1000301, Episode1 = 1000304, Episode2 = 1000308;

    static YKPageType CurrentPage => YKPageManager.GetInstance().GetCurrentPageType();

    /// <summary>Starts a video as the boot does and runs until its manager plays it.</summary>
    static T Play<T>(Action start) where T : YKSubVideoPlayBaseManager
    {
        Assert.NotEqual(YKPageType.YKVideoPlayPage, CurrentPage);
        start();
        T manager = null;
        Assert.True(StartedProgram.RunUntil(() => CurrentPage == YKPageType.YKVideoPlayPage
            && (manager = UnityEngine.Object.FindObjectOfType<T>()) != null
            && ((IVideoPlayPauseSource)manager).IsPlaying() && ((IProgressSource)manager).GetVideoDuration() > 0, 15), "the video did not start");
        return manager;
    }

    /// <summary>Plays a video, runs the body on its manager, then goes back whatever the body did.</summary>
    static void WithVideo<T>(Action start, Action<T> body) where T : YKSubVideoPlayBaseManager
    {
        try { body(Play<T>(start)); }
        finally { Quit(); }
    }

    /// <summary>Back to the page the video was started from (the quit button's path).</summary>
    static void Quit()
    {
        if (CurrentPage != YKPageType.YKVideoPlayPage) return;
        StartedProgram.RunUntil(() => UnityEngine.Object.FindObjectOfType<YKSubVideoPlayBaseManager>()?.InVideoPrepareRoad != true, 5);
        YKPageManager.GetInstance().SwitchToPreviousPage();
        Assert.True(StartedProgram.RunUntil(() => CurrentPage != YKPageType.YKVideoPlayPage, 10));
    }

    static readonly Action PlaySingle = () => YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(SingleVideo, 0, "");

    [Fact]
    public void PauseResumeSeekAndStep()
    {
        WithVideo<YKSubTheaterPlayManager>(PlaySingle, manager =>
        {
            var progress = (IProgressSource)manager;
            progress.OnSelectProgress(0.5f);
            Assert.True(StartedProgram.RunUntil(() => progress.GetCurrentPosition() >= 30000, 2));
            Assert.InRange(progress.GetCurrentPosition(), 30000, 32000);

            manager.OnPlayStatusTryToChange();
            Assert.True(StartedProgram.RunUntil(() => progress.IsPaused(), 2));
            int paused = progress.GetCurrentPosition();
            StartedProgram.RunUntil(() => false, 1.2);
            Assert.Equal(paused, progress.GetCurrentPosition());

            manager.OnPlayStatusTryToChange();
            Assert.True(StartedProgram.RunUntil(() => !progress.IsPaused(), 2));
            progress.OnSwipeProgress(VRInput.SwipeDirection.RIGHT);
            Assert.True(StartedProgram.RunUntil(() => progress.GetCurrentPosition() >= paused + 15000, 2));
            Assert.InRange(progress.GetCurrentPosition(), paused + 15000, paused + 17500);
        });
    }

    /// <summary>Plays the single video, leaves it at the given share of its length and reads the history the program kept.</summary>
    static long PlayAndLeaveAt(float share)
    {
        WithVideo<YKSubTheaterPlayManager>(PlaySingle, manager =>
        {
            var progress = (IProgressSource)manager;
            progress.OnSelectProgress(share);
            Assert.True(StartedProgram.RunUntil(() => progress.GetCurrentPosition() >= share * 60000, 2));
        });
        var history = ProxyServer.Inst.GetRecordHistoryById(SingleVideo);
        Assert.NotNull(history);
        return history.PlayTimeMs();
    }

    [Fact]
    public void PlayingSavesTheHistory()
    {
        Assert.InRange(PlayAndLeaveAt(0.4f), 24000, 26000);
    }

    [Fact]
    public void QualitySwitchesAndDolbyStaysOffForNonVip()
    {
        WithVideo<YKSubTheaterPlayManager>(PlaySingle, manager =>
        {
            Assert.Equal(3, manager.BitStreamCount());
            int other = manager.GetSelectionBitStream() == 0 ? 1 : 0;
            manager.TrySelectVideoBitStream(other);
            Assert.True(StartedProgram.RunUntil(() => manager.GetSelectionBitStream() == other, 3));
            Assert.False(manager.IsSwitchingBitStream());
            // Dolby is a member's right: the user here is no member, so it stays off.
            manager.SetLocalDolbyStatus(true);
            Assert.False(manager.GetLocalDolbyStatus());
        });
    }

    /// <summary>
    /// Skipping the credits is kept, and it decides what leaving past the credits' start saves:
    /// with it on the video counts as seen (history 0, it starts over), with it off the position.
    /// </summary>
    [Fact]
    public void SkipCreditsDecidesTheHistoryPastTheCredits()
    {
        bool skip = true;
        WithVideo<YKSubTheaterPlayManager>(PlaySingle, manager =>
        {
            skip = manager.GetSkipHeaderAndTailerEnabled();
            manager.SaveLocalSkipHeaderAndTailerEnabled(true);
            Assert.True(manager.GetSkipHeaderAndTailerEnabled());
            Assert.Equal(30000, manager.GetTailerTime());
        });
        try
        {
            Assert.Equal(0, PlayAndLeaveAt(0.6f));
            WithVideo<YKSubTheaterPlayManager>(PlaySingle, manager => manager.SaveLocalSkipHeaderAndTailerEnabled(false));
            Assert.InRange(PlayAndLeaveAt(0.6f), 36000, 38000);
        }
        finally
        {
            WithVideo<YKSubTheaterPlayManager>(PlaySingle, manager => manager.SaveLocalSkipHeaderAndTailerEnabled(skip));
        }
    }

    [Fact]
    public void LockZoomAndBrightness()
    {
        WithVideo<YKSubTheaterPlayManager>(PlaySingle, manager =>
        {
            Assert.True(manager.CanLockScreen());
            manager.SetLockStatus(true);
            Assert.True(manager.GetLockStatus());
            manager.SetLockStatus(false);
            Assert.False(manager.GetLockStatus());

            manager.OnZoomChanged(0.25f);
            Assert.Equal(0.25f, manager.GetZoomFactor(), 3);
            manager.SetBrightness(0.5f);
            Assert.Equal(0.6f, manager.GetBrightness(), 2);
        });
    }

    static readonly Action PlayAlbum = () => YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(Album, 0, "");

    /// <summary>The album starts from its first episode, as it does when nothing of it was seen (the history page's delete).</summary>
    static void ForgetAlbum()
    {
        var seen = ProxyServer.Inst.GetRecordHistoryById(Album);
        if (seen == null) return;
        bool done = false;
        ProxyServer.Inst.PrepareDeleteHistory(ProxyServer.Inst.GetToken(), (token, status) => done = true, new List<PsHistorySquare> { seen });
        Assert.True(StartedProgram.RunUntil(() => done, 5));
    }

    static bool PlaysEpisode(YKSubTheaterPlayManager manager, long tvId)
    {
        return StartedProgram.RunUntil(() => manager.CurPlayTvId() == tvId && manager.IsPlaying()
            && ((IProgressSource)manager).GetVideoDuration() > 0, 10);
    }

    /// <summary>
    /// An album plays its first episode; at its end the next episode follows; the last episode's
    /// end finds no next video and shows the end tips.
    /// </summary>
    [Fact]
    public void AnAlbumPlaysEpisodeAfterEpisodeToItsEnd()
    {
        ForgetAlbum();
        WithVideo<YKSubTheaterPlayManager>(PlayAlbum, manager =>
        {
            Assert.True(PlaysEpisode(manager, Episode1));
            ((IProgressSource)manager).OnSelectProgress(0.97f);
            Assert.True(PlaysEpisode(manager, Episode2), "the next episode did not play");
            Assert.True(StartedProgram.RunUntil(() => manager.NextVideoSquareStatus() == VideoDataProvider.GetNextVideoStatus.NoNextVideo, 5));
            var tips = UnityEngine.Object.FindObjectOfType<YKVideoScreenTipsPanel>();
            Assert.False(tips.IsShowErrorTips());
            ((IProgressSource)manager).OnSelectProgress(0.97f);
            Assert.True(StartedProgram.RunUntil(() => tips.IsShowErrorTips(), 5), "the album's end was not shown");
            Assert.Equal(Episode2, manager.CurPlayTvId());
        });
    }

    [Fact]
    public void TheConsolesNextButtonPlaysTheNextEpisode()
    {
        ForgetAlbum();
        WithVideo<YKSubTheaterPlayManager>(PlayAlbum, manager =>
        {
            Assert.True(PlaysEpisode(manager, Episode1));
            Assert.True(StartedProgram.RunUntil(() => manager.NextVideoSquareStatus() == VideoDataProvider.GetNextVideoStatus.Success, 5));
            var next = UnityEngine.Object.FindObjectOfType<YK2d3dVideoConsoleUIData>().mNextBtn;
            next.onBtnClick(next, null);
            Assert.True(PlaysEpisode(manager, Episode2), "the next episode did not play");
        });
    }
}
