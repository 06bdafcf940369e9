/*
 * Drives a horizontal slider built from a fill bar, a background and a movable icon, with pointer
 * input coming from mInput. Awake wires the click, hover, hover-out and hover-moving handlers and
 * reads the background width. Hover moves store a clamped 0..1 position that every callback
 * reports. UpdateProgress only redraws the slider and does not change that stored position.
 */
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;

namespace ValleTra
{
    public class YK_SliderBar : MonoBehaviour
    {
        protected sliderDelegate mSliderClickCallBack;

        protected sliderDelegate mSliderHoverCallBack;

        protected sliderDelegate mSliderHoverOutCallBack;

        protected sliderDelegate mSliderHoverMovingCallBack;

        public RectTransform mProgress;
        public RectTransform mProgressBg;
        public RectTransform mIcon;
        public GameObject mInput;
        protected float mCurrentProgress;

        //总长度
        private float m_totalWidth = 2.0f;

        public float TotalWidth
        {
            get { return m_totalWidth; }
        }

        public void Awake()
        {
            VideoPageUtil.YK_SetMenuButtonUGUI(mInput, mInput,
                OnClick, OnOver, OnOut);

            mInput.GetComponent<VRInteractiveItem>().OnOverMoving += OnOverMoving;
            // Replaces the default width of 2 with the background's width, so all positions below
            // are in the background's local units.
            m_totalWidth = mProgressBg.rect.width;
        }

        /// <summary>
        /// Replaces all four callbacks at once, so any argument left out clears the callback set
        /// before it. A null callback makes its event do nothing.
        /// </summary>
        public void SetCallback(sliderDelegate callBack = null, sliderDelegate hoverCallBack = null, sliderDelegate hoverMovingCallBack = null,
            sliderDelegate hoverOutCallBack = null)
        {
            mSliderClickCallBack = callBack;
            mSliderHoverCallBack = hoverCallBack;
            mSliderHoverMovingCallBack = hoverMovingCallBack;
            mSliderHoverOutCallBack = hoverOutCallBack;
        }

        public void UpdateProgress(float progress)
        {
            UpdateProgressIconView(progress);
        }

        protected void UpdateProgressIconView(float progress)
        {
            // Progress is a fraction of the background width and is not clamped here. With width
            // 400 and progress 0.25, the fill is 100 wide and the icon x is -100; at progress 0.5
            // the icon x is 0. The icon keeps its current y.
            mProgress.sizeDelta = new Vector2(m_totalWidth * progress, mProgress.rect.height);
            mIcon.anchoredPosition = new Vector3(m_totalWidth * (progress - 0.5f), mIcon.localPosition.y, mIcon.localPosition.z);
        }

        protected void OnClick(object param)
        {
            if (mSliderClickCallBack != null)
            {
                mSliderClickCallBack(this, mCurrentProgress);
            }
        }

        protected void OnOver(object param)
        {
            if (mSliderHoverCallBack != null)
            {
                mSliderHoverCallBack(this, mCurrentProgress);
            }
        }

        protected void OnOut(object param)
        {
            if (mSliderHoverOutCallBack != null)
            {
                mSliderHoverOutCallBack(this, mCurrentProgress);
            }
        }

        private MeshCollider m_meshCollider;
        private void Update()
        {
            // The collider lookup is cached but retried every frame until one is found. After
            // that, the collider is switched back on whenever something disables it.
            if (m_meshCollider == null)
            {
                m_meshCollider = mInput.GetComponent<MeshCollider>();
            }

            if (m_meshCollider != null)
            {
                if (m_meshCollider.enabled == false)
                {
                    m_meshCollider.enabled = true;
                }
            }
        }
        
        protected void OnOverMoving(Vector2 textureCoord, Vector2 textureCoord2)
        {
            float cur_x = textureCoord.x;
            // Clamps the hover's horizontal texture coordinate to 0..1 before storing it; for
            // example, -0.2 becomes 0 and 1.3 becomes 1.
            cur_x = cur_x >= 0 ? cur_x : 0;
            cur_x = cur_x <= 1 ? cur_x : 1;
            mCurrentProgress = cur_x;

            if (mSliderHoverMovingCallBack != null)
            {
                mSliderHoverMovingCallBack(this, mCurrentProgress);
            }
        }

    }
}
