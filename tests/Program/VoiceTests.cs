// Voice recognition through the started program: no device here, so the speech service hears nothing and the views take their time-out path.
using ValleTra;
using ValleTra.YKUI;
using Xunit;

[Collection("Program")]
public class VoiceTests
{
    [Fact]
    public void SilentVoiceCommentAsksLouderThenEndsWithTheRetryHint()
    {
        try
        {
            // The panel opens for a signed-in viewer; opening it starts listening with the panel's own windows (3 s input time-out, 5 s in all).
            BarrageSendView view = BarrageTests.OpenSendPanel();
            Assert.NotNull(VRServiceManager.GetASRService().OnResult);

            Assert.True(StartedProgram.RunUntil(() => view.barrageInputSearchVoiceText.text == "请说话大点声", 5), "no input time-out tip");
            Assert.False(view.barrageInputVoiceIcon.enabled);

            Assert.True(StartedProgram.RunUntil(() => view.voiceText.text == "点击重说按钮，重新进入弹幕语音识别", 4), "the session did not end");
            Assert.False(view.sendMenuButton.Interactable);
            Assert.False(view.barrageInputSearchVoiceText.enabled);
            Assert.Null(VRServiceManager.GetASRService().OnResult);
        }
        finally { BarrageTests.QuitSignedOut(); }
    }

    [Fact]
    public void ClosingTheCommentPanelAfterPartWasHeardStopsTheRecogniser()
    {
        int results = 0;
        System.Action<ASRService.ASRResult> count = r => results++;
        try
        {
            BarrageSendView view = BarrageTests.OpenSendPanel();
            VRServiceManager.GetASRService().OnResult(new ASRService.ASRResult { ResultType = ASRService.ASRResultType.ResultPartial, ResultString = "So" });
            Assert.True(StartedProgram.RunUntil(() => view.voiceText.text == "So", 1), "the partial result was not shown");
            view.closeMenuButton.InteractiveItem.m_relyArea = null;  // the placeholder prefab's blank gaze area
            Assert.True(view.closeMenuButton.InteractiveItem.Click());
            Assert.True(StartedProgram.RunUntil(() => YKViewManager.GetInstance().GetYKView(YKViewType.BarrageSend).ViewStatus != ViewStatus.Show, 2), "the panel did not close");

            // A session still running would report its input time-out and its end within its 5 s window.
            VRServiceManager.GetASRService().OnResult += count;
            StartedProgram.RunUntil(() => results > 0, 6);
            Assert.Equal(0, results);
        }
        finally
        {
            VRServiceManager.GetASRService().OnResult -= count;
            BarrageTests.QuitSignedOut();
        }
    }
}
