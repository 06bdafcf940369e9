/*
 * Drives the console button that plays the guide video. Refresh enables it from the source's
 * play-guide flag, and a click logs a statistic with the guide id, then asks the source to play.
 * The enabled state also shows in the button Image's alpha.
 */
using ValleTra;
using ValleTra.YKUI;
using UnityEngine;

namespace ValleTra.VideoModule
{
	public class PlayGuideController : IFunctionController
	{
		private IVideoPlayGuideSource mSource;
		
		private bool _interactable = true;

		public bool Interactable
		{
			set
			{
				_interactable = value;
				Refresh();
			}
			get { return _interactable; }
		}

		public void OnInit()
		{
		}

		public void BindSource(IFunctionSource source)
		{
			mSource = source as IVideoPlayGuideSource;
		}

		public bool IfShowPlayGuideSwitchButton()
		{
			if (mSource == null)
			{
				return false;
			}
			return mSource.IfShowPlayGuideSwitchButton();
		}

		private YK_BtnConsoleWidget mBtn;

		public void BindUI(YK_BaseConsoleWidget ui)
		{
			this.mBtn = ui as YK_BtnConsoleWidget;
			mBtn.InitWidget(0, 0, true);
			this.mBtn.onBtnClick = OnBtnClick;
		}

		public void ShutDown()
		{
			mSource = null;
		}

		/// <summary>
		/// White at 0.6 alpha when enabled, 0.2 when disabled. The button must have an Image
		/// component on its own object.
		/// </summary>
		public void EnableButton(bool enable)
		{
			this.mBtn.EnableBtn(enable);
			Color col = new Color(1f, 1f, 1f, enable ? 0.6f : 0.2f);
			mBtn.GetComponent<UnityEngine.UI.Image>().color = col;
		}
		
		private void OnBtnClick(YK_BtnConsoleWidget widget, object obj)
		{
			if (mSource == null)
			{
				return;
			}

			// The guide id is a string from the source and goes to the statistic unchanged, before
			// PlayGuideVideo is called.
			string qpId = mSource.CurVideoGuideQpId();
			YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsolePlayControlWithIVG(YKVideoPlayStatistic.ConsoleWidgetType.catFristVideo, qpId, "play_control");
			mSource.PlayGuideVideo();

		}

		/// <summary>
		/// Does nothing without a source; otherwise logs the flag and applies it.
		/// </summary>
		public void Refresh()
		{
			if (mSource == null)
			{
				return;
			}
			
			DordatorLog.LogInfo("[mira] PlayGuideController mSource.IfEnablePlayGuideControl():" + mSource.IfEnablePlayGuideControl());
			EnableButton(mSource.IfEnablePlayGuideControl());
		}
	}
}
