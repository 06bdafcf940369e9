/*
 * Search page that reports the search page and function block to statistics and triggers the UFO
 * block both when shown and when returned to, opening the searching view with the incoming data on
 * show.
 */
using UnityEngine;


namespace ValleTra.YKUI
{
    public  class YKSearchFilmPage : YKBasePage
    {
        public override void OnShow(ViewData data)
        {
            base.OnShow(data);
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowPage("search_pg",string.Empty);
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("function", string.Empty, string.Empty);
            ScriptManager.GetInstance().PanoramaFilterlMgr.TriggerShowUFOBlock();
            OpenView(YKViewType.SearchingView, data);
        }
        

        public override void OnHide()
        {
            base.OnHide();
        }

        public override void OnBack()
        {
            // Reporting runs before base.OnBack here but after base.OnShow in OnShow.
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowPage("search_pg", string.Empty);
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("function", string.Empty, string.Empty);
            ScriptManager.GetInstance().PanoramaFilterlMgr.TriggerShowUFOBlock();
            base.OnBack();
        }
    }
}
