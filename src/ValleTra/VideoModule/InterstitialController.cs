/*
 * Drives the console button that asks the source to return to the major video. Refresh enables the
 * button from the source's interstitial-control flag, but while Interactable is false it disables
 * the button and dims the optional play icon. A click logs a statistic with the current video id
 * from the play-page data, then calls the source.
 */
using ValleTra;
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.VideoModule
{
	public class InterstitialController : IFunctionController
	{
		private IVideoInterstitialSource mSource;

		private bool _interactable = true;

		/// <summary>
		/// The setter refreshes even when the value is unchanged.
		/// </summary>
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
			mSource = source as IVideoInterstitialSource;
		}

		public bool IfShowInterstitialSwitchButton()
		{
			if (mSource == null)
			{
				return false;
			}
			return mSource.IfShowInterstitialSwitchButton();
		}

		private YK_BtnConsoleWidget mBtn;
		private Image mPlayIcon;

		public void BindUI(YK_BaseConsoleWidget ui)
		{
			this.mBtn = ui as YK_BtnConsoleWidget;
			mBtn.InitWidget(0, 0, true);
			this.mBtn.onBtnClick = OnClickReturnMajorVideo;

		}

		/// <summary>
		/// Only UpdateIconDisable uses playIcon. It checks for null, so the one-argument BindUI
		/// also works.
		/// </summary>
		public void BindUI(YK_BaseConsoleWidget ui, Image playIcon)
		{
			BindUI(ui);
			this.mPlayIcon = playIcon;
		}

		public void ShutDown()
		{
			mSource = null;
		}

		public void EnableButton(bool enable)
		{
			this.mBtn.EnableBtn(enable);
		}

		private void OnClickReturnMajorVideo(YK_BtnConsoleWidget widget, object obj)
		{
			if (mSource == null)
			{
				return;
			}

			// The page data is cast and used directly, so play-page data must exist whenever the
			// button is clicked.
			YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
			long curId = pageData.CurVideoDataProvider.GetCurrentVideoQpId;
			YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsolePlayControlWithIVG(YKVideoPlayStatistic.ConsoleWidgetType.hdSdBack, curId.ToString(), "play_control");

			mSource.TryReturnMajorVideo();
		}
		
		public bool IsVip
		{
			get
			{
				return Passport.PassportUtil.IsVipUser();
			}
		}

		public bool IsLogin
		{
			get
			{
				return VRServiceManager.GetLoginService().IsLogin();
			}
		}

		public void Refresh()
		{
			if (mSource == null)
			{
				return;
			}

			// This return skips the log and the source's flag, so the button stays disabled until
			// Interactable is set back to true.
			if (!_interactable)
			{
				EnableButton(false);
				UpdateIconDisable();
				return;
			}
			
			DordatorLog.LogInfo("[mira] InterstitialController mSource.IfEnableInterstitialControl():" + mSource.IfEnableInterstitialControl());
			EnableButton(mSource.IfEnableInterstitialControl());
		}
		
		private void UpdateIconDisable()
		{
			Color gr = new Color(1f, 1f, 1f, 0.15f);
			if (mPlayIcon != null)
			{
				mPlayIcon.color = gr;
			}		}
	}
}
