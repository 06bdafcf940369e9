using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using IVG;
using IVG.Protocol;
using ValleTra;
using ValleTra.VideoModule;
using ValleTra.YKUI;
using Xunit;

/// <summary>
/// The interactive video 2000100 (server data: meta, interact info, script package, last point). The
/// server's package is encrypted with a key the native library hides, so the story is played from the
/// device's local debug package, the program's own way to load a plain one.
/// </summary>
[Collection("Program")]
public class InteractiveVideoTests
{
    const long Video = 2000100;
    static readonly string DebugPackage = Config._DebugVideoScriptFilepath + "vr-2000100.zip";
    readonly StartedProgram program;

    public InteractiveVideoTests(StartedProgram program)
    {
        this.program = program;
    }

    static VideoDataProvider Provider => (YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData)?.CurVideoDataProvider;
    static QYIVGInteractCenterModule Center => (QYIVGInteractCenterModule)Provider.InteractCenter;
    static YKSubTheaterPlayManager Manager => (YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoPlay) as YKVideoPlayView).CurVideoPlayManagerAsNormal;
    static string Path => string.Join(",", Center.mCurActivePaths.Select(p => p.blockId + ":" + p.status));
    IEnumerable<string> Requests => program.Server.Received.Select(r => r.Key);
    List<string> UploadBodies => program.Server.Received.Where(r => r.Key.StartsWith("/lazy_cat/2.0/interactive")).Select(r => r.Value).ToList();
    int Uploads => UploadBodies.Count;

    [Fact]
    public void InteractiveVideoPlaysItsStory()
    {
        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(DebugPackage));
        File.Copy(System.IO.Path.Combine(AppContext.BaseDirectory, "ServerData", "ivg", "vr-2000100.zip"), DebugPackage, true);
        var overlay = Overlay();
        try
        {
            int before = Uploads;
            YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(Video, 0, string.Empty);

            // Prepared: interact info, script package unzipped, index read, last point asked, X values set.
            Assert.True(StartedProgram.RunUntil(() => Provider != null && Provider.IsInteractModeVideo && Center.GetPlayBlock != null && Manager.GetCurrentPosition() > 0, 20), "the interactive video did not start");
            Assert.Equal(IXVAFENInteractMode.AlbumMode, Center.GetMode);
            Assert.Equal(new[] { "p1", "p2", "p3" }, Center.GetCurIndexFileData.mPlayBlock.Select(b => b.mBlockId));
            Assert.Equal(new[] { "b1" }, Center.GetCurIndexFileData.mInteractBlock.Select(b => b.mBlockId));
            Assert.Equal("p1", Center.GetPlayBlock.mBlockId);
            Assert.Contains("\na:1\nb:3", Center.GetXValuesString());
            Assert.Contains(Requests, r => r.StartsWith("/lazy_cat/2.0/interact_info?uniqueId=2000100"));
            Assert.Contains(Requests, r => r.StartsWith("/lazy_cat/2.0/last_point?uniqueId=2000100&fileName=2000100&version=3"));
            Assert.True(StartedProgram.RunUntil(() => Uploads == before + 1, 5), "the start of play was not uploaded");
            Assert.Equal("p1:6", Path);

            // A seek past the choice at 6 s lands 5 s before it.
            Assert.True(StartedProgram.RunUntil(() => Manager.GetCurrentPosition() >= 2000, 5));
            Manager.OnSelectProgress(0.5f);
            Assert.True(StartedProgram.RunUntil(() => Manager.GetCurrentPosition() < 2000, 3), "the seek was not pulled back");

            // At 6 s the choices show and the video pauses; the third choice needs b>3, and b is 3.
            Assert.True(StartedProgram.RunUntil(() => YkVideoInteractiveVideo.IsShow(), 10), "no choices shown");
            Assert.Equal("b1", YkVideoInteractiveVideo.GetCurrentInteractBlock().mBlockId);
            var panel = YkVideoInteractiveVideo.Ins.VideoBranchChoicePanel;
            Assert.Equal("Which way?", panel.txt_titleText.text.Replace("\u00a0", " "));
            var shown = (List<IXVAFENInteractButton>)typeof(YKVideoBranchChoicePanel).GetField("_buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
            Assert.Equal(new[] { "Left", "Right" }, shown.Select(b => b.mText));
            Assert.True(StartedProgram.RunUntil(() => Manager.IsPaused() && Uploads == before + 2, 5), "the video did not pause at the choice");
            Assert.Equal("p1:6,b1:1", Path);

            // Choosing "Left" (what the panel's button does) runs a=a*(3+4), queues its branch, removes the choices.
            ((IVGInteractExecuter)Center).ExecuteAction(shown[0], false);
            Assert.Contains("\na:7\n", Center.GetXValuesString() + "\n");
            Assert.False(YkVideoInteractiveVideo.IsShow());
            Assert.Equal(2000104L, NextQueued().mTvId);
            Assert.True(StartedProgram.RunUntil(() => !Manager.IsPaused() && Uploads == before + 3, 5), "the choice was not uploaded");
            Assert.Equal("p1:6,b1:1,b1:2", Path);
            string upload = UploadBodies.Last();
            Assert.Contains("\"status\":2,", upload);
            Assert.Contains("\"global_a\":\"7\"", upload);
            Assert.Contains("{\"blockId\":\"b1\",\"status\":\"2\"}]", upload);

            // The story line map shows the nodes; choosing the choice's node and confirming goes back to it.
            Manager.OpenInteractStoryLine();
            YKStoryLine2_Node node = null;
            Assert.True(StartedProgram.RunUntil(() => (node = UnityEngine.Object.FindObjectsOfType<YKStoryLine2_Node>().FirstOrDefault(n => n.gameObject.activeInHierarchy && n.mText.text.Replace("\u00a0", " ").Contains("Which way"))) != null, 10), "no story line");
            Assert.Contains(Requests, r => r.StartsWith("/lazy_cat/2.0/linear_story_line?uniqueId=2000100&fileName=2000100&version=3"));
            Press(node.mMenuButton);
            CommonDialogAlertBox alert = null;
            Assert.True(StartedProgram.RunUntil(() => (alert = UnityEngine.Object.FindObjectsOfType<CommonDialogAlertBox>().FirstOrDefault(a => a.IsOpen && a.gameObject.activeInHierarchy)) != null, 5), "no confirmation");
            Press(alert.mDialogFirstButton.GetComponent<VRStandardAssets.Menu.MenuButton>());
            Assert.True(StartedProgram.RunUntil(() => Uploads == before + 4, 5), "the jump back was not uploaded");
            Assert.Equal("p1:6,b1:0", Path);
            Assert.True(StartedProgram.RunUntil(() => YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.YKVideoPlayPage, 5), "the map did not close");
        }
        finally
        {
            File.Delete(DebugPackage);
            UnityEngine.Object.Destroy(overlay);
            YKPageManager.GetInstance().SwitchToPage(YKPageType.MainPage, null);
            StartedProgram.RunUntil(() => YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.MainPage, 5);
        }
    }

    [Fact]
    public void ExploreVideoFetchesItsCutSceneAndOpensItsChoiceForAWhile()
    {
        string package = Config._DebugVideoScriptFilepath + "vr-2000300.zip";
        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(package));
        File.Copy(System.IO.Path.Combine(AppContext.BaseDirectory, "ServerData", "ivg", "vr-2000300.zip"), package, true);
        var overlay = Overlay();
        try
        {
            YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(2000300, 0, string.Empty);
            Assert.True(StartedProgram.RunUntil(() => Provider != null && Provider.IsInteractModeVideo && Center.GetPlayBlock != null && Provider.GetMediaTvId == 2000300, 20), "the explore video did not start");
            Assert.Equal(IXVAFENInteractMode.ExploreMode, Center.GetMode);
            // Explore mode starts from the index alone (no last point) and fetches the cut scene.
            Assert.DoesNotContain(Requests, r => r.StartsWith("/lazy_cat/2.0/last_point?uniqueId=2000300"));
            string cutScene = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "Data", "cutscenemp4", "cut.mp4");
            Assert.True(StartedProgram.RunUntil(() => File.Exists(cutScene) && Center.GetLocalCutSceneMp4FilePath != "", 5), "no cut scene");

            // The choice opens at 1 s without pausing; a branch goes through the cut scene first.
            Assert.True(StartedProgram.RunUntil(() => YkVideoInteractiveVideo.IsShow(), 5), "no choices shown");
            Assert.False(Manager.IsPaused());
            ((IVGInteractExecuter)Center).ExecuteAction(Center.GetCurInteractFileData.mButtons[0], false);
            Assert.Contains("\nx:1", Center.GetXValuesString());
            var next = NextQueued();
            Assert.Equal(QYIVGInteractCenterModule.PlayStatus.TYPE.CutScene, next.mType);
            Assert.Equal(2000304L, next.mNextPlayStatus.mTvId);
            Assert.Equal(2000L, next.mNextPlayStatus.mStartPosition);

            // Its window is 3 s: then the choice closes by itself.
            Assert.True(StartedProgram.RunUntil(() => !YkVideoInteractiveVideo.IsShow(), 6), "the choice stayed open");
        }
        finally
        {
            File.Delete(package);
            UnityEngine.Object.Destroy(overlay);
            YKPageManager.GetInstance().SwitchToPage(YKPageType.MainPage, null);
            StartedProgram.RunUntil(() => YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.MainPage, 5);
        }
    }

    /// <summary>
    /// The choice overlay, a part of a prefab that is not here: the program never looks it up (it reaches it through
    /// the static Ins its Awake sets), so a blank prefab of it stands in for the test's time.
    /// </summary>
    static UnityEngine.GameObject Overlay() =>
        UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<YkVideoInteractiveVideo>(nameof(YkVideoInteractiveVideo))).gameObject;

    /// <summary>The gaze click a menu button gets from its interactive item.</summary>
    static void Press(VRStandardAssets.Menu.MenuButton button)
    {
        typeof(VRStandardAssets.Menu.MenuButton).GetMethod("HandleSelected", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, null);
        StartedProgram.RunUntil(() => false, 0.3);
    }

    static QYIVGInteractCenterModule.PlayStatus NextQueued()
    {
        object status = typeof(QYIVGInteractCenterModule).GetField("mCurStatus", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Center);
        return ((QYIVGInteractCenterModule.PlayStatus)status).mNextPlayStatus;
    }

    [Fact]
    public void InteractiveRequestsCarryTheUserLoggedInNow()
    {
        var login = VRServiceManager.GetLoginService();
        if (login.IsLogin()) Reply.Wait(r => login.Logout(r));
        Assert.Equal(string.Empty, DORDATOR.Interactive.InteractiveUtil.GetInteractivePairs["psp_uid"]);
        LiveShowTests.Login();
        try
        {
            Assert.NotEqual(string.Empty, login.GetPassportUser().GetUserUid());
            Assert.Equal(login.GetPassportUser().GetUserUid(), DORDATOR.Interactive.InteractiveUtil.GetInteractivePairs["psp_uid"]);
        }
        finally
        {
            if (login.IsLogin()) Reply.Wait(r => login.Logout(r));
        }
    }

    [Fact]
    public void ServerScriptPackageWithoutItsKeyLeavesThePlainVideo()
    {
        // Another video with the same server script url, so that no local package stands for it.
        QYIVGInitModule.InitStep step = QYIVGInitModule.InitStep.None;
        new QYIVGInteractCenterModule().MakeInitInteractVideo(ProxyServer.Inst.GetToken(), "1.15", "2000200", (s, o) => step = s);

        Assert.True(StartedProgram.RunUntil(() => step != QYIVGInitModule.InitStep.None, 10));
        Assert.Equal(QYIVGInitModule.InitStep.IndexFileFail, step);
        Assert.Contains(Requests, r => r == "/ivg/vr-2000100.zip");
        Assert.True(File.Exists(System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "Data", "ZipOutPut", "vr-2000100", "vr-2000100", "index.json")));
    }
}
