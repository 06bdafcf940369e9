/*
 * Forwards click, over, out and long-click start and end events from a VRInteractiveItem on the
 * same GameObject to callbacks that callers set, each with the argument stored beside it. OnEnable
 * finds or adds the item and registers the handlers, and OnDisable unregisters them. Every handler
 * returns early while Enabled is false or the button is frozen. Over and out events also drive the
 * SelectionRadial taken from mScriptMgr, under a lock that all instances share.
 */
using UnityEngine;
using VRStandardAssets.Utils;

namespace VRStandardAssets.Menu
{
    [DisallowMultipleComponent]
    public class MenuButton : ValleTra.BaseController
    {
        /// <summary>
        /// Callback type for every event; it receives the argument stored by the matching Set
        /// method.
        /// </summary>
        public delegate void HandleCallBack(object param);

        public HandleCallBack mOnHandleSelected;
        public HandleCallBack mOnHandleOver;
        public HandleCallBack mOnHandleOut;
        public HandleCallBack mOnHandleLongClickEnter;
        public HandleCallBack mOnHandleLongClickEnd;

        protected SelectionRadial mSelectionRadial;
        /// <summary>
        /// Static, so a single lock is shared by every MenuButton instance around the
        /// SelectionRadial Enter and Leave calls.
        /// </summary>
        protected static object lockGazeOver = new object();
        protected VRInteractiveItem m_InteractiveItem;       
        protected object mHandleSelectedParam;
        protected object mHandleOverParam;
        protected object mHandleOutParam;
        protected object mHandleLongClickEnterParam;
        protected object mHandleLongClickEndParam;
        protected bool mFreezeEnable;
        protected float mOverDuration = 1f;
        /// <summary>
        /// Looked up lazily from mScriptMgr and cached once it is non-null; until both exist it
        /// returns null, and the radial calls are skipped.
        /// </summary>
        protected SelectionRadial mProSelectionRadial 
        {
            get 
            {
                if (mSelectionRadial == null && mScriptMgr != null)
                {
                    mSelectionRadial = mScriptMgr.CameraSelectionRadial;
                }
                return mSelectionRadial;
            }
        }

        public bool Enabled = true;

		public VRInteractiveItem InteractiveItem { get { return m_InteractiveItem; } }
        
        public float OverDuration
        {
			get { return mOverDuration; }
        	set { mOverDuration = value; }
        }

        /// <summary>
        /// Each Set method replaces the previous callback and argument rather than adding to them;
        /// passing a null callback silences that event.
        /// </summary>
        public void SetOnSelected(object param, HandleCallBack OnHandleActive)
        {
            mHandleSelectedParam = param;
            mOnHandleSelected = OnHandleActive;
        }

        public void SetOnOver(object param, HandleCallBack OnHandleOver)
        {
            mHandleOverParam = param;
            mOnHandleOver = OnHandleOver;
        }

        public void SetOnOut(object param, HandleCallBack OnHandleOut)
        {
            mHandleOutParam = param;
            mOnHandleOut = OnHandleOut;
        }

        public void SetLongClickEnter(object param, HandleCallBack mOnHandleLongClickEnter) 
        {
            this.mOnHandleLongClickEnter = mOnHandleLongClickEnter;
			mHandleLongClickEnterParam = param;
        }

        public void SetLongClickEnd(object param, HandleCallBack mOnHandleLongClickEnd) 
        {
            this.mOnHandleLongClickEnd = mOnHandleLongClickEnd;
			mHandleLongClickEndParam = param;
        }

