/*
 * Declares two integer enums nested in SDKErrorDefine, so callers write
 * SDKErrorDefine.SdkErrorCode and SDKErrorDefine.SdkErrorModule: one for error codes and one for
 * the module an error is attributed to. Every member has an explicit value, so reordering or
 * inserting members never shifts existing numbers. Casting an int that matches no member still
 * gives a valid enum value; it just has no name. The file holds only these values and no logic.
 */
namespace ValleTra
{
    public class SDKErrorDefine
    {
        /// <summary>
        /// Values fall into bands: 0 to 9, a lone 100000, 10001 to 10010, 30001 to 30008, 50001 to
        /// 50005, and negative values from -55202 to -8476. Declaration order is not numeric order
        /// (50005 is listed before 50004, and the negative codes are interleaved), so look a code
        /// up by its number, not by its position in the list.
        /// </summary>
        public enum SdkErrorCode
        {
            SdkErrorCode_NO_ERROR = 0,
            SdkErrorCode_UNKNOWN = 1,
            SdkErrorCode_HTTP = 2,
            SdkErrorCode_SERVER = 3,
            SdkErrorCode_CONFIG_INIT = 4,
            SdkErrorCode_JOB_CANCELLED = 5,
            SdkErrorCode_PARAMETER_INVALID = 6,
            SdkErrorCode_REQUEST_TIMEOUT = 7,
            SdkErrorCode_PACKAGE_NAME_NOT_ALLOWED = 8,
            SdkErrorCode_STATE_INVALID = 9,
            SdkErrorCode_MoviePlayer_Stuck = 100000,
            SdkErrorCode_NATIVE_VIP_INFO = 10001,
            SdkErrorCode_NATIVE_BOLCK = 10002,
            SdkErrorCode_NATIVE_PLAY_OFFLINE_FAILED = 10010,
            SdkErrorCode_Android_Invalid_DataSource = 30001,
            SdkErrorCode_Android_Invalid_Surface = 30002,
            SdkErrorCode_Android_Empty_URL = 30003,
            SdkErrorCode_Android_AudioStreamType = 30004,
            SdkErrorCode_Android_ScreenOnWhilePlaying = 30005,
            SdkErrorCode_Android_PrepareAsync = 30006,
            SdkErrorCode_Android_Stuck = 30007,
            SdkErrorCode_Android_SurfaceCreatePending = 30008,
            SdkErrorCode_INTERTRUST_DRM_DLOPEN = 50001,
            SdkErrorCode_INTERTRUST_DRM_DLSYM = 50002,
            SdkErrorCode_INTERTRUST_DRM_MODULE_NOT_EXIST = 50003,
            SdkErrorCode_INTERTRUST_DRM_M3U8_CONTENT = 50005,
            SdkErrorCode_INTERTRUST_DRM_NOT_SUPPORT_DEVICE = 50004,
            SdkErrorCode_INTERTRUST_DRM_INIT_CONNECT_ERROR = -55201,
            SdkErrorCode_INTERTRUST_DRM_INIT_SERVER_ERROR = -55202,
            SdkErrorCode_CSB_IS_TRY_WATCH = -8493,
            SdkErrorCode_CSB_BOSS_CODE_Q00501 = -8478,
            SdkErrorCode_CSB_BOSS_CODE_Q00503 = -8479,
            SdkErrorCode_CSB_BOSS_CODE_Q00504 = -8480,
            SdkErrorCode_CSB_BOSS_CODE_Q00505 = -8481,
            SdkErrorCode_CSB_BOSS_CODE_Q00506 = -8482,
            SdkErrorCode_CSD_DASH_ST_507 = -9078,
            SdkErrorCode_CSB_BOSS_CODE_Q00311 = -8476,
            SdkErrorCode_CSB_BOSS_CODE_Q00312 = -8477,
            SdkErrorCode_CSD_VID_TRY_WATCH = -9025,
        }

        /// <summary>
        /// Values are spaced in hundreds: 100 to 106, 201 to 208, 301, 400 to 499, 500 and 600.
        /// This leaves room inside a band for new members without renumbering, and 400 and 499
        /// bracket the 401 to 408 members.
        /// </summary>
        public enum SdkErrorModule
        {
            SdkErrorModule_DEFAULT = 0,
            SdkErrorModule_MOVIE_PLAYER = 100,
            SdkErrorModule_PLAYER_NATIVE = 101,
            SdkErrorModule_PLAYER_SYSTEM = 102,
            SdkErrorModule_PLAYER_VLC = 103,
            SdkErrorModule_PLAYER_LITCHI = 104,
            SdkErrorModule_PLAYER_IJK = 105,
            SdkErrorModule_PLAYER_PUMA = 106,
            SdkErrorModule_SERVER_BOSS = 201,
            SdkErrorModule_SERVER_VRS = 202,
            SdkErrorModule_SERVER_PASSPORT = 203,
            SdkErrorModule_SERVER_VR = 204,
            SdkErrorModule_SERVER_TV = 205,
            SdkErrorModule_SERVER_CUBE = 206,
            SdkErrorModule_SERVER_QX = 207,
            SdkErrorModule_SERVER_TV60 = 208,
            SdkErrorModule_THIRDPATY_DRM = 301,
            SdkErrorModule_UNIPLAYER_DATA_BASE = 400,
            SdkErrorModule_UNIPLAYER_DATA_RAW_F4V = 401,
            SdkErrorModule_UNIPLAYER_DATA_RAW_MP4 = 402,
            SdkErrorModule_UNIPLAYER_DATA_RAW_HLS = 403,
            SdkErrorModule_UNIPLAYER_DATA_RAW_TS = 404,
            SdkErrorModule_UNIPLAYER_DATA_INTERTRUST_DRM = 405,
            SdkErrorModule_UNIPLAYER_DATA_CHINA_DRM = 406,
            SdkErrorModule_UNIPLAYER_DATA_REMUX_AUDIO_TRACK = 407,
            SdkErrorModule_UNIPLAYER_DATA_TRANS_FORMAT_F4V_HLS = 408,
            SdkErrorModule_UNIPLAYER_DATA_MAX = 499,
            SdkErrorModule_QOS = 500,
            SdkErrorModule_DOWNLOAD = 600,
        }
    }
}
