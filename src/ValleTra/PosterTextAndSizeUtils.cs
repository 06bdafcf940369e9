/*
 * Builds the corner-mark label for a poster together with a size value, either for a live square
 * or for a download task. Marks are tested in a fixed order (pay, live, interactive, 3D/panorama,
 * then self-made or exclusive) and joined with "·". Each mark adds its own fixed size, plus 2 for
 * the separator when it is not the first mark. Building stops once the number of marks reaches the
 * limit. MarkString and displayEightStr decide whether the 4K, 6K and 8K qualifiers appear.
 */
using System;
using static ValleTra.DordatorVideo;
using UnityEngine;

namespace ValleTra
{
     public class PosterTextAndSizeUtils
    {
        /// <summary>
        /// These are the mark texts. The size each one adds is fixed per case in the builders
        /// below; it is not computed from the string.
        /// </summary>
        public const string liveNotStartedStr = "未开始";
        public const string liveStreamingStr = "直播中";
        public const string livePlaybackStr = "回看中";
        public const string liveFinishedStr = "已结束";
        public const string threeDStr = "3D";
        public const string threeDFourthStr = "4K 3D";
        public const string threeDPanoramaStr = "3D全景";
        public const string panoramaStr = "全景";
        public const string panoramaSixStr = "6K全景";
        public const string panoramaEightStr = "8K全景";
        public const string vipStr = "VIP";
        public const string vipSportStr = "体育会员";
        public const string vipFunStr = "VIP";
        public const string chargeStr = "付费";
        public const string chargeSportStr = "体育付费";
        public const string couponStr = "用券";
        public const string topicStr = "专题";
        public const string interactStr = "互动视频";
        public const string makeSelfStr = "自制";
        public const string singlePlayStr = "独播";

        //全景4k和3D增加4k的判断
        public static bool displayEightStr = true;

