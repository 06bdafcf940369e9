/*
 * Declares only nested enums for video events, page kinds and the stages of fetching a next video;
 * the class itself has no fields or methods.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using ValleTra.Utils;
using VRStandardAssets.Menu;
using System;
using Newtonsoft.Json.Linq;
using DORDATOR.LanlaRio;

namespace ValleTra.YKUI
{
    public class VideoPlayWidgetCtrl
    {
        public enum VideoInfoType { Start, Stop, Duration, Progress };

        public enum VideoPageType
        {
            /// <summary>
            /// Explicit values fix each name's integer, 0 through 4, even if members are reordered.
            /// </summary>
            Video = 0, // 长视频
            Panorama = 1, // 全景视频
            Lanlario = 2, // 奇秀直播
            Interactive = 3, //互动视频
            None = 4,
        }

        private enum NextVideoStatus
        {
            None,
            Fetching,
            FetchingAndWaiting,
            Succeed,
        }

    }
}
