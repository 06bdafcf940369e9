/*
 * Chooses the channel icon sprite name, the general description text and the icon tint for a
 * poster. A first if/else chain decides by square type, topic, Lanlario live, panorama flag and
 * then channel type. A second chain for variety, cartoon and TV-series channels then always runs
 * and overwrites whatever the first chain chose.
 */
using UnityEngine;
using static ValleTra.DordatorVideo;

namespace ValleTra
{
      public class PosterSpriteUtils
    {
        /// <summary>
        /// The icon names and tints are public mutable statics, so reassigning one affects every
        /// later call.
        /// </summary>
        public static string filmIconScore = "SelectedFilmIconScore";
        public static string filmIconStage = "SelectedFilmIconStage";
        public static string filmIconMany = "SelectedFilmIconMany";
		public static string filmIconHot = "";
        public static string filmIconEpisode = "SelectedFilmIconEpisode";

        public static Color scoreColor = YKViewHelper.TryParseHtmlString("#FFE302E6");
        public static Color stageColor = YKViewHelper.TryParseHtmlString("#967affFF");
        public static Color manyColor = YKViewHelper.TryParseHtmlString("#5EAAF5E6");
		public static Color hotColor = YKViewHelper.TryParseHtmlString("#FF6E82FF");
        public static Color episodeColor = YKViewHelper.TryParseHtmlString("#61DD5DE6");

        public static void GetChnIconAndText(SquareInterface square, out string filmStr, out string fileText, out Color color)
        {
            filmStr = string.Empty;
            // fileText is always the general description, whatever icon is chosen below.
            fileText = YkPsDataUtils.GetPosterGeneralDesc(square);
            color = Color.white;
            //if quick video entrance did not show chn icon
            if (square.squareType == PsSquareType.KuaiSuRuKou)
            {
                // Quick-entry squares get no icon and keep the white tint, unless the variety,
                // cartoon or TV-series checks further down apply.
                filmStr = string.Empty;
            } else if(YkPsDataUtils.IsTopic(square)) {
                filmStr = filmIconMany;
                color = manyColor;
            }
			else if (YkPsDataUtils.IsLanlarioLive(square))
			{
				filmStr = filmIconHot;
				color = hotColor;
			}
			else
            {
                // The 3D-panorama and panorama flags win over the channel type: they give no icon
                // but the episode tint. Channel types not listed here leave the icon empty and the
                // tint white.
                switch (YkPsDataUtils.GetPanoramaMarkFlag(square))
                {
                    case PosterMarkFlag.ThreeDPanorama:
                    case PosterMarkFlag.Panorama:
                        filmStr = string.Empty;
                        color = episodeColor;
                        break;
                    default:
                        switch (square.ChnType())
                        {
                            case ChannelType.Movie:
                                filmStr = filmIconScore;
                                color = scoreColor;
                                break;
                            case ChannelType.TvSeries:
                            case ChannelType.Cartoon:
                            case ChannelType.Panorama:
                            case ChannelType.Fashion:
                                filmStr = filmIconEpisode;
                                color = episodeColor;
                                break;

                            case ChannelType.Lanlario:
                                filmStr = filmIconHot;
	                            color = hotColor;
                                break;
							case ChannelType.Variety:
							    filmStr = filmIconStage;
							    string latestTime = square.LatestTime();
							    color = stageColor;
							    break;
                        }
                        break;
                }
            }

            // This chain runs after the one above and overrides it, topic and quick-entry squares
            // included. Variety is checked first, so an item that matches several of these
            // conditions gets the stage icon.
            if (YkPsDataUtils.IsVarietyChannel(square))
            {
                filmStr = filmIconStage;
                string latestTime = square.LatestTime();
                color = stageColor;
            }
            else if (YkPsDataUtils.IsCartoon(square))
            {
                filmStr = filmIconEpisode;
                color = episodeColor;
            }
            else if (YkPsDataUtils.IsTvSets(square))
            {
                filmStr = filmIconEpisode;
                color = episodeColor;
            }
        }
    }
}
