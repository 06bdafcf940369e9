/*
 * Animates a transform, by default this one or the one set through PopoutTransform. While a
 * VRInteractiveItem reports gaze over, the transform grows by the fraction mScale and can slide by
 * mPopoutDistence; on out it shrinks back. InitPop, called from Start, records the start and
 * popped scales and subscribes OnPopOver and OnPopOut. Each of those stops the other's coroutine
 * by name and starts its own, and mIsOverAnimating, mIsOutAnimating and mOverStatus guard against
 * re-entry. The rest position is captured on the first over. An optional BoxCollider is enlarged
 * 1.25 times while popped, and OnDisable snaps the transform back to rest.
 */
using System;
using System.Collections;
using UnityEngine;
using VRStandardAssets.Utils;

namespace VRStandardAssets.Menu
{
    public class MenuItemPopout : MonoBehaviour
    {
		public bool Enabled = true;
		
        public bool PlaySound = true;
        
        public event Action OnPopOutFinish;
        public event Action OnPopOverBegin;

        private Transform mTransform;
        private VRInteractiveItem mInteractiveItem;
        private Vector3 mPrevPos;
        private bool mIsPrevSetted;
        private bool m_resizeCollider = true;
		private Vector3 mTargetPos;
		private Vector3 mStartScale;
        private Vector3 mPoppedScale;
        private Vector3 mTargetScale;
        
        private float mScaleSpeed = 0.25f;
		private float mScale = 0.06f;
		private bool mReticleIsOver;
		/// <summary>
		/// Subtracted from the rest position while popped; the default lowers local z by 0.1.
		/// </summary>
		private Vector3 mPopoutDistence = new Vector3(0, 0, 0.1f);
		private bool changePos;

        public Transform PopoutTransform
        {
        	get
            {
				return mTransform;
        	}
        	set
            {
				mTransform = value;
        	}
        }
        
        /// <summary>
        /// Scales the speed in proportion to mScale so the pop takes the same time: from the
        /// defaults 0.25 and 0.06, setting 0.12 gives a speed of 0.5. mPoppedScale reflects the new
        /// value only if it is set before InitPop, and a later ScaleSpeed overrides the speed.
        /// </summary>
        public float Scale 
        {
            set 
			{ 
				mScaleSpeed *= value / mScale; 
				mScale = value; 
			}
        }
        
        public float ScaleSpeed 
        {
            set { mScaleSpeed = value; }
        }
        
        public Vector3 PopoutDistence 
        {
            set { mPopoutDistence = value; }
        }
        public void ResetIsPrevSetted(){
            mIsPrevSetted = false;
        }
        
		private BoxCollider mBC;
		private Vector3 mOrigBCSize;
		private bool mIsOverAnimating;
		private bool mIsOutAnimating;
        
        public bool ReticleIsOver
        {
        	get { return mReticleIsOver; }
        }
        
        public bool ResizeCollider
        {
        	get { return m_resizeCollider; }
        	set { m_resizeCollider = value; }
        }

        public bool ChangePosition {
        	get { return changePos; }
        	set { changePos = value; }
        }

        private bool mOverStatus = false;
        
        private void Awake()
        {
            
        }

        public void InitPop() {
			if (mTransform == null) 
			{
				mTransform = transform;
			}
            
			mStartScale = mTransform.localScale;
			// With a start scale of (1,1,1) and mScale 0.06 this gives (1.06,1.06,1.06).
			mPoppedScale = (mTransform.localScale) * (1 + mScale);
			
			mInteractiveItem = GetComponent<VRInteractiveItem>();

			// Without a VRInteractiveItem the scales are still recorded, but no handlers are
			// attached, so the item never pops.
			if (mInteractiveItem == null)
			{
				return;
			}
			
			mBC = GetComponent<BoxCollider>();
			
			if (mBC)
			{
				mOrigBCSize = mBC.size;
			}
			
			// Calling InitPop again adds these handlers a second time and reads the start scale
			// again from the current transform.
			mInteractiveItem.OnOver += OnPopOver;
			mInteractiveItem.OnOut += OnPopOut;        
        }
        
        private void Start()
        {
			InitPop();
        }


        public void OnPopOut()
        {
            if (!Enabled)
                return;

            
			// An out event with no accepted over before it, or one that arrives during an out
			// animation, is ignored.
			if (!mTransform.gameObject.activeInHierarchy || mIsOutAnimating || !mOverStatus) 
            {
				return;
			}
            mOverStatus = false;
			
			StopCoroutine("PopOver");
			mIsOverAnimating = false;
			StartCoroutine("PopOut");
        }


