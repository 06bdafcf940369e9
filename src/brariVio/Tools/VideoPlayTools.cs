/*
 * Maps playback parameters to display labels and integer codes. A stream number, combined with
 * codec and panorama flags, picks a quality label from one of two lookup tables, and
 * CheckSameDefinitionRange compares two streams by those labels. Other helpers pick a VIP control
 * type, turn 3D and panorama flags into an SDK media-type integer, and map live-chat platform
 * numbers to a plane size and 3D layout. A last helper names SDK definition values. The name
 * lookups return an empty string when no case matches, and the label tables also log a warning for
 * stream numbers they do not list.
 */
using System;
using System.Runtime.InteropServices;
using LitJson;
using ValleTra;

namespace brariVio.Tools
{
    public class VideoPlayTools
    {
        /// <summary>
        /// 获取VideoSream.Name
        /// </summary>
        /// <param name="codecType">VideoStream.CodecType，连续剧全景通用</param>
        /// <param name="playerStream">VideoStream.PlayerStream，连续剧全景按对应档次判断</param>
        /// <param name="isPanorama">当前视频是否全景</param>
        /// <param name="is3DVideo">是否 3D</param>
        /// <param name="isLive">是否直播	</param>
        /// <returns>VideoStream.Name</returns>
		public static string GetVideoStreamName(VideoStream.CodecType codecType, int playerStream,
            bool isPanorama, bool is3DVideo, bool isLive)
        {
            // Passes false for isTMobile, so the common table is always used and is3DVideo and
            // isLive have no effect on the result. For example, H265 stream 13 without panorama
            // gives 蓝光1080P.
            return GetVideoStream(false, codecType, playerStream, isPanorama, is3DVideo, isLive);
        }

        /// <summary>
        /// 根据VideoStream 是否体育会员付费码流，获取VideoStream.AppCtrlType
        /// </summary>
        /// <param name="isSport">是否是体育会员</param>
        /// <param name="vs">VideoStreamObj</param>
        /// <returns>如果是付费码流，返回VideoStream.AppCtrlType</returns>
        public static VideoStream.AppCtrlType GetVideoStreamAppCtrlType(bool isSport, VideoStream vs)
        {
            // A null stream counts as non-VIP. For a VIP stream, isSport chooses between SportVip
            // and VRVip; a non-VIP stream gives None whatever isSport is.
            if (vs == null) return VideoStream.AppCtrlType.None;

            if (vs.mIsVipStream && isSport) return VideoStream.AppCtrlType.SportVip;
            else if (vs.mIsVipStream && !isSport) return VideoStream.AppCtrlType.VRVip;
            else return VideoStream.AppCtrlType.None;
        }

        /// <summary>
        /// 根据VideoStream 是否体育会员付费码流，获取VideoStream.AppCtrlType
        /// </summary>
        /// <param name="isSport">是否是体育会员</param>
        /// <param name="isVip">是否VIP码流</param>
        /// <returns>如果是付费码流，返回VideoStream.AppCtrlType</returns>
        public static VideoStream.AppCtrlType GetVideoStreamAppCtrlType(bool isSport, bool isVip)
        {
            // Same rule as the VideoStream overload, but takes the VIP flag directly.
            if (!isVip) return VideoStream.AppCtrlType.None;

            if (isSport) return VideoStream.AppCtrlType.SportVip;
            else return VideoStream.AppCtrlType.VRVip;
        }

        /// <summary>
        /// 检索VSVR档次是否是同一个档次
        /// </summary>
        public static bool CheckSameDefinitionRange(int d1, VideoStream.CodecType c1, int d2, VideoStream.CodecType c2,
            bool isPanorama, bool is3d, bool isLive)
        {
            // Both streams use the same flags, so only the stream number and codec can differ.
            // H265 streams 5 and 6 share 超清 and match. H265 stream 4 and H264 stream 5 both give
            // 高清 and match across codecs, while H264 stream 4 gives 流畅 and does not.
            string d1Name = GetVideoStreamName(c1, d1, isPanorama, is3d, isLive);
            string d2Name = GetVideoStreamName(c2, d2, isPanorama, is3d, isLive);

            // Logs both labels and every input at info level on each call.
            ValleTra.DordatorLog.LogInfo(YKDebugLogPrefix.s_ykVideoPlayTools,
                string.Format("CheckSameDefinitionRange() d1Name={0},d2Name={1},c1={2},c2={3},isPanorama={4},is3d={5},isLive={6}",
                d1Name, d2Name, c1.ToString(), c2.ToString(), isPanorama, is3d, isLive));


            // Compares label text, so two stream numbers missing from the table both give an empty
            // string and count as equal. Neither name can be null, because every branch yields a
            // literal or string.Empty.
            return d1Name.Equals(d2Name);
        }

