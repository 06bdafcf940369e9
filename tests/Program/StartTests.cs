using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using ValleTra;
using ValleTra.YKUI;
using VRStandardAssets.Utils;
using Xunit;

[Collection("Program")]
public class StartTests
{
    readonly StartedProgram program;

    public StartTests(StartedProgram program)
    {
        this.program = program;
    }

    [Fact]
    public void TheSplashEndsOnTheHomePage()
    {
        Assert.Null(GameObject.Find("StartUpLOGO"));
        Assert.Equal(YKPageType.MainPage, YKPageManager.GetInstance().GetCurrentPageType());
        // The splash's done message reached the camera: gaze input is on again, and the gaze has its emitter.
        var view = ScriptManager.GetInstance().CameraController.CameraView;
        Assert.True(view.MainCamera.GetComponent<VREyeRaycaster>().enabled);
        Assert.True(view.MainCamera.GetComponent<VRInput>().enabled);
        Assert.NotNull(view.RayEmitterTf);
    }

    [Fact]
    public void EveryServiceTheManagerMakesComesUp()
    {
        foreach (var get in typeof(VRServiceManager).GetMethods(BindingFlags.Public | BindingFlags.Static).Where(m => m.Name.StartsWith("Get") && m.Name.EndsWith("Service")))
        {
            var args = get.GetParameters().Select(p => p.ParameterType.GetEnumValues().GetValue(0)).ToArray();
            Assert.True(get.Invoke(null, args) != null, get.Name);
        }
    }

    [Fact]
    public void GazeAndTriggerOpenAPageFromTheHomePageAndBackReturns()
    {
        const string path = "3DPart/WorldspaceUIAlignCanvas/WorldspaceUI/UIWidgetLayer/PageTitle/launcherTitleTextures/launcherBtnHistoryBg";
        Assert.True(StartedProgram.RunUntil(() => Player.Host.FindPath(path) != null, 10), "no history button on the home page");
        var history = Player.Host.FindPath(path);
        Physics.aimTarget = history;
        Assert.True(StartedProgram.RunUntil(() => history.GetComponent<VRInteractiveItem>().IsOver, 5), "the gaze is not over the button");
        Player.Host.Do("press", "Fire1");
        Physics.aimTarget = null;
        Assert.True(StartedProgram.RunUntil(() => YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.HistoryPage, 5));
        // A page goes back only once its views are built: the key is pressed again until it does.
        int frames = 0;
        Assert.True(StartedProgram.RunUntil(() =>
        {
            bool home = YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.MainPage;
            if (!home && frames++ % 30 == 0) Player.Host.Do("key", "Escape");
            return home;
        }, 10));
    }

    [Fact]
    public void FailedResourceListAnswersLetTheWaitingLoadCarryOnAndTheNextGoodAnswerBringsTheList()
    {
        string path = "/ivr/resources/1/" + VRServiceManager.GetSystemInfoService().AppVersionName;
        Func<int> asked = () => program.Server.Received.Count(r => r.Key == path);
        var res = ScriptManager.GetInstance().ResMgr;
        Func<int> waiting = () => ((System.Collections.IList)res.GetType().GetField("mWaitAssetList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(res)).Count;
        int before = asked();
        UnityEngine.Object loaded = null;
        try
        {
            program.Server.SetAnswer(path, "{\"code\":\"E000\"}");
            // The list is asked for again, and a patch bundle's load waits for its answer.
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnInitTVApiDone, null);
            res.LoadAsset<TextAsset>("ablocal_config_patch", "sportlogosconfig", o => loaded = o);
            // Frames run on a worker, so a frame that never returns fails the test rather than hanging the run.
            int first = -1;
            bool answered = false;
            var frames = new Thread(() => answered = StartedProgram.RunUntil(() => asked() >= before + 2, 10) && (first = waiting()) >= 0
                && StartedProgram.RunUntil(() => asked() >= before + 6, 10)) { IsBackground = true };
            frames.Start();
            Assert.True(frames.Join(30000) && answered, "the failed answers stopped the program");
            // The first failed answer let the waiting load carry on with local data, and the answers that followed parked no more.
            Assert.NotNull(loaded);
            Assert.True(waiting() <= first, "the waiting list grew with the failed answers");
        }
        finally { program.Server.SetAnswer(path, null); }
        Assert.True(StartedProgram.RunUntil(() => ProxyServer.Inst.GetDordaTorClientAssetInfo.mAssets != null, 10), "the next good answer brought no list");
    }

    [Fact]
    public void TheDownloadsPageGetsItsListAfterTheStartAndBackLeavesIt()
    {
        const string path = "3DPart/WorldspaceUIAlignCanvas/WorldspaceUI/UIWidgetLayer/PageTitle/launcherTitleTextures/launcherBtnDownloadBg";
        Assert.True(StartedProgram.RunUntil(() => Player.Host.FindPath(path) != null, 10), "no download button on the home page");
        Player.Host.Do("click", path);
        Physics.aimTarget = null;
        Assert.True(StartedProgram.RunUntil(() => YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.DownloadPage, 5));
        // The view shows once the task list is in (an empty list on a fresh device).
        Assert.True(StartedProgram.RunUntil(() => GameObject.Find("YKDownload") != null, 10), "the downloads page got no list");
        Player.Host.Do("key", "Escape");
        Assert.True(StartedProgram.RunUntil(() => YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.MainPage, 5), "back did not leave the downloads page");
    }
}
