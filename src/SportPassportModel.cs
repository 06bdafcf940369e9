/*
 * Holds plain [System.Serializable] data classes that mirror sport service responses: the rights
 * card list, the available ticket count, the user rights consume info and the ticket exchange
 * result. Most wrap their content in nested classes. ResponseSportCardListProto.ResData is the
 * type that UserFullInfo keeps as sportResData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[System.Serializable]
public class SportCardProto
{
	public string code; // 00000-兑换码权益 00001-体育购票权益, 00010-VR会员权益 00100-合作应用权益 00101-视频会员权益
	public string deadline;
	public bool expired;
	public string jumpAction;
	public string jumpType;
	public string rightsIcon;
	public string rightsName;
    public string shopFlag;    // 置灰入口显示：show/hide
	public int sort;
	public string tabFlag;
	public string tabName;
	public int vipLevel;

}

[System.Serializable]
public class ResponseSportCardListProto
{
	public string resCode;

	public ResData resData;

	public string resMessage;

	[System.Serializable]
	public class ResData
	{
		/// <summary>
		/// Null or empty when the response lists no cards, so callers must check before iterating.
		/// </summary>
		public List<SportCardProto> card_list;
    }
}

[System.Serializable]
	public class SportGetAvailableTicketCntProto
	{
		public string resCode;

		public string resMessage;

		public ResData resData;

		[System.Serializable]
		public class ResData
		{
			public int availableTicketCnt;
		}
	}
	
[System.Serializable]
public class SportConsumeInfoProto
{
	public string code;
	public string messageId;
	public Proto_Data data;

	[System.Serializable]
	public class Proto_UserRight
	{
		/// <summary>
		/// Kept as a string, so callers must compare the text themselves instead of reading a bool.
		/// </summary>
		public string usable;
		public string info;
	}

	[System.Serializable]
	public class Proto_Data {
		public List<Proto_UserRight> userRights;
    }
}

[System.Serializable]
public class SportTicketExchangeProto
{
    public string resCode;
	/// <summary>
	/// resData is a plain string here, unlike the sibling responses, where it is a nested object.
	/// </summary>
	public string resData;
	public string resMessage;
}
