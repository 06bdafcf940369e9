/*
 * Editor variant: Initialize resets every default to its initial value, drops the brief record and
 * reloads saved values from PlayerPrefs.
 */
using UnityEngine;

namespace ValleTra
{
	public class EditorDeviceAdaptService : DeviceAdaptService, IDeviceAdaptService
	{
		public override void Initialize(object param)
		{
			DordatorLog.LogInfo(YKDebugLogPrefix.s_androidDevice, "AndroidDeviceAdaptService: Initialize");
			this.mFovUpper = 75f;
			this.mFovLower = 75f;
			this.mFovInner = 75f;
			this.mFovOuter = 75f;
			this.mSeparation = 0.06f;
			this.mOffset = 0f;
			this.mScreenDistance = 0.045f;
			this.mAlignment = 0;
			this.mCof1 = 0.25f;
			this.mCof2 = 0.001f;
			this.mBriefInfo = null;
			this.LoadLocalHeadAdaptInfor();
		}
	}
}
