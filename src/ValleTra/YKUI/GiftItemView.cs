/*
 * Gives other code access to the child nodes of one gift item's UI hierarchy: several focused
 * backgrounds, a number panel, and money backgrounds, icons and texts inside that panel. Each
 * public property finds its Transform with Transform.Find on the first read and keeps it in a
 * private field, so the hierarchy search runs once rather than on every access. All lookups go
 * through MyTransform, which caches the component's own transform the same way.
 */
using UnityEngine;


namespace ValleTra.YKUI
{
    public class GiftItemView : MonoBehaviour
    {
        /// <summary>
        /// Starts null and is filled on the first read of MyTransform, so no lifecycle method has
        /// to run before the other getters can be used.
        /// </summary>
        private Transform myTransform;
        public Transform MyTransform
        {
            get
            {
                // Unity overloads == for its objects, so this test is true before the first read
                // and also after the cached object has been destroyed; in both cases the transform
                // is read again.
                if (myTransform == null)
                {
                    myTransform = transform;
                }
                return myTransform;
            }
        }
        /// <summary>
        /// Each field below caches one Find result. The property name is the child path with
        /// slashes turned into underscores and a GiftItem_ prefix.
        /// </summary>
        private Transform giftItem_showGiftBgFocussedGift1;
        public Transform GiftItem_showGiftBgFocussedGift1
        {
            get
            {
                if (giftItem_showGiftBgFocussedGift1 == null)
                {
                    // A name without a slash matches only a direct child of MyTransform. If no
                    // such child exists, Find returns null, the field stays null and every later
                    // read repeats the search.
                    giftItem_showGiftBgFocussedGift1 = MyTransform.Find("showGiftBgFocussedGift1");
                }
                return giftItem_showGiftBgFocussedGift1;
            }
        }
        private Transform giftItem_showGiftBgFocussedNoble1;
        public Transform GiftItem_showGiftBgFocussedNoble1
        {
            get
            {
                if (giftItem_showGiftBgFocussedNoble1 == null)
                {
                    giftItem_showGiftBgFocussedNoble1 = MyTransform.Find("showGiftBgFocussedNoble1");
                }
                return giftItem_showGiftBgFocussedNoble1;
            }
        }
        private Transform giftItem_showGiftBgFocussedStar1;
        public Transform GiftItem_showGiftBgFocussedStar1
        {
            get
            {
                if (giftItem_showGiftBgFocussedStar1 == null)
                {
                    giftItem_showGiftBgFocussedStar1 = MyTransform.Find("showGiftBgFocussedStar1");
                }
                return giftItem_showGiftBgFocussedStar1;
            }
        }
        /// <summary>
        /// showGiftBgNum is a direct child. The properties after it reach into its subtree by full
        /// path from the item root, not from this cached node.
        /// </summary>
        private Transform giftItem_showGiftBgNum;
        public Transform GiftItem_showGiftBgNum
        {
            get
            {
                if (giftItem_showGiftBgNum == null)
                {
                    giftItem_showGiftBgNum = MyTransform.Find("showGiftBgNum");
                }
                return giftItem_showGiftBgNum;
            }
        }
        private Transform giftItem_showGiftBgNum_showGiftBgNameMoneyBg1;
        public Transform GiftItem_showGiftBgNum_showGiftBgNameMoneyBg1
        {
            get
            {
                if (giftItem_showGiftBgNum_showGiftBgNameMoneyBg1 == null)
                {
                    // Each slash-separated segment goes one level down, so this node is found only
                    // as a direct child of showGiftBgNum. Moving it elsewhere in the hierarchy
                    // makes the property return null.
                    giftItem_showGiftBgNum_showGiftBgNameMoneyBg1 = MyTransform.Find("showGiftBgNum/showGiftBgNameMoneyBg1");
                }
                return giftItem_showGiftBgNum_showGiftBgNameMoneyBg1;
            }
        }
        private Transform giftItem_showGiftBgNum_showGiftBgNameMoneyIcon1;
        public Transform GiftItem_showGiftBgNum_showGiftBgNameMoneyIcon1
        {
            get
            {
                if (giftItem_showGiftBgNum_showGiftBgNameMoneyIcon1 == null)
                {
                    giftItem_showGiftBgNum_showGiftBgNameMoneyIcon1 = MyTransform.Find("showGiftBgNum/showGiftBgNameMoneyIcon1");
                }
                return giftItem_showGiftBgNum_showGiftBgNameMoneyIcon1;
            }
        }
        /// <summary>
        /// Members ending in 1 and 2 sit under the same parents with matching names, so a change to
        /// one path usually needs the same change to its counterpart.
        /// </summary>
        private Transform giftItem_showGiftBgNum_showGiftBgNameMoneyBg2;
        public Transform GiftItem_showGiftBgNum_showGiftBgNameMoneyBg2
        {
            get
            {
                if (giftItem_showGiftBgNum_showGiftBgNameMoneyBg2 == null)
                {
                    giftItem_showGiftBgNum_showGiftBgNameMoneyBg2 = MyTransform.Find("showGiftBgNum/showGiftBgNameMoneyBg2");
                }
                return giftItem_showGiftBgNum_showGiftBgNameMoneyBg2;
            }
        }
        private Transform giftItem_showGiftBgNum_showGiftBgNameMoneyIcon2;
        public Transform GiftItem_showGiftBgNum_showGiftBgNameMoneyIcon2
        {
            get
            {
                if (giftItem_showGiftBgNum_showGiftBgNameMoneyIcon2 == null)
                {
                    giftItem_showGiftBgNum_showGiftBgNameMoneyIcon2 = MyTransform.Find("showGiftBgNum/showGiftBgNameMoneyIcon2");
                }
                return giftItem_showGiftBgNum_showGiftBgNameMoneyIcon2;
            }
        }
        private Transform giftItem_showGiftBgNum_showGiftBgText;
        public Transform GiftItem_showGiftBgNum_showGiftBgText
        {
            get
            {
                if (giftItem_showGiftBgNum_showGiftBgText == null)
                {
                    giftItem_showGiftBgNum_showGiftBgText = MyTransform.Find("showGiftBgNum/showGiftBgText");
                }
                return giftItem_showGiftBgNum_showGiftBgText;
            }
        }
        private Transform giftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNumberText1;
        public Transform GiftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNumberText1
        {
            get
            {
                if (giftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNumberText1 == null)
                {
                    // Three segments deep: the text nodes sit under showGiftBgText, which sits
                    // under showGiftBgNum, and every segment must match the hierarchy exactly.
                    giftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNumberText1 = MyTransform.Find("showGiftBgNum/showGiftBgText/showGiftBgNameMoneyNumberText1");
                }
                return giftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNumberText1;
            }
        }
        private Transform giftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNameText1;
        public Transform GiftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNameText1
        {
            get
            {
                if (giftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNameText1 == null)
                {
                    giftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNameText1 = MyTransform.Find("showGiftBgNum/showGiftBgText/showGiftBgNameMoneyNameText1");
                }
                return giftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNameText1;
            }
        }
        private Transform giftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNumberText2;
        public Transform GiftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNumberText2
        {
            get
            {
                if (giftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNumberText2 == null)
                {
                    giftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNumberText2 = MyTransform.Find("showGiftBgNum/showGiftBgText/showGiftBgNameMoneyNumberText2");
                }
                return giftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNumberText2;
            }
        }
        private Transform giftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNameText2;
        public Transform GiftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNameText2
        {
            get
            {
                if (giftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNameText2 == null)
                {
                    // As in every getter here, a lookup that succeeded is never repeated by name.
                    // A node renamed or moved at runtime is still returned from the cache until it
                    // is destroyed.
                    giftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNameText2 = MyTransform.Find("showGiftBgNum/showGiftBgText/showGiftBgNameMoneyNameText2");
                }
                return giftItem_showGiftBgNum_showGiftBgText_showGiftBgNameMoneyNameText2;
            }
        }
    }
}
