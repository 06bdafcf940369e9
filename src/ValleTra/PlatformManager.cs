/*
 * Static facade for platform queries used across the app. Most check methods return fixed values.
 * Device-dependent answers come from the UniformVR singleton of VRBase and are picked by switching
 * on DeviceType, while the platform name and type come from ScriptManager's camera controller. The
 * platform property is fetched once and kept in a public static field. Head control depends on the
 * fixed vendor checks and the runtime EnableHeadControl flag.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ValleTra;

namespace ValleTra
{
    /// <summary>
    /// 一个平台类，通过封装调用C/C++底层代码完成相关系统功能
    /// </summary>
    public class PlatformManager
    {
        #region Platform variable
        public enum DeviceType
        {
            CardboardDevice = 0,
            GearVRDevice = 1,
            AllInOneDeviceMobile = 2,//体感头显
            AllInOneDevicePC = 3,
        }

        /// <summary>
        /// Public and static, so any code can replace it; setting it back to null makes the next
        /// GetVRPlatformProperty fetch again from the VRBase singleton.
        /// </summary>
        public static BaseVPlatformProperty cachedVPlatformProperty = null;

        /// <summary>
        /// Mutable at runtime; CheckIfHeadControl returns this flag in its vendor and cardboard
        /// branches.
        /// </summary>
        public static bool EnableHeadControl = true;//是否启用头控

        #endregion
        #region get platform function
        /// <summary>
        /// The first call asks the UniformVR singleton for its property and stores it. Later calls
        /// return the cached object without consulting the singleton.
        /// </summary>
        public static BaseVPlatformProperty GetVRPlatformProperty()
        {
            if (cachedVPlatformProperty != null)
            {
                return cachedVPlatformProperty;
            }
            BaseVPlatformProperty platformProperty = null;

            if (platformProperty == null)
            {
                // Uses the singleton's GetPlatformProperty, which is virtual. The base version
                // builds a CommonPlatformProptery once from the current platform type.
                platformProperty = VRBase<UniformVR>.Inst.GetPlatformProperty();
            }
            
            cachedVPlatformProperty = platformProperty;

            return platformProperty;
        }

        /// <summary>
        /// Any reachability other than NotReachable counts as connected, covering both carrier data
        /// and local area network.
        /// </summary>
        public static bool NetworkReachable()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        public static NetworkReachability GetNetworkType()
        {
            return Application.internetReachability;
        }

        #endregion

        #region Set and show function
        public static void EnableSetting()
        {
        }

        public static void HideLayer()
        {
        }

        public static void ShowLayer()
        {
        }

        public static void ShowNavigationBar(bool show)
        {
        }
        #endregion

        #region Check func
        public static bool IsEditor()
        {
            return false;
        }

        public static bool CheckIfPSVR()
        {
            return false;
        }

        public static bool CheckIfIPadPlatform()
        {
            return false;
        }

        public static bool CheckIfCardboardCategory()
        {
            return false;
        }

        public static bool CheckIfFullCardboardCategory()
        {
            return false;
        }

        public static bool CheckIfCB()
        {
            return false;
        }

        public static bool CheckIfYK()
        {
                return true;
        }

        public static bool CheckIfFullCardboardCategoryAndroid()
        {
            return false;
        }

        public static bool CheckIfHaveTwoDUI()
        {
            return false;
        }

        /// <summary>
        /// As written, CheckIfValleTra returns false and CheckIfHuaweiVR returns true, so the first
        /// branch is taken and the result equals EnableHeadControl. If both checks were false,
        /// non-cardboard platforms would get false and cardboard ones EnableHeadControl.
        /// </summary>
        public static bool CheckIfHeadControl()
        {
            if (CheckIfValleTra() || CheckIfHuaweiVR())
            {
                return EnableHeadControl;
            }
            else if (!CheckIfCardboardCategory())
            {
                return false;
            }
            else
            {
                return EnableHeadControl;
            }
        }

        /// <summary>
        /// Reads CurrentDeviceType from the UniformVR singleton. The identifier getters below
        /// switch on this value.
        /// </summary>
        public static DeviceType GetDeviceType()
        {
            return VRBase<UniformVR>.Inst.CurrentDeviceType;
        }

        public static bool CheckIfGearVR()
        {
            return false;
        }

        public static bool CheckIfHTCVive()
        {
            return false;
        }

        public static bool CheckIfEditor()
        {
            return false;
        }

        #endregion

        #region Orientation Related

        /// <summary>
        /// 设置默认的竖屏(横屏)，
        /// </summary>
        public static void SetDefaultPhoneOrientationVR()
        {
            // Assigns only when the current orientation differs, so repeated calls leave the
            // screen untouched.
            if (Screen.orientation != ScreenOrientation.LandscapeLeft)
            {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            }
        }

        /// <summary>
        /// 设置2D竖屏高清吗？
        /// </summary>
        public static void SetDefaultPhoneOrientation2D()
        {
            // Logs an error-level message each time the orientation has to be changed to portrait.
            if (Screen.orientation != ScreenOrientation.Portrait)
            {
                DordatorLog.LogError("UNITY", "Set default orientation to be Portait.................");
                Screen.orientation = ScreenOrientation.Portrait;
            }
        }

        /// <summary>
        /// 设置谷歌头盔的参数！
        /// </summary>
        /// <param name="outer"></param>
        /// <param name="upper"></param>
        /// <param name="inner"></param>
        /// <param name="lower"></param>
        /// <param name="separation"></param>
        /// <param name="offset"></param>
        /// <param name="screenDistance"></param>
        /// <param name="alignment"></param>
        /// <param name="coef1"></param>
        /// <param name="coef2"></param>
        public static void SetGVRProfile(float outer, float upper, float inner, float lower, float separation, float offset, float screenDistance, int alignment, float coef1, float coef2)
        {
            // Only writes the ten parameters to the log in call order; no profile is applied here.
            DordatorLog.LogInfo("UNITY", "SetGVRProfile: " + outer + ", " + upper + ", " + inner + ", " + lower + ", " + separation + ", " + offset + ", " + screenDistance + ", " + alignment + ", " + coef1 + ", " + coef2 + ".");
        }
        #endregion

        #region Boss info

        /// <summary>
        /// 注册类型，作为Boss类型，
        /// </summary>
        /// <returns></returns>
        public static uint GetRegisterType()
        {
            // Returns the fixed register type 1 regardless of device.
            return 1;
        }

        /// <summary>
        /// PTIDt在参考文档找到具体的定义,返回的格式为string,
        /// </summary>
        /// <returns></returns>
        public static string GetPTID()
        {
            // Each device type maps to a fixed string. Types without a configured value return
            // their name followed by "notset", and an unlisted enum value returns "notset", so
            // callers never get null or an empty string.
            DeviceType eToDeviceType = GetDeviceType();
            switch (eToDeviceType)
            {
                case DeviceType.CardboardDevice:
                    return "02023871010000000000";
                case DeviceType.GearVRDevice:
                    return "GearVRDevice notset";
                case DeviceType.AllInOneDeviceMobile:
                    return "08020661010000000000";
                case DeviceType.AllInOneDevicePC:
                    return "AllInOneDevicePC notset";
                default:
                    return "notset";
            }
        }

        /// <summary>
        /// 龙猿P1平台,
        /// </summary>
        /// <returns></returns>
        public static string GetLongYuan_p1()
        {
            // Cardboard and GearVR share the same value here, while the two all-in-one types each
            // have their own.
            DeviceType eToDeviceType = GetDeviceType();
            switch (eToDeviceType)
            {
                case DeviceType.CardboardDevice:
                    return "4_42_422";
                case DeviceType.GearVRDevice:
                    return "4_42_422";
                case DeviceType.AllInOneDeviceMobile:
                    return "4_42_423";
                case DeviceType.AllInOneDevicePC:
                    return "4_42_425";
                default:
                    return "notset";
            }
        }

        /// <summary>
        /// AgentType,直接渲染器地址等。BOSS定义参数，
        /// </summary>
        /// <returns></returns>
        public static string GetAgentType()
        {
            // Follows the same switch pattern as GetPTID: two device types have numeric strings,
            // and the others return "notset" labels.
            DeviceType eToDeviceType = GetDeviceType();
            switch (eToDeviceType)
            {
                case DeviceType.CardboardDevice:
                    return "476";
                case DeviceType.GearVRDevice:
                    return "GearVRDevice notset";
                case DeviceType.AllInOneDeviceMobile:
                    return "405";
                case DeviceType.AllInOneDevicePC:
                    return "AllInOneDevicePC notset";
                default:
                    return "notset";
            }
        }

        /// <summary>
        ///  BOSS平台 type,没实现android和iOS，60版本暂未启用，。
        /// </summary>
        /// <returns></returns>
        public static string GetBossPlatform()
        {
            // Returns the key string for cardboard and mobile all-in-one devices, and "notset"
            // labels for the rest.
            DeviceType eToDeviceType = GetDeviceType();
            switch (eToDeviceType)
            {
                case DeviceType.CardboardDevice:
                    return "YOUR_BOSS_PLATFORM_KEY_CARDBOARD";
                case DeviceType.GearVRDevice:
                    return "GearVRDevice notset";
                case DeviceType.AllInOneDeviceMobile:
                    return "YOUR_BOSS_PLATFORM_KEY_ALLINONE_MOBILE";
                case DeviceType.AllInOneDevicePC:
                    return "AllInOneDevicePC notset";
                default:
                    return "notset";
            }
        }

        #endregion

        #region void function
        ///3D下
        public static void Set3DScreenBrightness()
        {
        }
        //退出正常背光
        public static void ResetScreenBrightness()
        {
        }

        public static void SetCardboardStyle()
        {
        }

        public static void SetInitialOrientation()//这个不知道干啥
        {
        }

        public static bool CheckIfIos10OrNewer()
        {
            // The flag is never set, so this reports false.
            bool ios10OrNewer = false;

            return ios10OrNewer;
        }

        public static bool CheckIfHuaweiVR()
        {
            // Fixed to true; this is what sends CheckIfHeadControl into its EnableHeadControl
            // branch.
            bool applicationPlatformHuawei = true;
      
            return applicationPlatformHuawei;
        }
        //检测是否是奇遇VR
        public static bool CheckIfValleTra()
        {
            bool platformValletra = false;
      
            return platformValletra;
        }

      
        //通用平台 ，与开发平台类型区分开 
        public static bool CheckIfAndroidPlatform()
        {
            // The initial false is overwritten right away, so the method returns true.
            bool platformAndroid = false;
      
            platformAndroid = true;
          
            return platformAndroid;
        }

       //平台名称
        public static string GetPlatformName()
        {
            // Reads through ScriptManager's camera controller, so it throws NullReferenceException
            // if that controller is not set yet.
            return ScriptManager.GetInstance().CameraController.PlatformName;
        }

        //平台类型，对应华为和奇遇等
        public static PlatformType GetPlatformType()
        {
            // Returns the platform type held by the camera controller; it has the same dependency
            // on ScriptManager as GetPlatformName.
            return ScriptManager.GetInstance().CameraController.PlatformType;
        }
        #endregion
    }
}
