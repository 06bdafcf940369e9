/*
 * Drives the replay console button. Refresh enables it from the source's play-again flag, and a
 * click logs a replay statistic with the current play id, then asks the source to replay. The
 * button's enabled state also shows in its Image alpha.
 */
using ValleTra;
using ValleTra.YKUI;
using UnityEngine;

namespace ValleTra.VideoModule
{
	public class PlayAgainController : IFunctionController
	{
		private IVideoPlayAgainSource mSource;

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
			mSource = source as IVideoPlayAgainSource;
		}

		public bool IfShowPlayAgainSwitchButton()
		{
			if (mSource == null)
			{
				return false;
			}
			return mSource.IfShowPlayAgainSwitchButton();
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
		/// Enabled gives white at 0.6 alpha, disabled gives 0.2. The button needs an Image
		/// component on its own game object.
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

			// The id is read and logged before PlayAgainVideo runs.
			string Id = mSource.CurPlayTvId().ToString();
			YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsolePlayControlWithIVG(YKVideoPlayStatistic.ConsoleWidgetType.catReplay, Id, "play_control");
			mSource.PlayAgainVideo();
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
			
			DordatorLog.LogInfo("[mira] PlayAgainController mSource.IfEnablePlayAgainControl():" + mSource.IfEnablePlayAgainControl());
			EnableButton(mSource.IfEnablePlayAgainControl());
		}
	}
}
