/*
 * Page that, after the base show logic, opens the barrage send view with the incoming data.
 */
namespace ValleTra.YKUI
{
    public class YkBarrageSendPage : YKBasePage
    {
        public override void OnShow(ViewData data)
        {
            base.OnShow(data);
            OpenView(YKViewType.BarrageSend, data);
        }
    }
}
