/*
 * Holds the hover tooltip for one gift item: the name, the count or price text and the icon are
 * fixed when it is built, while a shown flag and a saved position can change later. YKGiftItem
 * builds one per refresh, sets the flag and position on hover, and passes the same instance to its
 * hover callback.
 */
using static ValleTra.DordatorVideo;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI
{
    /// <summary>
    /// 主播过礼物窗口
    /// </summary>
    public class GiftOverTran
    {
        bool is_Show = false;
        /// <summary>
        /// 礼物名称
        /// </summary>
        private string giftName;
        /// <summary>
        /// 礼物数量
        /// </summary>
        private string giftNum;
        /// <summary>
        /// 贡献图标
        /// </summary>
        private Texture icoImage;

        /// <summary>
        /// 保存当前的位置
        /// </summary>
        private Vector3 savePostion;

        public GiftOverTran(string giftName, string giftNum, Texture icoImage)
        {
            this.giftName = giftName;
            this.giftNum = giftNum;
            this.icoImage = icoImage;
        }

        public bool Is_Show
        {
            get { return is_Show; }
            set { is_Show = value; }
        }

        public string GiftName
        {
            get { return giftName; }
        }

        public string GiftNum
        {
            get { return giftNum; }
        }

        public Texture IcoImage
        {
            get { return icoImage; }
        }

        /// <summary>
        /// Set to the item's world position on hover only; hover-out leaves the last value in
        /// place.
        /// </summary>
        public Vector3 SavePostion
        {
            get { return savePostion; }
            set { savePostion = value; }
        }
    }
}
