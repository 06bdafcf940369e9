/*
 * Recolors a floor-mounted three-step VIP purchase guide to match the selected membership tier.
 * Callers pass a tier to SetVipType, which stores it and runs RefreshView. RefreshView touches the
 * same four elements in each of the three step panels: an icon image, two gradients and one equity
 * text. The other referenced images, arrows and texts keep the colors set in the scene. Solid
 * colors come from CashierAgent.instance and gradient colors from
 * launcherTipsVipPayFrame.GetGradientColor, both keyed on the stored tier.
 */
using UnityEngine;
using DORDATOR.UI;
using VRStandardAssets.Menu;
using ValleTra.Utils;
using Passport;
using static ValleTra.DordatorVideo;
using ValleTra.YKUI;
using UIEffectTools_QY;
using UnityEngine.UI;
using VipType = ValleTra.YKUI.CashierCtrl.VipType;

namespace DORDATOR.UI{
    /// <summary>
    /// 在装修里面有个贴在地面上的vr会员开通3步骤的图片，
    /// 当点击会员等级时，要改变文字和背景的颜色
    /// </summary>
    public class launcherTipsVipPayStep : MonoBehaviour {

        /// <summary>
        /// Scene references for the first step panel, assigned in the inspector; the step 2 and
        /// step 3 blocks below mirror this layout, with their arrow images told apart by the
        /// suffixes 1 and 2.
        /// </summary>
        public GameObject launcherTipsVipPayStep1GameObject;
        public Image launcherTipsVipPayStep1Icon0Image;
        public Image launcherTipsVipPayStep1PayIconBg1Image;
        public Image launcherTipsVipPayStep1PayIconBg2Image;
        public Image launcherTipsVipPayStep1PayIconBg3Image;
        public Image launcherTipsVipPayStep1PayIconBg4Image;
        public UIGradientAdvantance launcherTipsVipPayStep1PayIconBg4UIGradientAdvantance;
        public Image launcherTipsVipPayStep1BuyVipIcon1Image;
        public UIGradientAdvantance launcherTipsVipPayStep1BuyVipIcon1UIGradientAdvantance;
        public Image launcherTipsVipPayStep1BuyVipIcon2Image;
        public UIGradientAdvantance launcherTipsVipPayStep1BuyVipIcon2UIGradientAdvantance;
        public Image launcherTipsVipPayStep1BuyVipIcon3Image;
        public UIGradientAdvantance launcherTipsVipPayStep1BuyVipIcon3UIGradientAdvantance;
        public Image launcherArrow1Image;
        public Image launcherArrow2Image;
        public Text launcherTipsVipPayStep1EquityText1Text;
        public Text launcherTipsVipPayStep1EquityText2Text;
        public Text launcherTipsVipPayStep1EquityText3Text;
        public Text launcherTipsVipPayStep1EquityText4Text;

        public GameObject launcherTipsVipPayStep2GameObject;
        public Image launcherTipsVipPayStep2Icon0Image;
        public UIGradientAdvantance launcherTipsVipPayStep2Icon0UIGradientAdvantance;
        public Image launcherTipsVipPayStep2PayIconBg1Image;
        public Image launcherTipsVipPayStep2PayIconBg2Image;
        public Image launcherTipsVipPayStep2PayIconBg3Image;
        public Image launcherTipsVipPayStep2PayIconBg4Image;
        public UIGradientAdvantance launcherTipsVipPayStep2PayIconBg4UIGradientAdvantance;
        public Image launcherTipsVipPayStep2BuyVipIcon1Image;
        public UIGradientAdvantance launcherTipsVipPayStep2BuyVipIcon1UIGradientAdvantance;
        public Image launcherTipsVipPayStep2BuyVipIcon2Image;
        public UIGradientAdvantance launcherTipsVipPayStep2BuyVipIcon2UIGradientAdvantance;
        public Image launcherTipsVipPayStep2BuyVipIcon3Image;
        public UIGradientAdvantance launcherTipsVipPayStep2BuyVipIcon3UIGradientAdvantance;
        public Image launcherArrow1Image1;
        public Image launcherArrow2Image1;
        public Text launcherTipsVipPayStep2EquityText1Text;
        public Text launcherTipsVipPayStep2EquityText2Text;
        public Text launcherTipsVipPayStep2EquityText3Text;
        public Text launcherTipsVipPayStep2EquityText4Text;