        /// <summary>
        /// Returns true when the resolution contains "4k" in any letter case, or "6k" or "8k" while
        /// displayEightStr is set. Null or empty gives false. For example, "8K" yields true with
        /// displayEightStr set and false with it cleared, while "4K" is true either way.
        /// </summary>
        public static bool MarkString(string addStr)
        {
            bool is4k = false;
            if (string.IsNullOrEmpty(addStr))
            {
                return false;
            }

            string str = addStr.ToLower();

            if (str.Contains("4k"))
            {
                is4k = true;
            }
            else
            {
                if (PosterTextAndSizeUtils.displayEightStr)
                {
                    if (str.Contains("6k") || str.Contains("8k"))
                    {
                        is4k = true;
                    }
                    else
                    {
                        is4k = false;
                    }
                }
                else
                {
                    is4k = false;
                }
            }
            return is4k;
        }
        /// <summary>
        /// 获取角标名称
        /// </summary>
        /// <param name="square"></param>
        /// <param name="size">输出文字单位bit值</param>
        /// <returns>角标名称</returns>
        public static string GetMarkString(SquareInterface square, out int size, int maxMarkNum = 1)
        {
            // maxMarkNum caps how many marks are joined. The limit is checked only after a mark is
            // added, so a limit of zero or less still returns the first mark found. Example with
            // maxMarkNum 2, a Vip flag and a ThreeD flag at "4K": "VIP" adds 4, then "·4K 3D" adds
            // 6 + 2, giving "VIP·4K 3D" with size 12.
            int markCount = 0;
            string result = string.Empty;
            size = 0;
            int tmpSize = 0;
            string strTmp = string.Empty;

			// BoDan squares return only the topic text with size 4, skipping every other mark and
			// the sport override.
			if (square.squareType == PsSquareType.BoDan)
			{
				result = topicStr;
				size = 4;
				return result;
			}
			

			// The two sport pay labels add 8 and the other pay labels add 4. Any other flag leaves
			// tmpSize at 0 and adds nothing.
			switch (YkPsDataUtils.GetPayMarkFlag(square))
            {
                case PosterMarkFlag.Vip:
                    strTmp = vipStr;
                    tmpSize = 4;
                    break;
                case PosterMarkFlag.FunVip:
                    strTmp = vipFunStr;
                    tmpSize = 4;
                    break;
                case PosterMarkFlag.Charge:
                    strTmp = chargeStr;
                    tmpSize = 4;
                    break;
                case PosterMarkFlag.Coupon:
                    strTmp = couponStr;
                    tmpSize = 4;
                    break;
                case PosterMarkFlag.SportVip:
                    strTmp = vipSportStr;
                    tmpSize = 8;
                    break;
                case PosterMarkFlag.SportPay:
                    strTmp = chargeSportStr;
                    tmpSize = 8;
                    break;
            }
            if (tmpSize > 0)
            {
                result += ((markCount > 0) ? string.Format("·{0}", strTmp) : strTmp);
                size += markCount > 0 ? tmpSize + 2 : tmpSize;
                markCount++;
                if (markCount >= maxMarkNum)
                {
                    return result;
                }
            }

            //live
            bool isLanlarioLive = YkPsDataUtils.IsLanlarioLive(square);
            bool isLive = YkPsDataUtils.IsLive(square);
            // A regular live takes priority over a Lanlario live, and a Lanlario-only live always
            // reads as streaming. Every live state adds 6, and unknown playStatus values read as
            // finished.
            if (isLanlarioLive || isLive)
            {
                if (isLive)
                {
                    LiveEpisodeItem ep = square.RealContentItem() as LiveEpisodeItem;
                    switch ((LiveMode) ep.playStatus)
                    {
                        case LiveMode.NotStarted:
                            strTmp = liveNotStartedStr;
                            tmpSize = 6;
                            break;
                        case LiveMode.Streaming:
                            strTmp = liveStreamingStr;
                            tmpSize = 6;
                            break;
                        case LiveMode.Playback:
                            strTmp = livePlaybackStr;
                            tmpSize = 6;
                            break;
                        case LiveMode.Finished:
                            strTmp = liveFinishedStr;
                            tmpSize = 6;
                            break;
                        default:
                            strTmp = liveFinishedStr;
                            tmpSize = 6;
                            break;
                    }
                }
                else
                {
                    strTmp = liveStreamingStr;
                    tmpSize = 6;
                }

                if (tmpSize > 0)
                {
                    result += ((markCount > 0) ? string.Format("·{0}", strTmp) : strTmp);

                    size += markCount > 0 ? tmpSize + 2 : tmpSize;
                    markCount++;
                    if (markCount >= maxMarkNum)
                    {
                        return result;
                    }

                }

            }
			
			//interact
			tmpSize = 0;

			if (YkPsDataUtils.IsInteract(square))
			{
				strTmp = interactStr;
				tmpSize = 8;
				result += ((markCount > 0) ? string.Format("·{0}", strTmp) : strTmp);
				size += markCount > 0 ? tmpSize + 2 : tmpSize;
				markCount++;
				if (markCount >= maxMarkNum)
				{
					return result;
				}
			}


            //threeD panorama
            tmpSize = 0;

            // tmpSize was zeroed just above, so the tmpSize > 0 test below reflects only the
            // 3D/panorama flag and not a value left over from the pay or live step.
            switch (YkPsDataUtils.GetPanoramaMarkFlag(square))
            {
                case PosterMarkFlag.ThreeD:
                    // ThreeD becomes "4K 3D" (size 6) when MarkString accepts the resolution,
                    // otherwise "3D" (size 3). This uses MarkString's case-insensitive match.
                    if (MarkString(square.MaxResolution()))
                    {
                        strTmp = threeDFourthStr;
                        tmpSize = 6;
                    }
                    else
                    {
                        strTmp = threeDStr;
                        tmpSize = 3;
                    }
                    break;
               
                case PosterMarkFlag.ThreeDPanorama:
                    strTmp = threeDPanoramaStr;
                    tmpSize = 7;
                    break;
                case PosterMarkFlag.Panorama:
                    // Panorama checks for an uppercase "6K" before "8K" with a case-sensitive
                    // Contains, and only while displayEightStr is set; otherwise it is plain
                    // panorama (size 4). A resolution containing both reads as 6K.
                    string maxResolution = square.MaxResolution();
                    if (PosterTextAndSizeUtils.displayEightStr && maxResolution.Contains("6K"))
                    {
                        strTmp = panoramaSixStr;
                        tmpSize = 7;
                    }
                    else if (PosterTextAndSizeUtils.displayEightStr && maxResolution.Contains("8K"))
                    {
                        strTmp = panoramaEightStr;
                        tmpSize = 7;
                    }
                    else
                    {
                        strTmp = panoramaStr;
                        tmpSize = 4;
                    }

                    break;
            }
            if (tmpSize > 0)
            {
                result += ((markCount > 0) ? string.Format("·{0}", strTmp) : strTmp);
                if (markCount > 0)
                {
                    size += tmpSize + 2;
                }
                else
                {
                    size += tmpSize;
                }
                markCount++;
                if (markCount >= maxMarkNum)
                {
                    return result;
                }

            }

            // make self or single watch        tmpsize = 4
            if (square.IsDordatorPro() == 1)
            {
                // Self-made wins over exclusive, and only one of the two is added. No limit check
                // follows, but markCount is already below maxMarkNum when this point is reached,
                // so the total stays within the limit.
                result += ((markCount > 0) ? string.Format("·{0}", makeSelfStr) : makeSelfStr);
                size += markCount > 0 ? 6 : 4;
                markCount++;
            }
            else if (square.IsExcl() == 1)
            {
                result += ((markCount > 0) ? string.Format("·{0}", singlePlayStr) : singlePlayStr);
                size += markCount > 0 ? 6 : 4;
                markCount++;
            }

            // For a sport square whose content item is a SportItem, the label and size built so
            // far are discarded, and SportUtils.GetCornerText supplies both using the same
            // maxMarkNum. If the cast fails, the accumulated result is returned.
            if (YkPsDataUtils.IsSport(square))
            {
                SportItem item = square.RealContentItem() as SportItem;
                if (item != null)
                {
                    return SportUtils.GetCornerText(item, maxMarkNum, out size);
                }
            }
            return result;
        }/// <summary>
            /// 获取角标名称
            /// </summary>
            /// <param name="taskInfo"></param>
            /// <param name="isAlbum"></param>
            /// <param name="size">输出文字单位bit值</param>
            /// <returns>角标名称</returns>
        public static string GetDownloadMarkString(VideoDownloadService.VideoDownloadTaskInfo taskInfo, bool isAlbum, out int size)
        {
			// This is the download variant. isAlbum picks the album or episode fields, and the
			// limit is fixed at 2. Only pay, 3D/panorama and self-made/exclusive marks are
			// considered, with the same sizes and separator rule as GetMarkString.
			PosterMarkFlag vipInfo = isAlbum ? taskInfo.vipInfo : taskInfo.episodeVipInfo;
			PosterMarkFlag threeInfo = isAlbum ? taskInfo._3DInfo : taskInfo.episode3DInfo;
			string maxResolution = isAlbum ? taskInfo.albumMaxResolution : taskInfo.episodeMaxResolution;
			int isDordatorPro = isAlbum ? taskInfo.albumIsDordatorPro : taskInfo.episodeIsDordatorPro;
			int isExcl = isAlbum ? taskInfo.albumIsExcl : taskInfo.episodeIsExcl;

			int markCount = 0;
            int maxMarkNum = 2;
            string result = string.Empty;
            size = 0;
            int tmpSize = 0;
            string strTmp = string.Empty;
            switch (vipInfo)
            {
                case PosterMarkFlag.Vip:
                    strTmp = vipStr;
                    tmpSize = 4;
                    break;
                case PosterMarkFlag.FunVip:
                    strTmp = vipFunStr;
                    tmpSize = 4;
                    break;
                case PosterMarkFlag.Charge:
                    strTmp = chargeStr;
                    tmpSize = 4;
                    break;
                case PosterMarkFlag.Coupon:
                    strTmp = couponStr;
                    tmpSize = 4;
                    break;
                case PosterMarkFlag.SportVip:
                    strTmp = vipSportStr;
                    tmpSize = 8;
                    break;
                case PosterMarkFlag.SportPay:
                    strTmp = chargeSportStr;
                    tmpSize = 8;
                    break;
            }
            if (tmpSize > 0)
            {
                result += ((markCount > 0) ? string.Format("·{0}", strTmp) : strTmp);
                size += markCount > 0 ? tmpSize + 2 : tmpSize;
                markCount++;
                if (markCount >= maxMarkNum)
                {
                    return result;
                }
            }

            // Reset so that the 3D test below cannot be satisfied by the size left over from the
            // pay step.
            tmpSize = 0;
            switch (threeInfo)
            {
                case PosterMarkFlag.ThreeD:
                    if (MarkString(maxResolution))
                    {
                        strTmp = threeDFourthStr;
                        tmpSize = 6;
                    }
                    else
                    {
                        strTmp = threeDStr;
                        tmpSize = 3;
                    }
                    break;

                case PosterMarkFlag.ThreeDPanorama:
                    strTmp = threeDPanoramaStr;
                    tmpSize = 7;
                    break;
                case PosterMarkFlag.Panorama:
                    string tmpMaxResolution = maxResolution;
                    // Same uppercase 6K-then-8K check as the square path, applied to the saved
                    // resolution.
                    if (PosterTextAndSizeUtils.displayEightStr && tmpMaxResolution.Contains("6K"))
                    {
                        strTmp = panoramaSixStr;
                        tmpSize = 7;
                    }
                    else if (PosterTextAndSizeUtils.displayEightStr && tmpMaxResolution.Contains("8K"))
                    {
                        strTmp = panoramaEightStr;
                        tmpSize = 7;
                    }
                    else
                    {
                        strTmp = panoramaStr;
                        tmpSize = 4;
                    }
                    break;
            }
            if (tmpSize > 0)
            {
                result += ((markCount > 0) ? string.Format("·{0}", strTmp) : strTmp);
                if (markCount > 0)
                {
                    size += tmpSize + 2;
                }
                else
                {
                    size += tmpSize;
                }
                markCount++;
                if (markCount >= maxMarkNum)
                {
                    return result;
                }

            }

            // make self or single watch        tmpsize = 4
            if (isDordatorPro == 1)
            {
                result += ((markCount > 0) ? string.Format("·{0}", makeSelfStr) : makeSelfStr);
                size += markCount > 0 ? 6 : 4;
                markCount++;
            }
            else if (isExcl == 1)
            {
                result += ((markCount > 0) ? string.Format("·{0}", singlePlayStr) : singlePlayStr);
                size += markCount > 0 ? 6 : 4;
                markCount++;
            }
            return result;
        }
    }
}
