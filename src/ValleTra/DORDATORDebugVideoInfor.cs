/*
 * Lazily created singleton holding a video id, an interact mode and a string value for debug
 * display. Each setter stores its value and, outside release mode, fires OnYKDebugVideoInforChange
 * with the shared instance.
 */
using UnityEngine;

namespace ValleTra
{
	public class DORDATORDebugVideoInfor
	{


		public string tvid;
		public IVG.Protocol.IXVAFENInteractMode interactmode;
		public string xvalue;

		static DORDATORDebugVideoInfor instance;
		public static DORDATORDebugVideoInfor Ins
		{
			get
			{
				if (instance== null)
				{
					instance = new DORDATORDebugVideoInfor();
				}
				return instance;	
			}
		}


		public void SetTvId(string inputtvid)
		{
			tvid = inputtvid;
			if (!DORDATORReleaseMode.Ins.IsRelease)
			{
				EventMgr.TriggerEvent (EventMgr.OnYKDebugVideoInforChange, instance);
			}

		}

		public void SetInteractMode(IVG.Protocol.IXVAFENInteractMode mode)
		{
			interactmode = mode;
			if (!DORDATORReleaseMode.Ins.IsRelease)
			{
				EventMgr.TriggerEvent (EventMgr.OnYKDebugVideoInforChange, instance);
			}
		}

		public void SetXValueString(string str)
		{
			xvalue = str;
			if (!DORDATORReleaseMode.Ins.IsRelease)
			{
				EventMgr.TriggerEvent (EventMgr.OnYKDebugVideoInforChange, instance);
			}
		}

	}


}//end namespace ValleTra
