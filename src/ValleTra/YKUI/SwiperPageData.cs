/*
 * Plain data for one swiper page: module id and type, card, squares, content count, start index
 * and end-of-card flag; no logic.
 */
using System.Collections.Generic;
using static ValleTra.DordatorVideo;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI
{
    public class SwiperPageData
    {
        public int moduleId;
        public CardItem cardInfo;
        public List<PsSquare> squareInfoList;
        public int contentNum;
        public int startIndex;
        public ModuleType _type;
        public bool _isEndOfCard;
    }
}
