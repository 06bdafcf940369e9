/*
 * Holds app-wide constants and two static paths. The paths are computed from VRServiceManager the
 * first time a non-const member of Config is read. Const members are compiled into callers and do
 * not trigger that computation.
 */
using System.IO;
using UnityEngine;

namespace ValleTra
{
    public class Config
    {
        public const string appConfigFileName = "appconfig";
        public const string appConfigFilePath = "/Resources/appconfig.txt";
        public const string appConfigQAFlagKey = "APKQAFlag";
        //特性标识
        public const string _8KStr = "8K";
        public const string _6KStr = "6K";
        public const string IVGVersion = "1.15";
        public const string IVGBlackCatUnityVersion = "2017.4.6";
        public const string IVRBlackCatVersion = "901.0";

        //远程调试文件目录
        public const string _DebugVideoScriptFilepath = "/sdcard/qiyivrdebug/";
        public const string _DebugVideoScriptFileEditorpath = "../../ivgdebug/qiyivrdebug/";
        /// <summary>
        /// Read once when the type is initialized; later version changes are not picked up.
        /// </summary>
        public static string VersionStr = VRServiceManager.GetSystemInfoService().LiteAppVersionName;
        /// <summary>
        /// VersionStr is declared first so that it is set before this path is built; the result
        /// looks like &lt;resources storage&gt;/&lt;version&gt;/res/ with the platform separator.
        /// </summary>
        public static string DownABResRootPath = VRServiceManager.GetSystemInfoService().GetLocalStoragePathByModuleType(SystemInfoService.LocalStorageType.Resources) +
                Path.DirectorySeparatorChar + Config.VersionStr  + Path.DirectorySeparatorChar + "res" + Path.DirectorySeparatorChar;

        /// <summary>
        /// 最大通道数量
        /// </summary>
        public const uint MaxChnCount = 20;

        public const string AppName = "ValleTra";

        public const string AssetBundleExtName = ".unity3d";

        //patch AB的后缀
        public const string PatchableABPostfix = "_patch";

        //读取的patch配置文件名
        public const string saveLocalPatchFileConfig = "clientassetversion.txt";
        //读取的patch配置文件名 不带后缀
        public const string saveLocalPatchFileConfigName = "clientassetversion";
        //高清移动皮肤的后缀
        public const string HDPostfix = "_hd";
        public const string NormalPostfix = "_tex";

        /// <summary>
        /// 资源目录名
        /// </summary>
        public const string AssetDir = "StreamingAssets";

        /// <summary>
        /// 公共包名，因为基础包trunk已经被发布为公共包，有bug需求要修复，所以这里没有跟随基础包名
        /// </summary>
        public const string CommonAssetBundleName = "threedpartcommon";

        public const string YKCommonAssetBundleName = "yk_common";

        public const int MinSpaceForDown = 104857600; // 下载资源要求预留的最小空间，100 * 1024 * 1024

        /// <summary>
        /// This field is static rather than const, so one value is shared app-wide and can be
        /// changed at run time.
        /// </summary>
        public static bool LowQualityTextureFormat = true;

        /// <summary>
        /// The values are layer masks, not layer numbers: Left is layer 8 with mask 256, and masks
        /// combine with |.
        /// </summary>
        public enum GameObjectLayers
        {
            // UnityEngine.LayerMask.
            Default = 1 << 0,
            TransparentFX = 1 << 1,
            IgnoreRaycast = 1 << 2,
            Water = 1 << 4,
            UI = 1 << 5,
            Left = 1 << 8,
            Right = 1 << 9
        }
    }
}
