/*
 * A selectable card in a sliding page that reports its BaseCardType to an IMyPageBaseCard owner.
 * Initialize stores the owner, applies the starting look from _firstnodeType, enables the two
 * button colliders and wires the buttons to the owner's FirstEvent and SeconEvent. As the slide
 * moves, OnSelectType tweens the card to full opacity and scale when it becomes Main, and to half
 * opacity and 0.9 scale otherwise. OnSelectItem sends a statistics event when the card arrives at
 * Main, and Uninitialize hides the card and disables its colliders.
 */
using DG.Tweening;
using UnityEngine;

using UI = UnityEngine.UI;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;
using ValleTra.GALDELOR;

namespace ValleTra.YKUI
{
    public class MyPageBaseCard : MyChildSlide
    {
        /// <summary>
        /// Owner set by Initialize; while it is null, OnSelectType and both button handlers do
        /// nothing.
        /// </summary>
        private IMyPageBaseCard mVrBaseCar;

        /// <summary>
        /// cardType
        /// </summary>
        public BaseCardType _CardType;


        /// <summary>
        /// 数值大，更靠近主要区域
        /// </summary>
        public bool centerType;

        private BoxCollider firstBoxCollider;
        /// <summary>
        /// Looked up once from firstButton and cached, so firstButton has to be assigned before
        /// SetEnable or any other caller reads this.
        /// </summary>
        public BoxCollider FirstBoxCollider
        {
            get
            {
                if (firstBoxCollider == null)
                {
                    firstBoxCollider = firstButton.GetComponent<BoxCollider>();
                }
                return firstBoxCollider;
            }
        }


        private BoxCollider secondBoxCollider;
        public BoxCollider SecondBoxCollider
        {
            get
            {
                if (secondBoxCollider == null)
                {
                    secondBoxCollider = secondButton.GetComponent<BoxCollider>();
                }
                return secondBoxCollider;
            }
        }

        public CanvasGroup mCanvasGroup;

        public MenuButton firstButton;

        public MenuButton secondButton;

        private Transform mTransform;

        public Transform MTransform
        {
            get
            {
                if (mTransform == null)
                {
                    mTransform = transform;
                }
                return mTransform;
            }
        }

        /// <summary>
        /// The tween targets match the values Initialize applies at once, so a card looks the same
        /// whether it starts in a slot or slides into it; each fade and scale lasts 0.2 seconds.
        /// </summary>
        public override void OnSelectType(MyPageNodeType toType)
        {
            if (mVrBaseCar != null)
            {
                if (toType == MyPageNodeType.Main)
                {
                    // Only the move to Main tells the owner which card type is now current.
                    mVrBaseCar.SetCurrentType(_CardType);
                    mCanvasGroup.DOFade(1, 0.2f);
                    MTransform.DOScale(1, 0.2f);
                }
                else
                {
                    mCanvasGroup.DOFade(0.5f, 0.2f);
                    MTransform.DOScale(0.9f, 0.2f);
                }
            }
        }

        private void BindEvent()
        {
            if (firstButton != null)
            {
                firstButton.SetOnSelected(null, (param) =>
                {
                    // The handler reads mVrBaseCar when the button fires, not when it is bound, so
                    // it uses the owner from the latest Initialize.
                    if (mVrBaseCar != null)
                    {
                        mVrBaseCar.FirstEvent(_CardType);
                    }
                });
            }
            if (secondButton != null)
            {
                secondButton.SetOnSelected(null, (param) =>
                {
                    if (mVrBaseCar != null)
                    {
                        mVrBaseCar.SeconEvent(_CardType);
                    }
                });
            }
        }

        public virtual void Initialize(IMyPageBaseCard myPageBaseCard)
        {
            mVrBaseCar = myPageBaseCard;

            // _firstnodeType can be changed through InitializeNodeType, which therefore has to run
            // before this call to affect the starting look.
            if (_firstnodeType == MyPageNodeType.Main)
            {
                MTransform.localScale = new Vector3(1, 1, 1);
                mCanvasGroup.alpha = 1;
            }
            else
            {
                MTransform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                mCanvasGroup.alpha = 0.5f;
            }

            SetEnable(true);
            BindEvent();

        }

		/// <summary>
		/// 可以重写
		/// </summary>
		public virtual void InitializeNodeType(MyPageNodeType _firstnodeType = MyPageNodeType.None)
		{
		    // None is the default argument and leaves the current starting node unchanged.
		    if (_firstnodeType != MyPageNodeType.None)
		    {
		        this._firstnodeType = _firstnodeType;
		    }
		}

		public virtual void Uninitialize()
        {
            // Alpha 0 hides the card without deactivating it; a later Initialize sets the alpha
            // again.
            mCanvasGroup.alpha = 0;
            SetEnable(false);
        }

        protected virtual void SetEnable(bool is_Enable)
        {
            FirstBoxCollider.SetEnable(is_Enable);
            SecondBoxCollider.SetEnable(is_Enable);
        }

        public override void OnSelectItem(MyPageNodeType fromType, MyPageNodeType toType, bool _isClick)
        {
            base.OnSelectItem(fromType, toType, _isClick);

            // Only arrivals at Main are recorded, once per move.
            if (toType == MyPageNodeType.Main)
            {
                MyStatistics(_isClick);
            }
        }

        void MyStatistics(bool _isClick)
        {
            // Click-driven and swipe-driven moves send different event names, and the two VR card
            // types are told apart from every other type. For example, a swipe that brings a
            // VrVipType card to Main sends control_VRvip.
            if (_isClick)
            {
                if (_CardType == BaseCardType.VrType || _CardType == BaseCardType.VrVipType)
                {
                    YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("mine_pg", "vip", "VRvip", string.Empty);
                }
                else
                {
                    YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("mine_pg", "vip", "Sportvip", string.Empty);
                }
            }
            else
            {
                if (_CardType == BaseCardType.VrType || _CardType == BaseCardType.VrVipType)
                {
                    YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("mine_pg", "vip", "control_VRvip", string.Empty);
                }
                else
                {
                    YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("mine_pg", "vip", "control_Sportvip", string.Empty);
                }
            }
        }
    }
}
