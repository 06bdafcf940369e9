/*
 * Holds serializable state for two buy-dialog layouts, one with two buttons and one with three, on
 * top of shared fields for the video, the tips text and a button-status string. Each subclass
 * pairs an int array of button codes with a same-length array of button texts, then formats both
 * into a multi-line debug string by casting each code to AuthenExecuteType. ResetStatus rewrites
 * only the button-status string.
 */
using System;
using UnityEngine;
using System.Text;

namespace ValleTra.VideoModule
{
	[Serializable]
	public abstract class CommonBuyDialogStatus
	{
		public long mQpId = 0;
	    public bool mIsSport = false;
        public bool mIsLive = false;
        public IVG.Protocol.IXVAFENInteractMode mInteractiveMode;
        [SerializeField]
		public AuthVideoVipType mVideoAuthVipType;

		[SerializeField]
		public string mBtnStatus = "1_1_1";
		[SerializeField]
		public string mMainTips = string.Empty;
		[SerializeField]
		public string mNode = string.Empty;
		public string mPosterURL = string.Empty;
		public string mVideoName = string.Empty;
		public abstract void ResetStatus();
		public virtual string GetDebugString()
		{
			return string.Empty;
		}
	}

	[Serializable]
	public class FixedBarBuyDialogStatus : CommonBuyDialogStatus
	{
		/// <summary>
		/// Index i of _button goes with index i of _buttonText; GetDebugString reads indices 0 and
		/// 1 of both, so each array needs at least two entries.
		/// </summary>
		[SerializeField]
		public int[] _button = new int[2];
		[SerializeField]
		public string[] _buttonText = new string[]{ string.Empty,string.Empty };

		public override string GetDebugString()
		{
			StringBuilder s = new StringBuilder();
			s.AppendFormat("\n Node={0} \n FixedBarBuyDialogStatus mMainTips={1} \n BtnStatus={2} \n PosterMark={3} \n btn1={4} \n btn1Tips={5} \n btn2={6} \n btn2Tips={7} \n Name={8} \n QpId={9} \n",
				mNode,mMainTips,mBtnStatus,mVideoAuthVipType.ToString(),((AuthenExecuteType)_button[0]).ToString(),_buttonText[0],((AuthenExecuteType)_button[1]).ToString(),_buttonText[1],mVideoName,mQpId);
			return s.ToString();
		}

		/// <summary>
		/// Resets only mBtnStatus; tips, node, buttons and texts keep their values.
		/// </summary>
		public override void ResetStatus()
		{
			mBtnStatus = "0_0";
		}
	}

	[Serializable]
	public class FixedScreenBuyDialogStatus : CommonBuyDialogStatus 
	{
		[SerializeField]
		public int[] _button = new int[3];
		[SerializeField]
		public string[] _buttonText = new string[]{ string.Empty,string.Empty,string.Empty };
		public bool mShowSportTips = true;

		/// <summary>
		/// Unlike the bar version, reads indices 0 to 2 of both arrays and leaves the name and QpId
		/// out of the output.
		/// </summary>
		public override string GetDebugString()
		{
			StringBuilder s = new StringBuilder();
			s.AppendFormat("\n Node={0} \n FixedScreenBuyDialogStatus \n mMainTips={1} \n BtnStatus={2} \n PosterMark={3} \n btn1={4} \n btn1Tips={5} \n btn2={6} \n btn2Tips={7} \n btn3={8} \n btn3Tips={9}",
				mNode,mMainTips,mBtnStatus,mVideoAuthVipType.ToString(),((AuthenExecuteType)_button[0]).ToString(),_buttonText[0],((AuthenExecuteType)_button[1]).ToString(),_buttonText[1],((AuthenExecuteType)_button[2]).ToString(),_buttonText[2]);
			return s.ToString();
		}

		public override void ResetStatus()
		{
			mBtnStatus = "0_0_0";
		}
	}
}
