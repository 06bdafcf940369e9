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
    const string DebugPackage = "/sdcard/qiyivrdebug/vr-2000100.zip";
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
