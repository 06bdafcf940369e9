/*
 * Shows the paging guide overlay only when PrefsManager's GetIsFirstEnterSelectFilm returns true.
 * It hides the overlay while a scroll runs and brings it back when the scroll ends, and OnHide
 * always hides it.
 */
using UnityEngine;

namespace ValleTra.YKUI
{
	public class SelectFilmGuideCtrl : YKBaseView
	{
		public string StatisticsWidgetName
		{
			get
			{
				return string.Empty;
			}
		}

		public override void OnCreate()
		{
		}

		public override void OnShow(ViewData data)
		{
			if (PrefsManager.GetInstance.GetIsFirstEnterSelectFilm())
			{
				this.viewGameobject.SetActive(true);
			}
		}

		public override void OnHide()
		{
			this.viewGameobject.SetActive(false);
		}

		public override void OnMessage(UIMessageData messageData)
		{
			if (this.ViewStatus != ViewStatus.Show)
			{
				return;
			}
			// The flag is read on each message, so once it turns false, scroll messages stop
			// toggling the overlay.
			if (!PrefsManager.GetInstance.GetIsFirstEnterSelectFilm())
			{
				return;
			}
			if (messageData.messageKey == MessageKey.ScrollBegin)
			{
				this.viewGameobject.SetActive(false);
			}
			else if (messageData.messageKey == MessageKey.ScrollEnd)
			{
				this.viewGameobject.SetActive(true);
			}
		}

		public override string AbName
		{
			get
			{
				return "yk_selectFilmGuide";
			}
		}

		public override string AssetName
		{
			get
			{
				return "guidePaging";
			}
		}
	}
}
