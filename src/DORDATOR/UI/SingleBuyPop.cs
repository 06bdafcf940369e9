/*
 * Recolours and lays out a purchase popup for one of two cashier VIP types, and fades its send
 * button on hover. RefreshView stores the VIP type first and then pushes a colour into each Image,
 * Text and gradient component it lists. RefreshImage, RefreshText and RefreshGradient all read
 * that stored type, so they give the right result only after RefreshView has set it. Images and
 * texts take one of two flat colours from CashierAgent.instance, while gradients get two end
 * colours from launcherTipsVipPayFrame.GetGradientColor. The ShowDiscountPrice setter separately
 * shifts the current-price text so that it fits with or without a discount shown.
 */
using DG.Tweening;
using ValleTra.YKUI;
using UIEffectTools_QY;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace DORDATOR.UI
{
    public class SingleBuyPop : MonoBehaviour
    {
        /// <summary>
        /// These scene references are assigned in the inspector and none is null-checked, so
        /// RefreshView and the Refresh helpers fail on any one they touch that is left unassigned.
        /// </summary>
        public Image                launcherTipsMyVipPayBgTop1Image;
        public UIGradientAdvantance launcherTipsMyVipPayBgTop1UIGradientAdvantance;
        public Image                launcherTipsMyVipPayBgTop2Image;
        public GameObject           unloginTextureStepGameObject;
        public Image                launcherTipsMyVipIdText2LineImage;
        public UIGradientAdvantance launcherTipsMyVipIdText2LineUIGradientAdvantance;
        public UIGradientAdvantance launcherTipsMyVipPayIconBg4UIGradientAdvantance;
        public UIGradientAdvantance launcherTipsBuyVipIcon1UIGradientAdvantance;
        public UIGradientAdvantance launcherTipsBuyVipIcon2UIGradientAdvantance;
        public UIGradientAdvantance launcherTipsBuyVipIcon3UIGradientAdvantance;
        public GameObject           unbindStepTextureGameObject;
        public UIGradientAdvantance launcherTipsMyVipPayIconBg4UIGradientAdvantance1;
        public UIGradientAdvantance launcherTipsBuyVipIcon1UIGradientAdvantance1;
        public UIGradientAdvantance launcherTipsBuyVipIcon2UIGradientAdvantance1;
        public UIGradientAdvantance launcherTipsBuyVipIcon3UIGradientAdvantance1;
        public Image                launcherTipsMyVipIdText2LineImage1;
        public UIGradientAdvantance launcherTipsMyVipIdText2LineUIGradientAdvantance1;
        public GameObject           normalStepTextureGameObject;
        public UIGradientAdvantance launcherTipsMyVipPayIconBg4UIGradientAdvantance2;
        public RectTransform        launcherTipsMyVipPayBgPhotoVip2RectTransform;
        public GameObject           launcherTipsMyVipPayBgPhotoVip1Image;
        public GameObject           launcherTipsMyVipPayBgPhotoVip2Image;
        [Header("体育高级会员")]
        public GameObject launcherTipsMyVipPayBgPhotoVip3Image;
        public RectTransform        launcherTipsMyVipPayBgPhotoVip1RectTransform;
        public UIGradientAdvantance launcherTipsBuyVipIcon1UIGradientAdvantance2;
        public UIGradientAdvantance launcherTipsBuyVipIcon2UIGradientAdvantance2;
        public UIGradientAdvantance launcherTipsBuyVipIcon3UIGradientAdvantance2;
        public Image                launcherTipsMyVipPayDiscountBgImage;
        public UIGradientAdvantance launcherTipsMyVipPayDiscountBgUIGradientAdvantance;
        public Image                launcherTipsMyVipPayTextLineImage;
        public UIGradientAdvantance launcherTipsMyVipPayTextLineUIGradientAdvantance;
        public Image launcherTipsMyVipPayBtnBg1Image;
        public BoxCollider launcherTipsMyVipPayBtnBg1BoxCollider;
        public Image                launcherTipsMyVipPayBtnBg2Image;
        public UIGradientAdvantance launcherTipsMyVipPayBtnBg2UIGradientAdvantance;
        public BoxCollider          launcherTipsMyVipPayBtnBg2BoxCollider;
        public Image                launcherTipsBuyVipIcon0Image;
        public UIGradientAdvantance launcherTipsBuyVipIcon0UIGradientAdvantance;
        public RawImage launcherTipsMyVipPayBgPhotoRawImage;
        public GameObject unloginTextStepGameObject;
        public RectTransform launcherTipsMyVipPayPayText2RectTransform;
        public Text          launcherTipsMyVipPayPayText2Text;
        public RectTransform launcherTipsMyVipPayPayText4RectTransform;
        public Text          launcherTipsMyVipPayPayText4Text;
        public GameObject unbindStepTextGameObject;
        public RectTransform launcherTipsMyVipPayNameText5RectTransform;
        public Text          launcherTipsMyVipPayNameText5Text;
        public RectTransform launcherTipsMyVipPayPayText2RectTransform1;
        public Text          launcherTipsMyVipPayPayText2Text1;
        public RectTransform launcherTipsMyVipPayNameTextRectTransform;
        public Text          launcherTipsMyVipPayNameTextText;
        public RectTransform launcherTipsMyVipPayPayText4RectTransform1;
        public Text          launcherTipsMyVipPayPayText4Text1;
        public GameObject normalStepTextGameObject;
        public RectTransform launcherTipsMyVipPayNameText2RectTransform;
        public Text          launcherTipsMyVipPayNameText2Text;
        public RectTransform launcherTipsMyVipPayPayText3RectTransform;
        public Text          launcherTipsMyVipPayPayText3Text;
        public RectTransform launcherTipsMyVipPayPayText4RectTransform2;
        public Text          launcherTipsMyVipPayPayText4Text2;
        public RectTransform launcherTipsMyVipPayNameTextRectTransform1;
        public Text          launcherTipsMyVipPayNameTextText1;
        public RectTransform launcherTipsMyVipPayPayText2RectTransform2;
        public CanvasRenderer launcherTipsMyVipPayPayText2CanvasRenderer2;
        public CanvasRenderer launcherTipsMyVipPayPayText4CanvasRenderer3;
        public Text           launcherTipsMyVipPayPayText4Text3;
        public CanvasRenderer launcherTipsMyVipPayPayText5CanvasRenderer;
        public Text           launcherTipsMyVipPayPayText5Text;
        public RectTransform  launcherTipsMyVipPayNameText3RectTransform;
        public OverFlowText launcherTipsMyVipPayNameText3Text;
        public Text      launcherTipsMyVipPayNameText4Text;

        public GameObject recommendLoadingGameObject;

        public Text contentTitle;

        [Space(10f)]
        [Header("未登录")]
        [Header("人民币标识")]
        public Text launcherTipsMyVipUnloginHead;
        [Header("价格整数位")]
        public Text launcherTipsMyVipUnloginPriceText;
        [Header("价格小数位")]
        public Text launcherTipsMyVipUnloginPricePointText;
        [Space(10f)]
        [Header("未绑定")]
        [Header("人民币标识")]
        public Text launcherTipsMyVipUnbindHead;
        [Header("价格整数位")]
        public Text launcherTipsMyVipUnbindPriceText;
        [Header("价格小数位")]
        public Text launcherTipsMyVipUnbindPricePointText;
        [Space(10f)]
        [Header("已登录")]
        [Header("原价格")]
        public Text launcherTipsCommonPirceText;
        [Header("折扣文本")]
        public Text launcherTipsDiscountText;
        [Header("小数点后")]
        public Text launcherTipsPointPriceText;
        [Header("当前价格")]
        public Text launcherTipsNowPriceText;
        /// <summary>
        /// ShowDiscountPrice moves this transform by replacing its whole localPosition, so any y or
        /// z set in the editor is overwritten with 65.3 and 0.
        /// </summary>
        [Header("价格的位置")]
        public Transform launcherTipsNowPriceTextTrs;
        [Header("人民币标识")]
        public Text launcherTipsHead;

        public MenuButton cancelButton;
        public BoxCollider cancelBox;
        public Image       cancelBg;
        public MenuButton  sendButton;
        public Image       sendImage;
        public Text        sendText;
        public BoxCollider sendBox;
        public MenuButton  loginButton;
        public BoxCollider loginBox;
        public MenuButton  bindButton;
        public BoxCollider bindBox;

        public Text launcherTipsMyVipUnloginContentText3;
        public Text launcherTipsMyVipUnbindContentText3;
        public Text launcherTipsVipContentText3;

        public Image _loadImage;

        /// <summary>
        /// RefreshView caches this value and every Refresh helper reads it. Until RefreshView runs
        /// it holds default(VipType), so calling a helper earlier colours for whatever type that
        /// default is.
        /// </summary>
        private ValleTra.YKUI.CashierCtrl.VipType _vipType;

        /// <summary>
        /// The send button registers true for hover-over and false for hover-out, and OnSendOver
        /// turns that flag into a fade. The cancel background gets the shared button alpha effect
        /// and is also added to that effect's change list.
        /// </summary>
        private void Awake()
        {
            YKViewHelper.AddYKButtonAlphaEffect(cancelBg.gameObject).AddToChangeList(cancelBg);

            sendButton.SetOnOver(true, OnSendOver);
            sendButton.SetOnOut(false, OnSendOver);
        }

        /// <summary>
        /// Resets the send button to its dimmed 0.6 alpha whenever the popup is disabled, so a
        /// hover that was active when it closed does not leave the button fully opaque on the next
        /// show.
        /// </summary>
        private void OnDisable()
        {
            OnSendOver(false);
        }

        /// <summary>
        /// The argument must be a boxed bool, as supplied by the two registrations in Awake, and
        /// any other object makes the cast throw. Hover-over fades sendImage to alpha 1 and
        /// hover-out to 0.6, each over 0.1 seconds from the current alpha.
        /// </summary>
        private void OnSendOver(object obj)
        {
            var isOver = (bool)obj;
            sendImage.DOFade(isOver ? 1 : 0.6f, 0.1f);
        }

        /// <summary>
        /// This is a write-only switch for the current-price position. False puts it at x 98.2 and
        /// true at x 69.17, both at y 65.3, so the discount layout moves the price 29.03 units
        /// left.
        /// </summary>
        public bool ShowDiscountPrice
        {
            set
            {
                if (value == false)
                {
                    launcherTipsNowPriceTextTrs.localPosition = new Vector3(98.2f, 65.3f, 0);
                }
                else
                {
                    launcherTipsNowPriceTextTrs.localPosition = new Vector3(69.17f, 65.3f, 0);

                }
            }
        }

        /// <summary>
        /// Stores the type first because every Refresh helper reads _vipType rather than taking it
        /// as a parameter. Each helper call below is independent, so their order does not matter,
        /// and only the components listed here are recoloured.
        /// </summary>
        public void RefreshView(ValleTra.YKUI.CashierCtrl.VipType vipType)
        {
            _vipType = vipType;

            RefreshGradient(launcherTipsMyVipPayBgTop1UIGradientAdvantance);
            RefreshImage(launcherTipsMyVipPayBgTop2Image);

            RefreshGradient(launcherTipsMyVipPayIconBg4UIGradientAdvantance);
            RefreshGradient(launcherTipsBuyVipIcon1UIGradientAdvantance);

            RefreshGradient(launcherTipsMyVipPayIconBg4UIGradientAdvantance1);
            RefreshGradient(launcherTipsBuyVipIcon1UIGradientAdvantance1);
            
            RefreshGradient(launcherTipsMyVipPayIconBg4UIGradientAdvantance2);
            RefreshGradient(launcherTipsBuyVipIcon1UIGradientAdvantance2);
            
            RefreshImage(launcherTipsMyVipPayDiscountBgImage);
            RefreshImage(launcherTipsMyVipPayTextLineImage);

            RefreshGradient(launcherTipsMyVipPayBtnBg2UIGradientAdvantance);

            RefreshImage(launcherTipsBuyVipIcon0Image);

            RefreshImage(_loadImage);

            RefreshText(launcherTipsMyVipUnloginHead);
            RefreshText(launcherTipsMyVipUnloginPriceText);
            RefreshText(launcherTipsMyVipUnloginPricePointText);
            RefreshText(launcherTipsMyVipUnloginContentText3);

            RefreshText(launcherTipsMyVipUnbindHead);
            RefreshText(launcherTipsMyVipUnbindPriceText);
            RefreshText(launcherTipsMyVipUnbindPricePointText);
            RefreshText(launcherTipsMyVipUnbindContentText3);

            RefreshText(launcherTipsHead);
            RefreshText(launcherTipsCommonPirceText);
            RefreshText(launcherTipsNowPriceText);
            RefreshText(launcherTipsPointPriceText);

            RefreshText(launcherTipsVipContentText3);

            // launcherTipsMyVipPayNameText3Text is declared as OverFlowText, but this call shows
            // it is accepted wherever a Text is expected, so it is recoloured the same way.
            RefreshText(launcherTipsMyVipPayNameText3Text);

            // The title text is picked from the same VR_VIP-or-not test as the colours, so it
            // always matches them.
            contentTitle.text = _vipType == CashierCtrl.VipType.VR_VIP ? "购买影片": "体育内容购买";
        }

        /// <summary>
        /// Picks the VR colour when the stored type is VR_VIP and the sport colour for every other
        /// type, so any further VipType value would also show in sport colours.
        /// </summary>
        private void RefreshImage(Image image)
        {
            image.color = _vipType == CashierCtrl.VipType.VR_VIP ? CashierAgent.instance.selectVrColor : CashierAgent.instance.selectSportColor;
        }

        /// <summary>
        /// Makes the same two-way choice as RefreshImage and applies it to the Text's colour.
        /// </summary>
        private void RefreshText(Text text)
        {
            text.color = _vipType == CashierCtrl.VipType.VR_VIP ? CashierAgent.instance.selectVrColor : CashierAgent.instance.selectSportColor;
        }

        /// <summary>
        /// Rewrites the first two colour keys of the component's gradient: key 0 gets
        /// GetGradientColor(true, type) and key 1 gets GetGradientColor(false, type). Alpha keys
        /// and any further colour keys keep their values. The gradient must have at least two
        /// colour keys, or the indexing throws.
        /// </summary>
        private void RefreshGradient(UIGradientAdvantance uiGradientAdvantance)
        {

            var gradient = uiGradientAdvantance._gradient;
            // Gradient.colorKeys and alphaKeys return arrays rather than live keys, so the edits
            // below take effect only through the SetKeys call.
            var colorKeys = gradient.colorKeys;
            var alphaKeys = gradient.alphaKeys;
            colorKeys[0].color = launcherTipsVipPayFrame.GetGradientColor(true, _vipType);
            colorKeys[1].color = launcherTipsVipPayFrame.GetGradientColor(false, _vipType);
            gradient.SetKeys(colorKeys, alphaKeys);
            uiGradientAdvantance._gradient = gradient;
            // Toggling the component off and back on in the same frame re-runs its OnDisable and
            // OnEnable, so it can rebuild with the edited gradient.
            uiGradientAdvantance.enabled = false;
            uiGradientAdvantance.enabled = true;
        }
    }
}
