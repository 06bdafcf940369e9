/*
 * Menu button that shows hover, selection and disabled states on a RawImage by swapping textures
 * and colours. It mirrors those states to a ButtonTextBase found among its children and switches
 * the ShowImage objects on while hovered. With bActiveMode set, hovering instead enters the
 * camera's ActiveRadial with HandleActive registered, which runs the callback stored by
 * SetHandleActive, and leaving runs the callback stored by SetHandleCancel. A colour field with
 * zero alpha counts as unset and leaves the current colour in place.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using System.Collections.Generic;

namespace VRStandardAssets.Menu
{
    public class TextureButton : MenuButton
	{
		public Texture NormalText;
        public Texture OverText;
        public Texture DisableText;
        public Texture SelectedText;

        public Color OverColor;
        public Color OutColor;
        public Color DisableColor;
        public Color SelectedColor;

        public List<GameObject> ShowImage = new List<GameObject>();

        public bool bActiveMode = false;
        public ValleTra.ButtonTextBase ButtonList;

        public bool IsActive { get { return mIsActive; } }

        private RawImage mImage;
		private Color mColor;
        private bool mIsActive = false;
        private bool mIsSelected = false;
        private ActiveRadial mActiveRadial;
        private object mHandleActiveParam = null;
        private object mHandleCancelParam = null;
        private HandleCallBack mOnHandleCanel = null;
        private HandleCallBack mOnHandleActive = null;

        /// <summary>
        /// Replaces any ButtonList set in the inspector with the first ButtonTextBase on this
        /// object or its children. bActiveMode must be set before this runs, because the radials
        /// are fetched only here.
        /// </summary>
        void Awake()
		{
			mImage = gameObject.GetComponent<RawImage>();
			mColor = mImage.color;
            ButtonList = transform.GetComponentInChildren<ValleTra.ButtonTextBase>();
            if (bActiveMode)
			{
                mActiveRadial = mScriptMgr.CameraActiveRadial;
                mSelectionRadial = mScriptMgr.CameraSelectionRadial;
			}
		}

        /// <summary>
        /// Runs the same handlers Unity calls on enable and disable, applying their visuals and
        /// base behaviour without changing the component's enabled flag.
        /// </summary>
        public void SetEnable(bool enable) 
        {
            if (enable)
            {
                OnEnable();
            }
            else
            {
                OnDisable();
            }
        }
        protected override void OnEnable()
        {
            base.OnEnable();
            if (NormalText != null && mImage != null)
            {
                mImage.texture = NormalText;
            }
            // Example: an OutColor left at (0,0,0,0) skips this and keeps whatever colour the
            // image already has.
            if (OutColor.a != 0)
            {
                mImage.color = OutColor;
            }
            if (ButtonList)
            {
                ButtonList.OnOut();
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Ends any hover first, so in active mode the radial is released and the cancel
            // callback runs before the disabled look is applied.
            HandleOut();
            if (DisableText != null && mImage != null)
            {
                mImage.texture = DisableText;
            }
            if (DisableColor.a != 0)
            {
                mImage.color = DisableColor;
            }
            if (ButtonList)
            {
                ButtonList.OnOut();
            }
        }

        /// <summary>
        /// Stores one callback and its argument, and a later call replaces them; HandleActive,
        /// registered with the radial in HandleOver, passes the stored argument to the callback.
        /// </summary>
        public void SetHandleActive(object param,HandleCallBack OnHandleActive)
        {
            mHandleActiveParam = param;
            mOnHandleActive = OnHandleActive;
        }

        public void SetHandleCancel(object param, HandleCallBack OnHandleCancel)
        {
            mHandleCancelParam = param;
            mOnHandleCanel = OnHandleCancel;
        }

        protected override void HandleSelected()
        {
            // A disabled button ignores selection and skips the base handler too.
            if (!Enabled)
            {
                return;
            }
            base.HandleSelected();
            OnSelected(true);
        }

        public void OnSelected(bool select)
        {
            if (SelectedColor.a != 0)
            {
                mIsSelected = select;
                if (select)
                {
                    mImage.color = SelectedColor;
                }
                else
                {
                    mImage.color = OutColor;
                }
            }
            if (SelectedText != null)
            {
                mImage.texture = SelectedText;
            }
            else
            {
                mImage.texture = NormalText;
            }
            if (ButtonList)
            {
                ButtonList.OnSelect(select);
            }
        }

        private void HandleActive()
        {
            if (mOnHandleActive != null)
            {
                mOnHandleActive.Invoke(mHandleActiveParam);
            }
        }

        private void HandleCancel()
        {
            if (mOnHandleCanel != null)
            {
                mOnHandleCanel.Invoke(mHandleCancelParam);
            }
        }

        public override void HandleOver()
        {
            if (bActiveMode)
            {
                // Active mode takes over hover: it shows the camera view's UiActtiveBar, binds
                // HandleActive to the radial and enters it with this object, and invokes the over
                // callback itself instead of calling base.HandleOver.
                ValleTra.ScriptManager.GetInstance().CameraController.CameraView.UiActtiveBar.SetActive(true);
                mActiveRadial.SetActiveEvent(HandleActive);
                mActiveRadial.Enter(gameObject);
                mIsActive = true;
                if (mOnHandleOver != null)
                {
                    mOnHandleOver.Invoke(mHandleOverParam);
                }
            }
            else
            {
                base.HandleOver();
            }

            // A disabled or selected button keeps its current look; only the hover bookkeeping
            // above runs.
            if (!Enabled || mIsSelected)
            {
                return;
            }

            if (OverText != null && mImage != null)
            {
                mImage.texture = OverText;
            }
            if (OverColor.a != 0)
            {
                mImage.color = OverColor;
            }
            foreach (var item in ShowImage)
            {
                item.SetActive(true);
            }
            if (ButtonList)
            {
                ButtonList.OnOver();
            }
        }

		public override void HandleOut()
		{
            if (bActiveMode)
            {
                // Undoes what HandleOver set up in active mode; the cancel callback runs on every
                // hover exit, including the one OnDisable triggers.
                mActiveRadial.RemoveActiveEvent(null);
                mActiveRadial.Leave();
                HandleCancel();
                mIsActive = false;
                if (mOnHandleOut != null)
                {
                    mOnHandleOut.Invoke(mHandleOutParam);
                }
            }
            else
            {
                base.HandleOut();
            }

            if (!Enabled || mIsSelected)
            {
                return;
            }

            // Restores the normal texture and out colour and hides the ShowImage objects that
            // hover switched on.
            if (NormalText != null && mImage != null)
            {
                mImage.texture = NormalText;
            }
            if (OutColor.a != 0)
            {
                mImage.color = OutColor;
            }
            foreach (var item in ShowImage)
            {
                item.SetActive(false);
            }
            if (ButtonList)
            {
                ButtonList.OnOut();
            }
		}
	}
}
