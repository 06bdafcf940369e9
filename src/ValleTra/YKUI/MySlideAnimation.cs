/*
 * Moves a row of MyChildSlide items between fixed slot positions in response to swipes and to
 * clicks on left and right VR buttons. ResetView has to run first with a list, since it is the
 * only place _scrollItems is set; it puts each item at the slot given by its starting node type. A
 * left or right move sets CurIndex to -1 or 1. StartAnimation then checks that every item stays in
 * range, tweens all items together and tells each one its old and new node type. A 500 ms timer
 * clears _inAnimate and re-decides which side buttons accept clicks.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using VRStandardAssets.Utils;
using ValleTra.GALDELOR;

namespace ValleTra.YKUI
{
    public class MySlideAnimation : MonoBehaviour
    {
        [SerializeField]
        public SlideDirection SupportDir = SlideDirection.Both;

        private List<MyChildSlide> _scrollItems;

        /// <summary>
        /// Slot positions indexed by node type as an int; its Count is also the modulus used for
        /// wrapping.
        /// </summary>
        [SerializeField]
        private List<Vector3> _dummyPostList;

        //StoreBox专用，在列表数大于等于2时是否允许循环切换
        [SerializeField]
        private bool _cycleAnimation;

        [SerializeField]
        private VRInteractiveItem _leftInteractive;

        private BoxCollider _leftCollider;

        [SerializeField]
        private VRInteractiveItem _mainInteractive;

        [SerializeField]
        private VRInteractiveItem _rightInteractive;

        private BoxCollider _rightCollider;

        //点击触发滚动事件
        private bool _isClick;

        //当前滑动的方向
        public int CurIndex;

        private VRInput.SwipeDirection _swiperDirection;

        protected Sequence _scrollSequence;
        //动画时间可更改
        private const float Duration = 0.5f;

        //动画进行中
        public bool _inAnimate;

        private VRInput.SwipeDirection swiperDirection
        {
            set
            {
                _swiperDirection = value;
            }
        }

        private TimerOut _timerOut;


        /// <summary>
        /// The first Sequence is made here and each animation makes a new one; the lock in
        /// _inAnimate is cleared by the 500 ms timer,
        /// which matches Duration.
        /// </summary>
        void Awake()
        {
            _scrollSequence = DOTween.Sequence();

            _leftCollider = _leftInteractive.GetComponent<BoxCollider>();
            _rightCollider = _rightInteractive.GetComponent<BoxCollider>();

            // Clicks come only from the side buttons, while swipes on any of the three areas move
            // the row.
            _leftInteractive.OnClick += OnClickLeft;
            _rightInteractive.OnClick += OnClickRight;

            _leftInteractive.OnSwipe += MoveByButton;
            _rightInteractive.OnSwipe += MoveByButton;
            _mainInteractive.OnSwipe += MoveByButton;

            _timerOut = new TimerOut(() =>
            {
                EndAndmation();
            }, 500);
        }

        void MoveByButton(VRInput.SwipeDirection direction)
        {
            // Swipes during an animation are dropped, not queued.
            if (_inAnimate == true)
            {
                return;
            }

            Move(direction);
        }

        void Move(VRStandardAssets.Utils.VRInput.SwipeDirection direction, bool _isClick = false)
        {
            switch (direction)
            {
                // Vertical swipes only record the direction and never animate.
                case VRStandardAssets.Utils.VRInput.SwipeDirection.UP:
                case VRStandardAssets.Utils.VRInput.SwipeDirection.DOWN:
                    swiperDirection = direction;
                    return;

                case VRStandardAssets.Utils.VRInput.SwipeDirection.LEFT:
                    if (SupportDir == SlideDirection.Vertical)
                    {
                        return;
                    }
                    swiperDirection = direction;
                    // CurIndex is a one-step offset, not a running position: each move adds it to
                    // every item's current NodeType.
                    CurIndex = -1;
                    break;

                case VRStandardAssets.Utils.VRInput.SwipeDirection.RIGHT:
                    if (SupportDir == SlideDirection.Vertical)
                    {
                        return;
                    }
                    swiperDirection = direction;
                    CurIndex = 1;
                    break;

                default:
                    break;
            }
            StartAnimation(_isClick);

        }

        protected int GetRealIndex(MyPageNodeType _nodeType)
        {
            int nodetypeNumber = (int)_nodeType;

            //取模操作，先取到数量
            int _count = _dummyPostList.Count;
            // In C#, % keeps the sign of the left operand, hence the correction. With 3 slots,
            // node 0 and CurIndex -1 give -1 % 3 = -1, which is corrected to 2.
            int realIndex = (nodetypeNumber + CurIndex) % _count;
            if (realIndex < 0)
            {
                realIndex = realIndex + _count;
            }
            return realIndex;
        }

        //计算下一个位置是不是真实的位置
        protected bool IsRealIndex(MyPageNodeType _nodeType)
        {
            int nodetypeNumber = (int)_nodeType;
            //取到数量
            int _count = _dummyPostList.Count;
            // With cycling on, every target wraps, so the row can always move.
            if (_cycleAnimation)
            {
                return true;
            }

            //先判断运动后是不是超出数组大小
            int realIndex = nodetypeNumber + CurIndex;
            // Without cycling, with 3 slots, an item at node 2 moving by 1 would reach 3, so the
            // whole move is refused.
            if (realIndex < 0 || realIndex >= _count)
            {
                return false;
            }

            return true;
        }

        protected void EndAndmation()
        {
            _inAnimate = false;
            DecideClick();
        }


        //判断光标是否可点击
        private bool is_Full;

        private void DecideClick()
        {
            // With two or fewer items, only the side facing the neighbour is clickable: an item at
            // Right enables the right button and one at Left enables the left button, and a later
            // item in the list overrides an earlier one. With more items, both sides stay
            // clickable.
            if (!is_Full)
            {
                for (int i = 0; i < _scrollItems.Count; i++)
                {
                    switch (_scrollItems[i].NodeType)
                    {
                        case MyPageNodeType.Right:
                            _leftCollider.SetEnable(false);
                            _rightCollider.SetEnable(true);
                            break;

                        case MyPageNodeType.Left:
                            _leftCollider.SetEnable(true);
                            _rightCollider.SetEnable(false);
                            break;

                    }
                }
            }
            else
            {
                _leftCollider.enabled = true;
                _rightCollider.enabled = true;
            }
        }

        //手柄点左
        private void OnClickLeft()
        {
            if (_inAnimate == true)
            {
                return;
            }

            // Clicking left moves the row the same way as a right swipe, so CurIndex becomes 1;
            // clicking right mirrors this.
            Move(VRStandardAssets.Utils.VRInput.SwipeDirection.RIGHT, true);
        }

        //手柄点右
        private void OnClickRight()
        {
            if (_inAnimate == true)
            {
                return;
            }

            Move(VRStandardAssets.Utils.VRInput.SwipeDirection.LEFT, true);
        }

        //开始动画
        private void StartAnimation(bool _isClick)
        {
            //如果要进行动画的一方不是真实的value，则不进行移动
            for (int i = 0; i < _scrollItems.Count; i++)
            {
                bool _isRealIndex = IsRealIndex(_scrollItems[i].NodeType);

                // A single out-of-range item cancels the move for every item, so nothing shifts at
                // the ends of a non-cycling row.
                if (!_isRealIndex)
                {
                    return;
                }
            }


            //判断是否运动
            if (_scrollSequence != null && _scrollSequence.IsPlaying())
            {
                //属于第一页到最后一页运动，直接打断;
                _scrollSequence.Kill(false);
            }
            // A fresh Sequence is built for each move, since the previous one may have been killed
            // above.
            _scrollSequence = DOTween.Sequence();
            for (int i = 0; i < _scrollItems.Count; i++)
            {
                //先获取真实的原先数据。
                var realIndex = GetRealIndex(_scrollItems[i].NodeType);
                // Joined tweens play together, all starting at the same time.
                _scrollSequence.Join(_scrollItems[i].transform.DOLocalMove(_dummyPostList[realIndex], Duration));
                // The new slot index is cast back to a node type, so each item learns where it was
                // and where it goes; the click flag is passed on for the card's statistics.
                _scrollItems[i].OnSelectItem(_scrollItems[i].NodeType, (MyPageNodeType)realIndex, _isClick);
            }

            _scrollSequence.Play();
            AudioManager.Instance().PlayOnScroll();


            //0.5s 动画时间到
            ScriptManager.GetInstance().TimerMgr.RegisterTimer(_timerOut);

            // Both side colliders stay off until the timer fires EndAndmation and DecideClick
            // turns the right ones back on.
            _inAnimate = true;

            _leftCollider.enabled = false;
            _rightCollider.enabled = false;
        }

        public void ResetView(List<MyChildSlide> myChildSlides = null)
        {
            if (myChildSlides != null)
            {
                _scrollItems = myChildSlides;
            }

            if (_scrollItems != null)
            {
                if (_scrollItems.Count > 2)
                {
                    is_Full = true;
                }
                else
                {
                    is_Full = false;
                }

                for (int i = 0; i < _scrollItems.Count; i++)
                {
                    // Items are placed by their starting node type, not their current one, so a
                    // reset returns the row to its first layout.
                    int _num = (int)_scrollItems[i]._firstnodeType;
                    if (_num >= 0 && _num <= _scrollItems.Count)
                    {
                        _scrollItems[i].Reset(_dummyPostList[_num]);
                    }
                    else
                    {
                        DordatorLog.LogError("MySlideAnimation", "超出边界");
                    }
                }


            }

            // Stopping the timer and any running sequence keeps a pending EndAndmation or tween
            // from acting on the reset positions.
            ScriptManager.GetInstance().TimerMgr.UnregisterTimer(_timerOut);

            //属于第一页到最后一页运动，直接打断;
            if (_scrollSequence != null && _scrollSequence.IsPlaying())
            {
                _scrollSequence.Kill(false);
            }

            // With CurIndex at zero, GetRealIndex maps each node type to its own slot until the
            // next move.
            CurIndex = 0;
            DecideClick();
        }
    }
}
