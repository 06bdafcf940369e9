/*
 * Controls how a menu button looks as it moves through hover, out, selected and disabled states,
 * by swapping the Image's sprite, color and visibility and notifying a child ButtonTextBase. In
 * active mode, hovering hands HandleActive to the camera's active radial and leaving cancels it,
 * calling the registered active or cancel callback with its stored parameter. Otherwise hover and
 * leave go to the base MenuButton. While mIsSelected is set, hover and leave still do that routing
 * but skip every visual change.
 */
using ValleTra;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using System.Collections.Generic;

namespace VRStandardAssets.Menu
{
    [RequireComponent(typeof(Selectable))]
    public class ImageButton : MenuButton
    {
        /// <summary>
        /// These objects are switched on while hovered and off on leave, unless the button is
        /// disabled or selected.
        /// </summary>
        public List<GameObject> ShowImage = new List<GameObject>();

        public Sprite NormalText;
        public Sprite OverText;
        public Sprite DisableText;
        /// <summary>
        /// A color whose alpha is 0 counts as unset, and every assignment of that color below is
        /// skipped.
        /// </summary>
        public Color OverColor;
        public Color OutColor;
        public Color DisableColor;
        public Color SelectedColor;
        public ButtonTextBase ButtonList;

        /// <summary>
        /// When set, the Image is hidden while the button is out and shown on hover, on selection
        /// and when disabled.
        /// </summary>
        public bool mOutIsInvisible = false;

        private bool mIsActive = false;
        public bool IsActive { get { return mIsActive; } }

        /// <summary>
        /// Read in Awake to fetch the camera radials from mScriptMgr, so it must be set before
        /// Awake runs. HandleOver and HandleOut use it to choose between the radial path and the
        /// base path.
        /// </summary>
        public bool bActiveMode = false;
        //是否需要选择
        public bool mIsSelected = false;

        private object mHandleActiveParam;
        private object mHandleCancelParam;

        private HandleCallBack mOnHandleCanel;
        private HandleCallBack mOnHandleActive;

        private ActiveRadial mActiveRadial;

        //is action tag to record this button's attribut
        public string Tag;

        public void SetButtonText(ButtonTextBase btb)
        {
            ButtonList = btb;
        }

        /// <summary>
        /// Runs the same leave handling as a pointer exit. This restores the normal look unless the
        /// button is disabled or selected.
        /// </summary>
        public void ResetButton()
        {
            HandleOut();
        }

        //--------------------------------------------------
        #region UNITY_LIFE_CYCLE
        //--------------------------------------------------
        private void Awake()
        {
            m_image = base.gameObject.GetComponent<Image>();

            ButtonList = gameObject.transform.GetComponentInChildren<ButtonTextBase>();

            if (bActiveMode)
            {
                mActiveRadial = mScriptMgr.CameraActiveRadial;
                mSelectionRadial = mScriptMgr.CameraSelectionRadial;
            }
            if (mOutIsInvisible)
            {
                m_image.enabled = false;
            }
        }

        private Image m_image;

        /// <summary>
        /// Fetches the Image on first use if m_image is still unassigned.
        /// </summary>
        private Image mImage
        {
            get
            {
                if (m_image == null)
                {
                    m_image = gameObject.GetComponent<Image>();
                }
                return m_image;
            }
        }

