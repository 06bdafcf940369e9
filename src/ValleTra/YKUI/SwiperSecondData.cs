/*
 * Plain data holders with public fields and no behaviour: SwiperSecondData groups one card's
 * identifiers, name, square list, paging values and type flags, and NetResult pairs a status with
 * an untyped payload.
 */
namespace ValleTra.YKUI
{
    using System.Collections.Generic;

	public class SwiperSecondData
    {
        public int cardId;

        public int moduleId;
        public ulong topicQpId;

        public string cardName;

        public List<SquareInterface> squareInfoList;

        public int contentNum;

        public int startIndex;

        public ModuleType _type;

        public SecondPageType _pageType;

        public bool _isEndOfCard;
    }

	public class NetResult
    {
        public int status;
        public object param;
    }
}
