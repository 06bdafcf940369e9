/*
 * Draws the tab strip and pay buttons of a VIP payment frame. SetVipType stores the chosen VIP
 * type, whether the VR or sports variant applies, and whether the diamond tab is hidden, then
 * calls RefreshView. RefreshView sets tab labels and colours from CashierAgent.instance, switches
 * between the two-tab strip and the single tab, and re-keys two gradient components to the type's
 * colours. Awake wires hover callbacks on the second pay button to OnSendOver, which fades its
 * image between 0.6 and full alpha, and OnDisable puts it back to the dimmed state.
 */
using DG.Tweening;
using ValleTra;
using static ValleTra.YKUI.CashierCtrl;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;

namespace DORDATOR.UI
{

	/// <summary>
	/// Holds scene references wired in the inspector; state lives only in the three private fields
	/// set by SetVipType.
	/// </summary>
	public class launcherTipsVipPayFrame : MonoBehaviour
	{
		public YKControl_ScrollView cashierScrollYKControl_ScrollView;
		public UnityScrollViewWrapper cashierScrollUnityScrollViewWrapper;
		public GameObject cashierScrollGameObject;

		public RectTransform ViewportRectTransform;
		public RectTransform contentRectTransform;
		public Image launcherTipsVipPayFrameTabBg1Image;
		public BoxCollider launcherTipsVipPayFrameTabBg1BoxCollider;
		public MenuButton launcherTipsVipPayFrameTabBg1MenuButton;
		public Image launcherTipsVipPayFrameTabBg2Image;
		public MenuButton launcherTipsVipPayFrameTabBg2MenuButton;
		public BoxCollider launcherTipsVipPayFrameTabBg2BoxCollider;
		public RectTransform launcherTipsVipPayFramePayBgRectTransform;
		public Image launcherTipsVipPayFramePayBtnBg1Image;
		public BoxCollider launcherTipsVipPayFramePayBtnBg1BoxCollider;
		public MenuButton launcherTipsVipPayFramePayBtnBg1MenuButton;
		public Image launcherTipsVipPayFramePayBtnBg2Image;
		public UIEffectTools_QY.UIGradientAdvantance launcherTipsVipPayFramePayBtnBg2UIGradientAdvantance;
		public BoxCollider launcherTipsVipPayFramePayBtnBg2BoxCollider;
		public MenuButton launcherTipsVipPayFramePayBtnBg2MenuButton;
		public Text auncherTipsVipPayFrameTabText1Text;
		public Text auncherTipsVipPayFrameTabText2Text;
		public Text auncherTipsVipPayFramePayBtnText1Text;
		public Text auncherTipsVipPayFramePayBtnText2Text;
		public Scrollbar scrollbarScrollbar;
		public YKControl_ScrollBar scrollbarYKControl_ScrollBar;
		public Transform ContentTransform;
		public VerticalLayoutGroup verticalLayoutGroup;
		public UIEffectTools_QY.UIGradientAdvantance sliderUIGradientAdvantance;
		public VRRelyInteractiveArea _vrRelyInteractive;

		/// <summary>
		/// Single-tab set, shown only when the diamond tab is disabled, in place of the two-tab
		/// pair.
		/// </summary>
		public Image		launcherTipsVipPayFrameTabBgSingleImage;
		public BoxCollider	launcherTipsVipPayFrameTabBgSingleBoxCollider;
		public MenuButton	launcherTipsVipPayFrameTabBgSingleMenuButton;
		public Text			auncherTipsVipPayFrameTabTextSingleText;

		private VipType _vipType;
		private bool _diamondVipDisabled;
		/// <summary>
		/// Starts true, so a RefreshView before any SetVipType call would use the VR labels and
		/// colours.
		/// </summary>
		private bool _enterVRVip = true;

