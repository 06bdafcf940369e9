using System;
using UnityEngine;


namespace ValleTra{
	/// <summary>
	/// 权限基类
	/// </summary>
	public class BasePermission : Permission {
		
		public BasePermission() { }
		/// <summary>
		/// 权限创造，自动区分权限平台
		/// </summary>
		/// <returns></returns>
		public static BasePermission Create()
        {
#if UNITY_ANDROID && !UNITY_EDITOR
			return new AndroidBasePermission();
#else
            return new EditorBasePermission();
#endif
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="param"></param>
        public override void Initialize(object param)
        {
	          
        }
		protected override bool CheckPermission(string[] name)
		{
			return true;
		}
		
		protected override void transferPermission(string[] name, PermissionCallback permissionCallback)
		{

		}
		/// <summary> 权限开启
		/// 
		/// </summary>
		/// <param name="permissionname">权限名称(多个权限)</param>
		/// <param name="permissionCallback">成功回调</param>
		public virtual void StartPermission(string[] permissionname, PermissionCallback permissionCallback = null)
        {
            if (!CheckPermission(permissionname))
            {

				transferPermission(permissionname, permissionCallback);
			}
            else
            {
                if (permissionCallback != null)
                {
                    permissionCallback.onGranted();
                }
			}

		}
		/// <summary>
		/// 权限开启
		/// </summary>
		/// <param name="mpermissionname">权限名称(单个权限)</param>
		/// <param name="permissionCallback">成功回调</param>
		public virtual void StartPermission(string mpermissionname, PermissionCallback permissionCallback = null)
        {
			String [] permissionname = { mpermissionname };
			StartPermission(permissionname, permissionCallback);
			
		}

		/// <summary>
		/// 权限获得情况
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public bool GetPermissionSwitch(string name)
        {
			bool is_Get = false;
			string[] permissionname = { name };
			CheckGetPermission(permissionname, ref is_Get);
			return is_Get;
		}

		/// <summary>
		/// 获得权限
		/// </summary>
		/// <param name="permissionname"></param>
		/// <param name="is_Get"></param>
		public virtual void CheckGetPermission(string[] permissionname, ref bool is_Get)
        {
            if (CheckPermission(permissionname))
            {
                is_Get = true;
            }
            else
            {
                is_Get = false;
            }
        }
		/// <summary>
		/// 字符串分割
		/// </summary>
		/// <param name="character"></param>
		/// <returns></returns>
		protected string [] SplitString(string character)
        {
			string[] splitString = character.Split(',');
			return splitString;
        }
		/// <summary>
		/// 字符串拼接
		/// </summary>
		/// <param name="character"></param>
		/// <returns></returns>
		protected string SpliceString(string [] character)
        {
			string spliceString = character[0];
            foreach (var item in character)
            {
                if (item==character[0])
                {
                    continue;
                }
				spliceString = spliceString + "," +item;
            }
			return spliceString;
        }

		/// <summary>
		/// 特权回调类
		/// </summary>
		public class PrivilegeInstance : PermissionCallback
		{
			private IntVoidCallBack privilegeaction;

			public PrivilegeInstance(IntVoidCallBack privilegeaction) { this.privilegeaction = privilegeaction; }
			/// <summary>
			/// 同意
			/// </summary>
			public void onGranted()
			{
				if (privilegeaction != null)
				{
					privilegeaction(0);
				}
			}
			/// <summary>
			/// 拒绝
			/// </summary>
			public void onDenied()
			{
				if (privilegeaction != null)
				{
					privilegeaction(1);
				}
			}
			/// <summary>
			/// 不再询问
			/// </summary>
			public void onNeverAskAgain()
			{
				if (privilegeaction != null)
				{
					privilegeaction(2);
				}
			}
		}
    }
}
