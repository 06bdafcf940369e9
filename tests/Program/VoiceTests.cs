// Voice recognition through the started program: no device here, so the speech service hears nothing and the views take their time-out path.
using UnityEngine;
using ValleTra;
using ValleTra.VideoModule;
using ValleTra.YKUI;
using Xunit;
using static Reply;

[Collection("Program")]
public class VoiceTests
{
    const long Video = 1000100;

    [Fact]
    public void SilentVoiceCommentAsksLouderThenEndsWithTheRetryHint()
    {
        try
        {
            // The panel opens for a signed-in viewer.
            Wait(r => VRServiceManager.GetLoginService().LoginByPassword("viewer", "secret", "", r));
            YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(Video, 0, "");
            YKSubTheaterPlayManager manager = null;
            Assert.True(StartedProgram.RunUntil(() => (manager = Object.FindObjectOfType<YKSubTheaterPlayManager>()) != null
                && ((IVideoPlayPauseSource)manager).IsPlaying(), 15), "the video did not start");

            // Opening the send panel starts listening with the panel's own windows (3 s input time-out, 5 s in all).
            manager.TryOpenSendBarrageView();
            BarrageSendCtrl send = null;
            Assert.True(StartedProgram.RunUntil(() => (send = YKViewManager.GetInstance().GetYKView(YKViewType.BarrageSend) as BarrageSendCtrl) != null
                && send.ViewStatus == ViewStatus.Show), "the send panel did not open");
            var view = send.viewGameobject.GetComponent<BarrageSendView>();
            Assert.NotNull(VRServiceManager.GetASRService().OnResult);

            Assert.True(StartedProgram.RunUntil(() => view.barrageInputSearchVoiceText.text == "请说话大点声", 5), "no input time-out tip");
            Assert.False(view.barrageInputVoiceIcon.enabled);

            Assert.True(StartedProgram.RunUntil(() => view.voiceText.text == "点击重说按钮，重新进入弹幕语音识别", 4), "the session did not end");
            Assert.False(view.sendMenuButton.Interactable);
            Assert.False(view.barrageInputSearchVoiceText.enabled);
            Assert.Null(VRServiceManager.GetASRService().OnResult);
        }
        finally
        {
            if (YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.YKVideoPlayPage)
            {
                StartedProgram.RunUntil(() => Object.FindObjectOfType<YKSubVideoPlayBaseManager>()?.InVideoPrepareRoad != true, 5);
                YKPageManager.GetInstance().SwitchToPreviousPage();
                StartedProgram.RunUntil(() => YKPageManager.GetInstance().GetCurrentPageType() != YKPageType.YKVideoPlayPage, 10);
            }
            if (VRServiceManager.GetLoginService().IsLogin()) Wait(r => VRServiceManager.GetLoginService().Logout(r));
        }
    }
}
