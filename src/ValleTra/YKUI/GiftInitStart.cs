/*
 * Fills a LoopScrollRect with gift entries and tracks one highlighted gift. AddGiftItem clears the
 * highlight and stores the list and the click and over callbacks. SetGiftRefresh then wraps each
 * gift in a GiftItemDate and hands the resulting GiftDateSource and the tempGameObject prefab to
 * the scroll rect before refilling its cells. The highlight lives in static fields, so every
 * instance shares it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace ValleTra.YKUI
{
    /// 商店虚拟列表适配
    [DisallowMultipleComponent]
    [RequireComponent(typeof(LoopScrollRect))]
    public class GiftInitStart : MonoBehaviour
    {
        public GameObject tempGameObject;

        LoopScrollRect m_loopRect;

        /// <summary>
        /// Starts empty, so the refresh in Awake gives the scroll rect an empty source.
        /// </summary>
        List<YKIGiftData> currentGiftList = new List<YKIGiftData>();
        private Action<YKIGiftData> ClickGift;
        private Action<GiftOverTran> temoOverAction;

        void Awake()
        {
            m_loopRect = GetComponent<LoopScrollRect>();

            GiftDateSource gDS = new GiftDateSource();

            SetGiftRefresh();
        }

        public void AddGiftItem(List<YKIGiftData> tempList, Action<YKIGiftData> ClickGift, Action<GiftOverTran> temoOverAction)
        {
            ClearSet();
            currentGiftList = tempList;
            this.ClickGift = ClickGift;
            this.temoOverAction = temoOverAction;
            SetGiftRefresh();
        }

        static YKGiftItem preYKGiftItem = null;
        static YKGiftItem currentYKGiftItem = null;

        public static void ClearSet()
        {
            if (preYKGiftItem != null)
            {
                preYKGiftItem.OnClickImage(false);
                preYKGiftItem = null;
            }
            if (currentYKGiftItem != null)
            {
                currentYKGiftItem.OnClickImage(false);
                currentYKGiftItem = null;
            }
        }

        /// <summary>
        /// The old current item is unhighlighted and the new one highlighted. Passing the same item
        /// twice turns it off and then on, leaving it highlighted, and passing null just clears the
        /// highlight.
        /// </summary>
        public static void SetClick(YKGiftItem tempYKGiftItem)
        {
            preYKGiftItem = currentYKGiftItem;
            currentYKGiftItem = tempYKGiftItem;

            if (preYKGiftItem != null)
            {
                preYKGiftItem.OnClickImage(false);
            }
            if (currentYKGiftItem != null)
            {
                currentYKGiftItem.OnClickImage(true);
            }
        }

        void SetGiftRefresh()
        {
            GiftDateSource gDS = new GiftDateSource();

            foreach (YKIGiftData tempgro in currentGiftList)
            {
               var giftItemDate = new GiftItemDate(tempgro, ClickGift, temoOverAction);
                gDS.Insert(giftItemDate);
            }
            m_loopRect.SetDataSource(gDS);
            // The prefab is set before RefillCells so that the new cells are built from it.
            m_loopRect.m_itemSource.m_sourcePrefab = tempGameObject;
            m_loopRect.RefillCells();
        }

        public void ShutDown()
        {
            m_loopRect.ShutDownScrollView();
        }
    }
}
