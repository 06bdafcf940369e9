/*
 * Holds the references to the cashier popup's frame, user, step and power panels, their
 * RectTransforms, and the loading overlay object and image. It has no behaviour of its own.
 * CashierCtrl fetches it with GetComponent and drives every panel through these fields.
 */
using UnityEngine;
using UnityEngine.UI;
using DORDATOR.UI;
/// <summary>
/// Tips弹窗界面
/// </summary>
namespace DORDATOR.UI
{
	public class  launcherTipsVip_new : MonoBehaviour
	{

		public launcherTipsVipPayFrame launcherTipsVipPayFramelauncherTipsVipPayFrame;
		public RectTransform launcherTipsVipPayUserRectTransform;
		public launcherTipsVipPayUser launcherTipsVipPayUserlauncherTipsVipPayUser;
		public RectTransform launcherTipsVipPayStepRectTransform;
		public launcherTipsVipPayStep launcherTipsVipPaySteplauncherTipsVipPayStep;
		public RectTransform launcherTipsVipPayPowerRectTransform;
		public launcherTipsVipPayPower launcherTipsVipPayPowerlauncherTipsVipPayPower;
		/// <summary>
		/// CashierCtrl turns this overlay on in ShowCashier and turns it off at the end of
		/// ShowViewNextFrame.
		/// </summary>
		public GameObject _loadingGameobject;
		public Image _loadingImage;
	}
}
