/*
 * String keys for stored settings and flags: asset bundle decompression and login panel flags,
 * device profile values, controller choices, backdoor server and ping settings, the last version,
 * guide and tip flags, and a cache retrieval time. Each is a const, so callers embed the string;
 * after changing a value, data saved under the old string is no longer found.
 */
using UnityEngine;

namespace ValleTra
{
    public class PlayerPrefsKey
    {
        public const string IsDeCompressedAB = "IsDeCompressedAssetBundle";
        public const string IsStartAtmosphere = "IsStartAtmosphere";
        public const string IsOpenedLoginPanel = "IsOpenedLoginPanel";
        public const string DeviceAdaptPrefStr = "device_adapt";
        public const string DeviceProfileIdPrefStr = "device_profile_id";
        public const string DeviceProfileNamePrefStr = "device_profile_name";
        /// <summary>
        /// Device profile fields: field-of-view edges, separation, offset, screen distance,
        /// alignment, two coefficients, press support and the used device; where a name contains
        /// Float, Int or Str, that marks the type of value the key holds.
        /// </summary>
        public const string DeviceProfilePrefFloatOuter = "pref_fov_outer";
        public const string DeviceProfilePrefFloatUpper = "pref_fov_upper";
        public const string DeviceProfilePrefFloatInner = "pref_fov_inner";
        public const string DeviceProfilePrefFloatLower = "pref_fov_lower";
        public const string DeviceProfilePrefFloatSeparation = "pref_separation";
        public const string DeviceProfilePrefFloatOffset = "pref_offset";
        public const string DeviceProfilePrefFloatScreenDistance = "pref_screen_distance";
        public const string DeviceProfilePrefIntAlignment = "pref_alignment";
        public const string DeviceProfilePrefFloatCoef1 = "pref_coef1";
        public const string DeviceProfilePrefFloatCoef2 = "pref_coef2";
        public const string DeviceProfilePrefSupportPress = "pref_support_press";
        public const string DeviceProfilePrefStrUsedDeviceID = "pref_used_device";
		/// <summary>
		/// Controller entries: whether the default joystick values were written, the last Bluetooth
		/// device name, and the head and joystick control settings.
		/// </summary>
		public const string IsDefaultJoyStickWritten = "pref_DefaultJoyStick_Written";
		public const string LastDeviceSelectBlueToothName = "pref_last_Bluetooth";
		public const string HeadControllSetting = "pref_head_controll";
		public const string JoyStickControllSetting = "pref_joystick_controll";

        public const string BackDoorServerPrefStr = "pref_backdoor_server";
        public const string BackDoorPingbackPrefStr = "pref_backdoor_pingback";
        public const string LastVersionStr = "pref_last_version";

        public const string IKnowButtonIndexShowed = "i_know_button_index_show";
        public const string IKnowButtonPlayShowed = "i_know_button_play_show";

        public const string VideoLivePreviewPrefix = "pref_video_live_preview_prefix";

        public const string HealthTipShown = "HealthTipShown";
        public const string CompleteLanlarioGuide = "CompleteLanlarioGuide";
        public const string CompleteLanlarioLight = "CompleteLanlarioLight";
        public const string IsPlayOneMinuteInLanlario = "IsPlayOneMinuteInLanlario";

        public const string IsAttentionAnchor = "AttentionAnchor";

        public const string CacheValideTime = "primary_page_retrieve_data_time";
        public const string BarrageGuideCompleted = "BarrageGuideCompleted";
    }
}
