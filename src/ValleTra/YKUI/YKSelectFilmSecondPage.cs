/*
 * Second-level select page that keeps its SecondViewData in the page's YKData under the
 * selectFilmSecondPage key, so that leaving and returning reopens the swiper where the user was.
 * OnShow stores the data, OnHide writes the swiper's selected index into it, and OnBack reopens
 * the swiper from it.
 */
using UnityEngine;

namespace ValleTra.YKUI
{
    public class YKSelectFilmSecondPage : YKBasePage
    {
        public void ResetPage()
        {

        }

        public override void OnShow(ViewData data)
        {
            base.OnShow(data);
            // The cast throws if content is not a SecondViewData.
            SecondViewData secondData = (SecondViewData)data.content;
            this.YKData.SaveUIData(YkDataKey.selectFilmSecondPage, secondData);
            SandBoxManager.GetInstance.SetMenuEnable(false);
            OpenView(YKViewType.SecondSwiperView, data);
        }

        public override void OnHide()
        {
            SecondViewData data = this.YKData.GetSaveUIData(YkDataKey.selectFilmSecondPage) as SecondViewData;
            SecondSwiperView view = YKViewManager.GetInstance().GetYKView(YKViewType.SecondSwiperView) as SecondSwiperView;
            // Stores the current swiper index into the saved data so that OnBack reopens at that
            // item; both the saved data and the view must exist, or this throws.
            int index = view.GetNowSelectIndex();
            data.index = index;
            this.YKData.SaveUIData(YkDataKey.selectFilmSecondPage, data);
            base.OnHide();
            SandBoxManager.GetInstance.SetMenuEnable(true);
        }

        public override void OnBack()
        {
            base.OnBack();
            SecondViewData secondData = this.YKData.GetSaveUIData(YkDataKey.selectFilmSecondPage) as SecondViewData;
            // Data that came from an entrance page holds an extraCard; if the proxy no longer has
            // its nav card, the page steps back to the previous page instead of reopening.
            if (secondData != null && secondData.extraCard != null)
            {
                //Load From EntrancePage
                int cardId = secondData.extraCard.cardID;
                PsCard psCard = ProxyServer.Inst.GetNavCard(cardId);
                if (psCard == null)
                {
                    YKPageManager.GetInstance().SwitchToPreviousPage(false);
                    return;
                }
            }
            // Wraps the saved data, index included, so the swiper restores its position.
            ViewData viewData = new ViewData(secondData, YKPageType.None, YKViewType.None);
            OpenView(YKViewType.SecondSwiperView, viewData);
            SandBoxManager.GetInstance.SetMenuEnable(false);
        }
    }
}
