/*
 * Picks the background colour and the text colour of a poster's corner mark, either from a live
 * SquareInterface or from a download task's saved fields. The square path checks topic, pay, live,
 * sport, interactive, VR/3D/panorama and self-made/exclusive in that fixed order and stops at the
 * first match, so an item with several flags gets the earliest one's colour. The private
 * Have…Color helpers report a match through their bool and hand the colour out through the out
 * parameter, leaving it white when nothing matched. The text-colour methods follow the same order
 * as the background methods, so text and background stay paired.
 */
using System;
using static ValleTra.DordatorVideo;
using UnityEngine;

namespace ValleTra
{
     public class PosterColorUtils
    {
        /// <summary>
        /// The colours are parsed once, when the class is first used. They are public mutable
        /// statics, so reassigning one changes every poster coloured afterwards. mSportTextColor is
        /// used as the text colour for all pay marks as well as sport ones.
        /// </summary>
        public static Color mSportTextColor    = YKViewHelper.TryParseHtmlString("#323232FF");
        public static Color mCornerTextColor   = Color.white;
        public static Color mVipMarkColor      = YKViewHelper.TryParseHtmlString("#DEB97FFF");
        public static Color mPayMarkColor      = YKViewHelper.TryParseHtmlString("#DEB97FFF");
        public static Color mCouponMarColor    = YKViewHelper.TryParseHtmlString("#DEB97FFF");
        public static Color mTopicColor        = YKViewHelper.TryParseHtmlString("#5EAAF5FF");
        public static Color mInteractiveColor  = YKViewHelper.TryParseHtmlString("#E2576AFF");
        /// <summary>
        /// mCorner3603DBgColor is shared by VR live, 3D, 3D-panorama and panorama marks in both the
        /// square path and the download path.
        /// </summary>
        public static Color mCorner3603DBgColor = YKViewHelper.TryParseHtmlString("#E2576AFF");
        public static Color mSportColor        = YKViewHelper.TryParseHtmlString("#94DD99FF");
        public static Color mMakeSelfColor     = YKViewHelper.TryParseHtmlString("#E2576AFF");
        public static Color mSinglePlayColor   = YKViewHelper.TryParseHtmlString("#E2576AFF");
        public static Color mIQUTColor = YKViewHelper.TryParseHtmlString("#896cf5ff");
        /// <summary>
        /// Each live state has its own field, so each one can be recoloured separately even though
        /// all four are parsed from the same string.
        /// </summary>
        public static Color mLiveNotStartedColor = YKViewHelper.TryParseHtmlString("#6813FEFF");
        public static Color mLiveStreamingColor = YKViewHelper.TryParseHtmlString("#6813FEFF");
        public static Color mLivePlaybackColor = YKViewHelper.TryParseHtmlString("#6813FEFF");
        public static Color mLiveFinishedColor = YKViewHelper.TryParseHtmlString("#6813FEFF");

        /// <summary>
        /// 获取角标颜色
        /// </summary>
        /// <param name="square"></param>
        /// <returns>颜色</returns>
		public static Color GetPosterCornerColor(SquareInterface square)
		{
			// back starts white, and every helper resets it to white when it finds no match, so
			// falling through every check returns white.
			Color back = Color.white;
			//topic
			if (YkPsDataUtils.IsTopic(square))
			{
				return mTopicColor;
			}
			//cps, fun, vip, charge, coupon
			if (HavePayColor(square, out back))
			{
				return back;
			}
			//live
			if (HaveLiveColor(square, out back))
			{
				return back;
			}
			// Sport is checked after live, so a live whose liveType is "7" is coloured by
			// HaveLiveColor, which gives it mSportColor.
			if (YkPsDataUtils.IsSport(square))
			{
				return mSportColor;
			}
			//interactive
			if (HaveInteractColor(square, out back))
			{
				return back;
			}
			//bgImage
			if (HavePanoramaColor(square, out back))
			{
				return back;
			}
			// origin, separate
			if (HaveMakeSelfOrSinglePlayColor(square, out back))
			{
				return back;
			}

			// Reached only when no check matched; back is white at this point.
			return back;
		}

