/*
 * Base inspector data for video consoles: the setting button, its focus widget and panel root,
 * plus the navigation and swiper roots and the console's focus widgets. ResetUI resets the setting
 * button and is virtual, so derived data can reset more widgets.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ValleTra.VideoModule
{
    public class YKBaseConsoleUIData : MonoBehaviour
    {

        #region 设置按钮 弹出设置
        [Header("## Setting Root ##")]
        public YK_BtnConsoleWidget mSettingBtn;
        public YK_FocusWidget mSettingFocus;

        /// <summary>
        /// 设置栏目
        /// </summary>
        public GameObject mSettingRoot;

        #endregion

        #region 切换剧集 + 切换视频

        public Transform mTopNavBarRootTrs; // 顶部通栏的根节点
        public Transform mSwiperViewRootTrs; // 切换视频视图挂载的根节点
        public List<YK_FocusWidget> mConsoleFocusWidgets; // ui面板包括的基本按钮

        #endregion

        public virtual void ResetUI()
        {
            ResetBaseConsoleWidget(mSettingBtn);
        }

        #region 内部方法
        /// <summary>
        /// An unassigned widget is skipped instead of being reset.
        /// </summary>
        protected void ResetBaseConsoleWidget(YK_BaseConsoleWidget widget)
        {
            if (widget != null)
            {
                widget.ResetUI();
            }
        }
        #endregion
    }
}
