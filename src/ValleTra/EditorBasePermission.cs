/*
 * Adds nothing to BasePermission, so CheckPermission always returns true and StartPermission calls
 * onGranted directly.
 */
using UnityEngine;

namespace ValleTra{
    /// <summary>
    /// Editor平台的权限
    /// </summary>
	public class EditorBasePermission : BasePermission
    {
		public EditorBasePermission() { }
		

	}
}