        /// <summary>
        /// 根据参数和平台信息,获取档次的名字
        /// </summary>
        /// <param name="isTMobile">平台是否 T-Mobile</param>
        /// <param name="codecType">编码类型</param>
        /// <param name="playerStream">对应VideoStream.PlayerStream</param>
        /// <param name="isPanorama">当前视频是否全景</param>
        /// <param name="is3DVideo">是否 3D</param>
        /// <param name="isLive">是否直播	</param>
        /// <returns>VideoStream.Name档次文字</returns>
        private static string GetVideoStream(bool isTMobile, VideoStream.CodecType codecType, int playerStream,
            bool isPanorama, bool is3DVideo, bool isLive)
        {
            string resultStrVideoStreamName = string.Empty;
            // The isTMobile flag picks between two tables that share most entries but differ on
            // some stream numbers and on how 3D is treated.
            if (isTMobile)
            {
                resultStrVideoStreamName = GetVideoStreamTMobile(codecType, playerStream, isPanorama, is3DVideo, isLive);
            }
            else
            {
                resultStrVideoStreamName = GetVideoStreamCommon(codecType, playerStream, isPanorama, is3DVideo, isLive);
            }

            return resultStrVideoStreamName;
        }

        /// <summary>
        /// 通用端根据参数,获取档次的名字
        /// </summary>
        /// <param name="codecType">编码类型</param>
        /// <param name="playerStream">对应VideoStream.PlayerStream</param>
        /// <param name="isPanorama">当前视频是否全景</param>
        /// <param name="is3DVideo">是否 3D</param>
        /// <param name="isLive">是否直播	</param>
        /// <returns>VideoStream.Name档次文字</returns>
        private static string GetVideoStreamCommon(VideoStream.CodecType codecType, int playerStream,
            bool isPanorama, bool is3DVideo, bool isLive)
        {
            string resultStrVideoStreamName = string.Empty;

            // Splits first on panorama, then on codec. The same stream number can give different
            // labels in different branches: stream 4 is 高清 for flat H265 but 流畅 for flat H264.
            if (!isPanorama)
            {
                if (codecType == VideoStream.CodecType.H265)
                {
                    // Several numbers share one label (5 and 6, 1 and 2), and the FPS streams 56
                    // and 27 get their own labels. An unlisted number logs a warning and leaves
                    // the result empty.
                    switch (playerStream)
                    {
                        case 56:
                            resultStrVideoStreamName = "蓝光1080P-FPS";
                            break;
                        case 13:
                            resultStrVideoStreamName = "蓝光1080P";
                            break;
                        case 14:
                            resultStrVideoStreamName = "蓝光4K";
                            break;
                        case 5:
                        case 6:
                            resultStrVideoStreamName = "超清";
                            break;
                        case 4:
                            resultStrVideoStreamName = "高清";
                            break;
                        case 27:
                            resultStrVideoStreamName = "超清FPS";
                            break;
                        case 1:
                        case 2:
                            resultStrVideoStreamName = "急速";
                            break;
                        default:
                            ValleTra.DordatorLog.LogWarning(YKDebugLogPrefix.s_ykVideoPlayTools,
                                "## H265 can't find right video code ##" + playerStream + "  " + codecType.ToString());
                            break;
                    }
                }
                else//H264
                {
                    // This branch covers every codec other than H265, not only H264. Stream 5 is
                    // 超清 under H265 but 高清 here, and stream 4 drops from 高清 to 流畅.
                    if (playerStream == 27)
                    {
                        resultStrVideoStreamName = "超清FPS";
                    }
                    else if (playerStream == 5)
                    {
                        resultStrVideoStreamName = "高清";
                    }
                    else if (playerStream == 4)
                    {
                        resultStrVideoStreamName = "流畅";
                    }
                    else if (playerStream == 1 || playerStream == 2)
                    {
                        resultStrVideoStreamName = "急速";
                    }
                    else
                    {
                        ValleTra.DordatorLog.LogWarning(YKDebugLogPrefix.s_ykVideoPlayTools,
                            "## H264 can't find right video code ##" + playerStream + "  " + codecType.ToString());
                    }
                }
            }
            else//视频是全景
            {
                // Panorama H265 adds the 6K streams (60, 62) and the 8K streams (80, 82). Stream 2
                // is 高清 here but 急速 for flat H265.
                if (codecType == VideoStream.CodecType.H265)
                {
                    if (playerStream == 14)
                    {
                        resultStrVideoStreamName = "4K";
                    }
                    else if (playerStream == 10
                        || playerStream == 5)
                    {
                        resultStrVideoStreamName = "超清";
                    }
                    else if (playerStream == 4
                        || playerStream == 2)
                    {
                        // Panorama H265 streams 4 and 2 share 高清, so CheckSameDefinitionRange
                        // treats them as one range.
                        resultStrVideoStreamName = "高清";
                    }
                    else if (playerStream == 82 || playerStream == 80)
                    {
                        resultStrVideoStreamName = "8K";
                    }
                    else if (playerStream == 62 || playerStream == 60)
                    {
                        resultStrVideoStreamName = "6K";
                    }
                    else if (playerStream == 1)
                    {
                        // Stream 1 shares its label with flat H265 streams 1 and 2, so these all
                        // compare equal when the panorama flag matches.
                        resultStrVideoStreamName = "急速";
                    }
                    else
                    {
                        ValleTra.DordatorLog.LogWarning(YKDebugLogPrefix.s_ykVideoPlayTools,
                            "## H265 can't find right video code ##" + playerStream + "  " + codecType.ToString());
                    }
                }
                else
                {
                    // Panorama with any non-H265 codec recognises only streams 2 and 1.
                    if (playerStream == 2)
                    {
                        resultStrVideoStreamName = "高清";
                    }
                    else if (playerStream == 1)
                    {
                        resultStrVideoStreamName = "流畅";
                    }
                    else
                    {
                        ValleTra.DordatorLog.LogWarning(YKDebugLogPrefix.s_ykVideoPlayTools,
                            "## H264 can't find right video code ##" + playerStream + "  " + codecType.ToString());
                    }
                }
            }

            return resultStrVideoStreamName;
        }

