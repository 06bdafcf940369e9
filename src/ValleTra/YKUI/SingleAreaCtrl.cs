/*
 * Drives one bullet comment, a UI Text that slides left along its row with a linear DOTween move.
 * OnStartInfo takes the row, text, colour and end points, such as those
 * MarqueeAreaDisplay.AddSingleArea computes, then starts the move. The move runs past the given
 * end by the text's length, at 4000 units per 20 seconds measured from the current position.
 * IsPutDate answers MarqueeAreaDisplay.DiscriminateArea when this is the newest comment in a row.
 * When the move ends, or the object is disabled mid-move, the stored finish callback gets a
 * SingleInfo so the row can drop the comment, and the object goes back to its pool.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI
{
    /// <summary>
    ///  跑马灯控制
    /// </summary>
    public class SingleAreaCtrl : MonoBehaviour, IBarrageMarqueeDisplay
    {
        /// <summary>
        /// Seconds per 4000 units of travel, so speed stays the same whatever the distance.
        /// </summary>
        private const float time = 20f;
        /// <summary>
        /// 每字体距离
        /// </summary>
        private const float perDistance = 68.75f;

        /// <summary>
        /// life: 池管理
        /// </summary>
        protected GameObjectPool itemPool;


        #region 连接序列唯一终点 初始化屏幕弹幕存在动画
        /// <summary>
        /// Non-null only while a move is active; OnDisable uses this to decide whether to send the
        /// finish callback.
        /// </summary>
        DG.Tweening.Tweener tweener;
        /// <summary>
        /// 当前的RectTransform值
        /// </summary>
        RectTransform tempRectTransform;
        public int Area
        {
            get
            {
                return area;
            }
        }

        /// <summary>
        /// 弹幕动作位移距离
        /// </summary>
        public float DistanceLength
        {
            get
            {
                // Full travel length; after MotionAnimation it includes this text's own length.
                return Math.Abs(endPostion.x - initialPostion.x);
            }
        }


        private GameObject mGameObject;

        public GameObject MGameObject
        {
            get
            {
                if (mGameObject == null)
                {
                    mGameObject = this.gameObject;
                }
                return mGameObject;
            }
        }

        protected Text _text;
        public Text MText
        {
            get
            {
                if (_text == null)
                {
                    _text = this.transform.GetComponent<Text>();
                }
                return _text;
            }
        }

        public GameObjectPool ItemPool
        {
            get
            {
                if (itemPool == null)
                {
                    // The pool is searched on the parents; without one, OnFinish only deactivates
                    // the object.
                    itemPool = this.transform.GetComponentInParent<GameObjectPool>();
                }
                return itemPool;
            }
        }

        /// <summary>
        /// 初始值
        /// </summary>
        private Vector3 initialPostion = Vector3.zero;
        /// <summary>
        /// 结束值值
        /// </summary>
        private Vector3 endPostion = Vector3.zero;

        /// <summary>
        /// 移动动画
        /// </summary>
        private void MotionAnimation()
        {
            // The end is pushed left by the text width so the whole text leaves the area; for
            // example, end x -640 with 4 characters becomes -640 - 275 = -915.
            this.endPostion = new Vector3(endPostion.x - MText.text.Length*perDistance, endPostion.y, endPostion.z);

            // For example, from x 640 to -915 the move is 1555 units, taking 1555 / 4000 * 20 =
            // 7.775 seconds.
            float singleTime = Math.Abs(this.endPostion.x - this.transform.localPosition.x) / 4000f * SingleAreaCtrl.time;
            tweener = this.transform.DOLocalMove(this.endPostion, singleTime).SetEase(Ease.Linear);
            tweener.OnComplete(OnFinish);
            tweener.Restart();
        }

        private void OnDisable()
        {
            // Only a comment that was still moving reports on disable. OnFinish clears tweener
            // first, so releasing it to the pool does not report a second time.
            bool wasMoving = tweener != null;
            if (tweener != null)
            {
                tweener.Kill();
                tweener = null;
            }
            if (wasMoving && finshAction != null)
            {
                SingleInfo info = new SingleInfo(this, area);
                finshAction(info);
            }
        }

        #endregion


        /// <summary>
        /// 判断能否在该通道内放置
        /// </summary>
        /// <returns>判断能否在该通道内放置</returns>
        public bool IsPutDate(int num)
        {
            // First, the tail of this text plus a 275-unit gap must have moved left of its start
            // x. If the new text is no longer than this one, that is enough. Example: travel 1555,
            // this text 4 characters (275), new text 10 characters (687.5). Then 275 * (1555 +
            // 687.5) = 616687.5 is less than 412.5 * 1555 = 641437.5, so the longer new text is
            // refused.
            float textLength = MText.text.Length * perDistance;
            if (this.transform.localPosition.x + textLength + 275 < this.initialPostion.x)
            {
                if(num * perDistance > textLength)
                {
                    if (275*(DistanceLength + perDistance * num) > (num * perDistance - textLength) * DistanceLength)    //新加条件 判断字数过少的情况 
                    {                                                                                                       //通过防止 （后文字在前文字后）这种情况
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 完成后释放和通知
        /// </summary>
        public void OnFinish()
        {
            // The tween is killed and cleared before notifying, so the pool release below does not
            // trigger a second notice through OnDisable.
            if (tweener != null)
            {
                tweener.Kill();
                tweener = null;
            }
            if (finshAction != null)
            {
                SingleInfo info = new SingleInfo(this, area);
                finshAction(info);

            }
            if (ItemPool != null)
            {
                ItemPool.ReleaseItem(MGameObject);
            }
            else
            {
                MGameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 通知动画完成类
        /// </summary>
        Action<object> finshAction;
        public void NotifyFinish(Action<object> NotifyAction)
        {
            // Holds one callback; each call replaces the previous one.
            this.finshAction = NotifyAction;
        }
        /// <summary>
        /// Stays -1 until OnStartInfo sets the row.
        /// </summary>
        private int area = -1;

        /// <summary>
        /// 填充信息
        /// </summary>
        /// <param name="aceeptInfo"></param>
        public void OnStartInfo(SingleContent aceeptInfo)
        {
            // Only x and y come from the content; z keeps the object's current depth.
            initialPostion = new Vector3(aceeptInfo.initialPostion.x, aceeptInfo.initialPostion.y, this.transform.localPosition.z);
            endPostion = new Vector3(aceeptInfo.endPostion.x, aceeptInfo.endPostion.y, this.transform.localPosition.z);
            area = aceeptInfo.area;
            MText.text = aceeptInfo.text;
            // _text is set here because the MText getter on the line above has just filled it.
            _text.color = aceeptInfo.color;
            // A font size of zero or less keeps the Text's current size.
            _text.fontSize = aceeptInfo.fontSize > 0 ? aceeptInfo.fontSize : _text.fontSize;
            // The position is set before MotionAnimation, which measures the duration from the
            // current position.
            this.transform.localPosition = initialPostion;
            this.gameObject.SetActive(true);
            MotionAnimation();
        }

        /// <summary>
        /// update函数已销毁改为动态改变位置
        /// </summary>
        /// <param name="endTempPostion">目标终止值</param>
        /// <param name="initialTempPostion">目前起始值</param>
        public virtual void ChangeEndPostion(Vector3 endTempPostion, Vector3 initialTempPostion)
        {
            //减弹幕间距
            if (tweener != null && tweener.IsPlaying())
            {
                // While moving, the new end is pushed left by the text length plus 2 characters.
                // The duration is recomputed from the current position at the same speed, and
                // ChangeEndValue restarts from there.
                endTempPostion = new Vector3(endTempPostion.x - (MText.text.Length + 2)*perDistance, endTempPostion.y, endTempPostion.z);
                float temp = Math.Abs(endTempPostion.x - this.transform.localPosition.x) / 4000f * SingleAreaCtrl.time;
                tweener.ChangeEndValue(endTempPostion, temp, true);
            }
            // The stored points change even when no move is playing, so later IsPutDate and
            // DistanceLength calls use them.
            this.endPostion = endTempPostion;
            this.initialPostion = initialTempPostion;
        }

        /// <summary>
        /// Passed to the finish callback so MarqueeAreaDisplay.OnFinishCallback can remove this
        /// comment from the row it was placed in.
        /// </summary>
        public class SingleInfo
        {
            public IBarrageMarqueeDisplay singleAreaCtrl;
            public int area;
            public SingleInfo() { }
            public SingleInfo(SingleAreaCtrl singleAreaCtrl, int area)
            {
                this.singleAreaCtrl = singleAreaCtrl;
                this.area = area;
            }
        }
    }
}
