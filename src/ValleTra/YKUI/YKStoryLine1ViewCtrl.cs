/*
 * A view with empty create, show and refresh steps that names yk_InteractiveVideo and
 * InteractiveVideoStoryline1 as its bundle and asset; OnClickClose returns to the previous page.
 */
using DG.Tweening;
using static ValleTra.DordatorVideo;
using UIEffectTools_QY;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    public class YKStoryLine1ViewCtrl : YKBaseView
    {
        public override void OnCreate()
        {
        }

        public override void OnShow(ViewData data)
        {
        }

        void RefreshData(int ret, object param)
        {
        }

        private void OnClickClose(object btn)
        {
            base.SwitchToPreviousPage();
        }

        public override string AbName
        {
            get { return "yk_InteractiveVideo"; }
        }

        public override string AssetName
        {
            get { return "InteractiveVideoStoryline1"; }
        }
    }
}
