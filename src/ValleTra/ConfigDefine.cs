/*
 * Holds fixed names and numbers used across the ValleTra namespace: asset bundle and prefab names,
 * user-facing text, sound object and path names, cache keys with their defaults, Android
 * permission names and byte-size units. StatisticsSwitch.IsOpen is the only method, and
 * SecondViewData is the only class with instance fields, grouping the values handed to a secondary
 * view. Members that are static but not const can be reassigned at run time, while const values
 * are compiled into every caller, so changing a const needs those callers rebuilt.
 */
using UnityEngine;

namespace ValleTra{
/// <summary>
/// The bundle and the asset share one name; both are static fields rather than constants, so other
/// code may overwrite them.
/// </summary>
public class YkCommonErrorConfig
{
    public static string AssetBundlebName = "ykCommonError";
    public static string AssetName = "ykCommonError";
}

public class HomeBoxConfig
{
    public static string strHomeSphereFolder = "yk_homebox_new";
    public static string strSphereTexture4KName = "homeboxspheretex533";
    public static string strSandBoxAbName = "yk_sandbox";
    public static string strSandBoxPrefabName = "sandbox";
}

/// <summary>
/// Spawn defaults for the 3D toast prefab from the "util" bundle: origin position, no rotation and
/// a uniform scale of 0.0052 on each axis.
/// </summary>
public class WorldPosTipsConfig
{
    public static string PrefabName = "Toast3D";
    public static string AssetBundleName = "util";
    public static Vector3 DefaultPos = new Vector3(0f,0f,0f);
    public static Quaternion DefaultRot = Quaternion.identity;
    public static Vector3 DefaultScale = Vector3.one * 0.0052f;
}

/// <summary>
/// Three dialog assets come from the same "util" bundle as WorldPosTipsConfig, with origin position
/// and identity rotation as defaults; unlike the toast, no default scale is given.
/// </summary>
public class DialogBoxConfig
{
    public static string SignOutAlertPrefabName = "SignOutAlertDlg";
    public static string NewAlertAssetName = "NewAlertDialog";
    public static string AuthDialogAssetName = "AuthenticationCommonDialog";
    
    public static string AssetBundleName = "util";
    public static Vector3 DefaultPos = new Vector3(0f,0f,0f);
    public static Quaternion DefaultRot = Quaternion.identity;
}

/// <summary>
/// Bundle, prefab and texture names for the UFO assistant, followed by its user-facing Chinese
/// strings; the texture name alone carries a file extension.
/// </summary>
public class UFOConfig
{
	public static string mUFOAssetBundlebName = "UFO"; 
	public static string mUFOPrefabName = "UFOAssistant";
	public static string mAccountTextureName = "ufoAccount.png";
	public static string UFOConfirm = "确认";

	public static string UFOCancel = "取消";
	public static string UFOLogoutTitle = "是否退出登录";

	public static string UFOGuide = "需要我帮忙吗?戳下方选择~";
	public static string UFOGuideSearch = "搜索你感兴趣的\n视频";
	public static string UFOUserGuide = "点击进入新手使用引导";
	public static string UFOWelcomeBack = "欢迎回来~";

	//login part
	public static string UFOLoginWelcome = "欢迎登船，点击可退出";
	public static string UFOLoginTips = "登录上船，带你飞";
	public static string UFOSubAccMsg = "当前设备还有未迁移的会员权益,登录其他账号后将无法使用";
	public static string UFOSubAccConfirm = "继续登陆";
	public static string UFOSubAccCancel = "迁移权益";

	//搜索功能开发中提示
	public static string UFOInProgress = "搜索功能开发中…";
}

public class ReticleConfig
{
    /// <summary>
    /// Stored as a static field, so a write to one component through ReticleConfig.ScaleWhenEnter
    /// changes it for every reader.
    /// </summary>
    public static Vector3 ScaleWhenEnter = new Vector3(1.7f, 1.7f, 1.7f);
    
}

public class StatisticsSwitch
{
    /// <summary>
    /// SwitchStatus is private, starts true and is written nowhere in this class, so IsOpen always
    /// returns true.
    /// </summary>
    public static bool IsOpen()
    {
        return SwitchStatus;
    }
    private static bool SwitchStatus = true;
}

public class SoundConfig
{
    /// <summary>
    /// Each OBJ_ name pairs with the PATH_ constant of the same suffix; some pairs hold equal
    /// strings (welcome, onScroll, LanlaRioTask) and others differ, so the two sets cannot stand in
    /// for each other.
    /// </summary>
    public const string OBJ_WELCOME        = "welcome";
    public const string OBJ_ONOVER         = "onOverSound";
    public const string OBJ_ONPOP          = "onPopSound";
    public const string OBJ_ONSCROLL       = "onScroll";
    public const string OBJ_VOICE_SEARCH   = "onVoiceSearch";
    public const string OBJ_YKGIFT_GIVING  = "ykGiftGiving";
    public const string OBJ_Task = "LanlaRioTask";

