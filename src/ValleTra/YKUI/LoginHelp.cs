/*
 * Lazily builds one "LoginModule" UI node under the root widget layer and hands out its
 * RectTransform and LoginModuleCtrl through static accessors, each calling LoadObject first when
 * the node is missing. It also stores a page type that callers set and read back.
 */
using UnityEngine;
using ValleTra.GALDELOR;

namespace ValleTra.YKUI
{
	public static class LoginHelp
	{
		
		public static YKPageType LastlastYKPageType
		{
			get
			{
				return LoginHelp.lastYKPageType;
			}
			set
			{
				LoginHelp.lastYKPageType = value;
			}
		}

		
		/// <summary>
		/// Builds only while parentTranform is null; after SetParent the local scale, position and
		/// rotation are reset so the node sits at the layer's origin, whatever world placement it
		/// had.
		/// </summary>
		private static void LoadObject()
		{
			if (LoginHelp.parentTranform == null)
			{
				LoginHelp.parentTranform = new GameObject("LoginModule").AddComponent<RectTransform>();
				LoginHelp.parentTranform.SetParent(YKRootReference.Ins.mUIWidgetLayer);
				LoginHelp.parentTranform.localScale = Vector3.one;
				LoginHelp.parentTranform.localPosition = Vector3.zero;
				LoginHelp.parentTranform.localRotation = Quaternion.identity;
				LoginHelp.loginModule = LoginHelp.parentTranform.gameObject.AddComponent<LoginModuleCtrl>();
				Canvas canvas = LoginHelp.parentTranform.gameObject.AddComponent<Canvas>();
				// With overrideSorting this canvas sorts by its own order 2 instead of inheriting
				// the parent canvas order.
				canvas.overrideSorting = true;
				canvas.sortingOrder = 2;
			}
		}

		
		public static void ChangeParentRotation(Vector3 postion, Quaternion quaternion)
		{
			if (LoginHelp.parentTranform == null)
			{
				LoginHelp.LoadObject();
			}
			LoginHelp.parentTranform.localPosition = postion;
			LoginHelp.parentTranform.localRotation = quaternion;
		}

		
		public static RectTransform LoadParentObject(ref LoginModuleCtrl loginModuleCtrl)
		{
			if (LoginHelp.parentTranform == null)
			{
				LoginHelp.LoadObject();
			}
			// If the cached controller is null, for example after Unity destroyed it, it is read
			// back from the existing node.
			if (LoginHelp.loginModule == null)
			{
				LoginHelp.loginModule = LoginHelp.parentTranform.gameObject.GetComponent<LoginModuleCtrl>();
			}
			loginModuleCtrl = LoginHelp.loginModule;
			return LoginHelp.parentTranform;
		}

		
		public static LoginModuleCtrl GetLoginModuleCtrl()
		{
			if (LoginHelp.loginModule == null)
			{
				LoginHelp.LoadObject();
			}
			return LoginHelp.loginModule;
		}

		
		public static RectTransform GetLoginTransform()
		{
			if (LoginHelp.parentTranform == null)
			{
				LoginHelp.LoadObject();
			}
			return LoginHelp.parentTranform;
		}

		
		private static LoginModuleCtrl loginModule;

		
		private static RectTransform parentTranform = null;

		
		private static YKPageType lastYKPageType;
	}
}
