/*
 * Forwards click, over and out events from an existing VRInteractiveItem to callbacks, each with a
 * stored argument, with no enabled or freeze checks, radial or sound. The item is looked up but
 * never added. m_EnableClick records whether the click handler should be attached, so OnEnable
 * respects an earlier DisableClick.
 */
using UnityEngine;
using VRStandardAssets.Utils;

namespace VRStandardAssets.Menu
{
	public class MenuButtonNoMouseEvent : ValleTra.BaseController
	{
		private static object lockGazeOver = new object();
        private VRInteractiveItem m_InteractiveItem;

        public delegate void HandleCallBack(object param);

        public HandleCallBack mOnHandleSelected;
        public HandleCallBack mOnHandleOver;
        public HandleCallBack mOnHandleOut;

        private object mHandleSelectedParam;
        private object mHandleOverParam;
        private object mHandleOutParam;
		
        /// <summary>
        /// Stores a DisableClick call, so OnEnable leaves the click handler off on later
        /// activations.
        /// </summary>
        private bool m_EnableClick = true; 
		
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

        private void OnEnable()
		{
            if (m_InteractiveItem == null) 
            {
                m_InteractiveItem = gameObject.GetComponent<VRInteractiveItem>();
            }
            // With no VRInteractiveItem nothing is subscribed here, and no callback fires.
            if (m_InteractiveItem != null)
            {
				if (m_EnableClick)
				{
					m_InteractiveItem.OnClick += HandleSelected;
				}
                m_InteractiveItem.OnOver += HandleOver;
                m_InteractiveItem.OnOut += HandleOut;
            }
        }


        private void OnDisable ()
		{
			if (m_InteractiveItem != null) 
            {
                m_InteractiveItem.OnClick -= HandleSelected;
                m_InteractiveItem.OnOver -= HandleOver;
                m_InteractiveItem.OnOut -= HandleOut;
            }
        }

        private void HandleSelected()
        {
            if (mOnHandleSelected != null)
            {
                mOnHandleSelected(mHandleSelectedParam);
            }
        }

        private void HandleOver()
        {
            if (mOnHandleOver != null)
            {
                mOnHandleOver(mHandleOverParam);
            }
        }

        private void HandleOut()
        {
            if (mOnHandleOut != null)
            {
                mOnHandleOut(mHandleOutParam);
            }
        }

        /// <summary>
        /// Needs a VRInteractiveItem on the object, or the unsubscribe below throws; the cleared
        /// flag also stops later OnEnable calls from attaching the click.
        /// </summary>
        public void DisableClick() 
        {
            if (m_InteractiveItem == null) 
            {
                m_InteractiveItem = gameObject.GetComponent<VRInteractiveItem>();
            }
			
            m_EnableClick = false;
			
			m_InteractiveItem.OnClick -= HandleSelected;
        }

        /// <summary>
        /// The handler is attached at most once; while inactive, OnEnable attaches it later.
        /// </summary>
        public void EnableClick() 
        {
            if (m_InteractiveItem == null) 
            {
                m_InteractiveItem = gameObject.GetComponent<VRInteractiveItem>();
            }
			
            m_EnableClick = true;
			
			// Removing a handler that is not attached does nothing, so this step is harmless when
			// click was off.
			m_InteractiveItem.OnClick -= HandleSelected;
			if (isActiveAndEnabled)
			{
				m_InteractiveItem.OnClick += HandleSelected;
			}
        }

		/// <summary>
		/// Reads the item's own over state, so the item must already have been found by OnEnable,
		/// DisableClick or EnableClick.
		/// </summary>
		public bool IsOver() 
		{
			return m_InteractiveItem.IsOver;
		}
    }
}
