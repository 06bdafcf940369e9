/*
 * Holds a fixed set of tag strings, grouped by feature area such as video, state machine,
 * download, client assets and ivg, for other code to read through the static class. There are no
 * methods or shared logic; every member is a public static string field set once when the class is
 * first used. None of the fields is const or readonly, so any code can reassign one at runtime and
 * every later reader sees the new text.
 */
namespace ValleTra
{
    public static class YKDebugLogPrefix
    {
        public static string s_debugTools = "YK_YK Debug Tools:";
        // Video
        public static string s_videoMoudle = "YK_VideoModule";
        public static string s_videoMoudleComment = "YK_VMC";
        public static string s_videoInfoDataFlow = "YK_VIDF";
        public static string s_videoModelData = "YK_Model";
        public static string s_barrageModule = "YK_YKBarrage";

        // ================================== 状态机 ==============================
        public static string s_fsm = "YK_FSM";
        public static string s_refactorVideoDebug = "YK_RequestVideoDataModel";
        public static string s_refactorConsoleUI = "YK_RefactorConsoleUI";
        /// <summary>
        /// The text here is "YK_VideoAuth", which does not echo the field name, so search output by
        /// this value rather than by the field name.
        /// </summary>
        public static string s_refactorScreenDialogUI = "YK_VideoAuth";
        public static string s_refactorVideoDataProvider = "YK_VideoDataProvider";
        public static string s_refactorVideoRequest = "YK_VideoRequest";
        public static string s_refactorVideoPreLoad = "YK_VideoPreloadAsset";
        public static string s_refactorUIFactory = "YK_VideoUIFactor";
        // ================================== 状态机 ==============================

        // videoPlayBoot
        public static string s_videoplayboot = "YK_VideoBoot";

        //videoPlayDownload
        public static string s_videoDownload = "YK_VideoDownload";
        public static string s_videoDownloadCore = "YK_VideoDownloadCore";
        //videoplayStatistic
        public static string s_videoplayStatistic = "YK_Videostatistic_log";
        //yk_time
        public static string s_ykTimeDebuger = "YK_VideoPlayPerformaceLog";
        /// <summary>
        /// Unlike most entries, this value has no "YK_" start, so a filter on that start will not
        /// match it; the same holds for s_unitymachine and s_dordatorFSM.
        /// </summary>
        public static string s_ykVideotimer = "VideoTimer";
        public static string s_ykVideoPlayTools = "YK_VideoPlayTools";
        public static string s_UFO = "YK_UFO";
        public static string s_FollowTarget = "YK_FollowTarget";
        public static string s_Resource = "YK_Resource";

        /// <summary>
        /// This field is named without the s_ start but is the same kind of mutable static string
        /// as the rest.
        /// </summary>
        public static string PerformacePrefix = "YK_YKPPD";
        public static string s_sceneManager = "YK_SceneManager";

        //platformController
        public static string GuidaneAndModelController = "YK_YKMiControlleGuideManager";
        public static string VRPlatformInput = "YK_VRPlatformInput";

        public static string s_Cashier = "YK_Cashier";

        // Client assset manage
        public static string s_ClientAssetManager = "YK_ClientAsset";
        public static string s_ClientAssetDownload = "YK_ClientAssetDownload";
        public static string s_ClientAssetPatchCenter = "YK_ClientAssetPatchCenter";

        // ivg
        public static string s_ivg = "ivg_content";
        public static string s_ivgDataAdapter = "ivg_Adapter";
        /// <summary>
        /// Some ivg values end in a colon and others, such as s_ivg, s_ivgDataAdapter and
        /// s_ivgResourceModule, do not, so check the ending when joining a tag to message text.
        /// </summary>
        public static string s_ivgDebug = "ivg_CenterModule:";
        public static string s_ivgCatDebug = "ivg_CatCenterModule:";
        public static string s_ivgInitModule = "ivg_InitModule:";
        public static string s_ivgXModule = "ivg_XModule:";
        public static string s_ivgScriptModule = "ivg_ScriptModule:";
        public static string s_ivgUI = "ivg_UIModule:";

        public static string s_unitymachine = "UnityVideoMachine";
        public static string s_Boot = "YK_App Boot";

        /// <summary>
        /// This value has "YK" with no underscore, so a filter on "YK_" will miss it.
        /// </summary>
        public static string s_androidDevice = "YKAndroidDevice:";

        public static string s_storyline = "YK_StoryLine:";

        public static string s_ivgMapModule = "ivg_MapModule:";
        public static string s_ivgAnswerModule = "ivg_AnswerModule:";
        public static string s_ivgResourceModule = "ivg_ResourceModule";

        public static string s_dordatorFSM = "QYFSM:";
    }
}