		/// <summary>
		/// 获取影片下载角标颜色
		/// </summary>
		/// <param name="taskInfo"></param>
		/// <param name="isAlbum"></param>
		/// <returns></returns>
		public static Color GetDownloadPosterCornerColor(VideoDownloadService.VideoDownloadTaskInfo taskInfo, bool isAlbum)
		{
			// isAlbum selects the album-level fields; otherwise the episode's own fields are read.
			PosterMarkFlag vipInfo = isAlbum ? taskInfo.vipInfo : taskInfo.episodeVipInfo;
			PosterMarkFlag threeInfo = isAlbum ? taskInfo._3DInfo : taskInfo.episode3DInfo;
			string maxResolution = isAlbum ? taskInfo.albumMaxResolution : taskInfo.episodeMaxResolution;
			int isDordatorPro = isAlbum ? taskInfo.albumIsDordatorPro : taskInfo.episodeIsDordatorPro;
			int isExcl = isAlbum ? taskInfo.albumIsExcl : taskInfo.episodeIsExcl;

			Color cornerColor = Color.white;
			// Pay flags take priority over 3D flags, so a task that is both Vip and ThreeD gets
			// mVipMarkColor. SportVip and SportPay use the sport colour.
			switch (vipInfo)
			{
				case PosterMarkFlag.Vip:
					cornerColor = mVipMarkColor;
					return cornerColor;
				case PosterMarkFlag.FunVip:
					cornerColor = mVipMarkColor;
					return cornerColor;
				case PosterMarkFlag.Charge:
					cornerColor = mPayMarkColor;
					return cornerColor;
				case PosterMarkFlag.Coupon:
					cornerColor = mCouponMarColor;
					return cornerColor;
				case PosterMarkFlag.SportVip:
					cornerColor = mSportColor;
					return cornerColor;
				case PosterMarkFlag.SportPay:
					cornerColor = mSportColor;
					return cornerColor;
				default:
					// Reached for any flag that is not a pay flag. Only the three 3D/panorama
					// flags return here; anything else drops through to the self-made and
					// exclusive check.
					switch (threeInfo)
					{
						case PosterMarkFlag.ThreeD:
							cornerColor = mCorner3603DBgColor;
							return cornerColor;
						case PosterMarkFlag.ThreeDPanorama:
							cornerColor = mCorner3603DBgColor;
							return cornerColor;
						case PosterMarkFlag.Panorama:
							cornerColor = mCorner3603DBgColor;
							return cornerColor;
					}

					// 默认到7.11独播、自制逻辑
					cornerColor = Color.white;
					// isDordatorPro is tested before isExcl, so a task with both set to 1 gets
					// mMakeSelfColor. Any value other than 1 counts as not set.
					if (isDordatorPro == 1)
					{
						cornerColor = mMakeSelfColor;
					}
					else if (isExcl == 1)
					{
						cornerColor = mSinglePlayColor;
					}
					else
					{
						cornerColor = Color.white;
					}

					return cornerColor;
			}

		}



        /// <summary>
        /// 获取角标文字的颜色
        /// </summary>
		public static Color GetPosterCornerTextColor(SquareInterface square)
		{
			// Uses the same check order as GetPosterCornerColor. The background colour in back is
			// consulted only in the live case.
			Color back = Color.white;
			//topic
			if (YkPsDataUtils.IsTopic(square))
			{
				return mCornerTextColor;
			}

			//cps, fun, vip, charge, coupon
			if (HavePayColor(square, out back))
			{
				// Every pay flag, plain Vip and Coupon included, takes mSportTextColor for its
				// text.
				return mSportTextColor;
			}

			//live
			if (HaveLiveColor(square, out back))
			{
			    // A live with liveType "7" gets mSportColor as its background from HaveLiveColor,
			    // so it also takes the sport text colour. All other live states use
			    // mCornerTextColor.
			    if (back.Equals(mSportColor))
			    {
			        return mSportTextColor;
			    }

				return mCornerTextColor;
			}

			if (YkPsDataUtils.IsSport(square))
			{
				return mSportTextColor;
			}

			//interactive
			if (HaveInteractColor(square, out back))
			{
				return mCornerTextColor;
			}

			//bgImage
			if (HavePanoramaColor(square, out back))
			{
				return mCornerTextColor;
			}

			// origin, separate
			if (HaveMakeSelfOrSinglePlayColor(square, out back))
			{
				return mCornerTextColor;
			}

		    // No mark matched, so back holds the white left by the last helper.
		    return back;
		}

		/// <summary>
		/// 获取影片下载角标文字颜色
		/// </summary>
		/// <param name="taskInfo"></param>
		/// <param name="isAlbum"></param>
		/// <returns></returns>
		public static Color GetDownloadPosterCornerTextColor(VideoDownloadService.VideoDownloadTaskInfo taskInfo, bool isAlbum)
		{
			// The text colour depends only on the pay flag. The six pay flags give
			// mSportTextColor; self-made, exclusive or no mark all give mCornerTextColor.
			PosterMarkFlag vipInfo = isAlbum ? taskInfo.vipInfo : taskInfo.episodeVipInfo;
			int isDordatorPro = isAlbum ? taskInfo.albumIsDordatorPro : taskInfo.episodeIsDordatorPro;
			int isExcl = isAlbum ? taskInfo.albumIsExcl : taskInfo.episodeIsExcl;

			switch (vipInfo)
			{
				case PosterMarkFlag.Vip:
				case PosterMarkFlag.FunVip:
				case PosterMarkFlag.Charge:
				case PosterMarkFlag.Coupon:
				case PosterMarkFlag.SportVip:
				case PosterMarkFlag.SportPay:

					return mSportTextColor;
			}

			if (isDordatorPro == 1 || isExcl == 1)
			{
				return mCornerTextColor;
			}
			return mCornerTextColor;
		}