        /// <summary>
        /// TMobile平台根据参数,获取档次的名字
        /// </summary>
        /// <param name="codecType">编码类型</param>
        /// <param name="playerStream">对应VideoStream.PlayerStream</param>
        /// <param name="isPanorama">当前视频是否全景</param>
        /// <param name="is3DVideo">是否 3D</param>
        /// <param name="isLive">是否直播	</param>
        /// <returns>VideoStream.Name档次文字</returns>
        private static string GetVideoStreamTMobile(VideoStream.CodecType codecType, int playerStream,
            bool isPanorama, bool is3DVideo, bool isLive)
        {
            string resultStrVideoStreamName = string.Empty;

            // Compared with the common table, flat H265 here drops streams 56, 27 and 2, and flat
            // non-H265 drops streams 27 and 2.
            if (!isPanorama)
            {
                if (codecType == VideoStream.CodecType.H265)
                {
                    // Streams 13 and 14 depend on is3DVideo: 13 is named only for 2D and 14 only
                    // for 3D. In the opposite case the result stays empty with no warning, because
                    // this else-if has already matched.
                    if (playerStream == 13)
                    {
                        if (!is3DVideo)
                        {
                            resultStrVideoStreamName = "蓝光1080P";
                        }
                    }
                    else if (playerStream == 14)
                    {
                        if (is3DVideo)
                        {
                            resultStrVideoStreamName = "蓝光4K";
                        }
                    }
                    else if ((playerStream == 5)
                        || playerStream == 6)
                    {
                        resultStrVideoStreamName = "超清";
                    }
                    else if ((playerStream == 4))
                    {
                        resultStrVideoStreamName = "高清";
                    }
                    else if ((playerStream == 1))
                    {
                        resultStrVideoStreamName = "急速";
                    }
                    else
                    {
                        ValleTra.DordatorLog.LogWarning(YKDebugLogPrefix.s_ykVideoPlayTools,
                            "## H265 can't find right video code ##" + playerStream + "  " + codecType.ToString());
                    }
                }
                else//H264
                {
                    // Stream 2 is not listed here, so it logs a warning, unlike in the common
                    // table.
                    if (playerStream == 5)
                    {
                        resultStrVideoStreamName = "高清";
                    }
                    else if (playerStream == 4)
                    {
                        resultStrVideoStreamName = "流畅";
                    }
                    else if (playerStream == 1)
                    {
                        resultStrVideoStreamName = "急速";
                    }
                    else
                    {
                        ValleTra.DordatorLog.LogWarning(YKDebugLogPrefix.s_ykVideoPlayTools,
                            "## H264 can't find right video code ##" + playerStream + "  " + codecType.ToString());
                    }
                }
            }
            else
            {
                // Panorama entries match the common table, except that 60, 62, 80 and 82 fall
                // through to the warning.
                if (codecType == VideoStream.CodecType.H265)
                {
                    if (playerStream == 14)
                    {
                        resultStrVideoStreamName = "4K";
                    }
                    else if (playerStream == 10
                        || playerStream == 5)
                    {
                        resultStrVideoStreamName = "超清";
                    }
                    else if (playerStream == 4
                        || playerStream == 2)
                    {
                        resultStrVideoStreamName = "高清";
                    }
                    else if (playerStream == 1)
                    {
                        resultStrVideoStreamName = "急速";
                    }
                    else
                    {
                        ValleTra.DordatorLog.LogWarning(YKDebugLogPrefix.s_ykVideoPlayTools,
                            "## H265 can't find right video code ##" + playerStream + "  " + codecType.ToString());
                    }
                }
                else//H264
                {
                    if (playerStream == 2)
                    {
                        resultStrVideoStreamName = "高清";
                    }
                    else if (playerStream == 1)
                    {
                        resultStrVideoStreamName = "流畅";
                    }
                    else
                    {
                        ValleTra.DordatorLog.LogWarning(YKDebugLogPrefix.s_ykVideoPlayTools,
                            "## H264 can't find right video code ##" + playerStream + "  " + codecType.ToString());
                    }
                }
            }

            return resultStrVideoStreamName;
        }

