/*
 * Drives the playback progress bar. It binds to an IProgressSource, copies its duration and
 * position into the slider and the time labels, and turns slider hover, drag, click and swipe into
 * seek requests sent back to the source. The source's VideoLiveType sets the mode: LiveNormal and
 * LiveReplay count as live, Normal and LiveReplay count as seekable, and a null source counts as
 * LiveNormal. In LiveReplay, seeking is capped at the source's available progress fraction. The
 * expected order is BindSource, then InitProgressWidget to wire the slider, then
 * RefreshVideoProgressType whenever the type changes, then Refresh or OnVideoProgressChanged as
 * playback advances.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using ValleTra.VideoModule;
using DG.Tweening;
using ValleTra.YKUI;


namespace ValleTra
{
	/// <summary>
	/// 播放进度条
	/// </summary>
	public class YK_ProgressWidget : YK_BaseConsoleWidget, IFunctionController
	{
		private IProgressSource mSource = null;
		
		public YKControl_SliderBar m_slider;

		public Text m_begin;
		public Text m_end;

		public Image m_headerMark;
		public Image m_tailerMark;

		public bool IsLiveMode
		{
			get
			{
				// A null source falls back to LiveNormal, which makes IsLiveMode true and
				// IsCanBackPlay false.
				int liveType = (int)(mSource == null ? brariVio.VideoLiveType.LiveNormal : mSource.GetProgressType());
				if (liveType == (int)brariVio.VideoLiveType.LiveNormal ||
					     liveType == (int)brariVio.VideoLiveType.LiveReplay)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			set
			{
				
			}
		}

		/// <summary>
		/// By type: Normal gives not live and seekable; LiveNormal gives live and not seekable;
		/// LiveReplay gives both; any other type gives neither.
		/// </summary>
		public bool IsCanBackPlay
		{
			get
			{
				int liveType = (int)(mSource == null ? brariVio.VideoLiveType.LiveNormal : mSource.GetProgressType());
				if (liveType == (int)brariVio.VideoLiveType.Normal ||
					     liveType == (int)brariVio.VideoLiveType.LiveReplay)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			set
			{

			}
		}

		/// <summary>
		/// Reads its state from the slider. Setting it to false also hides the drag tip before the
		/// slider is disabled.
		/// </summary>
		public bool EnableInput
		{
			get
			{
				return m_slider.EnabledButton;
			}
			set
			{
				if(!value)
				{
					ShowProgressTip(false);
				}	
				m_slider.EnableMenuButton(value);	
			}
		}
		#region 时移直播

		/// <summary>
		/// -1 means not yet captured. _OnOver fills these from the source on hover, and
		/// OnSliderHoverOut resets them to -1.
		/// </summary>
		private int mDuration = -1;
		private int mStartPosition = -1;

		// for liveevent begin.
		[Header("## 直播相关界面 ##")]
		public List<MaskableGraphic> mLiveShowingGraphics;

		[Header("## 点播/可回看 相关界面 ##")]
		public List<MaskableGraphic> mVodShowingGraphics;
		public List<Collider> mVodEnableCollider;
		#endregion

		#region 内存缓存区域时移伪回看
		//伪回看
		public RectTransform CacheRectTransform;
		public Image CursorIcon;
		private float  _min = 175f;
		private float _max = 340f;
		private float _time = 0.3f;
		#endregion

		/// <summary>
		/// mCurProgress is the last hovered fraction from 0 to 1. mCurAvailableProgress is only
		/// refreshed by getProgressAvailable, and only in LiveReplay.
		/// </summary>
		private float mCurProgress;
		private float mCurAvailableProgress;

		//drag and show
		public Text m_dragText;
		public Image m_dragIcon;
		public List<MaskableGraphic> mDragGraphics;
		public RectTransform m_dragTextBg;
		public GameObject m_dragTips;
		private RectTransform m_dragIconRect;

		#region 环形走马灯
		/// <summary>
		/// 环形走马灯
		/// </summary>
		 public CirculateText circulateText;
		#endregion
		#region 控制条焦点
		private bool m_focused;
		public bool Focused
		{
			get
			{
				return m_focused;
			}
		}
		#endregion

		#region IFunctionController

		public void BindSource(IFunctionSource source)
		{
			// Because of the `as` cast, a source that is not an IProgressSource binds as null.
			mSource = source as IProgressSource;
		}

		public void ShutDown()
		{
			BindSource (null);
		}

		public void BindUI(YK_BaseConsoleWidget uiWidget)
		{
			
		}

		#endregion


		///////////////////////////// State ///////////////////////////////

		void Start()
		{
			// 设置默认的时间指针图标
			ScriptManager.GetInstance().ResMgr.LoadSprite("yk_common", "consoleIconCursor", delegate(UnityEngine.Object ps)
				{
					// Loads the two cursor sprites that OnSliderHoverMovingCallBack switches
					// between: the normal cursor, and the one shown when a LiveReplay hover goes
					// past the available range.
					if(ps != null)
					{
						_normalSprite = ps as Sprite;
					}
				});
			ScriptManager.GetInstance().ResMgr.LoadSprite("yk_common", "signInRefresh", delegate(UnityEngine.Object ps)
				{
					if(ps != null)
					{
						_noRefreshSprite = ps as Sprite;
					}
				});
		}
		
		private Tween _hidetext;
		private Sprite _normalSprite;
		private Sprite _noRefreshSprite;

		public void InitProgressWidget()
		{
			// The callbacks are given in this order: click, hover enter, hover move, hover out,
			// long drag, long-drag release, swipe.
			m_slider.SetCallback( OnSliderChangeClicked, OnSliderHoverCallBack, OnSliderHoverMovingCallBack, OnSliderHoverOut,
				OnLongDrag, OnLongDragOver, OnSliderSwipe);  // 长按进度条计算
			
			m_slider.ResetSliderBar();

			//do not set it as false, because we need to locate the text anchor position
			m_dragTips.SetActive(true);
			ShowProgressTip(false);

			m_dragIconRect = m_dragIcon.GetComponent<RectTransform>();
		}

		private ValleTra.YKUI.YKVideoPlayPageData _pageData;
		private ValleTra.YKUI.YKVideoPlayPageData PageData
		{
			get
			{
				if(_pageData == null)
				{
					// Fetched once on first use and kept for later calls.
					_pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;

				}

				return _pageData;
			}
		}

		public void RefreshVideoProgressType()
		{
			if (null != mSource)
			{
				// The widgets are hidden first and shown again further down only for seekable
				// types.
				m_slider.ShowWidgets(false);

				bool isLive = false;
				bool isVODBack = false;

				brariVio.VideoLiveType mType = mSource.GetProgressType();
				DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorConsoleUI, "VideoProgressType=" + mType.ToString());

				isLive = mType == brariVio.VideoLiveType.LiveReplay || mType == brariVio.VideoLiveType.LiveNormal;
				isVODBack = mType == brariVio.VideoLiveType.LiveReplay
					|| mType == brariVio.VideoLiveType.Normal;

				foreach (var x in mLiveShowingGraphics)
				{
					x.enabled = isLive;
				}
				foreach (var x in mVodShowingGraphics)
				{
					x.enabled = isVODBack;
				}
				foreach (var x in mVodEnableCollider)
				{
					x.enabled = isVODBack;
				}
						

				if (!isVODBack)
				{
					m_slider.DisableWidgets();
				}
				else
				{
					m_slider.ShowWidgets(true);
				}

				// Input requires both the source's permission and a seekable type, so LiveNormal
				// always ends with input off.
				EnableInput = mSource.IfEnableProgressBarControl() && isVODBack;

				DordatorLog.LogDebug(YKDebugLogPrefix.s_refactorConsoleUI, "RefreshVideoProgressType EnableInput = " + EnableInput);

				string prefix = string.Empty;
				if (mType == brariVio.VideoLiveType.LiveReplay)
				{
					// Each prefix is a format string whose {0} receives the video title. For
					// LiveReplay, the label depends on the page's IsReplayBackLive flag.
					prefix = PageData.IsReplayBackLive ? "<color=#FF7578FF>【回放】</color>{0}" : "<color=#FF7578FF>【直播】</color>{0}";
				}
				else if (mType == brariVio.VideoLiveType.LiveNormal)
				{
					prefix = "<color=#FF7578FF>【直播】</color>{0}";
				}
				else if (mType == brariVio.VideoLiveType.Normal)
				{
					prefix = "{0}";
				}
				else
				{
					prefix = "{0}";
				}

				SetTitle(prefix);
			}
			else
			{
				DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorConsoleUI, "RefreshVideoProgressType mSource is null And EnableInput = false");
				EnableInput = false;
			}
		}

		/// <summary>
		/// The prefix must contain {0}; without it the title would not appear in the text.
		/// </summary>
		private void SetTitle(string prefix)
		{
			// 设置视频标题
			if(PageData.CurVideoWhereSourceType == VideoWhereSourceType.PeripheralVideo)
			{
				circulateText.SetText(string.Format(prefix, PageData.GetPeripheralVideoTitle));
			}
			else
			{
				circulateText.SetText(string.Format(prefix, PageData.GetDetailVideoTitle));
			}
		
		}

		void OnLongDrag(YKControl_SliderBar slider, float value)
		{
			if(!EnableInput)
			{
				return;
			}
			// Dragging is ignored in pure live mode. In LiveReplay, a drag past the available
			// range stops here, before the thumb moves.
			if (IsLiveMode && !IsCanBackPlay)
			{
				return;
			}
			if (IsLiveMode && IsCanBackPlay && value > mCurAvailableProgress)
			{
				return;
			}

			m_focused = true;
			// Reuses the hover-move path to update mCurProgress and the time tip, then moves the
			// thumb.
			OnSliderHoverMovingCallBack(slider, value);

			slider.UpdateProgress(value);
		}

		void OnLongDragOver(YKControl_SliderBar slider, float value)
		{		
			if(!EnableInput)
			{
				return;
			}

			// Releasing a long drag commits the seek through the same path as a click.
			OnSliderChangeClicked(slider, value);
		}

		void OnSliderChangeClicked(YKControl_SliderBar bar, float progress)
		{
			if(!EnableInput)
			{
				return;
			}

			m_focused = true;
			// RealUpdateProgress seeks to mCurProgress, the value stored by the last hover move,
			// while the bar is drawn at the click's progress.
			RealUpdateProgress(bar, progress);

			//打点
			ValleTra.YKUI.YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsolePlayControl(YKUI.YKVideoPlayStatistic.ConsoleWidgetType.playBar);

		}

		private void RealUpdateProgress(YKControl_SliderBar bar, float progress)
		{
			if (IsLiveMode && !IsCanBackPlay)
			{
				return;
			}

			// Clamp example: with 0.7 available and a hover at 0.9, the seek goes to 0.7.
			if (IsLiveMode && IsCanBackPlay && mCurProgress > mCurAvailableProgress)
			{
				mCurProgress = mCurAvailableProgress;
			}

			if (null != mSource)
			{
				mSource.OnSelectProgress(mCurProgress);
			}

			bar.UpdateProgress(progress);
		}

		void OnSliderHoverOut(YKControl_SliderBar bar, float progress)
		{
			m_focused = false;

			ShowProgressTip(false);
			// Resetting lets the next hover read the duration again through _OnOver.
			mDuration = -1;
			mStartPosition = -1;
		}

		#region slide
		void OnSliderSwipe(YKControl_SliderBar bar, VRStandardAssets.Utils.VRInput.SwipeDirection direction)
		{
			if (!EnableInput)
			{
				return;
			}

			if (null != mSource)
			{
				// The source decides how far each swipe direction moves playback.
				mSource.OnSwipeProgress(direction);
			}
		}
		#endregion



		/// <summary>
		/// 触发进度条内容显示
		/// </summary>
		/// <param name="bar"></param>
		/// <param name="progress"></param>
		public void OnSliderHoverCallBack(YKControl_SliderBar bar, float progress)
		{
			if (!EnableInput)
			{
				return;
			}

			m_focused = true;
			// Captures duration and start position so the hover-move tip can show times.
			_OnOver();
		}

		/// <summary>
		/// 展示进度条内容
		/// </summary>
		/// <param name="bar"></param>
		/// <param name="progress"></param>
		private void OnSliderHoverMovingCallBack(YKControl_SliderBar bar, float progress)
		{
			if (!EnableInput)
			{
				return;
			}

			mCurProgress = progress;
			float AvailableProgress = mSource.GetAvailableProgress();
            if (CursorIcon)
            {
            	brariVio.VideoLiveType mType = mSource.GetProgressType();
	            // The sprite is swapped only when its name differs, so it is not reassigned on
	            // every move.
	            if (mType == brariVio.VideoLiveType.LiveReplay && mCurProgress > AvailableProgress)
	            {
	            	if(CursorIcon.sprite.name != _noRefreshSprite.name)
	            	{
	            		CursorIcon.sprite = _noRefreshSprite;
	            	}
	            }else
	            {
	            	if(CursorIcon.sprite.name != _normalSprite.name)
	            	{
	            		CursorIcon.sprite = _normalSprite;
	            	}
	            }
            }

			bool iscanshow = true;

			//直播带回退区域，超出边界则拒绝拖拽 --临界查验
			if (IsLiveMode && IsCanBackPlay && mCurProgress >= mCurAvailableProgress)
			{
				iscanshow = false;
			}
			this.ShowProgressTip(iscanshow);

			// 点播可以响应拖拽
			if (iscanshow)
			{
				// A non-negative mDuration means it was already captured; otherwise _OnOver tries
				// to capture it, and the tip text updates only if that succeeds.
				if (mDuration >= 0 || _OnOver())
				{
					// The fraction is cut to two decimals, so 0.4567 becomes 0.45. With a 600000
					// ms duration, the tip then shows 270000 ms.
					float progressDouble = ((int)(mCurProgress * 100)) * 0.01f;
					int value = (int)(mDuration * progressDouble);

					m_dragText.text = YK_VideoMoudleTools.GetTimeText(value);

					Vector2 size = m_dragTextBg.sizeDelta;
					// 3600000 ms is one hour; longer times need the wider background for the hour
					// field.
					if (value >= 3600000)
					{
						size.x = 60;		
					}
					else
					{
						size.x = 45;		
					}
					m_dragTextBg.sizeDelta = size;

					// The icon is anchored at the slider's centre, so x = TotalWidth × (p − 0.5).
					// For example, p = 0 places it at the left edge, −TotalWidth/2.
					m_dragIconRect.anchoredPosition = new Vector3(m_slider.TotalWidth * (mCurProgress - 0.5f), 
						m_dragIconRect.localPosition.y, m_dragIconRect.localPosition.z);
				}
			}
		}

		private bool _OnOver()
		{
			if (!EnableInput)
			{
				return false;
			}

			if (null != mSource)
			{
				// Only a positive duration counts. Otherwise it returns false and mDuration stays
				// -1.
				if (mSource.GetVideoDuration() > 0)
				{
					//播点击音效
					AudioManager.Instance().PlayOnOver();

					mDuration = mSource.GetVideoDuration();
					mStartPosition = mSource.GetCurrentPosition();

					// In LiveReplay the tip is not shown here; the hover-move callback decides
					// after checking the available range.
					if (!IsLiveMode || !IsCanBackPlay)
					{
						ShowProgressTip(true);
					}

					return true;
				}
			}

			return false;
		}

		public void ShowProgressTip(bool isShow)
		{
			foreach (var item in this.mDragGraphics)
			{
				item.enabled = isShow;
			}
		}

		/// <summary>
		/// 对外暴露的刷新接口
		/// </summary>
		public void Refresh()
		{
			RefreshHeaderAndTailerMark();
			m_slider.ResetSliderBar();
			OnVideoProgressChanged();

			// EnableInput is set only when it differs from the source, because setting it to false
			// also hides the tip.
			if(null != mSource  && (EnableInput != mSource.IfEnableProgressBarControl()))
			{
				EnableInput = mSource.IfEnableProgressBarControl();
			}
		}
		
		public void RefreshHeaderAndTailerMark()
		{
			if (null == mSource)
			{
				m_headerMark.enabled = false;
				m_tailerMark.enabled = false;
				return;
			}

			// 直播时没有
			if (IsLiveMode)
			{
				m_headerMark.enabled = false;
				m_tailerMark.enabled = false;
				return;
			}

			// 获取片头尾数据显示
			long heaterTime = mSource.GetHeaderTime();
			long tailerTime = mSource.GetTailerTime();
			long duration = mSource.GetVideoDuration();
			// All three being zero is taken as no header or tailer data.
			if (heaterTime == 0 && tailerTime == 0 && duration == 0)
			{
				m_headerMark.enabled = false;
				m_tailerMark.enabled = false;
				return;
			}

			DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorConsoleUI, string.Format("Header={0},Tailer={1},duration={2}",heaterTime,
				tailerTime, duration));

			// Both 0 and -1 mean no marker. For example, a header at 90000 in 1800000 gives 0.05,
			// so the marker sits at TotalWidth × −0.45.
			if (heaterTime != 0 && duration != 0 && heaterTime != -1)
			{
				m_headerMark.enabled = true;

				float percent_o = heaterTime / (duration * 1.0f);

				RectTransform header_rect = m_headerMark.GetComponent<RectTransform>();

				header_rect.anchoredPosition = new Vector3(m_slider.TotalWidth * (percent_o - 0.5f), 
					header_rect.localPosition.y, header_rect.localPosition.z);
			}
			else
			{
				m_headerMark.enabled = false;
			}

			if (tailerTime != 0 && duration != 0 && tailerTime != -1)
			{
				m_tailerMark.enabled = true;

				float percent_o = tailerTime / (duration * 1.0f);

				RectTransform tailer_rect = m_tailerMark.GetComponent<RectTransform>();

				tailer_rect.anchoredPosition = new Vector3(m_slider.TotalWidth * (percent_o - 0.5f), 
					tailer_rect.localPosition.y, tailer_rect.localPosition.z);
			}
			else
			{
				m_tailerMark.enabled = false;
			}
		}

		#region Vod Graphic area update
		/// <summary>
		/// Vod视频进度刷新
		/// 1.设置进度条进度
		/// 2.设置当前进度时间
		/// </summary>
		public void OnVideoProgressChanged()
		{
			if (null != mSource)
			{
				int mVideoDuration = mSource.GetVideoDuration();
				int mVideoPlayProgressMs = mSource.GetCurrentPosition();
				DordatorLog.LogDebug(YKDebugLogPrefix.s_refactorConsoleUI, string.Format("duration:{0},currentPosition:{1},GetAvailableProgress:{2}",
					mVideoDuration,mVideoPlayProgressMs, mSource.GetAvailableProgress()));

				// The slider is not moved while the user holds a LongClick, so the drag position
				// is not overwritten; the labels below still update.
				if (mVideoDuration >= 0 && mVideoPlayProgressMs >=0 && m_slider.SliderStatus != YKControl_SliderBar.Status.LongClick)
				{
					//进度，
					UpdatePlayProgress(mVideoDuration, mVideoPlayProgressMs);
				}

				m_end.text = YK_VideoMoudleTools.GetTimeText(mVideoDuration);
				m_begin.text = YK_VideoMoudleTools.GetTimeText(mVideoPlayProgressMs);

				float mApAvailablePlayVideoDurationProgress = mSource.GetAvailableProgress();
                if (CacheRectTransform)
                {
                	float progress = mApAvailablePlayVideoDurationProgress;
					// The cache bar spans 290 units at full availability; for example, 0.5 gives a
					// width of 145.
					CacheRectTransform.sizeDelta = new Vector2(290 * progress, CacheRectTransform.sizeDelta.y);
                }
			}
		}

		private void UpdatePlayProgress(int duration, int currentPosition)
		{
			if (IsLiveMode && !IsCanBackPlay)
			{
				// In pure live mode the duration becomes 0, which puts the slider at 0 and the end
				// label at zero time.
				duration = 0;
			}

			// getProgressAvailable also refreshes mCurAvailableProgress, which the drag and click
			// checks read; UpdateProgressSlider only logs the available value.
			UpdateProgressSlider(getProgressAvailable(), getProgress(duration, currentPosition));

			// The text refreshes when a new second starts or when the position jumps more than
			// 1000 ms ahead. For example, going from 4900 to 5100 crosses from second 4 to second
			// 5. A backward seek also changes the second.
			if (currentPosition - mVideoTimingPositionLastUpdateText > 1000
					|| currentPosition / 1000 != mVideoTimingPositionLastUpdateText / 1000)
			{
				m_end.text = YK_VideoMoudleTools.GetTimeText(duration);
				m_begin.text = YK_VideoMoudleTools.GetTimeText(currentPosition);
				mVideoTimingPositionLastUpdateText = currentPosition;
			}
		}

		private int mVideoTimingPositionLastUpdateText = 0;

		/// <summary>
		/// 更新进度条显示
		/// </summary>
		/// <param name="progressAvailable"></param>
		/// <param name="progress"></param>
		private void UpdateProgressSlider(float progressAvailable, float progress)
		{
			DordatorLog.LogInfo("[luo]progressAvailable:" + progressAvailable);
			DordatorLog.LogInfo("[luo]progress:" + progress);

			m_slider.UpdateProgress(progress);
		}

		private float getProgressAvailable()
		{
			if (IsLiveMode && IsCanBackPlay)
			{
				float progressAvailable = 0f;
				if (null != mSource)
				{
					progressAvailable = mSource.GetAvailableProgress();
				}

				mCurAvailableProgress = progressAvailable;

				return progressAvailable;
			}
			else
			{
				return 0.0f;
			}
		}

		private static float getProgress(int duration, int currentPosition)
		{
			// For example, 30000 of 120000 gives 0.25. A zero duration gives 0, and values above 1
			// are capped at 1.
			float progress = duration > 0
					? (float)currentPosition / duration
					: 0f;
			progress = progress > 1 ? 1 : progress;

			return progress;
		}

		#endregion
	}
}
