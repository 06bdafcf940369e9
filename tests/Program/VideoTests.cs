using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
    const long SingleVideo = 1000100, LoneVideo = 1000900;
    const long Album = 1000301, Episode1 = 1000304, Episode2 = 1000308;
    const long Panorama = 1000700, Live = 1000323, ToDownload = 1000500;
    const long Topic = 1000602, TopicFirst = 1000600, TopicSecond = 1000604, MembersTitle = 1000800, LongMembersTitle = 1000801;

    readonly StartedProgram program;

    public VideoTests(StartedProgram program)
    {
        this.program = program;
    }

    static YKPageType CurrentPage => YKPageManager.GetInstance().GetCurrentPageType();

    /// <summary>Starts a video as the boot does and runs until its manager plays it.</summary>
    static T Play<T>(Action start) where T : YKSubVideoPlayBaseManager
    {
        Assert.NotEqual(YKPageType.YKVideoPlayPage, CurrentPage);
        start();
        T manager = null;
        Assert.True(StartedProgram.RunUntil(() => CurrentPage == YKPageType.YKVideoPlayPage
            && (manager = CurrentManager as T) != null
            && ((IVideoPlayPauseSource)manager).IsPlaying()
            && (((IProgressSource)manager).GetVideoDuration() > 0 || ((IProgressSource)manager).GetProgressType() == VideoLiveType.LiveNormal), 15), "the video did not start");
        return manager;
    }

    /// <summary>Plays a video, runs the body on its manager, then goes back whatever the body did.</summary>
    static void WithVideo<T>(Action start, Action<T> body) where T : YKSubVideoPlayBaseManager
    {
        try { body(Play<T>(start)); }
        finally { Quit(); }
    }

    /// <summary>
    /// Back to the page the video was started from (the quit button's path); each back press
    /// first closes what is open over the video (a panel), as a user presses back again.
    /// </summary>
    static void Quit()
    {
        for (int press = 0; press < 3 && CurrentPage == YKPageType.YKVideoPlayPage; press++)
        {
            StartedProgram.RunUntil(() => CurrentManager?.InVideoPrepareRoad != true, 5);
            YKPageManager.GetInstance().SwitchToPreviousPage();
            StartedProgram.RunUntil(() => CurrentPage != YKPageType.YKVideoPlayPage, 2);
        }
        Assert.NotEqual(YKPageType.YKVideoPlayPage, CurrentPage);
    }

    static YKSubVideoPlayBaseManager CurrentManager =>
        (YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoPlay) as YKVideoPlayView)?.CurVideoPlayManager;

    static readonly Action PlaySingle = () => YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(SingleVideo, 0, "");

    /// <summary>A video of no album, with no next video, plays to its end and its player stops.</summary>
    [Fact]
    public void AnOnDemandVideoPlaysToItsEnd()
    {
        WithVideo<YKSubTheaterPlayManager>(() => YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(LoneVideo, 0, ""), manager =>
        {
            var progress = (IProgressSource)manager;
            Assert.Equal(60000, progress.GetVideoDuration());
            progress.OnSelectProgress(0.97f);
            Assert.True(StartedProgram.RunUntil(() => progress.GetCurrentPosition() >= 58000, 3));
            Assert.True(StartedProgram.RunUntil(() => !manager.IsPlaying(), 5), "the video did not end");
        });
    }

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

    /// <summary>A paused video paused again (as the download panel opening over it does) stays where it was paused.</summary>
    [Fact]
    public void ASecondPauseKeepsThePausedPosition()
    {
        WithVideo<YKSubTheaterPlayManager>(PlaySingle, manager =>
        {
            var player = (VideoController)typeof(YKSubVideoPlayBaseManager).GetField("m_lab", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
            manager.OnPlayStatusTryToChange();
            Assert.True(StartedProgram.RunUntil(() => ((IProgressSource)manager).IsPaused(), 2));
            long paused = player.GetCurrentPosition();
            StartedProgram.RunUntil(() => false, 1.2);
            manager.Pause();
            Assert.Equal(paused, player.GetCurrentPosition());
        });
    }

    [Fact]
    public void ASeekWhilePausedResumesFromItsTarget()
    {
        WithVideo<YKSubTheaterPlayManager>(PlaySingle, manager =>
        {
            var progress = (IProgressSource)manager;
            manager.OnPlayStatusTryToChange();
            Assert.True(StartedProgram.RunUntil(() => progress.IsPaused(), 2));
            progress.OnSelectProgress(0.5f);
            manager.OnPlayStatusTryToChange();
            Assert.True(StartedProgram.RunUntil(() => progress.GetCurrentPosition() >= 30000, 2), "the video did not play on from the sought point");
        });
    }

    /// <summary>
    /// A player prepared before it is made (as a first video played offline is, its data at hand)
    /// fails that prepare; the next video still plays.
    /// </summary>
    [Fact]
    public void APrepareBeforeThePlayerIsMadeDoesNotHoldUpTheNextVideo()
    {
        var media = typeof(VideoController).GetField("s_curmediaplayerstatus", BindingFlags.NonPublic | BindingFlags.Static);
        Assert.True(StartedProgram.RunUntil(() => MediaPlayerStatus.ReadyToPrepare.Equals(media.GetValue(null)), 5), "the last video was not released");
        var controller = new VideoController();
        controller.InitVideoController(DispatchProxy.Create<VideoCallback, NoCallback>(), false);
        Assert.Equal(SDKPrepareRet.Error, controller.Prepare(new OffLinePrepareInfo(0, 0, 0, "", 0, false, false, ToDownload, false)));
        WithVideo<YKSubTheaterPlayManager>(PlaySingle, manager => { });
    }

    /// <summary>A video callback that is never going on, answering each call with its type's default.</summary>
    public class NoCallback : DispatchProxy
    {
        protected override object Invoke(MethodInfo method, object[] args) =>
            method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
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

    [Fact]
    public void APanoramaVideoPlaysOnThePanoramaManager()
    {
        WithVideo<YKSubPanoramaVideoPlayManager>(() => YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(Panorama, 0, ""), manager =>
        {
            Assert.Equal(VideoRenderType.Panorama360, manager.GetVideoType());
            var progress = (IProgressSource)manager;
            progress.OnSelectProgress(0.5f);
            Assert.True(StartedProgram.RunUntil(() => progress.GetCurrentPosition() >= 30000, 2));
        });
    }

    /// <summary>A flat title after a panorama one, on the same page, plays on a shown theater manager again (shown by its layer).</summary>
    [Fact]
    public void AFlatTitleAfterAPanoramaOnePlaysOnAShownManager()
    {
        WithVideo<YKSubTheaterPlayManager>(PlaySingle, first =>
        {
            YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(Panorama, 0, "");
            Assert.True(StartedProgram.RunUntil(() => CurrentManager is YKSubPanoramaVideoPlayManager, 15), "the panorama title did not take over");
            YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(SingleVideo, 0, "");
            Assert.True(StartedProgram.RunUntil(() => CurrentManager?.GetType() == typeof(YKSubTheaterPlayManager), 15), "the flat title did not take over");
            Assert.Equal("UI", LayerMask.LayerToName(CurrentManager.gameObject.layer));
        });
    }

    /// <summary>
    /// A wide-angle title restarted after a 180 one has played shows on its own curved mesh again,
    /// not on the 180 title's half sphere (two titles answered as the panorama one, of each kind).
    /// </summary>
    [Fact]
    public void AWideAngleTitleAfterA180OneGetsItsMeshBack()
    {
        const long Wide = 1000704, Half = 1000708;
        string meta = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "ServerData", "ivr", "meta", Panorama + ".json"))
            .Replace("{{server}}", program.Server.Url).Replace("\"videoType\":1,", "\"liveInfo\":{\"movieHallId\":\"\",\"dynamicHallId\":\"\"},\"videoType\":1,");
        program.Server.SetAnswer("/ivr/meta/" + Wide, meta.Replace(Panorama.ToString(), Wide.ToString())
            .Replace("\"viewAngleX\":0,\"viewAngleY\":0", "\"viewAngleX\":120,\"viewAngleY\":84").Replace("\"videoType\":1", "\"videoType\":3"));
        program.Server.SetAnswer("/ivr/meta/" + Half, meta.Replace(Panorama.ToString(), Half.ToString()).Replace("\"videoType\":1", "\"videoType\":2"));
        Func<Mesh> fovMesh = () => VideoPlaneRenderManager.Ins.GetVideoPlaneHandler(VideoPlaneRenderManager.RenderPlaneType.PanoramaPlane)
            .transform.Find("panoramaPlaneLeftFOV").GetComponent<MeshFilter>().mesh;
        // A restart (as after a login or a Dolby switch) resets the planes to the title's kind.
        Action<YKSubPanoramaVideoPlayManager> restart = manager =>
        {
            manager.TryReStartVideo();
            Assert.True(StartedProgram.RunUntil(() => manager.IsPlaying(), 10), "the title did not restart");
        };
        try
        {
            Mesh wideMesh = null;
            WithVideo<YKSubPanoramaVideoPlayManager>(() => YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(Wide, 0, ""), manager =>
            {
                Assert.Equal(VideoRenderType.WideAngle, manager.GetVideoType());
                restart(manager);
                wideMesh = fovMesh();
            });
            Assert.NotNull(wideMesh);
            WithVideo<YKSubPanoramaVideoPlayManager>(() => YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(Half, 0, ""), manager =>
            {
                Assert.Equal(VideoRenderType.Panorama180, manager.GetVideoType());
                Assert.NotSame(wideMesh, fovMesh());
            });
            WithVideo<YKSubPanoramaVideoPlayManager>(() => YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(Wide, 0, ""), manager =>
            {
                restart(manager);
                Assert.Same(wideMesh, fovMesh());
            });
        }
        finally
        {
            program.Server.SetAnswer("/ivr/meta/" + Wide, null);
            program.Server.SetAnswer("/ivr/meta/" + Half, null);
        }
    }

    /// <summary>A live program plays on the live timeline; a live stream cannot be paused.</summary>
    [Fact]
    public void ALiveProgramPlaysAndCannotBePaused()
    {
        WithVideo<YKSubTheaterPlayManager>(() => YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(Live, 0, ""), manager =>
        {
            Assert.True(manager.IsLive());
            Assert.Equal(VideoLiveType.LiveNormal, manager.GetProgressType());
            manager.Pause();
            StartedProgram.RunUntil(() => false, 0.3);
            Assert.False(manager.GetCurPausedStatus());
            Assert.True(manager.IsPlaying());
        });
    }

    /// <summary>An id the server holds nothing for takes the program's error path: no video plays.</summary>
    [Fact]
    public void AnIdTheServerDoesNotKnowPlaysNothing()
    {
        GetRequestResult result = null;
        MessageService.MessageReceiver prepared = data => result = data as GetRequestResult;
        VRServiceManager.GetMessageService().RegisterMessageReceiver(YKVideoPlayBoot.prepareVideoPlayDataComplete, prepared);
        try
        {
            YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(1000999, 0, "");
            Assert.True(StartedProgram.RunUntil(() => result != null, 10), "no answer");
            Assert.Equal((int)PrepareVideoInfoStatus.GetDetailError, result.status);
            StartedProgram.RunUntil(() => false, 0.5);
            Assert.NotEqual(YKPageType.YKVideoPlayPage, CurrentPage);
        }
        finally
        {
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(YKVideoPlayBoot.prepareVideoPlayDataComplete, prepared);
            Quit();
        }
    }

    /// <summary>The program's download service, as VRServiceManager (internal to the program) hands it out.</summary>
    static VideoDownloadService Downloads => (VideoDownloadService)typeof(YKVideoPlayBoot).Assembly
        .GetType("ValleTra.VRServiceManager").GetMethod("GetVideoDownloadService").Invoke(null, null);

    /// <summary>
    /// Queues a video for download as its download item does, once its details are known. The
    /// download button is on the play page: the player has been started before.
    /// </summary>
    static void QueueDownload(long id)
    {
        if (!PlayerStarted)
        {
            WithVideo<YKSubTheaterPlayManager>(PlaySingle, manager => { });
            PlayerStarted = true;
        }
        bool metaReady = false;
        ProxyServer.Inst.PrepareIvrMeta(ProxyServer.Inst.GetToken(), (t, status) => metaReady = status == 0, id, true);
        Assert.True(StartedProgram.RunUntil(() => metaReady, 5));
        var meta = ProxyServer.Inst.GetIvrMeta(id);
        var input = new TryDownloadItemInputData { mAlbumMeta = meta, mEpisodeMeta = meta, albumShortName = meta.Name(), videoShortName = meta.Name() };
        input.mUserRealDownloadStreamData.mDefinition = 4;
        input.mUserRealDownloadAudioData.mLanguageId = "1";
        VideoDownloadService.VideoDownloadTask added = null;
        YKDownloadTaskManager.GetInstance.AddDownloadTask(input, null, (t, data) => added = t, null);
        Assert.True(StartedProgram.RunUntil(() => added != null, 5), "the download was not queued");
    }

    static bool PlayerStarted;

    static VideoDownloadService.VideoDownloadTask[] DownloadTasks()
    {
        VideoDownloadService.VideoDownloadTask[] tasks = null;
        Downloads.GetTasks((list, data) => tasks = list, null);
        Assert.True(StartedProgram.RunUntil(() => tasks != null, 5));
        return tasks;
    }

    /// <summary>
    /// A video is downloaded as its download item queues it (the download task manager), paused
    /// and started again from the download list until it is complete, played offline, then removed.
    /// </summary>
    [Fact]
    public void AVideoIsDownloadedManagedAndPlayedOffline()
    {
        var downloads = Downloads;
        QueueDownload(ToDownload);
        var task = DownloadTasks().Single(t => t.GetTaskInfo().episodeId == ToDownload);
        try
        {
            task.Pause();
            Assert.True(StartedProgram.RunUntil(() => task.GetTaskInfo().DataStatus == DownloadState.DownloadState_PAUSED, 3));
            task.Start();
            Assert.True(StartedProgram.RunUntil(() => downloads.IsTaskPlayable(ToDownload, ToDownload, out _), 10), "the download did not complete");

            WithVideo<YKSubTheaterPlayManager>(() => YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(ToDownload, 0, ""), manager =>
            {
                Assert.True(manager.IsOffline());
                Assert.Equal(ToDownload, manager.CurPlayTvId());
            });
        }
        finally
        {
            downloads.RemoveTask(task);
        }
        Assert.True(StartedProgram.RunUntil(() => DownloadTasks().All(t => t.GetTaskInfo().episodeId != ToDownload), 5));
        Assert.False(downloads.IsTaskPlayable(ToDownload, ToDownload, out _));
    }

    /// <summary>
    /// A card's preview clip plays on hover as the card asks (once, with sound); leaving the card
    /// pauses it; hovering again plays it from its start to its end.
    /// </summary>
    [Fact]
    public void ACardsHoverPreviewClipPlaysToItsEnd()
    {
        string clip = program.Server.Url + "/img/clip.mp4";
        bool prepared = false, started = false, completed = false;
        var machine = galriLia.UnityVideoPlayerMachine.Ins;
        machine.TryPlayURL(clip, () => prepared = true, () => { }, () => started = true, () => { }, () => completed = true, true, false);
        Assert.True(StartedProgram.RunUntil(() => started, 3), "the clip did not start");
        Assert.True(prepared);
        Assert.True(machine.MVideoPlayer.isPlaying);
        machine.TryPlayPauseURL(clip);
        Assert.False(machine.MVideoPlayer.isPlaying);

        started = false;
        machine.TryPlayURL(clip, () => prepared = true, () => { }, () => started = true, () => { }, () => completed = true, true, false);
        Assert.True(started);
        Assert.True(machine.MVideoPlayer.isPlaying);
        Assert.True(machine.MVideoPlayer.time < 0.5);
        Assert.True(StartedProgram.RunUntil(() => completed, 5), "the clip did not end");
    }

    [Fact]
    public void ATopicPlaysItsFirstVideo()
    {
        WithVideo<YKSubTheaterPlayManager>(() => YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(Topic, 0, ""), manager =>
        {
            Assert.Equal(TopicFirst, manager.CurVideoQpId());
            Assert.Equal(TopicFirst, manager.CurPlayTvId());
        });
    }

    static VideoDataProvider PlayData =>
        (YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData).CurVideoDataProvider;

    /// <summary>
    /// A member's title plays for a signed-out user only as a preview (the player's rights
    /// check, the billing answers unpaid); a free title plays whole.
    /// </summary>
    [Fact]
    public void AMembersTitleIsOnlyAPreviewForANonMember()
    {
        WithVideo<YKSubTheaterPlayManager>(() => YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(MembersTitle, 0, ""), manager =>
        {
            Assert.False(PlayData.IsVRVipUser);
            Assert.Equal(AuthVideoVipType.Vip, PlayData.GetVideoVipType);
            Assert.True(StartedProgram.RunUntil(() => PlayData.HasPreview, 3));
            Assert.Equal(360000, PlayData.GetVideoPreviewDuration);
            Assert.False(PlayData.IsPreviewOver);
        });
        WithVideo<YKSubTheaterPlayManager>(PlaySingle, manager =>
        {
            Assert.Equal(AuthVideoVipType.Free, PlayData.GetVideoVipType);
            Assert.False(PlayData.HasPreview);
        });
    }

    /// <summary>
    /// A non-member playing a member's 600 s title on from just before the preview's end, or
    /// seeking past it, is stopped and shown the buy view; with the billing answering it bought it
    /// plays on.
    /// </summary>
    [Fact]
    public void AMembersTitleStopsAtThePreviewEndUnlessBought()
    {
        // The editor's player reads a clip's length from its test data under the program's assets.
        string clip = System.IO.Path.Combine(Application.dataPath, "_TEST", "EditorPlayer", LongMembersTitle + "_" + LongMembersTitle + ".txt");
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(clip));
        System.IO.File.WriteAllText(clip, "{\"albumId\":\"" + LongMembersTitle + "\",\"tvId\":\"" + LongMembersTitle + "\",\"totalDuration\":600000}");
        Action play = () => YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(LongMembersTitle, 0, "");
        try
        {
            WithVideo<YKSubTheaterPlayManager>(play, manager =>
            {
                var progress = (IProgressSource)manager;
                Assert.False(BuyViewShown());
                progress.OnSelectProgress(357000f / progress.GetVideoDuration());
                Assert.True(StartedProgram.RunUntil(() => PlayData.IsPreviewOver, 8), "the preview did not end");
                StartedProgram.RunUntil(() => false, 1);
                Assert.InRange(progress.GetCurrentPosition(), 357000, 360000);
                Assert.True(StartedProgram.RunUntil(BuyViewShown, 3), "no buy view");
            });
            // A seek past the preview is refused: the preview ends there, as at its end.
            WithVideo<YKSubTheaterPlayManager>(play, manager =>
            {
                var progress = (IProgressSource)manager;
                Assert.True(StartedProgram.RunUntil(() => progress.GetCurrentPosition() >= 1000, 3));
                Assert.False(BuyViewShown());
                progress.OnSelectProgress(450000f / progress.GetVideoDuration());
                Assert.True(StartedProgram.RunUntil(BuyViewShown, 3), "no buy view after a seek past the preview");
                int stopped = progress.GetCurrentPosition();
                StartedProgram.RunUntil(() => false, 1.5);
                Assert.Equal(stopped, progress.GetCurrentPosition());
            });
            program.Server.SetAnswer("/services/batchAuth.action", "{\"code\":\"A00000\",\"data\":[{\"aid\":\"" + LongMembersTitle + "\",\"subscribe\":\"1\"}]}");
            WithVideo<YKSubTheaterPlayManager>(play, manager =>
            {
                var progress = (IProgressSource)manager;
                progress.OnSelectProgress(357000f / progress.GetVideoDuration());
                Assert.True(StartedProgram.RunUntil(() => progress.GetCurrentPosition() >= 363000, 8), "the bought title did not play on");
                Assert.False(PlayData.IsPreviewOver);
            });
        }
        finally
        {
            program.Server.SetAnswer("/services/batchAuth.action", null);
            System.IO.File.Delete(clip);
        }
    }

    /// <summary>The buy view shows: the dialog's canvas on, its buttons set with the buy status it took from the executer.</summary>
    static bool BuyViewShown()
    {
        var dialog = (YKVideoScreenDialogPanel)YKVideoPageUIFactory.Ins.GetVideoUI(YKVideoPageUIFactory.VideoUIType.Dialog);
        return dialog.gameObject.activeInHierarchy && dialog.GetComponent<Canvas>().enabled && dialog.mVipButtons[0].mButtonData is FixedScreenBuyDialogStatus;
    }

    /// <summary>A non-member downloads one video at a time: a second one waits until the first is done.</summary>
    [Fact]
    public void ANonMemberDownloadsOneVideoAtATime()
    {
        var downloads = Downloads;
        QueueDownload(ToDownload);
        QueueDownload(TopicSecond);
        var tasks = DownloadTasks().Where(t => t.GetTaskInfo().episodeId == ToDownload || t.GetTaskInfo().episodeId == TopicSecond).ToArray();
        try
        {
            Assert.Equal(2, tasks.Length);
            Assert.True(StartedProgram.RunUntil(() => tasks.Any(t => t.GetTaskInfo().DataStatus == DownloadState.DownloadState_STARTED), 5));
            Assert.Equal(1, tasks.Count(t => t.GetTaskInfo().DataStatus == DownloadState.DownloadState_STARTED));
            Assert.True(StartedProgram.RunUntil(() => tasks.All(t => t.GetTaskInfo().DataStatus == DownloadState.DownloadState_COMPLETE), 15), "the second download did not follow the first");
        }
        finally
        {
            downloads.RemoveTasks(tasks);
        }
        Assert.True(StartedProgram.RunUntil(() => DownloadTasks().All(t => t.GetTaskInfo().episodeId != ToDownload && t.GetTaskInfo().episodeId != TopicSecond), 5));
    }

    /// <summary>
    /// The code a player error shows is the server's when the error carries one, else the
    /// player's own; a malformed error keeps its whole text as the code.
    /// </summary>
    [Fact]
    public void PlayerErrorCodes()
    {
        var error = new VideoError();
        error.ParseMainCode("201_A00001_200_Q00311_N");
        Assert.Equal("201", error.module);
        Assert.Equal("Q00311", error.errorCode);
        error.ParseMainCode("104_4010_404_N_N");
        Assert.Equal("4010", error.errorCode);
        Assert.Equal("N", error.serverCode);
        error.ParseMainCode("broken");
        Assert.Equal("broken", error.errorCode);
    }

    /// <summary>
    /// A failed download's error sorts as the download task sorts it: a membership error's server
    /// code is letters (Q00505), a member-only code a number.
    /// </summary>
    [Fact]
    public void DownloadErrorCodes()
    {
        var error = new DownloadError();
        error.ParseMainCode("201_A00001_200_Q00505_N");
        Assert.True(error.IsBossModule() && error.IsBossError());
        Assert.False(error.IsCSBError());
        error.ParseMainCode("206_A00001_200_-8493_N");
        Assert.True(error.IsCubeModule() && error.IsCSBError());
    }
}
