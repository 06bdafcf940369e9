/*
 * Page that opens the personal view on show, passing null instead of the incoming view data.
 */
using UnityEngine;

namespace ValleTra.YKUI
{
    public class YKMyPage : YKBasePage
    {
        public override void OnClose()
        {
            base.OnClose();
        }

        public override void OnShow(ViewData data)
        {
            base.OnShow(data);

             

            OpenView(YKViewType.YKMyPage, null);
        }
    }
}