    public const string PATH_WELCOME        = "welcome";
    public const string PATH_ONOVER         = "onOver";
    public const string PATH_ONPOP          = "Bottle_Pop";
    public const string PATH_ONSCROLL       = "onScroll";
    public const string PATH_VOICE_SEARCH   = "voicesearch";
    public const string PATH_YKGIFT_GIVING  = "ykgiftgiving";
    public const string PATH_Task = "LanlaRioTask";
}

public class MovieHallConfig
{
	/// <summary>
	/// Data file, name prefix, folder and extension for the movie hall images, a 512 by 512 texture
	/// size, a separate 1024 minimum side, and RGB24, a three-byte-per-pixel format with no alpha
	/// channel.
	/// </summary>
	public const string filename = "MovieHall.json";
	public const string strPreFix = "MovieHall_";
	public const string strFolderName = "MovieHall";//当前目录
	public const string strExt = ".jpg";
	public const int iTexturesizeX = 512;
	public const int iTexturesizeY = 512;
	public const string homeboxName = "homeboxspheretex4096";
	public const int iMinTextureWH = 1024;
	public const TextureFormat textureFormat = TextureFormat.RGB24;
}

public class ControllerName
{
    public const string IQIYIVRController = "iDORDATOR VR";
	public const string IQIYIVRControllerHomeIos = "esc";
	public const string IQIYIVRControllerMenuIos = "contextmenu";
}

public class LockTip
{
    public const string Lock_tip = "lock_show";
}

public class ZoomConfig {
    public const string CacheKey_ZoomTip = "CacheKey_ZoomTip";
    public const string CacheKey_ZoomSize = "CacheKey_ZoomSize";
    public const string CacheKey_MovieSize = "CacheKey_MovieZoomSize";
    public const string CacheKey_SportSize = "CacheKey_SportSize";
    public const string CacheKey_ZoomSize_Lanlario = "CacheKey_ZoomSize_Lanlario";
    // zoom 设置 标志
    public const int ZoomSize100 = 0;
    /// <summary>
    /// The flags are the integers 0 and 1, separate from the float default scales below.
    /// </summary>
    public const int ZoomSize80 = 1;
    //影片页，必须用单独的key
    public const float MovieDefaultZoom = 1f;
    /// <summary>
    /// Only pages other than movie and sport start scaled down, at 0.85; movie and sport both
    /// default to 1.
    /// </summary>
    public const float NotMovieDefaultZoom = 0.85f;
    public const float SportDefaultZoom = 1f;
}

public class BrightnessConfig
{
    public const string CacheKey_Brightness = "CacheKey_Brightness";
    public const string CacheKey_Brightness_Lanlario = "CacheKey_Brightness_Lanlario";
    public const string CacheKey_NormalBrightness = "CacheKey_NormalBrightness";

    /// <summary>
    /// The integer defaults (80, and 100 for Lanlario) are on a different scale from the float
    /// bounds 0.2 to 1.0 below.
    /// </summary>
    public const int DefaultBrightness = 80;
    public const int DefaultNormalBrightness = 80;
    public const int DefaultBrightness_Lanlario = 100;

    public const float MinBrightness = 0.2f;
    public const float MaxBrightness = 1.0f;
}

public class UserGuideConfig
{
    /// <summary>
    /// The three guide state constants are all 0, one below StateOK.
    /// </summary>
    public const int StateOK = 1;
    //视频播放页 新手引导的进度
    public const int VideoPlayGuideState = 0;
    public const int CinemaDoorGuideState = 0;
    public const int PanoramaPlayGuideState = 0;

    public const string VideoPlayGuideKey = "VideoPlayGuide";
    public const string VideoPlayGuideAssetBundle = "userguide";
    public const string VideoPlayGuidePrefab = "VideoPlayGuide";
    public const string DoorOpenPrefab = "guideBack";
    public const string PanoramaGuideTexture = "guidePanoramicsphere";
    public const string PanoramaLightPrefab = "guidePanoramicControlLight";

