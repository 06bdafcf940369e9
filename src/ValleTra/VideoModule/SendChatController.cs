namespace ValleTra.VideoModule
{
    /// <summary>
    /// Controller for the send-chat button: the send-barrage button's controller over the chat
    /// source; a click opens the send-chat view. Its show test keeps the barrage button's name,
    /// which the consoles call on both.
    /// </summary>
    public class SendChatController : SendBarrageController
    {
        public override void BindSource(IFunctionSource source)
        {
            mSource = source as ISendChatSource;
        }

        protected override bool IfShowButton() { return ((ISendChatSource)mSource).IfShowSendChatButton(); }

        protected override bool IfEnableSend() { return ((ISendChatSource)mSource).IfEnableSendChatControl(); }

        protected override void TryOpenView() { ((ISendChatSource)mSource).TryOpenSendChatView(); }
    }
}
