/*
 * States of a client asset list request: idle, in flight, succeeded or failed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ValleTra.ClientAsset
{
	public enum ReqClientAssetListStatus
	{
		None,
		Requesting,
		Success,
		Fail
	}
}
