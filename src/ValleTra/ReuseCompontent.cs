/*
 * Runs an endless horizontal carousel in which a few child cells show ItemCount data items in a
 * cycle. SlideView tweens the container one step with DOTween, and the completion handler moves
 * the cell that scrolled off one end to the other end. It then rotates mCellImageArray and gives
 * that cell the next or previous data index. Init supplies the callback that paints a cell for an
 * index, and Start lays out the cells and tags each with a ReuseItem. mSlderTweenerIsComplete
 * marks a slide in progress, during which index queries and forced repaints are refused.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra
{
    public class ReuseCompontent : MonoBehaviour
    {
        private int mCellCount; //所有Cell数目
        /// <summary>
        /// Kept in left-to-right order; UpdateRectTransformArray rotates it after each slide so
        /// index 0 stays the leftmost cell.
        /// </summary>
        private Image[] mCellImageArray; //所有Cell

        //外界刷新Cell图片的方法
        public delegate void RefreshItemSprite(GameObject itemObj, int itemIndex);

        /// <summary>
        /// May be null, in which case ToRefreshItemSprite paints nothing; Init has to run before
        /// Start for the first paint to happen.
        /// </summary>
        private RefreshItemSprite mRefreshItemSprite; //访问注册刷新图片方法

        public float SliderSpeed = 0.15f; //滑动速度
        public Vector2 CellSize = new Vector2(0.36f, 0.36f); //Cell的尺寸
        public float Spaceing = 0.2f; //间隔


        [Tooltip("需要展示元素的总个数")]
        public int ItemCount = 3; //数据数量

        //外界访问的初始化方法
        public void Init(RefreshItemSprite refreshItemSprite)
        {
            mRefreshItemSprite = refreshItemSprite;
        }

        void Start()
        {
            // Array order follows the hierarchy and decides each cell's slot in the layout loop
            // below.
            mCellImageArray = transform.GetComponentsInChildren<Image>(); //获取后代中挂在Image组件的对象， 活着使用Trans.GetChild
            mCellCount = mCellImageArray.Length; //获取 Cell个数

            // Equals the distance between neighbouring cell positions set below, so one slide
            // shifts the row by exactly one cell.
            mSlideStep = CellSize.x + Spaceing; //单位距离 = 一个Cell的x轴上的宽度 + 间隔
            mCellContainer = transform.GetComponent<RectTransform>();

            Vector2 v = mCellContainer.sizeDelta;

            Vector3 pivot = new Vector3(0, 0.5f, 0.5f);

            Vector2 archorVec2 = new Vector2(0, 0.5f); //大概是Cell的对齐属性为左中间
            for (int i = 0; i < mCellCount; i++)
            {
                RectTransform itemRT = mCellImageArray[i].GetComponent<RectTransform>();

                // Cell 0 sits one slot left of the first visible item, so it gets the last data
                // index, and the rest count up from 0 and wrap. With 5 cells and ItemCount 3, the
                // indices are 2, 0, 1, 2, 0.
                if (i == 0)
                {
                    ReuseItem r = itemRT.gameObject.AddComponent<ReuseItem>();
                    r.index = ItemCount - 1;
                }
                else
                {
                    int index = i - 1;
                    if (index >= ItemCount)
                        index = 0;
                    ReuseItem r = itemRT.gameObject.AddComponent<ReuseItem>();
                    r.index = index;
                }

                // Positions follow (i-1)*CellSize.x + (i-0.5)*Spaceing, so with the defaults the
                // first three cells land at x = -0.46, 0.1 and 0.66, each 0.56 apart. Only x is
                // set because every anchor and pivot is vertically centred.
                itemRT.pivot = pivot;
                itemRT.anchorMin = archorVec2;
                itemRT.anchorMax = archorVec2;

                //为什么 是(i - 1), 为什么只给 x 轴坐标赋值
                itemRT.anchoredPosition = new Vector2((i - 1) * CellSize.x + (i - 0.5f) * Spaceing, 0);
            }
            // Passing true paints every cell, not only the two ends.
            ToRefreshItemSprite(true);
        }

        //滑动的类型
        public enum SliderType
        {
            Left = 0,
            Right,

            None
        };

        Tweener mSliderTweener; //动画对象
        public void SlideView(SliderType sliderType)
        {
            // A slide still running is finished at once before the new one starts; callers can check
            // GetTheMiddleIndex or ForceRefreshCarouselTexture for -1/false while a slide runs.
            if (!mSlderTweenerIsComplete && mSliderTweener != null && mSliderTweener.IsActive())
            {
                // Completing runs the old tween's OnComplete, so cells are recycled and the
                // container has settled before the next target is computed from its x.
                mSliderTweener.Complete();
            }
            mSliderTweener = GetAnchorPosXTweener(sliderType);
            if (mSliderTweener != null)
            {
                mSlderTweenerIsComplete=false;
                mSliderTweener.Play<Tweener>();
            }
        }

        //动画状态机
        bool mSlderTweenerIsComplete = true;

        /// <summary>
        /// 获取滑动组件动画
        /// </summary>
        /// <param name="sliderType"></param>
        /// <returns></returns>
        private Tweener GetAnchorPosXTweener(SliderType sliderType)
        {
            Tweener t = null;


            float targetXPos = 0;
            if (sliderType == SliderType.Right) //向右滑动
            {
                // Right moves the container by +mSlideStep and Left by -mSlideStep. None targets
                // the current x, so its tween only waits SliderSpeed seconds before clearing the
                // busy flag.
                targetXPos = mCellContainer.anchoredPosition.x + mSlideStep; //mSlideStep 滑动距离
            }
            else if (sliderType == SliderType.Left)
            {
                targetXPos = mCellContainer.anchoredPosition.x - mSlideStep;
            }
            else
            {
                targetXPos = mCellContainer.anchoredPosition.x;
            }

            t = mCellContainer.DOAnchorPosX(targetXPos, SliderSpeed);
            t.OnComplete(()=> { AnchorPosXTweenerComplete(sliderType); });  //动画完成后，GC
            // Auto-kill disposes the tween once it finishes, which is why SlideView checks
            // IsActive before completing a stored one.
            t.SetAutoKill();
            return t;
        }

        private void AnchorPosXTweenerComplete(SliderType sliderType)
        {
            if(sliderType == SliderType.None)
            {
                mSlderTweenerIsComplete=true;
                return;
            }

            float targetXPos = 0;
            RectTransform itemRT = null;
            if (sliderType == SliderType.Left) //如果是向左滑动
            {
                itemRT = mCellImageArray[0].GetComponent<RectTransform>();
                // After a left slide, the leftmost cell is pushed past the right end by the whole
                // row length. With 3 cells and a step of 0.56, x = -0.46 becomes -0.46 + 1.68 =
                // 1.22, one step right of the cell at 0.66.
                targetXPos = itemRT.anchoredPosition.x + mCellCount * mSlideStep;


            }
            else if (sliderType == SliderType.Right) //如果是向右滑动
            {
                itemRT = mCellImageArray[mCellCount - 1].GetComponent<RectTransform>();
                // Mirror case: the rightmost cell jumps back by the row length to sit one step
                // left of the first cell.
                targetXPos = itemRT.anchoredPosition.x - mCellCount * mSlideStep;

            }

            // Once the cell is moved, the array is rotated to match the new left-to-right order,
            // which the next slide, the middle index and ReSetPosition all rely on.
            itemRT.anchoredPosition = new Vector2(targetXPos, itemRT.anchoredPosition.y);

            //更新Cell的排序，目的原因未知
            UpdateRectTransformArray(sliderType);

            //复位 Cell的位置
            ReSetPosition();

            // Only the two end cells are repainted, since the recycled cell is at one end and the
            // middle cells keep their indices.
            ToRefreshItemSprite();

            // Set last, so queries only see the array after it has been reordered.
            mSlderTweenerIsComplete=true;

        }



        /// <summary>
        /// 重新设置Cell的坐标，用来防止从左侧横跨到右侧，形成大量的偏移量，导致scroller.X的值过大;
        /// </summary>
        private void ReSetPosition()
        {
            // The layout is rebuilt only when the container's x comes within four steps of
            // float.MaxValue; otherwise nothing changes.
            float crossBorderDistance = float.MaxValue - mSlideStep * 4;
            if (mCellContainer.anchoredPosition.x < crossBorderDistance
               && mCellContainer.anchoredPosition.x > -crossBorderDistance)
            {
                return;
            }
            //重置 cell的坐标
            mCellContainer.anchoredPosition = Vector2.zero;
            // Cells go back to Start's slots in the current array order and keep their ReuseItem
            // indices, so the same items stay in view.
            for (int i = 0; i < mCellCount; i++)
            {
                RectTransform itemRT = mCellImageArray[i].GetComponent<RectTransform>();
                itemRT.anchoredPosition = new Vector2((i - 1) * CellSize.x + (i - 0.5f) * Spaceing, 0);
            }
            DordatorLog.LogError("UNITY", "do the ReSetPosition, avoiding numerical cross-border");
        }


        /// <summary>
        /// 更新Cell的位置，和Cell上挂载的脚本的值
        /// 位置互换：滑动后，排在最后的Cell位置，和第一个Cell的互换
        /// 值互换：脚本的Index 值进行同步，前后等差数组
        /// </summary>
        /// <param name="sliderType"></param>
        private void UpdateRectTransformArray(SliderType sliderType)
        {
            List<Image> tempImageList = new List<Image>();

            tempImageList.AddRange(mCellImageArray);
            // Right: the array rotates one place right so the recycled last cell becomes first,
            // then it takes the index before the new second cell's, wrapping. With ItemCount 3 and
            // a second index of 0, the first cell gets 2.
            if (sliderType == SliderType.Right)
            {
                for (int i = 0; i < mCellCount; i++)
                {
                    if (i == 0)
                    {
                        mCellImageArray[i] = tempImageList[mCellCount - 1]; //将最后一个Cell 赋值到第一个
                    }
                    else
                    {
                        mCellImageArray[i] = tempImageList[i - 1];

                        //更新对象名称
                        mCellImageArray[i].name = mCellImageArray[i].GetComponent<ReuseItem>().index.ToString();
                    }
                }
                //对第一个Cell 赋值
                int index = mCellImageArray[1].GetComponent<ReuseItem>().index - 1;
                mCellImageArray[0].GetComponent<ReuseItem>().index = index < 0 ? ItemCount - 1 : index;
                //更新第一个Cell的名称
                mCellImageArray[0].name = mCellImageArray[0].GetComponent<ReuseItem>().index.ToString();
            }
            else if (sliderType == SliderType.Left)
            {
                // Left: the array rotates one place left, and the recycled cell becomes last with
                // the second-to-last index plus one, so 2 wraps to 0 when ItemCount is 3. This
                // needs at least two cells.
                for (int i = 0; i < mCellCount - 1; i++)
                {
                    int index = i + 1;
                    mCellImageArray[i] = tempImageList[index];
                    //更新对象名称
                    mCellImageArray[i].name = mCellImageArray[i].GetComponent<ReuseItem>().index.ToString();
                }
                mCellImageArray[mCellCount - 1] = tempImageList[0];
                int index2 = mCellImageArray[mCellCount - 2].GetComponent<ReuseItem>().index + 1;
                mCellImageArray[mCellCount - 1].GetComponent<ReuseItem>().index = index2 >= ItemCount ? 0 : index2;

            }
        }

        /// <summary>
        /// 强制刷新所有Cell的贴图，动画进行中时不刷新。
        /// </summary>
        /// <returns>是否已刷新。</returns>
        public bool ForceRefreshCarouselTexture()
        {
            // Unlike ToRefreshItemSprite, this paints every cell, and it refuses mid-slide so it
            // never paints an array that is about to rotate.
            if (!mSlderTweenerIsComplete)
            {
                return false;
            }

            for (int i = 0; i < mCellCount; i++)
            {
                mRefreshItemSprite.Invoke(mCellImageArray[i].gameObject, mCellImageArray[i].GetComponent<ReuseItem>().index);
            }
            return true;
        }

        /// <summary>
        /// 刷新3个卡片时的贴图。
        /// </summary>
        /// <param name="init">是否是初始化阶段。</param>
        private void ToRefreshItemSprite(bool init=false)
        {




            if (mRefreshItemSprite!=null)
            {
                GameObject itemObj = mCellImageArray[0].gameObject;
                mRefreshItemSprite.Invoke(itemObj, itemObj.GetComponent<ReuseItem>().index);

                GameObject itemObj2 = mCellImageArray[mCellCount - 1].gameObject;
                mRefreshItemSprite.Invoke(itemObj2, itemObj2.GetComponent<ReuseItem>().index);

                if (init)
                {
                    for (int i = 1; i < mCellCount - 1; i++)
                    {
                        GameObject itemObj3 = mCellImageArray[i].gameObject;
                        mRefreshItemSprite.Invoke(itemObj3, itemObj3.GetComponent<ReuseItem>().index);
                    }
                }
            }
        }

        /// <summary>
        /// 获取位于中间Cell的 Index
        /// </summary>
        /// <returns></returns>
        public int GetTheMiddleIndex()
        {
            int index = -1;

            if(!mSlderTweenerIsComplete)   //MFH-1001
            {
                return index;
            }

            // Only an odd cell count has a middle cell, which is array[1] with 3 cells; an even
            // count returns -1.
            if (mCellCount % 2 != 0)
            {
                index = mCellImageArray[mCellCount / 2].GetComponent<ReuseItem>().index;
            }
            DordatorLog.LogInfo("UNITY","GetTheMiddleIndex: " + index);
            return index;
        }


        public void StopCarousel()
        {
            
            mSlderTweenerIsComplete=true;

            // Kill(false) stops the tween without running OnComplete, so no cell is recycled
            // afterwards.
            if(mSliderTweener!=null)
                mSliderTweener.Kill(false);

            mSliderTweener = null;

            for (int i=0;i< mCellCount; i++)
            {
                Destroy(mCellImageArray[i].gameObject);
            }
        }




        //滑动距离
        float mSlideStep = 0;

        /// <summary>
        /// This object's RectTransform, which the tween moves; the child cells move with it.
        /// </summary>
        RectTransform mCellContainer = null;

    }


}
