/*
 * Controls a guide view. On creation it positions the view and attaches the view component, wiring
 * its confirm button. While the view is shown, it disables the sandbox box, listens for joystick
 * cancel and main-page nav-list results, and reports a block show. The private HideView stores the
 * guide as shown in prefs before asking the base to hide this view type, and OnHide undoes each
 * subscription and re-enables the box. A confirm click, a back request, a scroll-begin message, or
 * a nav-list done or error with reset each hide the guide; a joystick cancel only records a cancel
 * statistic.
 */
using UnityEngine;
using System;

namespace ValleTra.YKUI
{
    public class BiDislikeGuideCtrl : YKBaseView
    {
        private BiDislikeGuideView _biDislikeGuideView;

        public BiDislikeGuideCtrl() : base()
        {
        }

        public override void OnCreate()
        {
            viewTransform.localPosition = new Vector3(0, 0, 692f);
            // BtnConfirm has to be set by the view's Awake before the next line reads it.
            _biDislikeGuideView = viewGameobject.AddComponent<BiDislikeGuideView>();
            _biDislikeGuideView.BtnConfirm.SetOnSelected(_biDislikeGuideView.BtnConfirm, OnConfirmClicked);
        }

        private void OnConfirmClicked(System.Object param)
        {
            YKStatisticMgr.GetInstance().GetSelectFilmStatistic().ClickDislikeGuideOk();
            HideView();
        }

        private void OnGlobalCancel(System.Object param)
        {
            YKStatisticMgr.GetInstance().GetSelectFilmStatistic().ClickDislikeGuideCancel();
        }

        private void HideView()
        {
            // The flag is written before hiding, so every hide path, not only confirm, persists
            // it.
            PrefsManager.GetInstance.SetBiDislikeGuideShown();
            HideView(YKViewType.BiDislikeGuide);
        }

        public override void OnShow(ViewData data)
        {
            SandBoxManager.GetInstance.SetBoxEnable(false);
            viewGameobject.SetActive(true);
            VRServiceManager.GetMessageService().RegisterMessageReceiver("HandleJoystickCancel", OnGlobalCancel);
            YKStatisticMgr.GetInstance().GetSelectFilmStatistic().OnShowBlock("unlikeDialog", string.Empty, string.Empty);
            // += adds one more handler per call, so a second OnShow without an OnHide in between
            // would run these handlers twice.
            YkDataManager.GetInstance().GetPageData<YKSelectFilmPageData>(YKPageType.MainPage).onNavListDataDone += OnNavListDataDone;
            YkDataManager.GetInstance().GetPageData<YKSelectFilmPageData>(YKPageType.MainPage).onNavListDataError += OnNavListDataError;
        }

        private void OnNavListDataError(Scroll3DData data, bool reset)
        {
            DordatorLog.LogInfo("BiDislikeGuideCtrl", "OnNavListDataError");
            // Only a reset result hides the guide; a result with reset false leaves it open.
            if (reset)
            {
                HideView();
            }
        }

        private void OnNavListDataDone(Scroll3DData data, bool reset)
        {
            DordatorLog.LogInfo("BiDislikeGuideCtrl", "OnNavListDataDone");
            if (reset)
            {
                HideView();
            }
        }

        public override void OnHide()
        {
            SandBoxManager.GetInstance.SetBoxEnable(true);
            viewGameobject.SetActive(false);
            // Each subscription made in OnShow is removed here, keeping show and hide balanced.
            YkDataManager.GetInstance().GetPageData<YKSelectFilmPageData>(YKPageType.MainPage).onNavListDataDone -= OnNavListDataDone;
            YkDataManager.GetInstance().GetPageData<YKSelectFilmPageData>(YKPageType.MainPage).onNavListDataError -= OnNavListDataError;
            VRServiceManager.GetMessageService().UnregisterMessageReceiver("HandleJoystickCancel", OnGlobalCancel);
        }

        public override bool CanSwitchToPreviousPage(bool usedJoystick)
        {
            // Any back request hides the guide and returns false, refusing the switch to the
            // previous page.
            HideView();
            return false;
        }

        public override void OnMessage(UIMessageData msg)
        {
            switch (msg.messageKey)
            {
                // Other message keys are ignored.
                case MessageKey.ScrollBegin:
                    HideView();
                    break;
            }
        }

        public override string AbName
        {
            get { return "yk_launcherTitleC"; }
        }

        public override string AssetName
        {
            get { return "launcherModuleAIguide"; }
        }
    }
}
