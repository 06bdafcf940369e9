/*
 * Keeps one device-adaptation record (screen distance, lens spacing, alignment, offset, two
 * coefficients, four view angles, plus supportPress, headId and pic), saves it in PlayerPrefs and
 * hands it to platform subclasses. LoadLocalHeadAdaptInfor rebuilds the held record from saved
 * values, falling back to the protected default fields, which subclasses may reset in Initialize
 * before loading. SetCureentDeviceInfor always saves the name and brief record. It replaces,
 * patches, reports and saves the detailed record only when it differs field by field from the held
 * one. The getters here return fixed constants, not the held record.
 */
using System;
using System.Text;
using UnityEngine;

namespace ValleTra
{
	public class DeviceAdaptService : IDeviceAdaptService
	{
		/// <summary>
		/// These protected defaults are the fallbacks read by LoadLocalHeadAdaptInfor and the
		/// values UseDefaultValue writes; subclasses may overwrite them before loading.
		/// </summary>
		protected float mSeparation = 0.06f;

		protected float mOffset = 0.0f;

		/// <summary>
		/// Multiplied by 1000 and truncated to int when put into the record, so 0.045 is kept as
		/// 45.
		/// </summary>
		protected float mScreenDistance = 0.045f;

		protected int mAlignment = 0;

		/// <summary>
		/// Both coefficients go into the record unscaled, unlike the distances and offset.
		/// </summary>
		protected float mCof1 = 0.25f;

		protected float mCof2 = 0.001f;

		/// <summary>
		/// The four angles are truncated to int in the record.
		/// </summary>
		protected float mFovUpper = 75f;

		protected float mFovLower = 75f;

		protected float mFovInner = 75f;

		protected float mFovOuter = 75f;

		private int mSupportPress = 0;

		/// <summary>
		/// Null until LoadLocalHeadAdaptInfor or SetCureentDeviceInfor assigns it; callers of
		/// GetCurHeadInfor get this same object, not a copy.
		/// </summary>
		protected DordatorVideo.HeadadaptsInfo mHeadadaptData = null;

		private int mHeadId = -1;

		protected DordatorVideo.HeadadaptBriefInfo mBriefInfo = null;

		private string mPic = string.Empty;

		/// <summary>
		/// PlayerPrefs keys: the dbf_ keys hold the brief record, the dbi_ keys the detailed one.
		/// </summary>
		private const string dbf_count = "dbf_count";

		private const string dbf_id = "dbf_id";

		private const string dbf_initial = "dbf_initial";

		private const string dbf_name = "dbf_name";

		private const string dbi_screendis = "dbi_screendis";

		private const string dbi_lenssp = "dbi_lenssp";

		private const string dbi_alignment = "dbi_alignment";

		private const string dbi_offset = "dbi_offset";

		private const string dbi_k1 = "dbi_k1";
		private const string dbi_k2 = "dbi_k2";
		private const string dbi_andleup = "dbi_andleup";
		private const string dbi_andledown = "dbi_andledown";
		private const string dbi_andlein = "dbi_andlein";
		private const string dbi_andleout = "dbi_andleout";
		private const string dbi_supportpress = "dbi_supportpress";
		private const string dbi_headid = "dbi_headid";
		private const string dbi_pic = "dbi_pic";

		/// <summary>
		/// Set whenever the held record is loaded or replaced; nothing in this class clears or
		/// reads it.
		/// </summary>
		protected bool NeedUpdateDeviceAdapt = true;

		protected string mDeviceName = string.Empty;

		public string DeviceName
		{
			get
			{
				return this.mDeviceName;
			}
		}

		/// <summary>
		/// The editor variant when running in the editor, else the Android variant.
		/// </summary>
		public static DeviceAdaptService Create()
		{
			return Application.isEditor ? (DeviceAdaptService)new EditorDeviceAdaptService() : new AndroidDeviceAdaptService();
		}

		/// <summary>
		/// True only when both records are non-null and all thirteen fields match exactly; floats
		/// compare with !=, so k1 0.25 against 0.2500001 counts as different. A null on either side
		/// gives false, so the first SetCureentDeviceInfor after construction always takes the
		/// replace path.
		/// </summary>
		private bool CheckEqual(DordatorVideo.HeadadaptsInfo left, DordatorVideo.HeadadaptsInfo right)
		{
			if (left == null || right == null)
			{
				return false;
			}
			bool result;
			if (left.screenDistance != right.screenDistance)
			{
				result = false;
			}
			else if (left.lensSpacing != right.lensSpacing)
			{
				result = false;
			}
			else if (left.alignment != right.alignment)
			{
				result = false;
			}
			else if (left.offset != right.offset)
			{
				result = false;
			}
			else if (left.k1 != right.k1)
			{
				result = false;
			}
			else if (left.k2 != right.k2)
			{
				result = false;
			}
			else if (left.andleUp != right.andleUp)
			{
				result = false;
			}
			else if (left.andleDown != right.andleDown)
			{
				result = false;
			}
			else if (left.andleIn != right.andleIn)
			{
				result = false;
			}
			else if (left.andleOut != right.andleOut)
			{
				result = false;
			}
			else if (left.supportPress != right.supportPress)
			{
				result = false;
			}
			else if (left.headId != right.headId)
			{
				result = false;
			}
			else
			{
				// A null picture matches only another null picture.
				result = string.Equals(left.pic, right.pic);
			}
			return result;
		}