        public static string GetString(IntPtr ptr)
        {
            // A zero pointer yields an empty string. Otherwise PtrToStringAnsi copies bytes up to
            // the first zero byte into a new managed string and leaves the native memory to its
            // owner.
            return ptr != IntPtr.Zero ? Marshal.PtrToStringAnsi(ptr) : string.Empty;
        }

        public static bool IsPanorama(VideoRenderType videoType)
        {
            // Any positive VideoRenderType value counts as panorama; zero and negative values do
            // not.
            return (int)videoType > 0;
        }

        public static Video3DType GetVideo3DType(bool is3D, int typeOf3D)
        {
            // typeOf3D is read only when is3D is true. A value of 4 gives Verticle, which maps to
            // a top-bottom SDK type, and any other value gives Horizontal, which maps to
            // left-right.
            return is3D
                ? (typeOf3D == 4 ? Video3DType.Verticle : Video3DType.Horizontal)
                : Video3DType.None;
        }

        /// <summary>
        /// Six outcomes: panorama or not, crossed with left-right, top-bottom or no 3D.
        /// </summary>
        public static int GetPlayerVideoTypeForSDK(bool IsPanorama, Video3DType video3DType)
        {
            if (IsPanorama)
            {
                if (video3DType == Video3DType.Horizontal)
                {
                    return (int)LibDordatorPlayerTypes.MediaType.MediaType_3D_PANORAMIC_LR;
                }
                else if (video3DType == Video3DType.Verticle)
                {
                    return (int)LibDordatorPlayerTypes.MediaType.MediaType_3D_PANORAMIC_TB;
                }
                else
                {
                    return (int)LibDordatorPlayerTypes.MediaType.MediaType_PANORAMIC;
                }
            }
            else
            {
                if (video3DType == Video3DType.Horizontal)
                {
                    return (int)LibDordatorPlayerTypes.MediaType.MediaType_3D_LR;
                }
                else if (video3DType == Video3DType.Verticle)
                {
                    return (int)LibDordatorPlayerTypes.MediaType.MediaType_3D_TB;
                }
                else
                {
                    // Video3DType.None, and any value other than Horizontal and Verticle, lands in
                    // the last branch of either half.
                    return (int)LibDordatorPlayerTypes.MediaType.MediaType_NORMAL;
                }
            }
        }

        public static int GetSDKVideoType(bool is3d, int typeof3D, int videoType)
        {
            // For example, is3d true, typeof3D 4 and videoType 2 give Verticle and panorama, so
            // the result is MediaType_3D_PANORAMIC_TB. is3d false with videoType 0 gives
            // MediaType_NORMAL.
            Video3DType video3DType = VideoPlayTools.GetVideo3DType(is3d, typeof3D);
            bool IsPanorama = VideoPlayTools.IsPanorama((VideoRenderType)videoType);
            return VideoPlayTools.GetPlayerVideoTypeForSDK(IsPanorama, video3DType);
        }

        public static int GetSDKLiveChatVideoType(int livePlatform)
        {
            // Live chat is never panorama, so only MediaType_3D_LR or MediaType_NORMAL can come
            // back.
            Video3DType live3DType = VideoPlayTools.GetLiveChat3DType(livePlatform);
            bool IsPanorama = false;
            return VideoPlayTools.GetPlayerVideoTypeForSDK(IsPanorama, live3DType);
        }

