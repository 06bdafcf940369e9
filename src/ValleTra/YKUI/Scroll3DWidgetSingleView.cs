/*
 * Runs a bounded horizontal 3D carousel: a fixed set of child items tween between the positions
 * they started at while _dataIndex walks through _totalNum data entries. Swipes, collider clicks
 * and item callbacks all reach Move, which checks the target in CanMove, renumbers items in
 * SetSwiperDirection, updates _dataIndex and starts a joined tween in StartAnimation. A timer, not
 * the tween, then calls EndAndmation, which reports each item's final slot and data index and
 * reopens the edge colliders. Until ResetView(int) or ResetTotalNum sets _totalNum it is 0, and
 * every move fails the bound check.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

namespace ValleTra.YKUI
{
    public class Scroll3DWidgetSingleView : MonoBehaviour
    {
        /// <summary>
        /// Receives the item, the node type of the slot it leaves, the node type of the slot it
        /// lands in, and the data index it now shows as computed by GetRealDataIndex.
        /// </summary>
        public delegate void OnSelectItem(Scroll3DItem item, Scroll3DItem.NodeType fromType, Scroll3DItem.NodeType toType,int realIndex);

        
        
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
        /// Raised by MoveByButtonClick, the path items use for clicks; unlike _onSwiper it fires
        /// without checking the raycaster's EnableInput.
        /// </summary>
        public SlideView.OnSwiperDelegate _onClickSwiper;
        
        /// <summary>
        /// Replaced in Awake by the objects under colliderGroup, so inspector values do not
        /// survive; their OnClick and OnSwipe events drive the view.
        /// </summary>
        public VRInteractiveItem _leftInteractive;
        public VRInteractiveItem _rightInteractive;


        /// <summary>
        /// Switched off for the whole animation and at the matching end of the data range, so there
        /// is nothing to press towards an entry that does not exist.
        /// </summary>
        private BoxCollider _leftCollider;
        private BoxCollider _rightCollider;

        private Canvas _root;

        /// <summary>
        /// Set by the collider clicks and read once by Move for the statistics call, which then
        /// clears it; it tells whether the current move came from a click rather than a swipe.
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
        /// Number of data entries; CanMove bounds _dataIndex by it and EndAndmation uses it to
        /// close the right collider at the last entry.
        /// </summary>
        private int _totalNum;

        /// <summary>
        /// Last direction given to SetSwiperDirection; GetFromNodeType reads it to find the slot
        /// each item came from.
        /// </summary>
        private VRInput.SwipeDirection _swiperDirection;

        /// <summary>
        /// Renumbers items for a move: LEFT shifts every _itemIndex by step - 1 and wraps the
        /// lowest item to one past the highest, RIGHT mirrors this. Min and max are picked before
        /// the shift, so with five items at -2..2 and step 1 the item at -2 becomes 3, giving
        /// -1..3; with step 3 all become 0..4 and the former -2 item becomes 5. UP and DOWN only
        /// record the direction.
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
        /// Counts items that have reported back through OnItemInit; onViewInit fires once the count
        /// equals the number of items.
        /// </summary>
        private int _finishNum;
        
        /// <summary>
        /// Marks a move started by QuickScrollByOffsetIndex so Move skips the statistics call; Move
        /// clears it after each horizontal move.
        /// </summary>
        private bool _isquick;

        private void Awake()
        {
            // Child order fixes each item's home slot: item i starts at slot i, whose position and
            // node type are stored below and reused by every tween and by ResetView.
            _scrollItems = transform.GetComponentsInChildren<Scroll3DItem>();

            _dummyPostList = new List<Vector3>();
            _nodeTypeList = new List<Scroll3DItem.NodeType>();
            _scrollSequence = DOTween.Sequence();
            // Integer half of the count centres _itemIndex on zero: five items get -2..2, four get
            // -2..1.
            int count = _scrollItems.Length / 2;
            if (_scrollItems != null && _scrollItems.Length > 0)
            {
                for (int i = 0; i < _scrollItems.Length; i++)
                {
                    _nodeTypeList.Add(_scrollItems[i]._nodeType);
                    _dummyPostList.Add(_scrollItems[i].transform.position);
                    _scrollItems[i]._onSwiper = MoveByButton;
                    _scrollItems[i]._onClickSwiper = MoveByButtonClick;
                    _scrollItems[i]._itemIndex = i - count;
                    _scrollItems[i].InitItem(OnItemInit);
                }
            }
            _leftInteractive = transform.Find("colliderGroup/leftCollider").GetComponent<VRInteractiveItem>();
            _rightInteractive = transform.Find("colliderGroup/rightCollider").GetComponent<VRInteractiveItem>();
            
            _leftCollider = this._leftInteractive.GetComponent<BoxCollider>();
            _rightCollider = this._rightInteractive.GetComponent<BoxCollider>();
            // The view starts at data index 0, so only the right collider, which moves towards
            // higher data indices, accepts input.
            this._leftCollider.enabled = false;
            this._rightCollider.enabled = true;
            
            this._leftInteractive.OnClick += this.OnClickLeft;
            this._rightInteractive.OnClick += this.OnClickRight;
            this._leftInteractive.OnSwipe += this.SwiperLeftAndRight;
            this._rightInteractive.OnSwipe += this.SwiperLeftAndRight;

            _root = transform.GetComponent<Canvas>();

            // Ends the animation state when the timer fires; StartAnimation registers it and
            // ResetView unregisters it, so nothing waits on the sequence's own completion.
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
            // Vertical swipes are dropped here, so this path never reaches the UP and DOWN branch
            // of Move.
            if (direction == VRInput.SwipeDirection.DOWN || direction == VRInput.SwipeDirection.UP)
            {
                return;
            }

            MoveByButton( direction); 
        }

        private void MoveByButton(VRInput.SwipeDirection direction)
        {
            if (_inAnimate)
            {
                return;
            }

            // Swipes and collider clicks stop while the raycaster has input disabled;
            // MoveByButtonClick has no such check.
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
        /// Computes the target data index (LEFT adds moveStep, RIGHT subtracts, UP and DOWN keep
        /// it) and accepts it only if 0 &lt;= target &lt; _totalNum, also setting edge colliders
        /// for it: with _totalNum 5, target 0 leaves only right on, 4 only left, 1 to 3 both. A
        /// rejected target below 0 keeps only right on, above _totalNum only left; exactly
        /// _totalNum, as LEFT from 4 gives, leaves them unchanged.
        /// </summary>
        private bool CanMove(VRInput.SwipeDirection direction, int moveStep = 1)
        {
            int tempIndex = this._dataIndex;
            switch (direction)
            {
                case VRInput.SwipeDirection.DOWN:
                case VRInput.SwipeDirection.UP:
                    break;
                case VRInput.SwipeDirection.LEFT:
                    tempIndex = this._dataIndex + moveStep;
                    break;
                case VRInput.SwipeDirection.RIGHT:
                    tempIndex = this._dataIndex - moveStep;
                    break;
            }
            if (tempIndex >= 0 && tempIndex < this._totalNum)
            {
                if (tempIndex == 0)
                {
                    this.SetCollider(this._leftCollider, false);
                    this.SetCollider(this._rightCollider, true);
                }
                else if (tempIndex > 0 && tempIndex < this._totalNum - 1)
                {
                    this.SetCollider(this._leftCollider, true);
                    this.SetCollider(this._rightCollider, true);
                }
                else if (tempIndex == this._totalNum - 1)
                {
                    this.SetCollider(this._leftCollider, true);
                    this.SetCollider(this._rightCollider, false);
                }
                return true;
            }
            else
            {
                if (tempIndex < 0)
                {
                    this.SetCollider(this._leftCollider, false);
                    this.SetCollider(this._rightCollider, true);
                }
                else if (tempIndex > this._totalNum)
                {
                    this.SetCollider(this._leftCollider, true);
                    this.SetCollider(this._rightCollider, false);
                }
                return false;
            }
        }

        /// <summary>
        /// Writes enabled only when it differs, and does nothing for a null collider.
        /// </summary>
        private void SetCollider(BoxCollider collider, bool setBool)
        {
            if (collider != null && collider.enabled != setBool)
            {
                collider.enabled = setBool;   
            }
        }

        /// <summary>
        /// Runs CanMove first, so a rejected move changes only colliders. LEFT raises _dataIndex
        /// and RIGHT lowers it by moveStep; both renumber items, log a tab statistic unless quick,
        /// clear the click and quick flags, then animate. UP and DOWN record the direction and
        /// return without animating, and with SupportDir Vertical horizontal moves stop before any
        /// index change.
        /// </summary>
        private void Move(VRInput.SwipeDirection direction, int moveStep = 1)
        {
            if (!this.CanMove(direction, moveStep))
            {
                return;
            }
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
                    this._dataIndex += moveStep;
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
                    this._dataIndex -= moveStep;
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
        /// Scans _itemIndex for the lowest and highest item; strict comparisons keep the earlier
        /// item on ties, and at least one item is needed.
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
                if(_scrollItems[i]._itemIndex < minItem._itemIndex)
                {
                    minItem = _scrollItems[i];
                }
            }
        }
        
        /// <summary>
        /// Gives the index an item had before the last move: LEFT lowers _uiIndex by one, so item i
        /// was where item i + 1 now sits, and RIGHT the reverse; callers wrap the result through
        /// GetRealUIIndex.
        /// </summary>
        private int GetFromNodeType(int index)
        {
            if (_swiperDirection == VRInput.SwipeDirection.LEFT)
            {
                return index+1;
            }
            if (_swiperDirection == VRInput.SwipeDirection.RIGHT)
            {
                return index-1;
            }

            return index;
        }
        
        /// <summary>
        /// 获取数据指针
        /// </summary>
        protected int GetRealDataIndex(int index)
        {
            // Adds _dataIndex to item i and wraps by the item count: with five items and
            // _dataIndex 7, item 1 shows entry 3.
            var arrayLength = _scrollItems.Length;
            var result = (index + _dataIndex) % arrayLength;
            
            // C# % keeps the dividend's sign, so a sum such as -1 gives -1 % 5 = -1, lifted here
            // to 4.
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
            // Slot item i occupies now: with five items, after one LEFT move _uiIndex is -1, so
            // item 0 goes to slot 4's position.
            var arrayLength = _scrollItems.Length;
            var result = (index + _uiIndex) % arrayLength;

            if (result < 0)
            {
                result += arrayLength;
            }
            
            return result;
        }
        
        /// <summary>
        /// 外面获取当前数据指针的属性
        /// </summary>
        public int DataIndex { get { return _dataIndex; } }

        /// <summary>
        /// Positive offsets move LEFT towards higher data indices and negative ones RIGHT, by the
        /// whole offset in one Move, and CanMove still rejects a target past either end. Zero takes
        /// the RIGHT branch with step 0, which passes CanMove and still animates.
        /// </summary>
        public void QuickScrollByOffsetIndex(int offsetIndex)
        {
            if (_inAnimate)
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
        /// The left collider steps back: it moves RIGHT, lowering _dataIndex, while OnClickRight
        /// below does the opposite.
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
            // Killing a running sequence keeps its tweens from competing with the new ones for the
            // same transforms.
            if (_scrollSequence != null && _scrollSequence.IsPlaying())
            {
                _scrollSequence.Kill();
            }
            _scrollSequence = DOTween.Sequence();

            // _uiIndex moves one slot per call whatever moveStep is, while Move has already
            // shifted _dataIndex by moveStep, so a quick jump tweens one slot but reports data
            // indices further along.
            _uiIndex += direction == VRInput.SwipeDirection.RIGHT ? 1 : -1;
            for (int i = 0; i < _scrollItems.Length; i++)
            {
                // The tweens are joined, so all items move together within Duration.
                _scrollSequence.Join(_scrollItems[i]._transform.DOMove(_dummyPostList[GetRealUIIndex(i)], Duration));
                var fromIndex = GetFromNodeType(i);
                var fromUIIndex = GetRealUIIndex(fromIndex);
                // Each item is announced with its old and new node types and data index before any
                // tween plays.
                if (_onPreSelectItem != null)
                {
                    _onPreSelectItem(_scrollItems[i], _nodeTypeList[fromUIIndex], _nodeTypeList[GetRealUIIndex(i)],GetRealDataIndex(i));    
                }
            }
            _scrollSequence.Play();
            AudioManager.Instance().PlayOnScroll();
            // From here until the timer calls EndAndmation, _inAnimate blocks every move entry
            // point.
            ScriptManager.GetInstance().TimerMgr.RegisterTimer(_timerOut);
            _inAnimate = true;
            // Both colliders close during the tween; EndAndmation reopens them according to the
            // new position.
            _leftCollider.enabled = false;
            _rightCollider.enabled = false;
        }

        /// <summary>
        /// Reports each item's final slot and data index using the same lookups as StartAnimation.
        /// With no _onSelectItem it returns before clearing _inAnimate, so a handler has to be set
        /// or the view stays locked after the first move.
        /// </summary>
        protected void EndAndmation()
        {
            if (_onSelectItem == null)
            {
                return;
            }
            for (int i = 0; i < _scrollItems.Length; i++)
            {
                _onSelectItem(_scrollItems[i], _nodeTypeList[GetRealUIIndex(GetFromNodeType(i))], _nodeTypeList[GetRealUIIndex(i)],GetRealDataIndex(i));
            }
            _inAnimate = false;
            // Left closes at entry 0 and right at _totalNum - 1; with _totalNum 1 both stay
            // closed.
            if (_dataIndex == 0)
            {
                _leftCollider.enabled = false;
            }
            else
            {
                _leftCollider.enabled = true;
            }
            if (_dataIndex == _totalNum-1)
            {
                _rightCollider.enabled = false;
            }
            else
            {
                _rightCollider.enabled = true;
            }
        }

        /// <summary>
        /// Returns items to their Awake numbering, positions and node types, and calls Reset(false)
        /// on items 0 and 1 and Reset(true) on the rest.
        /// </summary>
        public void ResetView()
        {
            int count = _scrollItems.Length / 2;
            if (_scrollItems != null && _scrollItems.Length > 0)
            {
                for (int i = 0; i < _scrollItems.Length; i++)
                {
                    _scrollItems[i]._itemIndex = i - count;
                    _scrollItems[i].transform.position = _dummyPostList[i];
                    _scrollItems[i]._nodeType = _nodeTypeList[i];
                    bool showItem = i == 0 || i == 1 ? false : true;
                    _scrollItems[i].Reset(showItem);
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
            this._uiIndex = 0;
            this._dataIndex = 0;
            this._leftCollider.enabled = false;
            this._rightCollider.enabled = true;
        }

        /// <summary>
        /// Sets the bound and then returns to the start; ResetTotalNum changes the bound without
        /// moving.
        /// </summary>
        public void ResetView(int _totalNum)
        {
            this._totalNum = _totalNum;
            this.ResetView();
        }

        /// <summary>
        /// Changes only the bound; _dataIndex and colliders keep their values until the next
        /// CanMove or EndAndmation.
        /// </summary>
        public void ResetTotalNum(int _totalNum)
        {
            this._totalNum = _totalNum;
        }
    }
}