        public GameObject launcherTipsVipPayStep3GameObject;
        public Image launcherTipsVipPayStep3Icon0Image;
        public UIGradientAdvantance launcherTipsVipPayStep3Icon0UIGradientAdvantance;
        public Image launcherTipsVipPayStep3PayIconBg1Image;
        public Image launcherTipsVipPayStep3PayIconBg2Image;
        public Image launcherTipsVipPayStep3PayIconBg3Image;
        public Image launcherTipsVipPayStep3PayIconBg4Image;
        public UIGradientAdvantance launcherTipsVipPayStep3PayIconBg4UIGradientAdvantance;
        public Image launcherTipsVipPayStep3BuyVipIcon1Image;
        public UIGradientAdvantance launcherTipsVipPayStep3BuyVipIcon1UIGradientAdvantance;
        public Image launcherTipsVipPayStep3BuyVipIcon2Image;
        public UIGradientAdvantance launcherTipsVipPayStep3BuyVipIcon2UIGradientAdvantance;
        public Image launcherTipsVipPayStep3BuyVipIcon3Image;
        public UIGradientAdvantance launcherTipsVipPayStep3BuyVipIcon3UIGradientAdvantance;
        public Image launcherArrow1Image2;
        public Image launcherArrow2Image2;
        public Text launcherTipsVipPayStep3EquityText1Text;
        public Text launcherTipsVipPayStep3EquityText2Text;
        public Text launcherTipsVipPayStep3EquityText4Text;


        /// <summary>
        /// Only SetVipType writes this, and RefreshView only runs from there, so the painted colors
        /// always match the latest call.
        /// </summary>
        private VipType _vipType;

        public Transform _transform;
        public int panelHeight = 113;

        /// <summary>
        /// Storing and refreshing in one call paints every change of tier at once; calling again
        /// with the same tier simply reapplies the same colors.
        /// </summary>
        public void SetVipType(VipType vipType) {

            _vipType = vipType;
            RefreshView();
		}

        /// <summary>
        /// Every target below must be assigned in the inspector and CashierAgent.instance must
        /// exist; otherwise the first missing reference throws and the panels after it keep their
        /// old colors.
        /// </summary>
        private void RefreshView() {

            RefreshImage(launcherTipsVipPayStep1Icon0Image);
            RefreshGradient(launcherTipsVipPayStep1PayIconBg4UIGradientAdvantance);
            RefreshGradient(launcherTipsVipPayStep1BuyVipIcon1UIGradientAdvantance);
            RefreshText(launcherTipsVipPayStep1EquityText2Text);

            RefreshImage(launcherTipsVipPayStep2Icon0Image);
            RefreshGradient(launcherTipsVipPayStep2PayIconBg4UIGradientAdvantance);
            RefreshGradient(launcherTipsVipPayStep2BuyVipIcon1UIGradientAdvantance);
            RefreshText(launcherTipsVipPayStep2EquityText2Text);

            RefreshImage(launcherTipsVipPayStep3Icon0Image);
            RefreshGradient(launcherTipsVipPayStep3PayIconBg4UIGradientAdvantance);
            RefreshGradient(launcherTipsVipPayStep3BuyVipIcon1UIGradientAdvantance);
            RefreshText(launcherTipsVipPayStep3EquityText2Text);

        }

        /// <summary>
        /// Two-way choice: only SPORT_VIP gets the sport color, while VR_VIP, DIAMOND_VIP and any
        /// other tier all fall through to the VR color.
        /// </summary>
        private void RefreshImage(Image image) {
            
            image.color = _vipType == VipType.SPORT_VIP ? CashierAgent.instance.selectSportColor : CashierAgent.instance.selectVrColor;
        }

        /// <summary>
        /// Same tier-to-color rule as RefreshImage, applied to a Text.
        /// </summary>
        private void RefreshText(Text text) {
            text.color = _vipType == VipType.SPORT_VIP ? CashierAgent.instance.selectSportColor : CashierAgent.instance.selectVrColor;
        }

        /// <summary>
        /// 刷新渐变颜色
        /// </summary>
        private void RefreshGradient(UIGradientAdvantance uiGradientAdvantance) {

            // Unity's Gradient.colorKeys and alphaKeys return copies, so editing the array changes
            // nothing until SetKeys writes it back; the alpha keys pass through unchanged.
            var gradient = uiGradientAdvantance._gradient;
            var colorKeys = gradient.colorKeys;
            var alphaKeys = gradient.alphaKeys;

            // Assumes at least two color keys: index 0 gets the start color (true) and index 1 the
            // end color (false). A gradient with fewer keys throws here, and keys past index 1
            // keep their colors.
            colorKeys[0].color = launcherTipsVipPayFrame.GetGradientColor(true, _vipType);
            colorKeys[1].color = launcherTipsVipPayFrame.GetGradientColor(false, _vipType);
            gradient.SetKeys(colorKeys, alphaKeys);
            uiGradientAdvantance._gradient = gradient;
            // Cycling enabled runs the component's disable and enable callbacks, which the code
            // relies on to make the edited gradient show on screen.
            uiGradientAdvantance.enabled = false;
            uiGradientAdvantance.enabled = true;
        }
    }
}
