/*
 * Sends the Babel startup and quit records. It is a BabelBaseStatisticWorker that posts to the
 * "/b" path under the "BabelStp" tag, sends once one entity is queued, and adds "os" and "mkey"
 * after the base default properties.
 */
using UnityEngine;

using LitJson;

using ValleTra;

public class BabelStpStatisticWorker : BabelBaseStatisticWorker 
{
	public BabelStpStatisticWorker()
	{
		
	}

	protected override string GetUrlPath()
	{
		return "/b";
	}

	#region WriteJson
	
	protected override string Tag()
	{
		return "BabelStp";
	}

	//阈值为1。
	//防止代表Stp的队列里面有数据，但是没发送。导致app不退出，然后8000条截断丢数据
	protected override int ThresholdSendEntityCount()
	{
		return 1;
	}
	
	protected override void WriteDefaultProperties(JsonWriter writer)
	{
		base.WriteDefaultProperties(writer);
		WriteProperties(writer, "os", GetOS());
		WriteProperties(writer, "mkey", GetChannel());
	}
	#endregion
}
