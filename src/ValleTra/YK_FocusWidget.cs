/*
 * An invisible BoxCollider region that reacts only to hover and move-out, used to track whether
 * the user's pointer is inside an area. InitWidget must run first: it caches the collider that
 * SetBoxCollider resizes and registers OnHover and OnOut without any click handler. Each event
 * sets Focus, calls the callback supplied through SetCallBack with this widget, and logs
 * mFocusName.
 */
using UnityEngine;
using VRStandardAssets.Menu;
using DG.Tweening;
using UnityEngine.UI;

namespace ValleTra
{
	/// <summary>
	/// 绑定到事件区域的包围盒
	/// 只响应OnHover和OnMoveOut等事件
	/// 用来区分当前用户焦点范围，以决定是否接受外部跳变事件
	/// 以及切换输入，
	/// 如：退出VR菜单、视频控制条、底部菜单
	/// 菜单输入事件的捕获顺序为
	/// 菜单实体碰撞 -> VR点击 -> 鼠标位置
	/// 菜单实体可结合悬停事件，检测当前用户焦点范围
	/// </summary>
	[RequireComponent(typeof(BoxCollider))]
	public class YK_FocusWidget : YK_BaseConsoleWidget
	{
		private BoxCollider mCollider;
		public string mFocusName = "defalut";
		private bool mFocus = false;
		private OnInputCallBack mHoverCallBack;
		private OnInputCallBack mOutCallBack;

		//用户当前焦点范围
		public bool Focus
		{
			get
			{
				return mFocus;
			}
			set
			{
				mFocus = value;
			}
		}

		protected override void OnDisable()
		{
			// Focus is cleared without calling the out callback, so a region disabled while
			// hovered does not stay focused.
			mFocus = false;
		}

		/// <summary>
		/// Depends on mCollider, which is only set in InitWidget.
		/// </summary>
		public void SetBoxCollider(Vector3 center, Vector3 size)
		{
			mCollider.center = center;
			mCollider.size = size;
		}

		public override void InitWidget(float addWidth = 0f, float addHeight = 0f, bool blockRay = false)
		{
			// 作为一个空间区域没有任何可视部分
			//控制条的背景使用特殊方式绘制，可方便大小切换提示按钮等
			base.InitWidget(0 ,0, true);

			mCollider = GetComponent<BoxCollider>();
			// The blockRay parameter goes to registration here, while the base always receives 0,
			// 0, true.
			VideoPageUtil.YK_SetMenuButtonNoClickUGUI(gameObject, this, OnHover, OnOut, blockRay);

			Focus = false;
		}

		public void SetCallBack(OnInputCallBack c1, OnInputCallBack c2)
		{
			mHoverCallBack = c1;
			mOutCallBack = c2;
		}

		private void OnHover(object param)
		{
			Focus = true;

			if (null != mHoverCallBack)
			{
				mHoverCallBack(this);
			}

			DordatorLog.LogDebug(string.Format("{0} Hover focued={1}", mFocusName, Focus));
		}

		private void OnOut(object param)
		{
			Focus = false;

			if (null != mOutCallBack)
			{
				mOutCallBack(this);
			}
			DordatorLog.LogDebug(string.Format("{0} Out focued={1}", mFocusName, Focus));
		}
	}
}