        /// <summary>
        /// Applies the enabled or disabled look by calling the lifecycle handlers directly, so the
        /// base OnEnable or OnDisable runs as well.
        /// </summary>
        public void SetEnable(bool enable)
        {
            if (enable)
            {
                OnEnable();
            }
            else
                OnDisable();
        }
        protected override void OnEnable()
        {
            base.OnEnable();
            // A selected button shows SelectedColor. If SelectedColor has alpha 0, it falls back
            // to OutColor and is hidden when mOutIsInvisible is set. Its sprite is left unchanged.
            if (mIsSelected)
            {
                if (SelectedColor.a != 0)
                {
                    mImage.color = SelectedColor;

                    if (mOutIsInvisible)
                    {
                        mImage.enabled = true;
                    }
                }
                else if (OutColor.a != 0)
                {
                    mImage.color = OutColor;

                    if (mOutIsInvisible)
                    {
                        mImage.enabled = false;
                    }
                }

                if (ButtonList)
                {
                    ButtonList.OnSelect(true);
                }
            }
            else
            {
                if (NormalText != null && mImage != null)
                {
                    mImage.sprite = NormalText;
                }
                if (OutColor.a != 0)
                {
                    mImage.color = OutColor;

                    if (mOutIsInvisible)
                    {
                        mImage.enabled = false;
                    }
                }
                if (ButtonList)
                {
                    ButtonList.OnOut();
                }
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // HandleOut runs first so that any radial hover is cancelled and the out look is
            // applied. The disabled sprite and color are then laid over it, and the image is shown
            // even when mOutIsInvisible is set.
            HandleOut();

            if (DisableText != null && mImage != null)
            {
                mImage.sprite = DisableText;
            }

            if (DisableColor.a != 0)
            {
                mImage.color = DisableColor;
            }
            if (mOutIsInvisible)
            {
                mImage.enabled = true;
            }
        }

        //--------------------------------------------------
        #endregion
        //--------------------------------------------------

        public void SetHandleActive(object param, HandleCallBack OnHandleActive)
        {
            mHandleActiveParam = param;
            mOnHandleActive = OnHandleActive;
        }

        public void SetHandleCancel(object param, HandleCallBack OnHandleCancel)
        {
            mHandleCancelParam = param;
            mOnHandleCanel = OnHandleCancel;
        }

        /// <summary>
        /// Selection state and colors change only when SelectedColor has alpha above 0. With a
        /// fully transparent SelectedColor, only the child text is told and mIsSelected keeps its
        /// value.
        /// </summary>
        public void OnSelected(bool select)
        {
            if (SelectedColor.a != 0)
            {
                mIsSelected = select;

                if (select)
                {
                    // The gradient effect stays off while the button is selected, because
                    // HandleOver, which would switch it back on, returns early for a selected
                    // button.
                    EnableUIEffect(false);
                    mImage.color = SelectedColor;
                }
                else if (OutColor.a != 0)
                {
                    mImage.color = OutColor;
                }

                if (mOutIsInvisible)
                {
                    mImage.enabled = select;
                }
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
                mOnHandleActive(mHandleActiveParam);
            }
        }

        private void HandleCancel()
        {
            if (mOnHandleCanel != null)
            {
                mOnHandleCanel(mHandleCancelParam);
            }
        }

        public override void HandleOver()
        {
            if (bActiveMode)
            {
                ValleTra.ScriptManager.GetInstance().CameraController.CameraView.UiActtiveBar.SetActive(true);

                // The radial is given HandleActive, which passes the parameter stored by
                // SetHandleActive to its callback.
                mActiveRadial.SetActiveEvent(HandleActive);
                mActiveRadial.Enter(gameObject);

                mIsActive = true;

                if (mOnHandleOver != null)
                {
                    mOnHandleOver(mHandleOverParam);
                }
            }
            else
                base.HandleOver();

            //check selectable
            if (!Enabled || mIsSelected)
            {
                // Disabled or selected buttons still do the radial or base handling above, but
                // they keep their current look.
                return;
            }

            EnableUIEffect(true);

            if (OverText != null && mImage != null)
            {
                mImage.sprite = OverText;
            }

            if (OverColor.a != 0)
            {
                mImage.color = OverColor;
            }

            if (ButtonList)
            {
                ButtonList.OnOver();
            }
            foreach (var image in ShowImage)
            {
                image.SetActive(true);
            }
            if (mOutIsInvisible)
            {
                mImage.enabled = true;
            }
        }

        void EnableUIEffect(bool enable)
        {
            var uieffect = GetComponent<UIEffectTools_QY.UIGradientAdvantance>();
            if (uieffect != null)
                uieffect.enabled = enable;
        }

        public override void HandleOut()
        {
            if (bActiveMode && mActiveRadial != null)
            {
                // HandleCancel runs on every leave in active mode whenever a radial exists,
                // regardless of whether HandleActive was ever called.
                mActiveRadial.RemoveActiveEvent(null);
                mActiveRadial.Leave();
                HandleCancel();

                mIsActive = false;

                if (mOnHandleOut != null)
                {
                    mOnHandleOut(mHandleOutParam);
                }
            }
            else
                base.HandleOut();

            //check selectable
            if (!Enabled || mIsSelected)
            {
                return;
            }

            // Turns the gradient effect off again, matching the EnableUIEffect(true) call made on
            // hover.
            EnableUIEffect(false);

            if (NormalText != null && mImage != null)
            {
                mImage.sprite = NormalText;
            }

            if (OutColor.a != 0 && mImage != null)
            {
                mImage.color = OutColor;
            }

            if (ButtonList)
            {
                ButtonList.OnOut();
            }

            foreach (var image in ShowImage)
            {
                image.SetActive(false);
            }
            if (mOutIsInvisible && mImage != null)
            {
                mImage.enabled = false;
            }
        }

        /// <summary>
        /// Hover is detected by comparing the current sprite with OverText. It is therefore false
        /// when OverText is null, and also after OnDisable has swapped in a DisableText sprite.
        /// </summary>
        public bool IsOver()
        {
            return mImage.sprite != null && mImage.sprite == OverText;
        }

        public void ForceUpdateSprite(bool isOver)
        {
            // Only the sprite changes here, not color, visibility, ShowImage or the child text. A
            // null OverText or NormalText is assigned as it is.
            mImage.sprite = isOver ? OverText : NormalText;
        }
    }
}
