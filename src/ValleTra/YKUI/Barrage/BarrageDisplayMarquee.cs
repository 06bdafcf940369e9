/*
 * Shows 2D barrages as marquee items that travel between a start and an end position, inside lanes
 * handed out by a MarqueeAreaDisplay. That display is built lazily from the area rect and dropped
 * on hide. Is_ShowBarrage and Is_ShowSelfBarrage ask it for a lane sized by the text length and
 * write that lane into the shared area field. UpdateItemPosition then reads the field to get the
 * item's start and end points. The user's own barrages that find no lane, or that arrive while
 * another show is running, wait in a queue, and later ShowBarrage calls take them ahead of
 * incoming barrages.
 */
using ValleTra.VideoModule;
using System.Collections.Generic;
using UnityEngine;

namespace ValleTra.YKUI.Barrage
{
    public class BarrageDisplayMarquee : BarrageDisplayBase
    {
        private MarqueeAreaDisplay areaDisplay;
        /// <summary>
        /// Guard set while a show call is running: ShowSelfBarrage queues its input instead of
        /// showing it, and ShowBarrage ignores its input.
        /// </summary>
        private bool is_Show;
        /// <summary>
        /// Lane index that DiscriminateArea writes through ref and UpdateItemPosition reads; it is
        /// -1 until a lane has been found.
        /// </summary>
        private int area = -1;
        /// <summary>
        /// The user's own barrages waiting for a lane; ShowBarrage takes at most one of them per
        /// call.
        /// </summary>
        private Queue<BarrageDisplayInfo> barrageDisplayInfos = new Queue<BarrageDisplayInfo>();

        public BarrageDisplayMarquee(GameObjectPool gameObjectPool, RectTransform tempRectTransform) : base(gameObjectPool, tempRectTransform)
        {
            is_Show = false;
            barrageDisplayInfos.Clear();
        }

        public MarqueeAreaDisplay AreaDisplay
        {
            get
            {
                if (this.areaDisplay == null)
                {
                    this.areaDisplay = new MarqueeAreaDisplay(this.areaRectTransform.rect.width, this.areaRectTransform.rect.height, 5);
                }
                return this.areaDisplay;
            }
        }

        public override void AlterArea(float width, float heigh)
        {
            for (int i = 0; i < this.gameObjectPools.Count; i++)
            {
                foreach (UnityEngine.GameObject go in this.gameObjectPools[i].ItemCurrentContainer)
                {
                    IBarrageMarqueeDisplay display = go.GetComponent<SingleAreaCtrl>();
                    // Keeps each running item's y and z and spans x across the new width, so a
                    // width of 1200 gives -600 to 600.
                    display.ChangeEndPostion(new Vector3(-width / 2, go.transform.localPosition.y, go.transform.localPosition.z), new Vector3(width / 2, go.transform.localPosition.y, go.transform.localPosition.z));
                }
            }

            if (areaDisplay != null)
            {
                // The lane layout takes its size from the area rect, not from the width and height
                // arguments.
                areaDisplay.ChangeAreaDisplay(this.areaRectTransform.rect.width, this.areaRectTransform.rect.height);
            }
        }

        public override GameObject InstanceBarrage(int index)
        {
            if (index >= 0 && index < gameObjectPools.Count)
            {
                GameObject itemObj = gameObjectPools[index].AllocateItem(false);
                if (itemObj == null)
                {
                    DordatorLog.LogError("---get barrage item from pool failed!!! ");
                    return null;
                }
                itemObj.transform.localScale = new Vector3(5, 5, 5);
                itemObj.transform.localRotation = Quaternion.identity;
                return itemObj;
            }
            return null;
        }
        private bool Is_ShowSelfBarrage(string tempString)
        {
            // Empty text is rejected before DiscriminateArea is asked for a lane.
            if (tempString == string.Empty || !AreaDisplay.DiscriminateArea(tempString.Length, ref area))
            {
                return false;
            }
            return true;
        }
        public override void ShowSelfBarrage(BarrageDisplayInfo temp,int index)
        {
            if (!this.is_Show)
            {
                this.is_Show = true;
                // A barrage that finds no lane goes to the back of the queue.
                if (Is_ShowSelfBarrage(temp.str))
                {
                    base.ShowSelfBarrage(temp, index);
                }
                else
                {
                    barrageDisplayInfos.Enqueue(temp);
                }
                this.is_Show = false;
            }
            else
            {
                barrageDisplayInfos.Enqueue(temp);
            }
        }
        public override void ShowBarrage(BarrageDisplayInfo temp)
        {
            if (!this.is_Show)
            {
                // Queued own barrages take priority: one is dequeued and tried again through
                // ShowSelfBarrage, and temp is not shown on this call.
                if (barrageDisplayInfos.Count > 0)
                {
                    ShowSelfBarrage(barrageDisplayInfos.Dequeue(),1);
                }
                else
                {
                    this.is_Show = true;
                    base.ShowBarrage(temp);
                }
                this.is_Show = false;
            }
        }

        public override bool Is_ShowBarrage(string tempString)
        {
            if (tempString == string.Empty || !AreaDisplay.DiscriminateArea(tempString.Length, 4, ref area))
            {
                return false;
            }
            return true;
        }

        public override void UpdateItemPosition(GameObject tempGameObject, BarrageDisplayInfo tempInfo)
        {
            IBarrageMarqueeDisplay tempDisplay = tempGameObject.GetComponent<SingleAreaCtrl>();
            Vector3 initialPostion = Vector3.zero;
            Vector3 endPostion = Vector3.zero;
            this.AreaDisplay.AddSingleArea(tempDisplay, this.area, ref initialPostion, ref endPostion);
            SingleContent singleContent = new SingleContent();
            singleContent.initialPostion = initialPostion;
            singleContent.endPostion = endPostion;
            singleContent.area = area;
            singleContent.text = tempInfo.str;
            singleContent.color = tempInfo.color;
            int fontSize = 0;
            // The font size follows the theater player's current zoom factor.
            this.AreaDisplay.GetSingleFontSize(YKVideoPlayManagerFactory.Ins.GetTheaterPlay().GetZoomFactor(), ref fontSize);
            singleContent.fontSize = fontSize;
            DordatorLog.LogDebug("BarrageDisplayMarquee UpdateItemPosition ", string.Format("area:{0},originalPos:{1},originalPos:{2},fontSize:{3}", area, initialPostion, endPostion, fontSize));
            tempDisplay.OnStartInfo(singleContent);
        }

        public override void HideBarrage()
        {
            base.HideBarrage();
            if (this.areaDisplay != null)
            {
                this.areaDisplay.OnClearDisplay();
                // Cleared so that the next AreaDisplay access builds a new layout from the rect's
                // current size.
                this.areaDisplay = null;
            }
        }
    }
}
