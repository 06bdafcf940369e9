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
}
