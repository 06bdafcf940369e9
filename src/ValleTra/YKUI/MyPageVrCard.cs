/*
 * Fills the VR membership card on the My page from the logged-in passport user. It shows the
 * expiry text and colours, the auto-renew payment link, and a coupon count that arrives
 * asynchronously. Initialize does all of this and routes the payment button to the owner's
 * CbPayEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{

	/// <summary>
	/// 我的页面 VR会员信息 代金券个数
	/// </summary>
	public class MyPageVrCard : MyPageBaseCard
	{
		[SerializeField] private Text dateText; //日期文本
		[SerializeField] private Text spoolText; //代金券个数文本
		[SerializeField] private Text memberNoText; //会员卡号文本

		[SerializeField] private Image _imageBg; //到期时间背景(注:与非vr会员到期时间共用组件)
		[SerializeField] private Color _dataTimeNormalColor; //到期时间文字正常颜色
		[SerializeField] private Color _dataTimeColor; //到期时间文字红色
		[SerializeField] private Color _imageBgColor; //到期时间背景红色
		[SerializeField] private Color _imageBgNormalColor; //到期时间背景正常颜色

		/// <summary>
		/// With auto-renew on, only the first graphic is enabled; with it off, every graphic is
		/// disabled.
		/// </summary>
		[SerializeField] private List<Graphic> _cbPayUrl;
		[SerializeField] private BoxCollider _cbPayBoxCollider;
		[SerializeField] public MenuButton cbPayButton;

		public override void Initialize(IMyPageBaseCard myPageBaseCard)
		{
			base.Initialize(myPageBaseCard);
			var passportUser = VRServiceManager.GetLoginService().GetPassportUser();
			//到期时间
			if (passportUser.GetVRVipStatus() == EnumVipStatus.Overdue)
			{
				//过期
				dateText.color = _dataTimeColor;
				_imageBg.color = _imageBgColor;
				dateText.text = String.Format("已过期");
			}
			else
			{
				dateText.color = _dataTimeNormalColor;
				_imageBg.color = _imageBgNormalColor;
				var temp = "到期";
				if (passportUser.IsVRVipAutoRenew())
				{
					temp = "到期后自动续费";
				}
				// The deadline is formatted as year-month-day, followed by a suffix that differs
				// when auto-renew is on.
				dateText.text = String.Format("{0} {1}", passportUser.GetVRVipDeadline().ToString("yyyy-MM-dd"), temp);
			}

			//是否支持自动续费
			if (passportUser.IsVRVipAutoRenew())
			{
				// The collider follows auto-renew, so the payment link can be selected only when
				// renewal is active.
				_cbPayBoxCollider.enabled = true;
				if (_cbPayUrl != null && _cbPayUrl.Count > 0)
				{
					_cbPayUrl[0].SetEnable(true);
				}
			}
			else
			{
				_cbPayBoxCollider.enabled = false;
				if (_cbPayUrl != null)
				{
					foreach (var graphic in _cbPayUrl)
					{
						graphic.SetEnable(false);
					}
				}
			}

			if (cbPayButton != null)
			{
				// The handler captures the myPageBaseCard argument and checks it for null when
				// selected, reporting this card's _CardType.
				cbPayButton.SetOnSelected(null, _ =>
					{
						if (myPageBaseCard != null)
						{
							myPageBaseCard.CbPayEvent(_CardType);
						}
					}
					);
			}

			// The callback compares this token with the one it receives, so any reply carrying a
			// different token is ignored.
			uint inputToken = ProxyServer.Inst.GetToken();
			//查询会员代金券信息
			VRServiceManager.GetLoginService().GetPassportUser().PrepareVrCouponCount(inputToken, (couponToken, couponStatus, couponCount) =>
				{
					if (inputToken == couponToken)
					{
						// Status 0 is success. A failure is only logged and leaves the coupon text
						// as it was.
						var isOk = couponStatus == 0;
						if (!isOk)
						{
							DordatorLog.LogError("UNITY", String.Format("MyPageVrInfo Get Coupon Count fail."));
						}
						else
						{
							if (spoolText != null)
							{
								spoolText.text = String.Format("剩余电影点播券：{0}张", (uint)couponCount);
							}
						}
					}

				}
				);
		}

		/// <summary>
		/// Adds nothing beyond the base teardown.
		/// </summary>
		public override void Uninitialize()
		{
			base.Uninitialize();
		}
	}
}