		/// <summary>
		/// The first pay button gets a generic alpha effect, while the second fades through
		/// OnSendOver, because its image carries a gradient.
		/// </summary>
		void Awake()
		{
			//标记，也要让动态改变透明度
			YKViewHelper.AddYKButtonAlphaEffect(launcherTipsVipPayFramePayBtnBg1Image.gameObject).AddToChangeList(launcherTipsVipPayFramePayBtnBg1Image);

			//初始化移出和移入透明度分频处理,因为出现Gradient的原因,只能采用动态渐变分频，移动动画会卡
			launcherTipsVipPayFramePayBtnBg2MenuButton.SetOnOver(true, OnSendOver);
			// Over passes true and out passes false; OnSendOver casts its argument to bool, so
			// these callbacks must keep passing a bool.
			launcherTipsVipPayFramePayBtnBg2MenuButton.SetOnOut(false, OnSendOver);
		}

		private void OnDisable()
		{
			// Starts the fade back to 0.6 so a re-shown frame does not keep the hovered alpha from
			// before it was hidden.
			OnSendOver(false);
		}

		/// <summary>
		/// Tweens the alpha over 0.1 seconds, for example to 1 on hover and to 0.6 on exit; a
		/// non-bool argument throws InvalidCastException at the cast.
		/// </summary>
		private void OnSendOver(object obj)
		{
			bool isOver = (bool)obj;
			launcherTipsVipPayFramePayBtnBg2Image.DOFade(isOver ? 1f : 0.6f, 0.1f);
		}

		/// <summary>
		/// Every call redraws the whole strip, so callers can pass the same values again to
		/// refresh.
		/// </summary>
		public void SetVipType(VipType vipType, bool enterVRVip, bool diamondVipDisabled)
		{
			_vipType = vipType;
			_diamondVipDisabled = diamondVipDisabled;
			_enterVRVip = enterVRVip;
			RefreshView();
		}

		private void RefreshView()
		{
			// Sports variant: the first tab is the sports tab, and the second tab is the diamond
			// tab in both branches.
			if (!_enterVRVip)
			{
				//体育
				auncherTipsVipPayFrameTabText1Text.text = "体育会员";
				auncherTipsVipPayFrameTabTextSingleText.text = "体育会员";
				var diamondVip = ProxyServer.Inst.GetOnDiamondVip();
				// Falls back to the fixed diamond label when the server proxy has no diamond VIP
				// entry, otherwise uses its showname.
				auncherTipsVipPayFrameTabText2Text.text = diamondVip == null ? "钻石会员" : diamondVip.showname;

				auncherTipsVipPayFrameTabText1Text.color = _vipType == VipType.SPORT_VIP ? CashierAgent.instance.selectSportColor : CashierAgent.instance.normalVrColor;
				auncherTipsVipPayFrameTabText2Text.color = _vipType == VipType.DIAMOND_VIP ? CashierAgent.instance.selectDiamondColor : CashierAgent.instance.normalVrColor;
				
				launcherTipsVipPayFrameTabBg1Image.color = _vipType == VipType.SPORT_VIP ? CashierAgent.instance.tabSelectColor : CashierAgent.instance.tabNormalColor;
				launcherTipsVipPayFrameTabBgSingleImage.color = _vipType == VipType.SPORT_VIP ? CashierAgent.instance.tabSelectColor : CashierAgent.instance.tabNormalColor;
				auncherTipsVipPayFrameTabTextSingleText.color = _vipType == VipType.SPORT_VIP ? CashierAgent.instance.selectSportColor : CashierAgent.instance.normalVrColor;

				// Tab 2 takes the selected colour whenever the type is not SPORT_VIP, which here
				// includes DIAMOND_VIP.
				launcherTipsVipPayFrameTabBg2Image.color = _vipType == VipType.SPORT_VIP ? CashierAgent.instance.tabNormalColor : CashierAgent.instance.tabSelectColor;
			}
			else
			{
				//vr
				auncherTipsVipPayFrameTabText1Text.text = "VR会员";
				auncherTipsVipPayFrameTabTextSingleText.text = "VR会员";
				var diamondVip = ProxyServer.Inst.GetOnDiamondVip();
				auncherTipsVipPayFrameTabText2Text.text = diamondVip == null ? "钻石会员" : diamondVip.showname;

				auncherTipsVipPayFrameTabText1Text.color = _vipType == VipType.VR_VIP ? CashierAgent.instance.selectVrColor : CashierAgent.instance.normalDiamondColor;
				auncherTipsVipPayFrameTabTextSingleText.color = _vipType == VipType.VR_VIP ? CashierAgent.instance.selectVrColor : CashierAgent.instance.normalDiamondColor;
				auncherTipsVipPayFrameTabText2Text.color = _vipType == VipType.DIAMOND_VIP ? CashierAgent.instance.selectDiamondColor : CashierAgent.instance.normalVrColor;

				launcherTipsVipPayFrameTabBg1Image.color = _vipType == VipType.VR_VIP ? CashierAgent.instance.tabSelectColor : CashierAgent.instance.tabNormalColor;
				launcherTipsVipPayFrameTabBgSingleImage.color = _vipType == VipType.VR_VIP ? CashierAgent.instance.tabSelectColor : CashierAgent.instance.tabNormalColor;
				launcherTipsVipPayFrameTabBg2Image.color = _vipType == VipType.DIAMOND_VIP ? CashierAgent.instance.tabSelectColor : CashierAgent.instance.tabNormalColor;
			}

			// When the diamond tab is disabled, the pair of tabs is hidden and the single tab
			// shown; exactly one of the two sets is visible after this block.
			launcherTipsVipPayFrameTabBg1Image.enabled = !_diamondVipDisabled;
			launcherTipsVipPayFrameTabBg2Image.enabled = !_diamondVipDisabled;
			auncherTipsVipPayFrameTabText1Text.enabled = !_diamondVipDisabled;
			auncherTipsVipPayFrameTabText2Text.enabled = !_diamondVipDisabled;

			// Deactivating the button objects stops them taking clicks, not just hiding their
			// images.
			launcherTipsVipPayFrameTabBg1MenuButton.gameObject.SetActive(!_diamondVipDisabled);
			launcherTipsVipPayFrameTabBg2MenuButton.gameObject.SetActive(!_diamondVipDisabled);

			auncherTipsVipPayFrameTabTextSingleText.enabled = _diamondVipDisabled;
			launcherTipsVipPayFrameTabBgSingleImage.enabled = _diamondVipDisabled;
			launcherTipsVipPayFrameTabBgSingleMenuButton.gameObject.SetActive(_diamondVipDisabled);

			// 刷新Gradient
			RefreshGradient(launcherTipsVipPayFramePayBtnBg2UIGradientAdvantance);
			// Both the second pay button and the slider follow the current VIP type's gradient.
			RefreshGradient(sliderUIGradientAdvantance);
		}