		/// <summary>
		/// Reuses the existing record object if there is one, so holders of it see the new values.
		/// Each unsaved key falls back to the current defaults with the same scaling as
		/// UseDefaultValue. The brief record, by contrast, is always a new object, with id "-1",
		/// count 0 and name "UNKNOWN" when nothing was saved.
		/// </summary>
		protected void LoadLocalHeadAdaptInfor()
		{
			if (this.mHeadadaptData == null)
			{
				this.mHeadadaptData = new DordatorVideo.HeadadaptsInfo();
			}
			this.mHeadadaptData.screenDistance = PlayerPrefs.GetInt(dbi_screendis, (int)(this.mScreenDistance * 1000f));
			this.mHeadadaptData.lensSpacing = PlayerPrefs.GetInt(dbi_lenssp, (int)(this.mSeparation * 1000f));
			this.mHeadadaptData.alignment = PlayerPrefs.GetInt(dbi_alignment, this.mAlignment);
			this.mHeadadaptData.offset = PlayerPrefs.GetFloat(dbi_offset, this.mOffset * 1000f);
			this.mHeadadaptData.k1 = PlayerPrefs.GetFloat(dbi_k1, this.mCof1);
			this.mHeadadaptData.k2 = PlayerPrefs.GetFloat(dbi_k2, this.mCof2);
			this.mHeadadaptData.andleUp = PlayerPrefs.GetInt(dbi_andleup, (int)this.mFovUpper);
			this.mHeadadaptData.andleDown = PlayerPrefs.GetInt(dbi_andledown, (int)this.mFovLower);
			this.mHeadadaptData.andleIn = PlayerPrefs.GetInt(dbi_andlein, (int)this.mFovInner);
			this.mHeadadaptData.andleOut = PlayerPrefs.GetInt(dbi_andleout, (int)this.mFovOuter);
			this.mHeadadaptData.supportPress = PlayerPrefs.GetInt(dbi_supportpress, this.mSupportPress);
			this.mHeadadaptData.headId = PlayerPrefs.GetInt(dbi_headid, this.mHeadId);
			this.mHeadadaptData.pic = PlayerPrefs.GetString(dbi_pic, this.mPic);
			this.NeedUpdateDeviceAdapt = true;
			this.mBriefInfo = new DordatorVideo.HeadadaptBriefInfo();
			this.mBriefInfo.id = PlayerPrefs.GetString("dbf_id", "-1");
			this.mBriefInfo.count = PlayerPrefs.GetInt("dbf_count", 0);
			this.mBriefInfo.initial = PlayerPrefs.GetString("dbf_initial", string.Empty);
			this.mBriefInfo.name = PlayerPrefs.GetString("dbf_name", "UNKNOWN");
			this.mDeviceName = PlayerPrefs.GetString("dbf_devicename", string.Empty);
			DordatorLog.LogInfo(YKDebugLogPrefix.s_androidDevice, string.Format("LoadLocalHeadAdaptInfor() id={0},andleup={1}", this.mHeadadaptData.headId, this.mHeadadaptData.andleUp));
		}

		public DordatorVideo.HeadadaptBriefInfo GetCurrentBriefInfor()
		{
			return this.mBriefInfo;
		}

		public DordatorVideo.HeadadaptsInfo GetCurHeadInfor()
		{
			return this.mHeadadaptData;
		}

