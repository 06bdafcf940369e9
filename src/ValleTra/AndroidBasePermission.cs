/*
 * Android side of BasePermission. Initialize must run first: it resolves the Java class through
 * JNICallUtili and creates the single callback proxy that the other two methods use.
 * CheckPermission and transferPermission pass the current activity and the permission names joined
 * with commas to the Java statics hasPermissions and requestPermissions.
 */
using UnityEngine;
namespace ValleTra
{
    /// <summary>安卓平台权限类
    /// </summary>
    public class AndroidBasePermission : BasePermission
    {
        AndroidJavaClass cls;

        Android_PermissionCallback android_PermissionCallback;
        string _logTag = "Permission";
		public AndroidBasePermission() { }
        public override void Initialize(object param)
        {
            // Looks up the same class a second time just to write it to the error log.
            Debug.LogError("JNICallUtili" + JNICallUtili.GetClass("com.dordator.vr.permission.QYPermission"));
            cls = JNICallUtili.GetClass("com.dordator.vr.permission.QYPermission");
            android_PermissionCallback = new Android_PermissionCallback();
        }
		protected override bool CheckPermission(string[] name)
        {
            // Clears any callback left from an earlier request before the check.
            // transferPermission then sets a new one only if the check fails.
            android_PermissionCallback.ClearCallBack();
            bool is_Check = false;
			// is_Check is passed by ref and stays false unless the call writes a result into it.
			JNICallUtili.CallStaticMethod<bool>(ref is_Check, cls, "hasPermissions", JNICallUtili.ConnectToActivity(), SpliceString(name));
            DordatorLog.LogDebug(_logTag, "cls: " + cls);
            DordatorLog.LogDebug(_logTag, "is_Check: " + is_Check);
            return is_Check;
        }
		protected override void transferPermission(string[] name, PermissionCallback permissionCallback)
        {            
            // The callback is attached before the Java request starts, so the proxy already holds
            // it by the time it is passed to requestPermissions.
            android_PermissionCallback.SetCallBack(permissionCallback);
			JNICallUtili.CallStaticMethod(cls, "requestPermissions", JNICallUtili.ConnectToActivity(), SpliceString(name), android_PermissionCallback);
            DordatorLog.LogDebug(_logTag, "cls: " + cls);
        }
    }
}
