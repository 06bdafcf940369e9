/*
 * Enums for the live chat link: how the client authenticates, connection status, results of a
 * connect attempt, numeric message type codes and callback kinds.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.LiveChatDefs
{
	public enum LiveChatAuthenticationType
	{
		/// <summary>
		/// Numbering starts at 1, so default(LiveChatAuthenticationType) is 0, which no member
		/// names.
		/// </summary>
		Type_Atoken = 1,
		Type_AuthCookie,
		Type_DeviceId
	}

	public enum LiveChatConnectStatusType
	{
		Connected,
		Disconnected,
		ConnectFailure,
		ConnectLost,
		UserLoginConnected = 4
	}

	public enum LiveChatConnectionReturnCode
	{
		Accepted,
		RefusedUnacceptableProtocolVersion,
		RefusedIdentiferRejected,
		RefusedServerUnavailable,
		RefusedBadUserNameOrPassword,
		RefusedNotAuthorized,
		NetworkError,
		HasConnected,
		IsDisConnecting,
		ConnectStatusError,
		RoomOffline,
		Blacklisted,
		Failure
	}

	public enum LiveChatMessageType
	{
		/// <summary>
		/// Every value here is explicit and they are not in listed order; casting an int that
		/// matches none of them yields an unnamed value rather than an error.
		/// </summary>
		ChatNone = 0,
		LiveStart = 100001,
		LiveEnd = 100002,
		MicOn = 100005,
		MicOff = 100006,
		ChatMsg = 51,
		MSG_ENTER = 200001,
		MSG_CHAT = 300001,
		MSG_LIGHTEN = 102002,
		MSG_FOCUS = 102003,
		MSG_GIFT = 102001,
		MSG_OnlineNum = 400001,
		MSG_STAR = 500002
	}

	public enum LiveChatMsgCallbackType
	{
		CommonMsgCallback,
		QuXiuMsgCallback
	}
}
