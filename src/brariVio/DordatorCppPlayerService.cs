/*
 * Concrete native player service. Initialize re-registers two pingback receivers, requests 3D
 * audio, sets up surface-texture rendering and then runs the base init. Credentials and settings
 * are pushed to native either right after a synchronous success or later in OnSDKInited after an
 * SDK download. CreatePlayer wraps each native window id in a DordatorCppVideoPlayer and keeps it
 * in a locked set. GetInitParam serializes ParamsOfPlayerInit to JSON, including a URL-encoded
 * query string of statistics fields. The remaining handlers forward pingback parameter updates to
 * native under this service's type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ValleTra;
using static ValleTra.DordatorVideo;
using Passport;

namespace brariVio
{
	internal class DordatorCppPlayerService : CppPlayerService, SyleVoPlayerService
	{
		public static string MessageKeySDKParamsUpdated = "MessageKeySDKParamsUpdated";
		public DordatorCppPlayerService(PlayerServiceType playerServiceType):base(playerServiceType)
		{
			
		}
		
		public override int Initialize(object param)
		{
			// Removing and then adding the receivers keeps one registration per handler when
			// Initialize runs more than once.
			VRServiceManager.GetMessageService().UnregisterMessageReceiver("UpdateSDKPingbackSidInistype", OnRefreshSDKPingBackSidInistype);
			VRServiceManager.GetMessageService().UnregisterMessageReceiver("RefreshPingBackParam", OnRefreshPingBackParam);
			
			VRServiceManager.GetMessageService().RegisterMessageReceiver("UpdateSDKPingbackSidInistype", OnRefreshSDKPingBackSidInistype);
			VRServiceManager.GetMessageService().RegisterMessageReceiver("RefreshPingBackParam", OnRefreshPingBackParam);
			
			// Only the requested state is passed here, as 1 or 0; the effective state is read back
			// from native in OnSDKInited.
			LibDordatorPlayer.PlayerEnable3DAudio((int) mPlayerServiceType, ShouldEnable3DAudio()? 1 : 0);
			DordatorLog.LogInfo(DebugPrefix.s_videoService, "ShouldEnable3DAudio() value=" + ShouldEnable3DAudio());

			SurfaceTextureRenderer.GlobalInitialize();

			int ret = base.Initialize(param);
			
			// Credentials are pushed here only when init finished synchronously; on the download
			// path, OnSDKInited pushes them instead.
			if (ret == PlayerServiceInitErrorCode.SUCCESS)
			{
				// Null values become empty strings, so native never receives null for these two
				// arguments.
				string apikey = VrApi.GetVrApi().ApiKey ?? string.Empty;
				string authCookie = VRServiceManager.GetLoginService().GetAuthCookie() ?? string.Empty;
				LibDordatorPlayer.PlayerUpdateApiKeyAndAuthCookie((int) mPlayerServiceType, apikey , authCookie);
			}

			DordatorLog.LogInfo(DebugPrefix.s_videoService, string.Format("{0}Initialize()", LogTag));

			return ret;
		}

		public override VideoPlayer CreatePlayer()
		{
			int playerId = LibDordatorPlayer.PlayerWindowCreate((int) mPlayerServiceType);
			DordatorLog.LogInfo(DebugPrefix.s_videoService, string.Format("{0}CreatePlayer() playerid={1}", LogTag, playerId));
			// A negative id means native creation failed, so callers receive null and must check
			// for it.
			if (playerId >= 0)
			{
				DordatorCppVideoPlayer videoPlayer = new DordatorCppVideoPlayer(mPlayerServiceType, playerId);
				// The set keeps a reference to every player created, guarded by its own
				// per-instance lock.
				lock (mLockSetVideoPlayer)
				{
					mSetVideoPlayer.Add(videoPlayer);
				}
				return videoPlayer;
			}
			else
				return null;
		}

		public string LogTag { get { return "DordatorCppPlayerService."; } }
		
		protected override void OnSDKInited (object msg)
		{
			// The base runs first, so the ready flag and the status message are set before the
			// settings below are pushed.
			base.OnSDKInited (msg);

			// Any nonzero native result counts as enabled.
			mIs3DAudioEnabled = LibDordatorPlayer.Player3DAudioEnabledOrNot((int) mPlayerServiceType) != 0; 
			DordatorLog.LogInfo(DebugPrefix.s_videoService, string.Format("{0}OnSDKInited() Is3DAudioEnabled={1}", LogTag, mIs3DAudioEnabled));

			LibDordatorPlayer.PlayerSetLogLevel((int) mPlayerServiceType, DordatorLog.GetQlLogLevel());
			
			string apikey = VrApi.GetVrApi().ApiKey ?? string.Empty;
			string authCookie = VRServiceManager.GetLoginService().GetAuthCookie() ?? string.Empty;
			LibDordatorPlayer.PlayerUpdateApiKeyAndAuthCookie((int) mPlayerServiceType, apikey, authCookie);
			
			LibDordatorPlayer.PlayerUpdateDfp((int) mPlayerServiceType, VRServiceManager.GetSystemInfoService().FingerPrint);
			// The fingerprint is logged only in non-release builds.
			if (!DORDATORReleaseMode.Ins.IsRelease)
			{
				DordatorLog.LogInfo(DebugPrefix.s_videoService, "DordatorPlayerServiceUpdateDfp()=" + VRServiceManager.GetSystemInfoService().FingerPrint);
			}
		}
		
		private bool ShouldEnable3DAudio()
		{
			return true;
		}
		
		bool mIs3DAudioEnabled;
		public bool Is3DAudioEnabled()
		{
			return mIs3DAudioEnabled;
		}
		
		HashSet<DordatorCppVideoPlayer> mSetVideoPlayer = new HashSet<DordatorCppVideoPlayer>();
		object mLockSetVideoPlayer = new object();

		public void PlayerSDKEnableDolby(bool enable)
		{
			DordatorLog.LogInfo(DebugPrefix.s_videoService, "PlayerSDKEnableDolby() value=" + enable);
			// Passes mPlayerServiceType as the service argument.
			LibDordatorPlayer.PlayerEnableDolby((int) mPlayerServiceType, enable);
		}
		
		public override Shader LoadShader()
		{
			return Resources.Load("Shader/panorama") as Shader;
		}

		protected override string GetInitParam()
		{
			SystemInfoService infoService = VRServiceManager.GetSystemInfoService();
			ParamsOfPlayerInit param = new ParamsOfPlayerInit();
			param.SDKROOTPATH = Application.persistentDataPath;
			param.APPFILESDIR = Application.persistentDataPath;
			param.PLATFORMCODE = PlatformManager.GetPTID();
			param.APPVERSION = infoService.AppVersionNameWithChannel;
			param.DEVICEID = infoService.DeviceId;
			param.UUID = VrApi.GetVrApi().Uuid;
			param.APIKEY = VrApi.GetVrApi().ApiKey;
			param.AUTHID = VRServiceManager.GetLoginService().GetAuthCookie();
			param.AGENTTYPE = PlatformManager.GetAgentType();
			param.PBPUBLICFIELDS = GetInitParamStatistic();
			param.MobileConfig = string.Empty;

			ResponseMobileConfigProto mobileConfigProto;
			// MobileConfig stays empty unless a cached mobile config proto is available.
			if (infoService.GetMobileConfigProto(out mobileConfigProto))
			{
				param.MobileConfig = mobileConfigProto.origin.ToJson();
			}
			// JsonUtility writes the public fields of the serializable class under their field
			// names, so those names form the JSON keys.
			return JsonUtility.ToJson(param);
		}

		protected string GetInitParamStatistic()
		{
			// The pairs are joined in the dictionary's enumeration order into a query string such
			// as "pf=4&p=42".
			Dictionary<String, String> parameters = new Dictionary<String, String>();
			parameters.Add("v", StatisticEntity.GetAppVersion());
			parameters.Add("u", StatisticWorker.GetU());
			parameters.Add("pf", "4");
			parameters.Add("p", "42");
			parameters.Add("p1", ConvertP1(PlatformManager.GetLongYuan_p1()));
			parameters.Add("p2", StatisticWorker.GetP2());
			parameters.Add("os", StatisticWorker.GetOS());
			parameters.Add("dt", StatisticWorker.GetChannel());
			parameters.Add("nu", StatisticEntity.GetNu());
			parameters.Add("qyidv2", VRServiceManager.GetSystemInfoService().Qyidv2);
			parameters.Add("model", VRServiceManager.GetSystemInfoService().GetDeviceUaModel());
			parameters.Add("osv", StatisticWorker.GetOSVersion());
			parameters.Add("iqid", VRServiceManager.GetSystemInfoService().Qyid);
			parameters.Add("rid", VRServiceManager.GetSystemInfoService().GetRID());
			parameters.Add("sid", VRServiceManager.GetSystemInfoService().GetSid());
			// inistype starts empty here; OnRefreshSDKPingBackSidInistype later sends the real
			// value to native.
			parameters.Add("inistype", string.Empty);
			parameters.Add("android_id", VRServiceManager.GetSystemInfoService().GetAndroidId);
			parameters.Add("imei", VRServiceManager.GetSystemInfoService().GetIMEI(false));
			parameters.Add("mac", VRServiceManager.GetSystemInfoService().MacAddress);
			
			StringBuilder mPublicBufferBuilder = new StringBuilder();
			foreach (KeyValuePair<string, string> kv in parameters)
			{
				if (StringUtil.IsEmpty(kv.Key))
					continue;
				// A null or empty value still emits its key, as "key=".
				string value = string.IsNullOrEmpty(kv.Value) ? string.Empty : kv.Value;
				// An '&' goes only between pairs, so the string has no leading or trailing
				// separator.
				if (mPublicBufferBuilder.Length > 0) {
					mPublicBufferBuilder.AppendFormat("&{0}={1}", kv.Key, WWW.EscapeURL(value));
				} else {
					mPublicBufferBuilder.AppendFormat("{0}={1}", kv.Key, WWW.EscapeURL(value));
				}
			}

			return mPublicBufferBuilder.ToString();
		}

		void OnRefreshSDKPingBackSidInistype(object param)
		{
			string sid = VRServiceManager.GetSystemInfoService().GetSid();
			// The init type enum is sent as its integer in string form.
			string inistype = ((int)VRServiceManager.GetStatisticService().GetBabelInitType()).ToString();
			DordatorLog.LogInfo(LogTag, string.Format("OnRefreshSDKPingBackSidInistype() sid={0},inistype={1}", sid, inistype));
			LibDordatorPlayer.PlayerUpdateSidAndInistype((int)mPlayerServiceType, sid, inistype);
		}
		
		void OnRefreshPingBackParam(object param)
		{
			// The payload must be a non-null string "key;value"; "a;1" updates a to 1, while
			// "a;1;2" or ";1" is ignored.
			string data = param as string;
			string[] keyValue = data.Split(';');
			if (keyValue.Length == 2 && !string.IsNullOrEmpty(keyValue[0]))
			{
				DordatorLog.LogInfo(LogTag, string.Format("OnRefreshPingBackParam() key={0},value={1}", keyValue[0], keyValue[1]));
				LibDordatorPlayer.PlayerUpdatePingBackParam((int)mPlayerServiceType, keyValue[0], keyValue[1]);
			}
		}

		public void OnRefreshPingBackMultiParam(object inputparams)
		{
			Dictionary<string, string> statisticParams = inputparams as Dictionary<string, string>;
			if (statisticParams == null || statisticParams.Count == 0)
			{
				DordatorLog.LogError(LogTag, "OnRefreshPingBackMultiParam() Dictionary is Null Or Empty");
				return;
			}

			// Keys and values are joined separately with a trailing '|', so {a:1, b:2} becomes
			// "a|b|" and "1|2|", and the positions pair up; a null value leaves an empty slot.
			StringBuilder mKeyBuilder = new StringBuilder();
			StringBuilder mValueBuilder = new StringBuilder();
			foreach (KeyValuePair<string, string> kv in statisticParams)
			{
				if (string.IsNullOrEmpty(kv.Key))
				{
					DordatorLog.LogInfo("DordatorCppPlayerService.","OnRefreshPingBackMultiParam() key is empty");
					continue;
				}
				mKeyBuilder.AppendFormat("{0}|", kv.Key);
				mValueBuilder.AppendFormat("{0}|", kv.Value);
			}
			LibDordatorPlayer.PlayerUpdatePingBackMultiParam((int)mPlayerServiceType, mKeyBuilder.ToString(), mValueBuilder.ToString());
		}

		protected string EncodeString(string str)
		{
			return WWW.EscapeURL(str);
		}

		protected string ConvertP1(string p1)
		{
			// This returns the text after the last underscore: "x_y_12" gives "12", text with no
			// underscore gives empty, and "ab_" gives empty.
			int index_underscore = p1.LastIndexOf('_');
			if (index_underscore < 0 || index_underscore >= p1.Length)
			{
				return string.Empty;
			}
			return p1.Substring(index_underscore + 1, p1.Length - index_underscore - 1);
		}
	}

	/// <summary>
	/// The field names become the JSON keys of the init payload, so renaming a field changes what
	/// native receives.
	/// </summary>
	[Serializable]
	internal class ParamsOfPlayerInit
	{
		public string SDKROOTPATH;
		public string APPFILESDIR;
		public string PLATFORMCODE;
		public string APPVERSION;
		public string DEVICEID;
		public string UUID;
		public string APIKEY;
		public string AUTHID;
		public string AGENTTYPE;
		public string PBPUBLICFIELDS;
		public string MobileConfig;
	}
}
