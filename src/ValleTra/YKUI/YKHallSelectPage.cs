/*
 * Page that, after the base show logic, opens the hall select view with the same view data.
 */
using UnityEngine;


namespace ValleTra.YKUI
{
    public class YKHallSelectPage : YKBasePage
    {
        public override void OnShow(ViewData data)
        {
            base.OnShow(data);
            OpenView(YKViewType.HallAllSelect, data);
        }
    }
}
