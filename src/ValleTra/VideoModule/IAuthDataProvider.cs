/*
 * Enums for video authorization: which auth button was used, how autoplay advances and which auth
 * action to run; AuthenButtonsType and AuthenExecuteType are the two that
 * IVideoAuthControllerInterface.ExecVideoAuthProgress takes.
 */
using System;
using UnityEngine;

namespace ValleTra.VideoModule
{
	public enum AuthenButtonsType
	{
		None,
		Vip,
		Pay,
		ScrollBar,
		ConsoleDolbyVip,
		BarrageColorVip,
		ConsoleBitStreamVip,
		NormalLogin,
		ConsoleLogin,
		ErrorToReLogin
	}

	public enum AutoPlayType
	{
		/// <summary>
		/// Auto is 0, so default(AutoPlayType) is Auto and not None.
		/// </summary>
		Auto,
		ConsoleNext,
		ConsoleFocusNext,
		None
	}

	[Serializable]
	public enum AuthenExecuteType
	{
		None,
		ReLogin,
		OpenLogin,
		OpenVRVipCashier,
		OpenVRVodBuyCashier,
		OpenSportVipCashier,
		OpenSportVodBuyCashier,
		OpenSportVipCashierForBuy,
		OpenAlertBoxPayConfirm,
		OpenAlertBoxSportPayConfirm,
		OpenAlertCouponPayConfirm,
		OpenAlertUseCouponConfirm,
		OpenAlertSportUseTicketConfirm,
		OpenStoryLine,
		BackToMainVideo
	}
}
