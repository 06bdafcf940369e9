/*
 * Routes toast requests to the WorldPosTipManager that registers itself as Toast3D. A toast tied
 * to a page shows only while that page is current and replaces any toast already up; a toast with
 * no page shows at once if nothing is up or it is forced, otherwise it waits in a queue. When a
 * toast ends, OnClosedToast clears the current one and shows the next queued toast.
 */
using System.Collections.Generic;
using UnityEngine;
using ValleTra.YKUI;

namespace ValleTra
{
    public class Toast
    {
        private YKPageType _pageType;
        private string mText;
        private ToastStyleEnum mStyle;

        public Toast(YKPageType pageName = YKPageType.None)
        {
            _pageType = pageName;
        }

        public YKPageType PageType
        {
            get { return _pageType; }
        }

        public string Text
        {
            get { return mText; }
        }

        public ToastStyleEnum Style
        {
            get { return mStyle; }
        }

        /// <summary>
        /// Text and style are stored before handing the toast over, because the manager reads them
        /// when displaying it.
        /// </summary>
        public void Show(string text, bool force = false, ToastStyleEnum style = ToastStyleEnum.Normal)
        {
            DordatorLog.LogInfo("UNITY", "Toast.show:text = ", text);
            mText = text;
            mStyle = style;
            ToastManager.GetInstance().ShowToast(this, force);
        }

        public void Hide()
        {
            ToastManager.GetInstance().CloseToast(this);
        }
    }

    public class ToastManager
    {
        public static ToastManager mInstance = null;

        /// <summary>
        /// The toast on screen, compared by reference in CloseToast.
        /// </summary>
        private Toast mToast;
        private bool mIsShowing;
        public WorldPosTipManager Toast3D;
        /// <summary>
        /// First-in, first-out queue of page-less toasts waiting for the display.
        /// </summary>
        private List<Toast> mGlobalToasts = new List<Toast>();
        private bool _toastEnable = true;

        public bool ToastEnable
        {
            set
            {
                DordatorLog.LogDebug("UNITY", string.Format("ToastManager set ToastEnable = ({0})", value));
                _toastEnable = value;
            }
        }

        public static ToastManager GetInstance()
        {
            if (mInstance == null)
            {
                mInstance = new ToastManager();
            }
            return mInstance;
        }

        public void ShowToast(Toast toast, bool force = false)
        {
            // While disabled, requests are dropped, not queued.
            if (!_toastEnable)
            {
                DordatorLog.LogError("UNITY", "ToastManager.ShowToast:toastEnable = false", false);
                return;
            }

            // Toast3D stays unset until the toast prefab has loaded, so earlier requests are
            // dropped.
            if (Toast3D == null || toast == null)
            {
                DordatorLog.LogError("UNITY", "ToastManager.ShowToast:toast = null ToastManager is Null", false);
                return;
            }

            DordatorLog.LogInfo("UNITY", "ToastManager.ShowToast:toast.PageName = ", toast.PageType);

            if (toast.PageType != YKPageType.None)
            {
                // A page toast for a page that is not current is dropped; if another toast is up
                // it is closed instantly and this one shown with no fade-in, otherwise it fades in
                // over 0.5 seconds.
                if (YKPageManager.GetInstance().GetCurrentPageType() == toast.PageType)
                {
                    if (mIsShowing)
                    {
                        mToast = toast;
                        if (Toast3D != null)
                        {
                            Toast3D.Close3DToast(0f);
                            ShowToast3D(toast, 0f);
                        }
                    }
                    else
                    {
                        mToast = toast;
                        if (Toast3D != null)
                        {
                            ShowToast3D(toast, 0.5f);
                            mIsShowing = true;
                        }
                    }
                }
            }
            else if (!mIsShowing || force)
            {
                // Idle or forced: shown now without closing the current toast first, as
                // Show3DToast restarts the display itself.
                mToast = toast;
                mIsShowing = true;
                ShowToast3D(toast, 0.5f);
            }
            else
            {
                mGlobalToasts.Add(toast);
            }
        }

        public void CloseToast(Toast toast)
        {
            // Only the current page toast closes here; page-less toasts end when the auto-close in
            // WorldPosTipManager calls OnClosedToast.
            if (mToast == toast && toast.PageType != YKPageType.None)
            {
                if (YKPageManager.GetInstance().GetCurrentPageType() == toast.PageType)
                {
                    if (Toast3D != null)
                    {
                        Toast3D.Close3DToast(0f);
                    }
                }
                else if (Toast3D != null)
                {
                    Toast3D.Close3DToast(0f);
                }
                OnClosedToast();
            }
        }

        public void OnClosedToast()
        {
            mToast = null;
            mIsShowing = false;
            // mIsShowing is cleared first so ShowToast displays the queued toast instead of
            // queuing it again; it is removed from the queue afterwards, even if ShowToast dropped
            // it.
            if (mGlobalToasts.Count > 0)
            {
                ShowToast(mGlobalToasts[0], false);
                mGlobalToasts.RemoveAt(0);
            }
        }

        public void OnClosed()
        {
            // The queue is emptied first so the following OnClosedToast has nothing to show.
            mGlobalToasts.Clear();
            if (mIsShowing && Toast3D != null)
            {
                Toast3D.Close3DToast(0f);
            }
            OnClosedToast();
        }

        private void ShowToast3D(Toast toast, float fadeinTime = 0.5f)
        {
            if (Toast3D == null)
            {
                Debug.LogError("## Toast3D is null ##");
            }
            else
            {
                Toast3D.Show3DToast(toast.Text, fadeinTime, toast.Style);
            }
        }
    }
}