        protected virtual void OnEnable()
        {
            if (m_InteractiveItem == null)
            {
                // An existing item is reused and one is added only if none is present, so the
                // registrations below always have a target.
                m_InteractiveItem = gameObject.GetComponent<VRInteractiveItem>();
            }

            if (m_InteractiveItem == null)
            {
                m_InteractiveItem = gameObject.AddComponent<VRInteractiveItem>();
            }
			// Re-enabling the component resets Enabled, so an earlier EnableMenuButton(false) does
			// not survive a disable and enable cycle.
			Enabled = true;
            m_InteractiveItem.AddClickActionUnique (HandleSelected);
            m_InteractiveItem.AddOverActionUnique (HandleOver);
			m_InteractiveItem.AddOutActionUnique(HandleOut);
			m_InteractiveItem.AddLongClickStartActionUnique(HandleLongClickEnter);
			m_InteractiveItem.AddLongClickEndActionUnique(HandleLongClickEnd);
        }

        public void EnableMenuButton(bool enable)
        {
        	Enabled = enable;
        }

        /// <summary>
        /// Freezing also releases the radial if it is on this object; unfreezing does not re-enter
        /// it, so a new over event is needed.
        /// </summary>
        public void FreezeMenuButton(bool freeze) 
        {
            mFreezeEnable = freeze;
        	if (mFreezeEnable) 
            {
          		JustLeaveRadial();
            }
        }

        protected virtual void OnDisable ()
        {
            // Runs whatever Enabled holds, so the radial is released even if the button was
            // already disabled.
            JustLeaveRadial();
			Enabled = false;
			if (m_InteractiveItem != null) 
            {
                // Each -= removes one registration of the handler; removing a handler that is
                // absent has no effect.
                m_InteractiveItem.OnClick -= HandleSelected;
                m_InteractiveItem.OnOver -= HandleOver;
                m_InteractiveItem.OnOut -= HandleOut;
				m_InteractiveItem.OnLongClickStart -= HandleLongClickEnter;
				m_InteractiveItem.OnLongClickEnd -= HandleLongClickEnd;
            }
        }

        protected virtual void HandleSelected()
        {
			if (!Enabled || mFreezeEnable)
				return;
            if (mOnHandleSelected != null)
            {
                mOnHandleSelected(mHandleSelectedParam);
            }
        }

        public virtual void HandleOver()
        {
			if (!Enabled || mFreezeEnable)
				return;
			lock (lockGazeOver) {
				if (mProSelectionRadial != null)
					mProSelectionRadial.Enter (gameObject);
			}
			if (mOnHandleOver != null) 
            {
                mOnHandleOver(mHandleOverParam);
            }
			// The sound plays on every accepted over, whether or not a callback is set.
			AudioManager.Instance ().PlayOnOver ();
        }

        /// <summary>
        /// Calls Leave only when the radial's mOverObj is this object, so a button losing gaze
        /// never calls Leave while the radial is entered on another object.
        /// </summary>
        private void JustLeaveRadial() 
        {
			lock (lockGazeOver) {
				if((mProSelectionRadial !=null) &&
				   (mProSelectionRadial.mOverObj != null) && 
				   (gameObject == mProSelectionRadial.mOverObj)
				   ) {
					mProSelectionRadial.Leave(gameObject);
				}
			}
        }

        public virtual void HandleOut()
        {
			// While disabled or frozen the radial is not left here; FreezeMenuButton and OnDisable
			// release it directly.
			if (!Enabled || mFreezeEnable)
				return;
        	JustLeaveRadial();
            if (mOnHandleOut != null) 
            {
                mOnHandleOut(mHandleOutParam);
            }
        }

		public virtual void HandleLongClickEnter()
		{
			if (!Enabled || mFreezeEnable)
				return;
			if (mOnHandleLongClickEnter != null) 
			{
				mOnHandleLongClickEnter(mHandleLongClickEnterParam);
			}
		}

		public virtual void HandleLongClickEnd()
		{
			if (!Enabled || mFreezeEnable)
				return;
			if (mOnHandleLongClickEnd != null) 
			{
				mOnHandleLongClickEnd(mHandleLongClickEndParam);
			}
		}

		/// <summary>
		/// Removes only the click handler and needs OnEnable to have run first, because
		/// m_InteractiveItem is assigned there; the next OnEnable registers the click again.
		/// </summary>
		public void DisableClick()
		{
			m_InteractiveItem.OnClick -= HandleSelected;
		}
    }
}
