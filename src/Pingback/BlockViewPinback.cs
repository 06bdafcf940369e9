/*
 * Block-view pingback. Each setter stores one field (rpage, block, itemlist, position or ce) in
 * the data JSON, and Send reports them under the method name blockView. Example:
 * Obtain().SetRpage("home").SetBlock("b1").Send() sends {"rpage":"home","block":"b1"}.
 */
using System;
using UnityEngine;

namespace Pingback
{
    public class BlockViewPinback : BasePinback<BlockViewPinback>
    {
        public BlockViewPinback()
        {
        }

        /// <summary>
        /// Returns a new instance on each call; nothing is pooled or shared.
        /// </summary>
        public static BlockViewPinback Obtain()
        {
            return new BlockViewPinback();
        }

        public BlockViewPinback SetRpage(string rpage)
        {
            AddData("rpage", rpage);
            return this;
        }

        public BlockViewPinback SetBlock(string block)
        {
            AddData("block", block);
            return this;
        }

        public BlockViewPinback SetItemList(string itemList)
        {
            AddData("itemlist", itemList);
            return this;
        }

        public BlockViewPinback SetPosition(string position)
        {
            AddData("position", position);
            return this;
        }

        public BlockViewPinback SetCe(string ce)
        {
            AddData("ce", ce);
            return this;
        }

        protected override String MethodName()
        {
            return "blockView";
        }
    }
}