		/// <summary>
		/// Any type other than VR_VIP or DIAMOND_VIP gets the sports pair; first picks colour 1,
		/// otherwise colour 2.
		/// </summary>
		public static Color GetGradientColor(bool first, VipType vipType)
		{
			// VR
			if (vipType == VipType.VR_VIP)
				return first ? CashierAgent.instance.vrGradientColor1 : CashierAgent.instance.vrGradientColor2;
			// 钻石
			if (vipType == VipType.DIAMOND_VIP)
				return first ? CashierAgent.instance.diamondGradientColor1 : CashierAgent.instance.diamondGradientColor2;
			// 体育
			return first ? CashierAgent.instance.sportGradientColor1 : CashierAgent.instance.sportGradientColor2;
		}

		/// <summary>
		/// Unity's colorKeys returns a copy of the array, so the edited keys only take effect
		/// through SetKeys and writing the gradient back; the gradient needs at least two colour
		/// keys or indexing [1] throws.
		/// </summary>
		private void RefreshGradient(UIEffectTools_QY.UIGradientAdvantance uiGradientAdvantance)
		{
			var gradient = uiGradientAdvantance._gradient;
			var colorKeys = gradient.colorKeys;
			var alphaKeys = gradient.alphaKeys;
			colorKeys[0].color = GetGradientColor(true, _vipType);
			colorKeys[1].color = GetGradientColor(false, _vipType);
			gradient.SetKeys(colorKeys, alphaKeys);
			uiGradientAdvantance._gradient = gradient;
			// Turning the component off and on runs its OnDisable and OnEnable callbacks again
			// after the gradient has been replaced.
			uiGradientAdvantance.enabled = false;
			uiGradientAdvantance.enabled = true;
		}
	}
}
