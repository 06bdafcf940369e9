/*
 * History page: each show and each back reports the history page and function block to statistics,
 * and on show it picks the history view or the empty-history view from the login state and the
 * history page data.
 */
using UnityEngine;

namespace ValleTra.YKUI
{
    public class YKHistoryPage : YKBasePage
    {
        public override void OnShow(ViewData data)
        {
            base.OnShow(data);
            MyStatistics();
            var pagedata = this.GetCurrentPageYKData();
            // 登录页 -> 历史
            if (VRServiceManager.GetLoginService().IsLogin())
            {
                OpenView(YKViewType.HistoryView, data); //历史中心，已登录
            }
            else if (pagedata._guideMethod)
            {
                OpenView(YKViewType.HistoryView, data);
            }
            else
            {
                // Reached only when the user is not logged in and the data's guide flag is false.
                OpenView(YKViewType.NoHistoryView, data);
            }
        }

        /// <summary>
        /// 返回上级界面
        /// </summary>
        public override void OnBack()
        {
            // Statistics run before base.OnBack, so a report is sent on every return to this page.
            MyStatistics();
            base.OnBack();
        }


        private void MyStatistics()
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowPage("history_pg", string.Empty);
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("function", string.Empty, string.Empty);
            ScriptManager.GetInstance().PanoramaFilterlMgr.TriggerShowUFOBlock();
        }

        public YKHistoryPageData GetCurrentPageYKData()
        {
            // Always reads the HistoryPage slot; the `as` cast gives null if that slot holds
            // another type.
            return YkDataManager.GetInstance().GetPageData(YKPageType.HistoryPage) as YKHistoryPageData;
        }

    }
}
