/*
 * Holds the mapping from UFO subpages to statistics page names and the base controller for those
 * subpages. The base controller only tracks visibility: Show marks it Visible, while Hide and
 * Destroy mark it Invisible. Its collider hooks are empty virtual methods.
 */
using System;
using System.Collections.Generic;

namespace ValleTra
{
    public class UFOPageNames
    {
        /// <summary>
        /// Holds one entry; a subpage missing from it has no name here.
        /// </summary>
        public static Dictionary<UFOSubPageNames, string> UFOStatisticDict = new Dictionary<UFOSubPageNames, string> {
            { UFOSubPageNames.UFOLogin,   "vr_fplogin_pg" },
        };
    }

    public class UFOSubPageController
    {
        protected PageVisibleStatus mPageVisStatus;
        // 页面数据状态
        protected PageDataStatus mPageDataSt;

        public PageVisibleStatus PageVisStatus {
            get { return mPageVisStatus; }
        }
        public PageDataStatus PageDataSt {
            // Only exposes mPageDataSt, which this class never assigns.
            get { return mPageDataSt; }
        }

        public virtual void Show(System.Object param, bool bBackFromFilm = false)
        {
            mPageVisStatus = PageVisibleStatus.Visible;
        }

        public virtual void Hide()
        {
            mPageVisStatus = PageVisibleStatus.Invisible;
        }

        public virtual void Destroy()
        {
            mPageVisStatus = PageVisibleStatus.Invisible;
        }

        public virtual void DisableCollider()
        {

        }

        public virtual void EnableCollider()
        {

        }
    }
}
