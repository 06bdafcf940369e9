/*
 * Runs an endless horizontal 3D carousel: child items tween between their starting positions while
 * _dataIndex moves freely in both directions and GetRealDataIndex wraps it over the item count.
 * Swipes, collider clicks and item callbacks reach Move, which renumbers items in
 * SetSwiperDirection, shifts _dataIndex and starts a joined tween. A timer then calls EndAndmation
 * to report final slots and reopen both colliders. There is no data count or bound check, and LEFT
 * lowers _dataIndex while RIGHT raises it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

namespace ValleTra.YKUI
{
    public class Scroll3DWidgetView : MonoBehaviour
    {
        /// <summary>
        /// Receives the item, the node type of the slot it leaves and of the slot it lands in, and
        /// the wrapped data index it now shows.
        /// </summary>
        public delegate void OnSelectItem(Scroll3DItem item, Scroll3DItem.NodeType fromType, Scroll3DItem.NodeType toType,
            int realIndex);


        /// <summary>
        /// 滑动的方向
        /// </summary>
        [SerializeField]
        public SlideDirection SupportDir = SlideDirection.Both;

        /// <summary>
        /// 每个选项的对象
        /// </summary>
        public Scroll3DItem[] _scrollItems;

        /// <summary>
        /// 记录初始化的点坐标
        /// </summary>
        private List<Vector3> _dummyPostList;

        /// <summary>
        /// 记录初始化的点的状态
        /// </summary>
        private List<Scroll3DItem.NodeType> _nodeTypeList;

        /// <summary>
        /// 动画之前的点击事件
        /// </summary>
        public OnSelectItem _onPreSelectItem;

        /// <summary>
        /// 切换完成之后的点击事件
        /// </summary>
        public OnSelectItem _onSelectItem;

        /// <summary>
        /// 滑动事件
        /// </summary>
        public SlideView.OnSwiperDelegate _onSwiper;

        /// <summary>
        /// Raised by MoveByButtonClick for item clicks, without the EnableInput check that guards
        /// _onSwiper.
        /// </summary>
        public SlideView.OnSwiperDelegate _onClickSwiper;

        /// <summary>
        /// Replaced in Awake by the objects under colliderGroup; their OnClick and OnSwipe events
        /// drive the view.
        /// </summary>
        public VRInteractiveItem _leftInteractive;
        public VRInteractiveItem _rightInteractive;


        /// <summary>
        /// Closed only during animation; no end of data closes them, and Awake leaves their scene
        /// state as it is.
        /// </summary>
        private BoxCollider _leftCollider;
        private BoxCollider _rightCollider;

        private Canvas _root;

        /// <summary>
        /// Set by collider clicks, read once by Move for the statistics call and cleared there.
        /// </summary>
        private bool _isClick;

        /// <summary>
        /// 数据的指针
        /// </summary>
        private int _dataIndex;

        /// <summary>
        /// UI的指针
        /// </summary>
        private int _uiIndex;

        /// <summary>
        /// Last direction given to SetSwiperDirection, read by GetFromNodeType.
        /// </summary>
        private VRInput.SwipeDirection _swiperDirection;

        /// <summary>
        /// LEFT shifts every _itemIndex by step - 1 and moves the lowest item to one past the
        /// highest; RIGHT mirrors this. From 0..4 with step 1, LEFT turns the 0 item into 5, giving
        /// 1..5, and RIGHT turns the 4 item into -1. UP and DOWN only store the direction.
        /// </summary>
        private void SetSwiperDirection(VRInput.SwipeDirection value, int step)
        {
            Scroll3DItem minItem = null;
            Scroll3DItem maxItem = null;
            GetMinAndMaxIndexItem(out minItem, out maxItem);
            if (value == VRInput.SwipeDirection.LEFT)
            {
                for (int i = 0; i < _scrollItems.Length; i++)
                {
                    _scrollItems[i]._itemIndex += step - 1;
                }

                minItem._itemIndex = maxItem._itemIndex + 1;
            }

            if (value == VRInput.SwipeDirection.RIGHT)
            {
                for (int i = 0; i < _scrollItems.Length; i++)
                {
                    _scrollItems[i]._itemIndex -= step - 1;
                }

                maxItem._itemIndex = minItem._itemIndex - 1;
            }

            _swiperDirection = value;
        }


        /// <summary>
        /// 动画序列
        /// </summary>
        protected Sequence _scrollSequence;

        /// <summary>
        /// 动画时间
        /// </summary>
        private const float Duration = 0.50f;

        /// <summary>
        /// 是否正在动画
        /// </summary>
        public bool _inAnimate = false;

        /// <summary>
        /// 计时器动画还没结束，事件触发
        /// </summary>
        private TimerOut _timerOut;

        public VoidCallBack onViewInit;

        /// <summary>
        /// Counts items that have called OnItemInit; onViewInit fires when it reaches the item
        /// count.
        /// </summary>
        private int _finishNum;

        /// <summary>
        /// Set by QuickScrollByOffsetIndex so Move skips statistics; cleared after each horizontal
        /// move.
        /// </summary>
        private bool _isquick;

        private void Awake()
        {
            // Child order fixes each item's home slot, whose position and node type are stored
            // below and reused by tweens and ResetView.
            _scrollItems = transform.GetComponentsInChildren<Scroll3DItem>();

            _dummyPostList = new List<Vector3>();
            _nodeTypeList = new List<Scroll3DItem.NodeType>();
            _scrollSequence = DOTween.Sequence();
            if (_scrollItems != null && _scrollItems.Length > 0)
            {
                for (int i = 0; i < _scrollItems.Length; i++)
                {
                    _nodeTypeList.Add(_scrollItems[i]._nodeType);
                    _dummyPostList.Add(_scrollItems[i].transform.position);
                    _scrollItems[i]._onSwiper = MoveByButton;
                    _scrollItems[i]._onClickSwiper = MoveByButtonClick;
                    // Numbering starts at 0 rather than centred: five items get 0..4.
                    _scrollItems[i]._itemIndex = i ;
                    _scrollItems[i].InitItem(OnItemInit);
                }
            }

            _leftInteractive = transform.Find("colliderGroup/leftCollider").GetComponent<VRInteractiveItem>();
            _rightInteractive = transform.Find("colliderGroup/rightCollider").GetComponent<VRInteractiveItem>();

            _leftCollider = this._leftInteractive.GetComponent<BoxCollider>();
            _rightCollider = this._rightInteractive.GetComponent<BoxCollider>();

            this._leftInteractive.OnClick += this.OnClickLeft;
            this._rightInteractive.OnClick += this.OnClickRight;
            this._leftInteractive.OnSwipe += this.SwiperLeftAndRight;
            this._rightInteractive.OnSwipe += this.SwiperLeftAndRight;

            _root = transform.GetComponent<Canvas>();

            // The timer, not the tween, ends the animation state; StartAnimation registers it and
            // ResetView unregisters it.
            _timerOut = new TimerOut(() =>
            {
                EndAndmation();
            }, 500);
        }

        private void OnItemInit()
        {
            _finishNum++;
            if (_finishNum == _scrollItems.Length)
            {
                onViewInit?.Invoke();
            }
        }

        private void SwiperLeftAndRight(VRInput.SwipeDirection direction)
        {
            // Vertical swipes stop here, so this path never reaches Move's UP and DOWN branch.
            if (direction == VRInput.SwipeDirection.DOWN || direction == VRInput.SwipeDirection.UP)
            {
                return;
            }

            MoveByButton(direction); 
        }

        private void MoveByButton(VRInput.SwipeDirection direction)
        {
            if (_inAnimate)
            {
                return;
            }

            // Swipes and collider clicks are ignored while the raycaster has input disabled.
            if (!ScriptManager.GetInstance().MainCameraVrEyeRaycaster.EnableInput)
            {
                return;
            }
            
            if (_onSwiper != null)
            {
                _onSwiper(direction);
            }
            
            Move(direction);
        }

        private void MoveByButtonClick(VRInput.SwipeDirection direction)
        {
            if (_inAnimate)
            {
                return;
            }
            if (_onClickSwiper != null)
            {
                _onClickSwiper(direction);
            }
            Move(direction);
        }

        /// <summary>
        /// Takes any step, since nothing bounds _dataIndex. LEFT lowers it and RIGHT raises it by
        /// moveStep; both renumber items, log a statistic unless quick, clear the flags and
        /// animate. UP and DOWN only record the direction, and SupportDir Vertical stops horizontal
        /// moves before any change.
        /// </summary>
        private void Move(VRInput.SwipeDirection direction, int moveStep = 1)
        {
            switch (direction)
            {
                case VRInput.SwipeDirection.UP:
                case VRInput.SwipeDirection.DOWN:
                    SetSwiperDirection(direction, moveStep);
                    return;
                case VRInput.SwipeDirection.LEFT:
                    if (SupportDir == SlideDirection.Vertical)
                    {
                        return;
                    }

                    SetSwiperDirection(direction, moveStep);
                    this._dataIndex -= moveStep;
                    if (!this._isquick)
                    {
                        YKStatisticMgr.GetInstance().GetSelectFilmStatistic().ClickTab(this._isClick, true);    
                    }

                    this._isClick = false;
                    this._isquick = false;

                    break;
                case VRInput.SwipeDirection.RIGHT:
                    if (SupportDir == SlideDirection.Vertical)
                    {
                        return;
                    }

                    SetSwiperDirection(direction, moveStep);
                    this._dataIndex += moveStep;
                    if (!this._isquick)
                    {
                        YKStatisticMgr.GetInstance().GetSelectFilmStatistic().ClickTab(this._isClick, false);   
                    }

                    this._isClick = false;
                    this._isquick = false;
                    break;
            }

            StartAnimation(direction, moveStep);
        }

        /// <summary>
        /// Finds the items with the lowest and highest _itemIndex; ties keep the earlier item, and
        /// at least one item is needed.
        /// </summary>
        private void GetMinAndMaxIndexItem(out Scroll3DItem minItem, out Scroll3DItem maxItem)
        {
            minItem = _scrollItems[0];
            maxItem = _scrollItems[0];
            for (int i = 1; i < _scrollItems.Length; i++)
            {
                if (_scrollItems[i]._itemIndex > maxItem._itemIndex)
                {
                    maxItem = _scrollItems[i];
                }

                if (_scrollItems[i]._itemIndex < minItem._itemIndex)
                {
                    minItem = _scrollItems[i];
                }
            }
        }

        /// <summary>
        /// Index an item had before the last move: after LEFT, _uiIndex fell by one, so item i was
        /// where item i + 1 now sits; callers wrap it with GetRealUIIndex.
        /// </summary>
        private int GetFromNodeType(int index)
        {
            if (_swiperDirection == VRInput.SwipeDirection.LEFT)
            {
                return index + 1;
            }

            if (_swiperDirection == VRInput.SwipeDirection.RIGHT)
            {
                return index - 1;
            }

            return index;
        }

        /// <summary>
        /// 获取数据指针
        /// </summary>
        protected int GetRealDataIndex(int index)
        {
            // _dataIndex can go negative here, so the wrap matters: five items, _dataIndex -2,
            // item 0 gives -2 % 5 = -2, lifted to 3.
            var arrayLength = _scrollItems.Length;
            var result = (index + _dataIndex) % arrayLength;
            
            if (result < 0)
            {
                result += arrayLength;
            }

            return result;
        }


        /// <summary>
        /// 获取UI指针
        /// </summary>
        protected int GetRealUIIndex(int index)
        {
            // Slot item i occupies now; with five items and _uiIndex -1, item 0 goes to slot 4.
            var arrayLength = _scrollItems.Length;
            var result = (index + _uiIndex) % arrayLength;
            
            if (result < 0)
            {
                result += arrayLength;
            }
            
            return result;
        }

        public void QuickScrollByOffsetIndex(int offsetIndex)
        {
            // Zero is ignored, so it neither animates nor logs; positive offsets move LEFT and
            // lower _dataIndex by the whole offset.
            if (_inAnimate || offsetIndex == 0)
            {
                return;
            }

            this._isquick = true;
            if (offsetIndex > 0)
            {
                Move(VRInput.SwipeDirection.LEFT, offsetIndex);
            }
            else
            {
                Move(VRInput.SwipeDirection.RIGHT, -offsetIndex);
            }
        }

        /// <summary>
        /// Moves RIGHT, raising _dataIndex; OnClickRight moves LEFT and lowers it.
        /// </summary>
        private void OnClickLeft()
        {
            if (_inAnimate)
            {
                return;
            }

            this._isClick = true;
            MoveByButton(VRInput.SwipeDirection.RIGHT);
        }

        private void OnClickRight()
        {
            if (_inAnimate)
            {
                return;
            }

            this._isClick = true;
            MoveByButton(VRInput.SwipeDirection.LEFT);
        }

        private void StartAnimation(VRInput.SwipeDirection direction, int moveStep)
        {
            // A running sequence is killed so its tweens do not compete with the new ones.
            if (_scrollSequence != null && _scrollSequence.IsPlaying())
            {
                _scrollSequence.Kill();
            }
            _scrollSequence = DOTween.Sequence();
            // One slot per call whatever moveStep is, while _dataIndex has already moved by
            // moveStep.
            _uiIndex += direction == VRInput.SwipeDirection.RIGHT ? 1 : -1;

            for (int i = 0; i < _scrollItems.Length; i++)
            {
                _scrollSequence.Join(_scrollItems[i]._transform.DOMove(_dummyPostList[GetRealUIIndex(i)], Duration));
                var fromIndex = GetFromNodeType(i);
                var fromUIIndex = GetRealUIIndex(fromIndex);
                if (_onPreSelectItem != null)
                {
                    _onPreSelectItem(_scrollItems[i], _nodeTypeList[fromUIIndex], _nodeTypeList[GetRealUIIndex(i)],GetRealDataIndex(i));    
                }
            }

            _scrollSequence.Play();
            AudioManager.Instance().PlayOnScroll();
            // Until the timer calls EndAndmation, _inAnimate blocks every move entry point and
            // both colliders stay closed.
            ScriptManager.GetInstance().TimerMgr.RegisterTimer(_timerOut);
            _inAnimate = true;
            _leftCollider.enabled = false;
            _rightCollider.enabled = false;
        }

        /// <summary>
        /// Reports each item's final slot and data index. With no _onSelectItem it returns before
        /// clearing _inAnimate, so a handler has to be set or the view stays locked after the first
        /// move.
        /// </summary>
        protected void EndAndmation()
        {
            if (_onSelectItem == null)
            {
                return;
            }
            for (int i = 0; i < _scrollItems.Length; i++)
            {
                _onSelectItem(_scrollItems[i], _nodeTypeList[GetRealUIIndex(GetFromNodeType(i))],
                    _nodeTypeList[GetRealUIIndex(i)],GetRealDataIndex(i));
            }

            _inAnimate = false;
            // Both reopen every time because the carousel has no ends.
            _leftCollider.enabled = true;
            _rightCollider.enabled = true;
        }

        /// <summary>
        /// Restores Awake numbering, positions and node types and shows every item; it also clears
        /// _inAnimate, so input works at once.
        /// </summary>
        public void ResetView()
        {
            if (_scrollItems != null && _scrollItems.Length > 0)
            {
                for (int i = 0; i < _scrollItems.Length; i++)
                {
                    _scrollItems[i]._itemIndex = i ;
                    _scrollItems[i].transform.position = _dummyPostList[i];
                    _scrollItems[i]._nodeType = _nodeTypeList[i];
                    _scrollItems[i].Reset(true);
                }
            }
            // Unregistering the timer stops a pending EndAndmation from reporting positions after
            // the reset.
            ScriptManager.GetInstance().TimerMgr.UnregisterTimer(_timerOut);
            DoTweenerUtil.KillAll();
            if (_scrollSequence != null && _scrollSequence.IsPlaying())
            {
                _scrollSequence.Kill();
            }
            this._dataIndex = 0;
            this._uiIndex = 0;
            this._inAnimate = false;
            this._leftCollider.enabled = true;
            this._rightCollider.enabled = true;
        }
    }
}
