/*
 * Declares the serialized references that the LanlaRio console reads in OnInitConsoleMain. These
 * are grouped into function buttons with their star, task, voice, change and display views, the
 * brightness and volume sliders, and the quit button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.VideoModule
{
    /// <summary>
    /// Holds the inspector-assigned references that YKLanlaRioConsole binds to its controllers; every
    /// field used there must be set.
    /// </summary>
    public class YKLanlaRioConsoleUIData : YKBaseConsoleUIData
    {
        // -- 功能按钮
        [Header("## 功能按钮 ##")]
        public YK_BtnConsoleWidget mChangeVideoBtn;
        public YK_BtnConsoleWidget mVoiceBtn;
        public YK_BtnConsoleWidget mGiftBtn;
        public YK_BtnConsoleWidget mTaskBtn;
        public YK_BtnConsoleWidget mDisplayBtn;
        public YK_BtnConsoleWidget mStarBtn;
        /// <summary>
        /// The star effect, count, tip, tip rect and animator are passed together to the star
        /// controller's BindStarUI.
        /// </summary>
        public LanlarioStarWaterEffect mStarEffect;
        public Text mStarCount;
        public Text mStarTip;
        public RectTransform mStarTipRectTransform;
        public Animator mStarAnimator;
        public Text mTaskTip;
        public Image mTaskImage;
        public RectTransform mTaskTipRectTransform;
        public Animator mTaskAnimator;
        public Text mVoiceTip;
        public Animator mVoiceAnimator;
        public RawImage mChangeImage;
        /// <summary>
        /// The show and hide objects and the button below go together to the display controller's
        /// BindDisplayUI.
        /// </summary>
        public GameObject mShowGameObject;
        public GameObject mHideGameObject;
        public YKButton mYKButton;

        // -- 功能控制条，亮度，声音，屏幕缩放
        [Header("## 功能控制条，亮度，声音，屏幕缩放")]
        public YKControl_SliderBar mBrightness;     // 亮度
        public YKControl_SliderBar mVolume;         // 音量

        // -- 退出按钮
        [Header("## 退出按钮 ##")]
        public YK_BtnConsoleWidget mQuitBtn;
    }
}
