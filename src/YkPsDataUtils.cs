/*
 * Static helpers that read a SquareInterface poster item and turn its fields into display
 * decisions. These are type checks on squareType, album source type and channel id, a mapping from
 * pay-mark strings to PosterMarkFlag, a panorama/3D flag choice, and formatted description text.
 * GetPosterGeneralDesc builds on the type checks and tests cases in a fixed order, where the first
 * match decides the text.
 */
using System;
using System.Collections.Generic;
using ValleTra;
using UnityEngine;
using brariVio;
public class YkPsDataUtils
{
	private static Dictionary<string, int> cache;
	private const string totalCountStr = "共{0}集"; // 海报集数标识
	private const string refreshCountStr = "更新到{0}集";
	private const string preiodsNumStr = "{0}-{1}期";
	private const string totalTvCountStr = "{0}个视频";
	private const string currentCountStr = "第{0}集";

	public static bool IsTopic(SquareInterface square)
	{
		return square.squareType == PsSquareType.BoDan;
	}

	public static bool IsZhuanJi(SquareInterface square)
	{
		return square.squareType == PsSquareType.ZhuanJi;
	}

	public static bool IsJieMu(SquareInterface square)
	{
		return square.squareType == PsSquareType.JuJi;
	}

	public static bool IsLanlarioLive(SquareInterface square)
	{
		return square.squareType == PsSquareType.LanlaRioZongHe || square.squareType == PsSquareType.LanlaRioLieBiaoZongHe;
	}

	public static bool IsSport(SquareInterface square)
	{
		return square.squareType == PsSquareType.Sport;
	}

	public static PosterMarkFlag GetPayMarkFlag(SquareInterface square)
	{
		return GetPayMarkFlagByString(square.PayMark());
	}

	public static bool IsInteract(SquareInterface square)
	{
		// True when IsInteractive() is 1, or when InteractionType() is 1 or 901 and
		// IsEnabledInteraction() is 1.
		return square.IsInteractive() == 1 || ((square.InteractionType() == 1 || square.InteractionType() == 901) && square.IsEnabledInteraction() == 1);
	}

	public static bool IsVRLivePlatform(SquareInterface square)
	{
		// Compares against the enum member's name, so Live_platform() must return that exact text
		// and must not be null, because Equals is called on it.
		return square.Live_platform().Equals(QxLivePlatform.VRLive.ToString());
	}

	public static PosterMarkFlag GetPayMarkFlagByString(string payMark)
	{
		string mark = payMark;
		PosterMarkFlag flag = PosterMarkFlag.None;
		// Strings rejected by StringUtil.IsNotValid give None, as do unknown marks through the
		// default case.
		if (StringUtil.IsNotValid(mark))
		{
			return flag;
		}
		switch (mark)
		{
		case "VIP_MARK":
			flag = PosterMarkFlag.Vip;
			break;
		case "PAY_MARK_FUN_VIP_MARK":
			flag = PosterMarkFlag.FunVip;
			break;
		case "PAY_ON_DEMAND_MARK":
			flag = PosterMarkFlag.Charge;
			break;
		case "COUPONS_ON_DEMAND_MARK":
			flag = PosterMarkFlag.Coupon;
			break;
		// The sports and tennis variants collapse into the same two flags.
		case "PAY_MARK_SPORTS_VIP_MARK":
		case "PAY_MARK_TENNIS_VIP_MARK":
			flag = PosterMarkFlag.SportVip;
			break;
		case "PAY_MARK_SPORTS_TICKETS_MARK":
		case "PAY_MARK_TENNIS_PAY_ON_DEMAND_MARK":
		case "PAY_MARK_TENNIS_COUPONS_ON_DEMAND_MARK":
			flag = PosterMarkFlag.SportPay;
			break;
		case "NONE_MARK":
		default:
			flag = PosterMarkFlag.None;
			break;
		}
		return flag;
	}

	public static PosterMarkFlag GetPanoramaMarkFlag(SquareInterface square)
	{
		bool is3D = square.Is3D() != 0;
		VideoType videoType = (VideoType)square.VideoType();
		PosterMarkFlag flag = PosterMarkFlag.None;
		if (IsZhuanJi(square))
		{
			PanoType panoType = (PanoType)square.PanoType();
			if (panoType == PanoType.AllPanorama || panoType == PanoType.PartialParanorama)
			{
				flag = (!is3D) ? PosterMarkFlag.Panorama : PosterMarkFlag.ThreeDPanorama;
			}
			else if (panoType != PanoType.AllPanorama && is3D)
			{
				flag = PosterMarkFlag.ThreeD;
			}
		}
		// This check runs after the ZhuanJi block and can replace its result. For example, a 3D
		// ZhuanJi with AllPanorama first gets ThreeDPanorama, then with videoType 0 ends as
		// ThreeD.
		if ((int)videoType != 0)
		{
			flag = (!is3D) ? PosterMarkFlag.Panorama : PosterMarkFlag.ThreeDPanorama;
		}
		else if ((int)videoType == 0 && is3D)
		{
			flag = PosterMarkFlag.ThreeD;
		}
		return flag;
	}

