/*
 * Unity component that shows and hides three optional Text tips (play, live and error) and moves
 * itself under a given transform. Each show method does nothing when its Text reference is unset,
 * and Reset, which ShutDown calls, hides the play and error tips and clears the live text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.VideoModule
{
    public class YKVideoScreenTipsPanel : MonoBehaviour, IVideoScreenTips, IVideoUIPanelBase
    {
        private Transform mParent;
        public Text mPlayTips;
        public Text mLiveTips;
        public Text mErrorTips;

        /// <summary>
        /// Reparents only when the target transform differs from the current one; passing true
        /// keeps the panel's world position, rotation and scale.
        /// </summary>
        public void OnSetToParentUI(Transform trs, bool isOriginRoot)
        {
            if (mParent == null || mParent != trs)
            {
                mParent = trs;
                this.transform.SetParent(mParent, true);
            }
        }

        /// <summary>
        /// Unlike the other tips, this always enables the live text, even when given an empty
        /// string.
        /// </summary>
        public void ShowLiveTips(string tipText)
        {
            if (mLiveTips != null)
            {
                mLiveTips.enabled = true;
                mLiveTips.text = tipText;
            }
        }

        public void ShowVideoUIRoot(bool show)
        {

        }


        public void ShowErrorTips(bool show, string tipText)
        {
            if (mErrorTips != null)
            {
                mErrorTips.enabled = show;
                mErrorTips.text = tipText;
            }
        }

        public void ShowPlayTips(bool show)
        {
            if (mPlayTips != null)
            {
                mPlayTips.enabled = show;
            }
        }

        public bool IsShowErrorTips()
        {
            return mErrorTips.enabled;
        }

        public void Reset()
        {
            ShowPlayTips(false);
            ShowErrorTips(false, string.Empty);
            ShowLiveTips(string.Empty);
        }

        public void ShutDown()
        {
            Reset();
        }
    }


}
