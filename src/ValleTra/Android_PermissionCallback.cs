using UnityEngine;

namespace ValleTra
{
	/// <summary>
	/// 与安卓交互的权限回调类
	/// </summary>
	public class Android_PermissionCallback : AndroidJavaProxy
    {

		/// <summary>
		/// Set by transferPermission and cleared on every CheckPermission call.
		/// </summary>
		PermissionCallback permissionCallback;
		string _logTag = "Permission";
		/// <summary>
		/// Binds this proxy to the named Java interface; the method names below must match that
		/// interface for Java to invoke them.
		/// </summary>
		public Android_PermissionCallback() : base("com.dordator.vr.permission.PermissionCallback") { }
		/// <summary>
		/// 同意
		/// </summary>
		/// <param name="grant"></param>
		void onGranted(string grant)
		{
			if (permissionCallback!=null)
			{
				permissionCallback.onGranted();
			}
			DordatorLog.LogInfo(_logTag, "被授权========================================");
		}
		/// <summary>
		/// 拒绝
		/// </summary>
		/// <param name="denied"></param>
		/// <param name="granted"></param>
		void onDenied(string denied, string granted)
		{
			DordatorLog.LogError(_logTag, "被拒绝========================================");

		}
		/// <summary>
		/// 不再询问
		/// </summary>
		/// <param name="permissions"></param>
		void onNeverAskAgain(string permissions)
		{
			DordatorLog.LogInfo(_logTag, "不再提示========================================");
		}

		/// <summary>
		/// 设置回调
		/// </summary>
		/// <param name="permissionCallback"></param>
        public void SetCallBack(PermissionCallback permissionCallback)
        {
			this.permissionCallback = permissionCallback;
        }
		/// <summary>
		/// 回调清除
		/// </summary>
        public void ClearCallBack()
        {
			permissionCallback = null;
        }

	}
}