	public static Video3DType GetVideo3DType(int is3D, int typeOf3D)
	{
		// Only is3D equal to 1 counts as 3D; then typeOf3D 4 gives Verticle and any other value
		// gives Horizontal.
		return is3D == 1 ? ((typeOf3D != 4) ? Video3DType.Horizontal : Video3DType.Verticle) : Video3DType.None;
	}

	public static string GetPosterGeneralDesc(SquareInterface square)
	{
		string desc = null;
		if (YkPsDataUtils.IsLanlarioLive(square))
		{
			desc = UniqueString.Intern(string.Empty, true);
			return desc;
		}
		// Branches are tried in order and the first match wins. The result can be null when the
		// variety, episode or movie branch finds nothing to show.
		if (square.squareType == PsSquareType.KuaiSuRuKou)
		{
			desc = string.Empty;
		}
		else if (IsTopic(square))
		{
			if (square.TvCount() > 1)
			{
				desc = string.Format("{0}个视频", square.TvCount());
			}
			else
			{
				desc = string.Empty;
				Debug.LogError(string.Format("当前专辑({0})tvCount不足2条", square.QipuId()));
			}
		}
		else if ((square.ChnType() == ChannelType.Panorama && square.TvCount() <= 1) || (square.TvCount() <= 1 && IsPanorama((VideoType)square.VideoType())))
		{
			desc = UniqueString.Intern(string.Empty, true);
		}
		else if (IsVarietyChannel(square))
		{
			string latestTime = square.LatestTime();
			if (!string.IsNullOrEmpty(latestTime) && latestTime.Length == 8)
			{
				// Uses characters 4–5 and 6–7 of the 8-character value, so "12345678" gives
				// "56-78期".
				desc = string.Format("{0}-{1}期", latestTime.Substring(4, 2), latestTime.Substring(6, 2));
			}
		}
		else if (IsCartoon(square) || IsTvSets(square) || (square.ChnType() == ChannelType.Panorama && square.TvSets() > 1))
		{
			int tvSets = square.TvSets();
			if (tvSets > 0)
			{
				// With 10 sets and 10 episodes the text is "共10集"; with 8 sets and 10 episodes it
				// is "更新到8集".
				if (square.TvSets() == square.EpisodesNum())
				{
					desc = string.Format("共{0}集", tvSets);
				}
				else
				{
					desc = string.Format("更新到{0}集", tvSets);
				}
			}
		}
		else if (square.ChnType() == ChannelType.Movie || square.ChnType() == ChannelType.ThreeDimension)
		{
			string score = square.Score();
			float scoreValue;
			// If parsing fails, scoreValue stays 0 and the item falls to the empty description.
			float.TryParse(score, out scoreValue);
			if (scoreValue > 0f)
			{
				if (!string.IsNullOrEmpty(score) && score.Length > 0)
				{
					// Keeps the first three characters, or only the first when the score is
					// shorter than three, so "8.75" becomes "8.7分" and "9" becomes "9分".
					score = ((score.Length < 3) ? score.Substring(0, 1) : score.Substring(0, 3)) + "分";
					desc = score;
				}
			}
			else
			{
				desc = UniqueString.Intern(string.Empty, true);
			}
		}
		else
		{
			desc = UniqueString.Intern(string.Empty, true);
		}
		return desc;
	}

	public static bool IsPanorama(VideoType videoType)
	{
		// Any positive VideoType value counts as panorama.
		return (int)videoType > 0;
	}

	public static bool IsVarietyChannel(SquareInterface square)
	{
		return square.AlbumSourceType() == AlbumSourceType.ALBUM_SOURCE_TYPE_SOURCE && IsZhuanJi(square);
	}

	public static bool IsCartoon(SquareInterface square)
	{
		return square.AlbumSourceType() == AlbumSourceType.ALBUM_SOURCE_TYPE_EPISODE && square.ChnId() == 4 && IsZhuanJi(square);
	}

	public static bool IsTvSets(SquareInterface square)
	{
		// Same as IsCartoon except ChnId must be neither 4 nor 0.
		return square.AlbumSourceType() == AlbumSourceType.ALBUM_SOURCE_TYPE_EPISODE && square.ChnId() != 4 && square.ChnId() != 0 && IsZhuanJi(square);
	}

	public static bool IsLive(SquareInterface square)
	{
		if (square.squareType != PsSquareType.ZhiBoJuJi)
		{
			return false;
		}
		// A ZhiBoJuJi item counts as live once either its start or its stop time is positive.
		return square.LiveStartPlayTime() > 0 || square.LiveStopPlayTime() > 0;
	}

	public static string GetSourceIndexStr(uint order)
	{
		string result = string.Empty;
		// Order 0 yields an empty string.
		if (order > 0u)
		{
			result = string.Format("第{0}集", order);
		}
		return result;
	}

	public static string GetEpisodeIndexStr(string time)
	{
		string result = string.Empty;
		// Same slicing as the variety description; anything not exactly 8 characters yields an
		// empty string.
		if (!string.IsNullOrEmpty(time) && time.Length == 8)
		{
			result = string.Format("{0}-{1}期", time.Substring(4, 2), time.Substring(6, 2));
		}
		return result;
	}
}