        public static LanlarioVideoPlaneSize GetLiveChatPlaneSize(int livePlatform)
        {
            LanlarioVideoPlaneSize videoSize = LanlarioVideoPlaneSize.None;
            // Platform numbers 1, 3 and 100 map to the medium, small and large sizes; any other
            // number returns None.
            if (livePlatform == 1)//m
            {
                videoSize = LanlarioVideoPlaneSize.SizeM;
            }
            else if (livePlatform == 3)//s
            {
                videoSize = LanlarioVideoPlaneSize.SizeS;
            }
            else if (livePlatform == 100)//l
            {
                videoSize = LanlarioVideoPlaneSize.SizeL;
            }

            return videoSize;
        }

        public static Video3DType GetLiveChat3DType(int livePlatform)
        {
            LanlarioVideoPlaneSize playerSize = LanlarioVideoPlaneSize.None;
            // Repeats the platform-to-size mapping of GetLiveChatPlaneSize before the default
            // below is applied.
            if (livePlatform == 1)//m
            {
                playerSize = LanlarioVideoPlaneSize.SizeM;
            }
            else if (livePlatform == 3)//s
            {
                playerSize = LanlarioVideoPlaneSize.SizeS;
            }
            else if (livePlatform == 100)//l
            {
                playerSize = LanlarioVideoPlaneSize.SizeL;
            }

            // Unlike GetLiveChatPlaneSize, an unknown platform defaults to the large size here
            // instead of staying None.
            if (playerSize == LanlarioVideoPlaneSize.None)
            {
                playerSize = LanlarioVideoPlaneSize.SizeL;
            }

            // Only the large size is side-by-side. Example: platform 100 or 7 gives Horizontal, so
            // the SDK type is 5. Platform 1 gives None, so the SDK type is 1.
            return playerSize == LanlarioVideoPlaneSize.SizeL ? Video3DType.Horizontal : Video3DType.None;
        }

        public static string GetSDKDefinitionName(int playerStream)
        {
            // Each case compares against an SDK VideoDefinition value. A value that is not listed
            // returns an empty string without a warning.
            string defintionName = string.Empty;
            // Each label is the enum member name without its VideoDefinition_ prefix.
            switch (playerStream)
            {
                case (int)LibDordatorPlayerTypes.VideoDefinition.VideoDefinition_STANDARD:
                    defintionName = "STANDARD";
                    break;
                case (int)LibDordatorPlayerTypes.VideoDefinition.VideoDefinition_HIGH:
                    defintionName = "HIGH";
                    break;
                case (int)LibDordatorPlayerTypes.VideoDefinition.VideoDefinition_720P:
                    defintionName = "720P";
                    break;
                case (int)LibDordatorPlayerTypes.VideoDefinition.VideoDefinition_1080P:
                    defintionName = "1080P";
                    break;
                case (int)LibDordatorPlayerTypes.VideoDefinition.VideoDefinition_X1080P:
                    defintionName = "X1080P";
                    break;
                case (int)LibDordatorPlayerTypes.VideoDefinition.VideoDefinition_XX1080P:
                    defintionName = "XX1080P";
                    break;
                case (int)LibDordatorPlayerTypes.VideoDefinition.VideoDefinition_2K:
                    defintionName = "2K";
                    break;
                case (int)LibDordatorPlayerTypes.VideoDefinition.VideoDefinition_X2K:
                    defintionName = "X2K";
                    break;
                case (int)LibDordatorPlayerTypes.VideoDefinition.VideoDefinition_4K:
                    defintionName = "4K";
                    break;
                case (int)LibDordatorPlayerTypes.VideoDefinition.VideoDefinition_XX4K:
                    defintionName = "XX4K";
                    break;
                case (int)LibDordatorPlayerTypes.VideoDefinition.VideoDefinition_1080P50:
                    defintionName = "1080P50";
                    break;
                case (int)LibDordatorPlayerTypes.VideoDefinition.VideoDefinition_XX1080P48:
                    defintionName = "XX1080P48";
                    break;
                case (int)LibDordatorPlayerTypes.VideoDefinition.VideoDefinition_6K:
                    defintionName = "6K";
                    break;
                case (int)LibDordatorPlayerTypes.VideoDefinition.VideoDefinition_X6K:
                    defintionName = "X6K";
                    break;
                case (int)LibDordatorPlayerTypes.VideoDefinition.VideoDefinition_8K:
                    defintionName = "8K";
                    break;
                case (int)LibDordatorPlayerTypes.VideoDefinition.VideoDefinition_X8K:
                    defintionName = "X8K";
                    break;
                default:
                    break;
            }

            return defintionName;
        }
    }
}
