/*
 * iOS variant that reads ten lens values from pref_ keys in PlayerPrefs on Initialize and again on
 * every app resume, and reports them through the overridden getters. It keeps them in its own
 * private fields, separate from the base class fields of the same names, so the base record and
 * defaults play no part in what these getters return.
 */
using UnityEngine;

namespace ValleTra
{
	public class IOSDeviceAdaptService : DeviceAdaptService, IDeviceAdaptService
	{
		/// <summary>
		/// Start equal to the fallbacks used for the pref_ keys.
		/// </summary>
		private int mAlignment = 0;

		private float mOffset = 0f;

		private float mScreenDistance = 0.045f;

		private float mSeparation = 0.06f;

		private float mCof1 = 0.25f;

		private float mCof2 = 0.001f;

		private float mFovUpper = 75f;

		private float mFovLower = 75f;

		private float mFovInner = 75f;

		private float mFovOuter = 75f;

		public override void Initialize(object param)
		{
			DordatorLog.LogInfo("UNITY", "vr.qy: IOSDeviceAdaptService: Initialize");
			this.UpdateDeviceAdaptInfo();
			// Registered as repeated, so it runs on every resume, not only the first.
			VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.AppResume, delegate(object obj)
			{
				this.UpdateDeviceAdaptInfo();
			}, null, true);
		}

		private void UpdateDeviceAdaptInfo()
		{
			DordatorLog.LogInfo("UNITY", "vr.qy: IOSDeviceAdaptService: UpdateDeviceAdaptInfo");
			float screenDistance = PlayerPrefs.GetFloat("pref_screen_distance", 0.045f);
			float separation = PlayerPrefs.GetFloat("pref_separation", 0.06f);
			int alignment = PlayerPrefs.GetInt("pref_alignment", 0);
			float offset = PlayerPrefs.GetFloat("pref_offset", 0f);
			float coef1 = PlayerPrefs.GetFloat("pref_coef1", 0.25f);
			float coef2 = PlayerPrefs.GetFloat("pref_coef2", 0.001f);
			float fovUpper = PlayerPrefs.GetFloat("pref_fov_upper", 75f);
			float fovLower = PlayerPrefs.GetFloat("pref_fov_lower", 75f);
			float fovInner = PlayerPrefs.GetFloat("pref_fov_inner", 75f);
			float fovOuter = PlayerPrefs.GetFloat("pref_fov_outer", 75f);
			// A zero in any angle or in the separation rejects the whole read and keeps all
			// previous values; e.g. pref_fov_upper saved as 0 keeps the old offset even if
			// pref_offset changed.
			if (fovOuter != 0f && fovUpper != 0f && fovInner != 0f && fovLower != 0f && separation != 0f && (fovOuter != this.mFovOuter || fovUpper != this.mFovUpper || fovInner != this.mFovInner || fovLower != this.mFovLower || separation != this.mSeparation || offset != this.mOffset || screenDistance != this.mScreenDistance || alignment != this.mAlignment || coef1 != this.mCof1 || coef2 != this.mCof2))
			{
				this.mFovOuter = fovOuter;
				this.mFovUpper = fovUpper;
				this.mFovInner = fovInner;
				this.mFovLower = fovLower;
				this.mSeparation = separation;
				this.mOffset = offset;
				this.mScreenDistance = screenDistance;
				this.mAlignment = alignment;
				this.mCof1 = coef1;
				this.mCof2 = coef2;
			}
		}

		public override int GetAlignment()
		{
			return this.mAlignment;
		}

		public override float GetCof1()
		{
			return this.mCof1;
		}

		public override float GetCof2()
		{
			return this.mCof2;
		}

		public override float GetFovInner()
		{
			return this.mFovInner;
		}

		public override float GetFovLower()
		{
			return this.mFovLower;
		}

		public override float GetFovOuter()
		{
			return this.mFovOuter;
		}

		public override float GetFovUpper()
		{
			return this.mFovUpper;
		}

		public override float GetOffset()
		{
			return this.mOffset;
		}

		public override float GetScreenDistance()
		{
			return this.mScreenDistance;
		}

		public override float GetSeparation()
		{
			return this.mSeparation;
		}
	}
}
