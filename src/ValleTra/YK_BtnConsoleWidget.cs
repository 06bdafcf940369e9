/*
 * A UGUI button widget that registers its click, hover and move-out handlers on the background
 * collider object through VideoPageUtil, then passes each event on to the matching public delegate
 * field when one is set. Hover sets Focus, shows the hover text, the hover graphics and, when
 * ToggleButtonBg is true, the background, and raises the icon alpha to 1. Move-out undoes these:
 * it hides them and dims the icon to alpha 0.6. EnableBtn works through the MenuButton cached
 * during registration, so it only changes the button after SetMenuButtonUGUIWithCollider has run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra
{
	/// <summary>
	/// 带UGUI按钮控件
	/// </summary>
	public class YK_BtnConsoleWidget : YK_BaseConsoleWidget
	{
		//该属性表示这个按钮处于禁用状态时是否允许一起禁用掉 
		//比如控制条部分的UI按钮允许这样反馈
		//但是底部菜单的按钮比较冗余因此按钮的ON/OFF交给程序处理
		public virtual bool ToggleButtonBg { get { return true;} }

		//Collider added for the YK_BtnConsoleWidget
		public GameObject m_bgCollider;
		public Collider m_bgColliderCom;

		//Button buttonbg image
		public Image m_buttonBg;

		private bool mFocus = false;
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

		//Hover text UGUI
		public Text m_hoverText;

		/// <summary>
		/// Turned on and off together with the hover text by ShowTips, which loops over this list
		/// without a null check, so it has to be assigned.
		/// </summary>
		public List<MaskableGraphic> mHoverUIs;

		public GameObject mTipsObject;
		//Normal mode text
		public Text m_btnText;

		public Image m_icon;

		/// <summary>
		/// The parameters are not used: registration always adds 34 to the width and height, does
		/// not block rays, and starts with tips hidden and the icon dimmed.
		/// </summary>
		public override void InitWidget(float addWidth = 0f, float addHeight = 0f, bool blockRay = true)
		{
			ShowTips(false);
			SetMenuButtonUGUIWithCollider(null, false, 34f, 34f);

			ChangeIconStatus(false);
		}

		public override void ResetUI()
		{
			ChangeIconStatus(false);
		}

		protected Vector3 mDefaultTabPos = Vector3.zero;
		protected const float mDefaultTabOffsetX = 0.68f;

		// ugui button- can't NOT bind bgcollider.
		public void SetMenuButtonUGUIWithCollider(object param = null, bool isBlockRay = true, float fAddWidth = 0f, float fAddHeight = 0f)
		{
			if (null == m_bgCollider)
			{
				Debug.LogError("## SetMenuButtonUGUIWithCollider m_bgCollider isn't set ##");
			}
			VideoPageUtil.YK_SetMenuButtonUGUI(m_bgCollider, param, OnClick, OnHover, OnMoveOut, isBlockRay, fAddWidth, fAddHeight);
			// EnableBtn uses this cached MenuButton; until this line has run, EnableBtn can only
			// hide the tips.
			m_menuButton = m_bgCollider.GetComponent<MenuButton>();
		}

		private MenuButton m_menuButton;
		public void SetMenuButtonNoClickUGUI(object param, bool isBlockRay)
		{
			VideoPageUtil.YK_SetMenuButtonNoClickUGUI(m_bgCollider, param, OnHover, OnMoveOut, isBlockRay);
		}

		private Collider m_collider;

		public void SetActiveButton(object param, bool isBlockRay)
		{
			// The isBlockRay argument is not passed on; true is always used.
			VideoPageUtil.SetActiveButton(m_bgCollider, param, OnActiveClick, OnActiveClickCancle, true);
		}

		//---------------------------
		//回调列表
		public YKButtonEvent onBtnClick = null;

		public YKButtonEvent onBtnHover = null;

		public YKButtonEvent onBtnMoveOut = null;

		public ActiveButton.HandleCallBack onBtnActiveClick = null;
		public ActiveButton.HandleCallBack onBtnActiveCancle = null;

		public ObjectDelegate onUpdateAppearance = null;

		/// <summary>
		/// Enabling also unfreezes the button and disabling freezes it. Disabling also hides the
		/// tips, so no hover visuals stay on a disabled button.
		/// </summary>
		public virtual void EnableBtn(bool enable)
		{
			if (null != m_menuButton)
			{
				m_menuButton.EnableMenuButton(enable);

				m_menuButton.FreezeMenuButton(!enable);
			}

			if (!enable)
			{
				ShowTips(false);
			}
		}


		protected virtual void OnClick(object param)
		{
			if (null != onBtnClick)
			{
				onBtnClick(this, param);
			}
		}

		protected virtual void OnHover(object param)
		{
			if (null != onBtnHover)
			{
				onBtnHover(this, param);
			}

			// Focus is set after the user callback, so onBtnHover still sees the previous value.
			Focus = true;

			ShowTips(true);
			ChangeIconStatus(true);
		}

		public virtual void ShowTips(bool show)
		{
			if (null != m_hoverText)
			{
				m_hoverText.enabled = show;
			}

			for (int i = 0; i < mHoverUIs.Count; ++i)
			{
				mHoverUIs[i].enabled = show;
			}

			if (null != m_buttonBg)
			{
				// Subclasses that return false leave the background's on/off state to other code.
				if (ToggleButtonBg)
					m_buttonBg.enabled = show;
			}
		}

		/// <summary>
		/// Static form usable on any widget. It toggles the Image on the widget's own GameObject
		/// rather than m_buttonBg, and sets the icon alpha to 1 when selected or 0.6 when not, the
		/// same as ChangeIconStatus.
		/// </summary>
		public static void ChangeBtnStatus(YK_BtnConsoleWidget btn, bool select)
		{
			if (null == btn)
			{
				return;
			}

			//change background
			Image bg = btn.GetComponent<Image>();
			if (null != bg)
			{
				bg.enabled = select;
			}

			if (null != btn.m_icon)
			{
				Color c = btn.m_icon.color;
				if (select)
				{
					c.a = 1;
				}
				else
				{
					c.a = 0.6f;
				}
				btn.m_icon.color = c;	
			}
		}

		/// <summary>
		/// The icon dims before the callback, but Focus is cleared last, so onBtnMoveOut still sees
		/// Focus as true.
		/// </summary>
		public virtual void OnMoveOut(object param)
		{
			ChangeIconStatus(false);
			if (null != onBtnMoveOut)
			{
				onBtnMoveOut(this, param);
			}

			ShowTips(false);

			Focus = false;
		}

		private void ChangeIconStatus(bool select)
		{
			if (null != m_icon)
			{
				Color c = m_icon.color;
				if (select)
				{
					c.a = 1;
				}
				else
				{
					c.a = 0.6f;
				}
				m_icon.color = c;	
			}
		}

		protected virtual void OnActiveClick(object param)
		{
			if (null != onBtnActiveClick)
			{
				onBtnActiveClick(param);
			}
		}

		protected virtual void OnActiveClickCancle(object param)
		{
			if (null != onBtnActiveCancle)
			{
				onBtnActiveCancle(param);
			}
		}

		/// <summary>
		/// Only forwards to onUpdateAppearance; the widget passed in does not have to be this one.
		/// </summary>
		public void UpdateAppearance(YK_BtnConsoleWidget widget, object param)
		{
			if (null != onUpdateAppearance)
			{
				onUpdateAppearance(widget, param);
			}	
		}
	}
}