    public const string ContinuePlayVideo = "恭喜您完成播放引导！返回继续观看视频？";
    public const string ContinueOK = "继续观看";
    public const string ContinueCancel = "不看了";
}

public class TargetFpsConfig
{
    /// <summary>
    /// If passed to FrameTime.StartFrame, 60 gives a frame timeout of (int)(1000 / 60 × 0.5) =
    /// (int)8.33 = 8 ms.
    /// </summary>
    public const int VRTargetFps = 60;
}

/// <summary>
/// Several view configs share bundles: yk_searchWidget, yk_swiperView and yk_launcherTitleC each
/// serve two prefabs, so renaming a bundle means updating every class that names it.
/// </summary>
public class Scroll3DViewConfig
{
	public const string AssetBundleName = "yk_scroll3D";
	public const string AssetPrefabName = "scroll3DView";
}

public class PageTitleConfig
{
	public const string AssetBundleName = "yk_launcherTitleC";
	public const string AssetPrefabName = "launcherTitleC";
}

public class SearchResultListConfig
{
	public const string AssetBundleName = "yk_searchWidget";
	public const string AssetPrefabName = "searchResultView";
}

public class SearchingConfig
{
	public const string AssetBundleName = "yk_searchWidget";
	public const string AssetPrefabName = "searchingView";
}

public class HistoryConfig
{
	public const string AssetBundleName = "yk_historyView";
	public const string AssetPrefabName = "historyView";
}

public class SecondSwiperConfig
{
	public const string AssetBundleName = "yk_swiperView";
	public const string AssetPrefabName = "topicView";
}

public class SelectFileGuideConfig
{
	public const string AssetBundleName = "yk_selectFilmGuide";
	public const string AssetPrefabName = "guidePaging";
}

public class BiDislikeGuide
{
	public const string AssetBundleName = "yk_launcherTitleC";
	public const string AssetPrefabName = "launcherModuleAIguide";
}

public class DownloadViewConfig
{
	public const string AssetBundleName = "yk_downloadEdit";
	public const string AssetDownloadViewPrefabName = "downloadEdit";
	public const string AssetDownloadContentPrefabName = "downloadEditTips";
}

public class SportConfig
{
	public const string AssetBundleName = "yk_sport";
	public const string AssetTagsPrefabName = "sportTagsView";
	public const string AssetStartedPrefabName = "sportStartedView";
	public const string AssetPreviewPrefabName = "sportPreviewView";
}

public class CashierSingleBuyPopConfig
{
	/// <summary>
	/// yk_myVip is shared by the three popup configs that follow.
	/// </summary>
	public const string AssetBundleName = "yk_myVip";
	public const string AssetName = "singleBuyPop";	//开通会员购买回话界面
}

public class CashierSendSMSPopConfig
{
	public const string AssetBundleName = "yk_myVip";
	public const string AssetName = "cashierSendSMSDialog";//开通会员发送短信界面
}

public class GetSportVipPopConfig
{
    public const string AssetBundleName = "yk_myVip";
    public const string AssetName = "launcherTipsSports";  //领取会员宝箱弹窗
}

public class SwiperViewConfig
{
	public const string AssetBundleName = "yk_swiperView";
	public const string AssetPrefabName = "swiperView";
}

public class InteractionViewConfig
{
	public const string AssetBundleName = "yk_interaction";
	public const string AssetPrefabName4Problem = "interactionProblem";
	public const string AssetPrefabName4Map = "interactionMapPlayBar";
	public const string AssetPrefabName4MapRes = "interactionMapRes";
}

public class StoryLineConfig
{
	public const string AssetBundleName = "yk_InteractiveVideo";
	public const string AssetStoryLine1PrefabName = "InteractiveVideoStoryline1";
	public const string AssetStoryLine2PrefabName = "InteractiveVideoStoryline2";
}

public class SecondViewData
{
	/// <summary>
	/// Fields start as null, 0 or empty; secondParam is typed object but defaults to a string, so
	/// readers must check its actual type before casting.
	/// </summary>
	public SquareInterface data = null;
	public int index = 0;
	public string block = string.Empty;
	public object secondParam = string.Empty;
	public DordatorVideo.CardItem extraCard = null;
}

public class PermissionConfig
{
	/// <summary>
	/// Android runtime permission identifiers for recording audio, writing external storage and
	/// reading phone state.
	/// </summary>
	public const string Microphone = "android.permission.RECORD_AUDIO";
	public const string Storage = "android.permission.WRITE_EXTERNAL_STORAGE";
	public const string PhoneStatus = "android.permission.READ_PHONE_STATE";
}

public class FileSizeConfig
{
	/// <summary>
	/// Binary units: mK, mM and mG are 1024 to the first, second and third power as floats, e.g.
	/// 3,221,225,472 bytes / mG = 3.0; sizePer is the same 1024 as an int.
	/// </summary>
	public const int sizePer = 1024;
	public const float mG = 1024f * 1024f * 1024f;
	public const float mM = 1024f * 1024f;
	public const float mK = 1024f;
}
}//end namespace ValleTra