		public void SetCureentDeviceInfor(DordatorVideo.HeadadaptBriefInfo briefInfo, DordatorVideo.HeadadaptsInfo deviceInfo, string deviceName)
		{
			// The name is saved before the null check, so it is stored even when the call is
			// rejected.
			this.mDeviceName = deviceName;
			PlayerPrefs.SetString("dbf_devicename", this.mDeviceName);
			if (briefInfo == null || deviceInfo == null)
			{
				DordatorLog.LogError(YKDebugLogPrefix.s_androidDevice, "SetCureentDeviceInfor() briefInfo==null || deviceInfo==null", false);
				return;
			}
			DordatorLog.LogInfo(YKDebugLogPrefix.s_androidDevice, "SetCureentDeviceInfor() Try save information");
			this.mBriefInfo = briefInfo;
			PlayerPrefs.SetString("dbf_id", this.mBriefInfo.id);
			PlayerPrefs.SetInt("dbf_count", this.mBriefInfo.count);
			PlayerPrefs.SetString("dbf_initial", this.mBriefInfo.initial);
			PlayerPrefs.SetString("dbf_name", this.mBriefInfo.name);
			// An identical record leaves the detailed data, the hook and its saved values
			// untouched; only the brief data and name were written.
			if (!this.CheckEqual(deviceInfo, this.mHeadadaptData))
			{
				// The caller's object becomes the held record, so UseDefaultValue below edits that
				// same object.
				this.mHeadadaptData = deviceInfo;
				this.NeedUpdateDeviceAdapt = true;
				// A zero in any angle or in lens spacing resets every field to the defaults, not
				// just the zero one; e.g. andleUp 0 with headId 7 also turns headId into -1.
				if (this.mHeadadaptData.andleUp == 0 || this.mHeadadaptData.andleDown == 0 || this.mHeadadaptData.andleIn == 0 || this.mHeadadaptData.andleOut == 0 || this.mHeadadaptData.lensSpacing == 0)
				{
					this.UseDefaultValue();
					// The logged values are those after the reset.
					DordatorLog.LogError(YKDebugLogPrefix.s_androidDevice, string.Format("SetCureentDeviceInfor() up={0}，down={1},in={2},out={3},len={4}", new object[]
					{
						this.mHeadadaptData.andleUp,
						this.mHeadadaptData.andleDown,
						this.mHeadadaptData.andleIn,
						this.mHeadadaptData.andleOut,
						this.mHeadadaptData.lensSpacing
					}), false);
					this.UpdateDeviceAdaptInfo();
				}
				else
				{
					this.UpdateDeviceAdaptInfo();
				}
				// Saving comes after the reset, so a later LoadLocalHeadAdaptInfor reads back the
				// defaults rather than the zeros.
				PlayerPrefs.SetInt(dbi_screendis, this.mHeadadaptData.screenDistance);
				PlayerPrefs.SetInt(dbi_lenssp, this.mHeadadaptData.lensSpacing);
				PlayerPrefs.SetInt(dbi_alignment, this.mHeadadaptData.alignment);
				PlayerPrefs.SetFloat(dbi_offset, this.mHeadadaptData.offset);
				PlayerPrefs.SetFloat(dbi_k1, this.mHeadadaptData.k1);
				PlayerPrefs.SetFloat(dbi_k2, this.mHeadadaptData.k2);
				PlayerPrefs.SetInt(dbi_andleup, this.mHeadadaptData.andleUp);
				PlayerPrefs.SetInt(dbi_andledown, this.mHeadadaptData.andleDown);
				PlayerPrefs.SetInt(dbi_andlein, this.mHeadadaptData.andleIn);
				PlayerPrefs.SetInt(dbi_andleout, this.mHeadadaptData.andleOut);
				PlayerPrefs.SetInt(dbi_supportpress, this.mHeadadaptData.supportPress);
				PlayerPrefs.SetInt(dbi_headid, this.mHeadadaptData.headId);
				PlayerPrefs.SetString(dbi_pic, this.mHeadadaptData.pic);
				DordatorLog.LogInfo(YKDebugLogPrefix.s_androidDevice, "SetCureentDeviceInfor() Refresh Now");
			}
		}

		/// <summary>
		/// Writes into the held record in place; SetCureentDeviceInfor has already assigned a
		/// non-null one before calling this.
		/// </summary>
		private void UseDefaultValue()
		{
			this.mHeadadaptData.screenDistance = (int)(this.mScreenDistance * 1000f);
			this.mHeadadaptData.lensSpacing = (int)(this.mSeparation * 1000f);
			this.mHeadadaptData.alignment = this.mAlignment;
			this.mHeadadaptData.offset = this.mOffset * 1000f;
			this.mHeadadaptData.k1 = this.mCof1;
			this.mHeadadaptData.k2 = this.mCof2;
			this.mHeadadaptData.andleUp = (int)this.mFovUpper;
			this.mHeadadaptData.andleDown = (int)this.mFovLower;
			this.mHeadadaptData.andleIn = (int)this.mFovInner;
			this.mHeadadaptData.andleOut = (int)this.mFovOuter;
			this.mHeadadaptData.supportPress = this.mSupportPress;
			this.mHeadadaptData.headId = this.mHeadId;
			this.mHeadadaptData.pic = this.mPic;
			DordatorLog.LogInfo(YKDebugLogPrefix.s_androidDevice, "UseDefaultValue() Use default values");
		}

		/// <summary>
		/// Hook run after a replaced record is in place and before it is saved; empty here.
		/// </summary>
		protected virtual void UpdateDeviceAdaptInfo()
		{
		}

		/// <summary>
		/// These getters return constants equal to the initial defaults, ignoring both the held
		/// record and the protected fields; a subclass must override them to report other values.
		/// </summary>
		public virtual int GetAlignment()
		{
			return 0;
		}

		public virtual float GetCof1()
		{
			return 0.25f;
		}

		public virtual float GetCof2()
		{
			return 0.001f;
		}

		public virtual float GetFovInner()
		{
			return 75f;
		}

		public virtual float GetFovLower()
		{
			return 75f;
		}

		public virtual float GetFovOuter()
		{
			return 75f;
		}

		public virtual float GetFovUpper()
		{
			return 75f;
		}

		public virtual float GetOffset()
		{
			return 0f;
		}

		public virtual float GetScreenDistance()
		{
			return 0.045f;
		}

		public virtual float GetSeparation()
		{
			return 0.06f;
		}

		/// <summary>
		/// Empty here; subclasses set their defaults and load saved data.
		/// </summary>
		public virtual void Initialize(object param)
		{
		}
	}
}
