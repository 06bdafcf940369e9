using UnityEngine;
using VRStandardAssets.Menu;
using UnityEngine.UI;
using ValleTra.YKUI.Voice;
using UIEffectTools_QY;
using ValleTra.GALDELOR.Voice;

namespace ValleTra.YKUI
{
    /// <summary>
    /// Prefab component that holds references to every widget. BarrageSendCtrl drives all of its
    /// state.
    /// </summary>
    public class BarrageSendView : MonoBehaviour
    {
        #region  UI脚本|数据

        /// <summary>
        /// Colour picker. It is activated when the colour button is hovered and calls back through
        /// IBarrageSendColor.
        /// </summary>
        public BarrageInputManager mBarrageInpuManager;
        /// <summary>
        /// 关闭按钮
        /// </summary>
        public MenuButton closeMenuButton;
        /// <summary>
        /// 发送按钮
        /// </summary>
        public YKButton sendMenuButton;
        /// <summary>
        /// 重说按钮
        /// </summary>
        public YKButton sayMenuButton;
        /// <summary>
        /// 屏蔽发送按钮
        /// </summary>
        public  BoxCollider sendBoxCollider;
        /// <summary>
        /// 切换颜色
        /// </summary>
        public MenuButton colorMenuButton;

        /// <summary>
        /// 语言识别动画
        /// </summary>
        public YKVocieRingAnimator voiceAnimation;
        /// <summary>
        /// 语言输入框
        /// </summary>
        public TextAnimation voiceText;

        #region 无网
        /// <summary>
        /// Widgets toggled together by UIStateNetError. They are visible only in the no-network
        /// state.
        /// </summary>
        [Header("无网络")]
        /// <summary>
        /// 语言识别动画 动画总管理器
        /// </summary>
        public GameObject voiceAnimationGameObject;
        /// <summary>
        /// 无网络图标
        /// </summary>
        public Image barrageInputNetErrorIcon;
        /// <summary>
        /// 重试说话按钮
        /// </summary>
        public MenuButton recognitionMenuButton;
        /// <summary>
        /// 重试说话按钮背景
        /// </summary>
        public GameObject recognitionBtnBg;
        /// <summary>
        /// 重试按钮图片
        /// </summary>
        public Image barrageInputTryNetErrorIcon;
        /// <summary>
        /// 重试按钮文字
        /// </summary>
        public Text NetErrorIconText;
        /// <summary>
        /// 语音识别文字
        /// </summary>
        public Text barrageInputVoiceText;
        #endregion
        #region 有网
        /// <summary>
        /// Prompt widgets used while the recogniser is listening normally.
        /// </summary>
        [Header("有网络")]
        /// <summary>
        /// 语音识别动画 动态图标
        /// </summary>
        public Image barrageInputVoiceIcon;
        /// <summary>
        /// 语音识别动画 动态文字
        /// </summary>
        public Text barrageInputSearchVoiceText;
        /// <summary>
        /// 语音识别引导文字
        /// </summary>
        public Text barrageInputTextTip;
        #endregion

        #region 颜色选择器
        /// <summary>
        /// Overlays and swatches. ClickColor enables the overlays only for the member colour at
        /// index 1.
        /// </summary>
        [Header("颜色选择器")]
        /// <summary>
        /// 发送按钮旁没用有颜色的背景的动态比对灰色
        /// </summary>
        public UIGradientAdvantance barrageInputColor1UI;
        /// <summary>
        /// 发送按钮旁没用有颜色的背景
        /// </summary>
        public Image barrageInputColor1;
        /// <summary>
        /// 发送按钮的动态比对灰色
        /// </summary>
        public UIGradientAdvantance barrageInputColor2UI;
        /// <summary>
        /// 发送按钮
        /// </summary>
        public Image barrageInputColor2;
        /// <summary>
        /// vip背景
        /// </summary>
        public Image barrageInputColorVip;
        #endregion

        #region loading动画
        /// <summary>
        /// The loading spinner and the send icon swap in OnStartLoad and OnEndLoad while a send
        /// request is in flight.
        /// </summary>
        [Header("loading 动画")]
        /// <summary>
        /// 发送按钮loading 动画
        /// </summary>
        public YK_LoadingAnimation loadingAnimation;
        /// <summary>
        /// 弹幕发送按钮背景
        /// </summary>
        public Image barrageInputBtnSendBgIcon;
        #endregion
        #endregion
    }
}
