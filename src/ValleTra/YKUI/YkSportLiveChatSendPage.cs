/*
 * Page whose show passes its view data straight to the SportLiveSendChat view.
 */
namespace ValleTra.YKUI
{
    /// <summary>
    /// 竞技弹幕发送页
    /// </summary>
    public class YkSportLiveChatSendPage : YKBasePage
    {
        public override void OnShow(ViewData data)
        {
            base.OnShow(data);
            OpenView(YKViewType.SportLiveSendChat, data);
        }



    }
}
