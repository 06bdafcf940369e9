/*
 * Holds the play page's cross-component notifications as public static delegate fields, grouped by
 * feature: bottom tips, debug panel, player, detail selection, download selection, recommendations
 * and sport live chat. Because the fields are public, any code can add handlers with +=, replace
 * every handler with =, or invoke a field directly. The TriggerEvent overloads, one per argument
 * count, are the null-tolerant way to raise them.
 */
using System;
using UnityEngine;
using VRStandardAssets.Menu;

namespace ValleTra
{
    /// <summary>
    /// Static events between the play page's parts. Subscribers add and remove handlers on the
    /// fields; TriggerEvent raises an event that has any handler.
    /// </summary>
    public static class EventMgr
    {
        /// <summary>
        /// None of the fields here use this delegate type; only the last TriggerEvent overload
        /// accepts it.
        /// </summary>
        public delegate void Event<T>(T arg);

        // Bottom tips
        public static Action<string, MenuButton.HandleCallBack, MenuButton.HandleCallBack> ShowBottomTips;
        /// <summary>
        /// An event with no subscribers holds null, which is why raising goes through TriggerEvent
        /// instead of calling the field.
        /// </summary>
        public static Action HideBottomTips;

        // Debug panel
        public static Action<DORDATORDebugVideoInfor> OnYKDebugVideoInforChange;
        public static Action<int> OnDebugSwitchToNextVideo;
        public static Action onDebugReloadVideoData;
        public static Action onDebubgRefreshVideoItemUI;

        // Player and renderers
        public static Action<int> OnVideoPanoramaFadeAnimationStateChanged;
        public static Action<int> OnUnitySurfaceRenderSkipVideoFrameRender;
        public static Action<bool> FastAngSlowCallBack;
        public static Action<Vector2> ScreenScaleCallback;
        public static Action OnChangedAudioLanguage;
        public static Action InitVideoSteam;
        public static Action ChangeCurVideoSteam;

        // Detail and episode selection
        public static Action InitDetail;
        public static Action InitDetailSelect;
        public static Action<int> DetailSelectReqCommon;
        public static Action<int> DetailSelectResCommon;
        public static Action<int> DetailSelectNoNet;
        public static Action<bool> DetailSelectNoData;
        public static Action OnClickReTryCallBack;
        public static Action EnterDetailSelection;
        public static Action OutDetailSelection;
        public static Action<long, int> CurrentVideoDetail;
        public static Action<long, int> GetFirstEpisode;
        public static Action<long, int> InitDetailLike;
        public static Action<long, int> RefreshDetailLike;
        public static Action<long, long> RefreshHotDisplay;
        public static Action<long> RefreshPersonHead;
        public static Action<long, int, int> RefreshComic;
        public static Action<long, int, int> RefreshTelePlay;
        public static Action<long, string, string> RefreshVariety;

        // Download selection
        public static Action DownloadInitDetailSelect;
        /// <summary>
        /// These download fields are separate from the detail-selection ones above, so raising one
        /// set never runs the other's handlers.
        /// </summary>
        public static Action DownloadInitDetail;
        public static Action<int> DownloadDetailSelectReqCommon;
        public static Action<int> DownloadDetailSelectResCommon;
        public static Action<int> DownloadDetailSelectNoNet;
        public static Action ShowDownLoadBlock;
        public static Action<long, int> DownloadCurrentVideoDetail;
        public static Action<long, int> DownloadGetFirstEpisode;
        public static Action<long, int, int> DownloadRefreshComic;
        public static Action<long, int, int> DownloadRefreshTelePlay;
        public static Action<long, string, string> DownloadRefreshVariety;

        // Recommendations
        public static Action EnterRecommend;
        public static Action OutRecommend;
        public static Action InitLeftRecommend;
        public static Action RefreshTopicUi;
        public static Action RefreshRelatedUi;
        public static Action RefreshRecommendUi;
        public static Action RefreshPeripheralVideoUi;
        public static Action RefreshPeripheralVideoUiResetPos;
        public static Action InternetNotReachable;

        // Sport live chat
        public static Action ShowSportLiveBlock;

        public static void TriggerEvent(Action evt)
        {
            // The delegate arrives as a parameter, so the check and the call use the same
            // instance; a handler removed from the field after this point still runs this time.
            if (evt != null)
            {
                // A multicast delegate runs its handlers synchronously in subscription order; if
                // one throws, the later ones do not run and the exception reaches the caller.
                evt();
            }
        }

        /// <summary>
        /// Same null-tolerant raise for one-argument events; the type arguments are inferred from
        /// the field, for example TriggerEvent(OnDebugSwitchToNextVideo, 3).
        /// </summary>
        public static void TriggerEvent<T>(Action<T> evt, T arg)
        {
            if (evt != null)
            {
                evt(arg);
            }
        }

        public static void TriggerEvent<T1, T2>(Action<T1, T2> evt, T1 arg1, T2 arg2)
        {
            if (evt != null)
            {
                evt(arg1, arg2);
            }
        }

        /// <summary>
        /// Covers the three-argument fields such as RefreshComic and ShowBottomTips.
        /// </summary>
        public static void TriggerEvent<T1, T2, T3>(Action<T1, T2, T3> evt, T1 arg1, T2 arg2, T3 arg3)
        {
            if (evt != null)
            {
                evt(arg1, arg2, arg3);
            }
        }

        /// <summary>
        /// Needed because Event&lt;T&gt; and Action&lt;T&gt; are distinct delegate types and cannot
        /// be converted into each other.
        /// </summary>
        public static void TriggerEvent<T>(Event<T> evt, T arg)
        {
            if (evt != null)
            {
                evt(arg);
            }
        }
    }
}
