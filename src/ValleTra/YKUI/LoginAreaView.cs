/*
 * Area-code picker panel that sits between a YK_LoginArea list and an ILoginArea host.
 * BindILoginArea stores the host and wires the confirm and cancel MenuButtons, so it must run
 * before either button does anything here. AddILoginArea hands the data to YK_LoginArea, which
 * builds the list and then calls OnUIWork. Confirm commits the toggle last clicked and passes its
 * code to the host, while cancel and OnExit switch the group back to the committed toggle before
 * notifying the host. While the panel is enabled, every keyboard from KeyboardManager is blocked
 * from clicks.
 */
using Newtonsoft.Json;
using static ValleTra.DordatorVideo;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
	public class LoginAreaView : MonoBehaviour
	{
		/// <summary>
		/// Callbacks the owning screen implements. ConfirmBtn receives the chosen area code as a
		/// boxed int, and CancelBtnBtn receives the button parameter, or null when called from
		/// OnExit.
		/// </summary>
		public interface ILoginArea
		{
			void CancelBtnBtn(object param);

			void ConfirmBtn(object param);

			void RefreshDate(bool is_OnTip);
		}

		public Image confirmImage;

		public MenuButton confirmBtn;

		public Image cancelImage;

		public MenuButton cancelBtn;

		public YK_LoginArea yK_LoginArea;

		public GameObject ScrollViewPanel;

		[Header("## 有网络 ##")]
		public Text telephoneNumberTelephoneAreaListText;

		public Text TexttelephoneNumberSaveText;

		[Header("## 无网络 ##")]
		public Image telephoneNumberTelephoneIllustrationsNoNetworkImage;

		public Image telephoneNumberTelephoneAreaListBtnBg2icon;

		public Text telephoneNumberTelephoneAreacancelBtnText;

		public Text telephoneNumberTelephoneIllustrationsNoNetworkText;

		private ILoginArea loginArea;

		/// <summary>
		/// Events are attached only here, so if this is never called, the button handlers in this
		/// class never run.
		/// </summary>
		public void BindILoginArea(ILoginArea loginArea)
		{
			this.loginArea = loginArea;
			AddEvent();
		}

		/// <summary>
		/// OnUIWork is passed as YK_LoginArea's completion callback, so the list and its texts
		/// become visible only after every row has been built.
		/// </summary>
		public void AddILoginArea(YK_LoginArea.LoginAreaDate loginAreaDate)
		{
			yK_LoginArea.AddAreaCode(loginAreaDate, OnUIWork);
		}

		/// <summary>
		/// Shows the no-network image, icon and texts and hides the scroll list and its texts;
		/// OnUIWork sets exactly the opposite state for the same seven elements.
		/// </summary>
		public void OnNetWork()
		{
			ScrollViewPanel.SetActive(false);
			telephoneNumberTelephoneAreaListText.enabled = false;
			TexttelephoneNumberSaveText.enabled = false;
			telephoneNumberTelephoneIllustrationsNoNetworkImage.enabled = true;
			telephoneNumberTelephoneAreaListBtnBg2icon.enabled = true;
			telephoneNumberTelephoneAreacancelBtnText.enabled = true;
			telephoneNumberTelephoneIllustrationsNoNetworkText.enabled = true;
		}

		public void OnUIWork()
		{
			ScrollViewPanel.SetActive(true);
			telephoneNumberTelephoneAreaListText.enabled = true;
			TexttelephoneNumberSaveText.enabled = true;
			telephoneNumberTelephoneIllustrationsNoNetworkImage.enabled = false;
			telephoneNumberTelephoneAreaListBtnBg2icon.enabled = false;
			telephoneNumberTelephoneAreacancelBtnText.enabled = false;
			telephoneNumberTelephoneIllustrationsNoNetworkText.enabled = false;
		}

		/// <summary>
		/// Re-selects the first toggle built by YK_LoginArea and makes it the committed choice;
		/// does nothing when no area with code 86 was built, because FirstToggle stays null then.
		/// </summary>
		public void OnResetArea()
		{
			if (yK_LoginArea.FirstToggle != null)
			{
				yK_LoginArea.FirstToggle.isOn = true;
				yK_LoginArea.CurrentToggle = yK_LoginArea.FirstToggle;
			}
		}

		/// <summary>
		/// Paired with OnDisable: keyboards blocked here are allowed again when the panel turns
		/// off.
		/// </summary>
		private void OnEnable()
		{
			var keyboards = KeyboardManager.GetKeyboards();
			foreach (KeyboardManager.IKeyboard iKeyboard in keyboards)
			{
				iKeyboard.BlockKeyboardClick();
			}
		}

		private void OnDisable()
		{
			var keyboards = KeyboardManager.GetKeyboards();
			foreach (KeyboardManager.IKeyboard iKeyboard in keyboards)
			{
				iKeyboard.AllowKeyboardClick();
			}
		}

		private void AddEvent()
		{
			if (confirmBtn != null)
			{
				confirmBtn.SetOnSelected(null, ConfirmBtnEvent);
				confirmBtn.SetOnOver(null, ConfirmBtnOver);
				confirmBtn.SetOnOut(null, ConfirmBtnOut);
			}
			if (cancelBtn != null)
			{
				cancelBtn.SetOnSelected(null, CancelBtnBtnEvent);
				cancelBtn.SetOnOver(null, CancelBtnBtnOver);
				cancelBtn.SetOnOut(null, CancelBtnBtnOut);
			}
		}

		/// <summary>
		/// Until YK_LoginArea finishes building, nothing is committed and the host is asked to
		/// refresh instead. The click statistic is recorded even when no host is bound.
		/// </summary>
		private void ConfirmBtnEvent(object param)
		{
			if (loginArea != null)
			{
				if (yK_LoginArea.Initialize)
				{
					yK_LoginArea.CurrentToggle = yK_LoginArea.TempAreaDateToggle;
					loginArea.ConfirmBtn(yK_LoginArea.TempDateArea);
				}
				else
				{
					loginArea.RefreshDate(true);
				}
			}
			else
			{
				DordatorLog.LogError("devlog", "No interface");
			}
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "region", "save", string.Empty);
		}

		/// <summary>
		/// Same reset as the cancel button, but passes null to the host and records no statistic.
		/// </summary>
		public void OnExit()
		{
			if (loginArea != null)
			{
				if (yK_LoginArea.CurrentToggle != null)
				{
					yK_LoginArea.CurrentToggle.isOn = true;
				}
				loginArea.CancelBtnBtn(null);
			}
			else
			{
				DordatorLog.LogError("devlog", "No interface");
			}
		}

		private void CancelBtnBtnEvent(object param)
		{
			if (loginArea != null)
			{
				if (yK_LoginArea.CurrentToggle != null)
				{
					yK_LoginArea.CurrentToggle.isOn = true;
				}
				loginArea.CancelBtnBtn(param);
			}
			else
			{
				DordatorLog.LogError("devlog", "No interface");
			}
			YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "region", "cancel", string.Empty);
		}

		private void ConfirmBtnOver(object param)
		{
			ConfirmButton(confirmImage);
		}

		private void ConfirmBtnOut(object param)
		{
			ConfirmButton(confirmImage, isCustom: false);
		}

		private void CancelBtnBtnOver(object param)
		{
			CancelBtnButton(cancelImage);
		}

		private void CancelBtnBtnOut(object param)
		{
			CancelBtnButton(cancelImage, isCustom: false);
		}

		/// <summary>
		/// The hover string differs from the resting one only in its last two hex digits (99 vs
		/// FF); CancelBtnButton follows the same pattern with its own base colour.
		/// </summary>
		private void ConfirmButton(Image tempImage, bool isCustom = true)
		{
			if (isCustom)
			{
				tempImage.color = ColorUtil.ParseColor("#FFFFFF99");
			}
			else
			{
				tempImage.color = ColorUtil.ParseColor("#FFFFFFFF");
			}
		}

		private void CancelBtnButton(Image tempImage, bool isCustom = true)
		{
			if (isCustom)
			{
				tempImage.color = ColorUtil.ParseColor("#46426099");
			}
			else
			{
				tempImage.color = ColorUtil.ParseColor("#464260FF");
			}
		}
	}
}