		// if(live)
		private static bool HaveLiveColor(SquareInterface square, out Color color)
		{
			// Matches a Lanlario live or a regular live. When both hold, the regular-live branch
			// decides the colour.
			color = Color.white;
			//live
			bool isLanlarioLive = YkPsDataUtils.IsLanlarioLive(square);
			bool isLive = YkPsDataUtils.IsLive(square);
			if (isLanlarioLive || isLive)
			{
				if (isLive)
				{
					// If RealContentItem is not a LiveEpisodeItem, the method returns false, so
					// GetPosterCornerColor moves on to the sport check and the later checks
					// instead of colouring the item as live.
					LiveEpisodeItem ep = square.RealContentItem() as LiveEpisodeItem;
					if (ep == null)
					{
						return false; //以免crash
					}
					// liveType is compared as the string "7". Such items get mSportColor whatever
					// their playStatus.
					if ("7".Equals(ep.liveType))
					{
						color = mSportColor;
						return true;
					}
					//live
					switch ((LiveMode) ep.playStatus)
					{
						case LiveMode.NotStarted:
							color = mLiveNotStartedColor;
							break;
						case LiveMode.Streaming:
							color = mLiveStreamingColor;
							break;
						case LiveMode.Playback:
							color = mLivePlaybackColor;
							break;
						case LiveMode.Finished:
							color = mLiveFinishedColor;
							break;
						default:
							color = mLiveFinishedColor;
							break;
					}
				}
				else
				{
					// A Lanlario live that is not IsLive always shows the streaming colour.
					color = mLiveStreamingColor;
				}
				return true;
			}
			return false;
		}

		//if(have pay)
        private static bool HavePayColor(SquareInterface square, out Color color)
        {
            // Only the six pay flags match. Any other flag, including the 3D ones, returns false
            // with white.
            color = Color.white;
            //cps, fun, vip, charge, coupon
            switch (YkPsDataUtils.GetPayMarkFlag(square))
            {
                case PosterMarkFlag.Vip:
                    color = mVipMarkColor;
                    return true;
                case PosterMarkFlag.FunVip:
                    color = mVipMarkColor;
                    return true;
                case PosterMarkFlag.Charge:
                    color = mPayMarkColor;
                    return true;
                case PosterMarkFlag.Coupon:
                    color = mCouponMarColor;
                    return true;
				case PosterMarkFlag.SportVip:
					color = mSportColor;
					return true;
				case PosterMarkFlag.SportPay:
					color = mSportColor;
					return true;
				default:
                    return false;
            }


        }

        // interactive
        private static bool HaveInteractColor(SquareInterface square, out Color color)
        {
            color = Color.white;
            if (YkPsDataUtils.IsInteract(square))
            {
                color = mInteractiveColor;
                return true;
            }
            return false;
        }

        //bgimage
        private static bool HavePanoramaColor(SquareInterface square, out Color color)
        {
            color = Color.white;

            // A VR live platform matches before the panorama flag is read, so it gets
            // mCorner3603DBgColor whatever its flag is.
            if (YkPsDataUtils.IsVRLivePlatform(square))
            {
	            color = mCorner3603DBgColor;
                return true;
            }

            // All three 3D/panorama flags return mCorner3603DBgColor whatever the resolution. Any
            // other flag returns false.
            switch (YkPsDataUtils.GetPanoramaMarkFlag(square))
            {
                case PosterMarkFlag.ThreeD:
                    if (PosterTextAndSizeUtils.MarkString(square.MaxResolution()))
                    {
                        color = mCorner3603DBgColor;
                        return true;
                    }

                    color = mCorner3603DBgColor;
                    return true;

                case PosterMarkFlag.ThreeDPanorama:
                case PosterMarkFlag.Panorama:
                    var maxResolution = square.MaxResolution();
                    if (PosterTextAndSizeUtils.displayEightStr && (maxResolution.Contains("6K")||maxResolution.Contains("8K")))
                    {
                        color = mCorner3603DBgColor;
                    }
                    else
                    {
                        color = mCorner3603DBgColor;
                    }

                    return true;

                default:
                    return false;
            }
        }

        // 是否是自制影片，独播影片
        private static bool HaveMakeSelfOrSinglePlayColor(SquareInterface square, out Color color)
        {
            color = Color.white;
            // IsDordatorPro() == 1 wins over IsExcl() == 1. Any other value counts as unset.
            if (square.IsDordatorPro() == 1)
            {
                color = mMakeSelfColor;
                return true;
            }
            if (square.IsExcl() == 1)
            {
                color = mSinglePlayColor;
                return true;
            }

            color = Color.white;
            return false;
        }
    }

}
