/*
 * Plain data for a title module: TitleModuleInfo bundles a card, a total count and a
 * TitleModuleBiInfo, which Create fills field by field.
 */
using static ValleTra.DordatorVideo;
using VRStandardAssets.Utils;

namespace ValleTra.YKUI
{
    public class TitleModuleInfo
    {
        public CardItem card;

        public int totalNum;

        public TitleModuleBiInfo BiInfo;
    }

    public class TitleModuleBiInfo
    {
        public int CardId;
        public string Area;
        public long[] EntityIds;
        public string ThemeId;

        /// <summary>
        /// Stores the entityIds array reference, so later changes to the caller's array show
        /// through.
        /// </summary>
        public static TitleModuleBiInfo Create(int cardId, string area, long[] entityIds, string themeId)
        {
            TitleModuleBiInfo info = new TitleModuleBiInfo();
            info.CardId = cardId;
            info.Area = area;
            info.EntityIds = entityIds;
            info.ThemeId = themeId;
            return info;
        }
    }
}
