/*
 * Abstract base that declares the permission status codes and the hooks each platform implements.
 * The codes 0, 1 and 2 match the values PrivilegeInstance passes for granted, denied and never ask
 * again.
 */
namespace ValleTra
{
/// <summary>权限设置</summary>

   public  abstract class Permission {    
	   //权限状态
        public const int Permission_Granted = 0;
        public const int Permission_Denied = 1;
		public const int Permission_NeverAsk = 2;
		protected Permission() { }
		
        public abstract void Initialize(object param);
        
		
		//检查权值
        protected abstract bool CheckPermission(string[] name);
		//传递权限
		protected abstract void transferPermission(string[] name, PermissionCallback permissionCallback);
	}
}