        public void OnPopOver()
        {
            if (!Enabled)
                return;

            if (!mTransform.gameObject.activeInHierarchy || mIsOverAnimating)
            {
                return;
            }
            mOverStatus = true;
            // The rest position is captured once and kept until ResetIsPrevSetted, so an over that
            // arrives mid-animation does not record a displaced position.
            if (!mIsPrevSetted)
            {
                mPrevPos = mTransform.localPosition;
                mIsPrevSetted = true;
            }
            
            if (PlaySound) 
            {
                AudioManager.Instance().PlayOnOver();
            }

			// StopCoroutine with a name stops only coroutines started by name, so PopOut and
			// PopOver must keep being started with strings.
			StopCoroutine("PopOut");
			mIsOutAnimating = false;
			StartCoroutine("PopOver");
        }


        private IEnumerator PopOver()
        {
        	// Raised before any check, even when the transform is inactive.
        	if (OnPopOverBegin != null)
        	{
        		OnPopOverBegin();
        	}
        	mIsOverAnimating = true;
            mReticleIsOver = true;
			
			if (!mTransform.gameObject.activeInHierarchy) {
				mTransform.localScale = mStartScale;
				if (mIsPrevSetted)
				{
					mTransform.localPosition = mPrevPos;
				}
				mIsOverAnimating = false;
				yield break;
			}
			
            mTargetScale = mPoppedScale;
            // For a rest z of 0.5 and the default distance, the target z is 0.4.
            mTargetPos = mPrevPos - mPopoutDistence;
			
			if (mBC && ResizeCollider)
			{
				mBC.size = mOrigBCSize * 1.25f;
			}
			
			if (ChangePosition) {
				// MoveTowards never overshoots, so the loop ends; only the x component of scale is
				// compared. At 0.25 per second, a scale of 1 reaches 1.06 in 0.24 seconds.
				while (mTransform.localScale.x < mTargetScale.x || mTransform.localPosition != mTargetPos) 
				{
					mTransform.localScale = Vector3.MoveTowards(mTransform.localScale, mTargetScale, mScaleSpeed * Time.deltaTime); 
					mTransform.localPosition = Vector3.MoveTowards(mTransform.localPosition, mTargetPos, mScaleSpeed * Time.deltaTime); 
					yield return null;
				}
				
			} else {
				while (mTransform.localScale.x < mTargetScale.x) 
				{
					mTransform.localScale = Vector3.MoveTowards(mTransform.localScale, mTargetScale, mScaleSpeed * Time.deltaTime); 
					yield return null;
				}
				
			}
			mIsOverAnimating = false;
        }


        private IEnumerator PopOut()
        {

        	mReticleIsOver = false;

            
			mIsOutAnimating = true;
			
			if (!mTransform.gameObject.activeInHierarchy) {
				mTransform.localScale = mStartScale;
				if (mIsPrevSetted)
				{
					mTransform.localPosition = mPrevPos;
				}
				mIsOutAnimating = false;
				yield break;
			}
			
            mTargetScale = mStartScale;
            mTargetPos = mPrevPos;
			
			// The collider is restored whether or not ResizeCollider is set.
			if (mBC)
			
			{
				mBC.size = mOrigBCSize;
			}
			
			if (ChangePosition) {
				while (mTransform.localScale.x > mTargetScale.x || mTransform.localPosition != mTargetPos) 
				{
					mTransform.localScale = Vector3.MoveTowards(mTransform.localScale, mTargetScale, mScaleSpeed * Time.deltaTime); 
					mTransform.localPosition = Vector3.MoveTowards(mTransform.localPosition, mTargetPos, mScaleSpeed * Time.deltaTime); 
					yield return null;
				}
				
			} else {
				while (mTransform.localScale.x > mTargetScale.x) 
				{
					mTransform.localScale = Vector3.MoveTowards(mTransform.localScale, mTargetScale, mScaleSpeed * Time.deltaTime); 
					yield return null;
				}
			}
			
			mIsOutAnimating = false;
			
			// Raised only when the shrink completes, not on the inactive early exit and not when
			// PopOver stops this coroutine.
			if (OnPopOutFinish != null)
			{
				OnPopOutFinish();
			}
        }
		
		void OnDisable()
        {
        	// mTransform stays null until InitPop or PopoutTransform sets it. Clearing both flags
        	// keeps the next over or out from being blocked.
        	if (mTransform) 
			{
				mTransform.localScale = mStartScale;
				if (mIsPrevSetted)
				{
					mTransform.localPosition = mPrevPos;
				}
				mIsOverAnimating = false;
				mIsOutAnimating = false;
			}
        }
    }
}
