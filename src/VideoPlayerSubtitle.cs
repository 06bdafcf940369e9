/*
 * Shows timed subtitle text for every video type except NormalPanorama, listening on the same two
 * message-service keys as VideoPlayerPanoSubtitle. Lifecycle messages arm the subtitle root on
 * Start and reset it through Clear on Stop. OnGotSubtitle payloads feed SetSubtitles, which shows
 * a line and restarts a 20 second countdown that Update uses to hide it. Screen changes place the
 * root at the 2D screen's bottom and scale PanelObj with the screen width. ConvertTo2D switches
 * the canvas between a centred, tinted layout and its saved default.
 */
using System;
using System.Security;
using Eppy;
using brariVio;
using Mono.Xml;
using ValleTra;
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;

public class VideoPlayerSubtitle : SingletonMono<VideoPlayerSubtitle>
{
	public RectTransform Canvas1RectTransform;

	public Text CanvasText1;

	/// <summary>
	/// This transform is what DORDATORVideoScreenChanged scales with the screen width.
	/// </summary>
	public Transform PanelObj;

	public Transform SubtitleRoot;

	private GameObject Canvas1GameObject;

	private float MinWidth = 1782f;

	private float WidthSpace = 1188f;

	private readonly string[] _testStrs = new string[]
	{
		"绝不像攀援的凌霄花",
		"借你的高枝炫耀自己",
		"我必须是你近旁的一株木棉",
		"绝不学痴情的鸟儿",
		"为绿荫重复单调的歌曲",
		"也不止像泉源",
		"常年送来清凉的慰藉",
		"根，紧握在地下",
		"叶，相触在云里",
		"作为树的形象和你站在一起——",
		"致橡树！"
	};

	private bool _isNeedSubtitle = true;

	private float _t = 2f;

	private float _testtime = 1f;

	private void Start()
	{
		this.Canvas1RectTransform.GetComponent<Canvas>().enabled = true;
		this.Canvas1GameObject = this.Canvas1RectTransform.gameObject;
		VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DORDATORVideoScreenChanged, new MessageService.MessageReceiver(this.DORDATORVideoScreenChanged));
		VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, new MessageService.MessageReceiver(this.OnDORDATORVideoInfoChanged));
		// Saved before anything moves the canvas, because ConvertTo2D(false) restores exactly this
		// position.
		this._canvas1PosDefault = this.Canvas1RectTransform.localPosition;
		// Starts idle: flags false, root inactive and canvas hidden until a Start message arrives.
		this.Clear();
	}

	private void OnDestroy()
	{
		// Removes the same key and handler pairs that Start registered.
		VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DORDATORVideoScreenChanged, new MessageService.MessageReceiver(this.DORDATORVideoScreenChanged));
		VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, new MessageService.MessageReceiver(this.OnDORDATORVideoInfoChanged));
	}

	private Vector3 _screenSize = Vector3.zero;

	private Vector3 _textScale = Vector3.zero;

	private Vector2 _sizeDelta = Vector2.zero;

	private SecurityParser _securityParser = new SecurityParser();

	/// <summary>
	/// Counts down only while CanvasText1 exists, subtitles are wanted and playback has started;
	/// otherwise the remaining time is left unchanged.
	/// </summary>
	private void Update()
	{
		if (!this.CanvasText1)
		{
			return;
		}
		if (!this._isNeedSubtitle)
		{
			return;
		}
		if (!this._isPlaying)
		{
			return;
		}
		if (this._subtitlesTime > 0f)
		{
			this._subtitlesTime -= Time.deltaTime;
			// Example: 0.05 s left and a 0.1 s frame bring the timer to -0.05 and the line hides;
			// the timer stays there until SetSubtitles sets it again.
			if (this._subtitlesTime <= 0f)
			{
				this.HideSubtitles();
			}
		}
	}

	/// <summary>
	/// Moves SubtitleRoot to the screen's bottom point while keeping its z, and gives the canvas
	/// the screen width at its current height.
	/// </summary>
	private void DORDATORVideoScreenChanged(object msg)
	{
		YKVideoPlayPageData ykvideoPlayPageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
		ValleTra.VideoModule.Video2DScreenSizeData video2DScreenScreenWidthAndHeightAndPosition = ykvideoPlayPageData.GetVideo2DScreenScreenWidthAndHeightAndPosition;
		this._screenSize.Set(video2DScreenScreenWidthAndHeightAndPosition.bottom.x, video2DScreenScreenWidthAndHeightAndPosition.bottom.y, this.SubtitleRoot.position.z);
		this.SubtitleRoot.position = this._screenSize;
		this._sizeDelta.Set(video2DScreenScreenWidthAndHeightAndPosition.width, this.Canvas1RectTransform.sizeDelta.y);
		this.Canvas1RectTransform.sizeDelta = this._sizeDelta;
		// Width 1782 gives scale 3.5, and each further 1188 units adds 1: width 2970 gives 4.5,
		// and width 594 gives 2.5.
		float textScale = (video2DScreenScreenWidthAndHeightAndPosition.width - this.MinWidth) / this.WidthSpace + 3.5f;
		this._textScale.Set(textScale, textScale, textScale);
		this.PanelObj.localScale = this._textScale;
	}

	private void OnDORDATORVideoInfoChanged(object obj)
	{
		YKVideoPlayPageData ykvideoPlayPageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
		EppyTuple<VideoInfoStatus, object> videoInfo = obj as EppyTuple<VideoInfoStatus, object>;
		YKVideoPlayPage ykvideoPlayPage = YKPageManager.GetInstance().GetCurrentPage() as YKVideoPlayPage;
		// Messages are ignored unless the current page is the video play page.
		if (ykvideoPlayPage == null)
		{
			return;
		}
		// NormalPanorama videos are left to VideoPlayerPanoSubtitle, which handles only that type.
		if (ykvideoPlayPageData.GetVideoStaticType == DordatorStaticVideoType.NormalPanorama)
		{
			return;
		}
		switch (videoInfo.Item1)
		{
		// Clears the text and reads the subtitle setting; the root's active state changes only in
		// the Start case.
		case VideoInfoStatus.EnterVideoPlay:
			this.SetSubtitles(string.Empty);
			this._isNeedSubtitle = ykvideoPlayPageData.HasAndEnableSubTitle;
			DordatorLog.LogDebug("[kai]pageData.HasAndEnableSubTitle .EnterVideoPlay:" + ykvideoPlayPageData.HasAndEnableSubTitle, new object[0]);
			break;
		case VideoInfoStatus.Start:
			// Update's countdown needs _isPlaying; the root becomes active only when the page
			// reports subtitles as present and enabled.
			this._isPlaying = true;
			this._isNeedSubtitle = ykvideoPlayPageData.HasAndEnableSubTitle;
			DordatorLog.LogDebug("[kai]pageData.HasAndEnableSubTitle .Start:" + ykvideoPlayPageData.HasAndEnableSubTitle, new object[0]);
			this.SubtitlesSwitch(this._isNeedSubtitle);
			this.SetSubtitles(string.Empty);
			break;
		case VideoInfoStatus.Stop:
			this._isPlaying = false;
			this.Clear();
			break;
		case VideoInfoStatus.Error:
			DordatorLog.LogDebug("[kai]pageData.HasAndEnableSubTitle .Error:", new object[0]);
			break;
		case VideoInfoStatus.OnGotSubtitle:
		{
			// The payload has the form "text:type". Type -1 clears, 0 is plain text, 2 is XML read
			// through its <sub> child, and any other type is ignored. The type follows the last ':',
			// so the text may itself contain ':'.
			string payload = videoInfo.Item2.ToString();
			int typeSeparator = payload.LastIndexOf(':');
			string[] parts = (typeSeparator < 0) ? new string[]
			{
				payload
			} : new string[]
			{
				payload.Substring(0, typeSeparator),
				payload.Substring(typeSeparator + 1)
			};
			DordatorLog.LogDebug("[kai] VideoPlayerSubtitle OnDORDATORVideoInfoChanged strs", new object[]
			{
				parts.Length
			});
			if (parts.Length < 1)
			{
				this.SetSubtitles(string.Empty);
				return;
			}
			// Examples: "Hi:0" gives text "Hi" with type 0, "a:b:2" gives "a:b" with type 2, and
			// plain "Hi" has no colon, so it is shown with the default type 0.
			int subtitleType = 0;
			if (parts.Length > 1)
			{
				// A non-integer after the last colon, such as "x:abc", makes int.Parse throw
				// FormatException before anything is displayed.
				subtitleType = int.Parse(parts[1]);
				DordatorLog.LogDebug("[kai] VideoPlayerSubtitle OnDORDATORVideoInfoChanged type", new object[]
				{
					subtitleType
				});
			}
			if (subtitleType == -1)
			{
				DordatorLog.LogDebug("[kai] VideoPlayerSubtitle OnDORDATORVideoInfoChanged type", new object[]
				{
					subtitleType
				});
				this.SetSubtitles(string.Empty);
			}
			else if (subtitleType == 0)
			{
				this.SetSubtitles(parts[0]);
			}
			else if (subtitleType == 2)
			{
				this.SetSubtitles(this.GetStrFromXml(parts[0]));
			}
			DordatorLog.LogDebug("[kai]VideoPlayerSubtitle.OnGotSubtitle:" + parts[0], new object[0]);
			break;
		}
		case VideoInfoStatus.ConvertTo2D:
		{
			// The payload must be a boxed bool, because it is unboxed directly.
			bool is2D = (bool)videoInfo.Item2;
			DordatorLog.LogDebug("[kai]VideoPlayerSubtitle.ConvertTo2D:" + is2D, new object[0]);
			this.ConvertTo2D(is2D);
			break;
		}
		case VideoInfoStatus.ProgressChange:
			break;
		}
	}

	/// <summary>
	/// Returns the text of the parsed root's "sub" child, or an empty string when parsing gives no
	/// root or no such child; SetSubtitles treats the empty string as hide.
	/// </summary>
	private string GetStrFromXml(string str)
	{
		this._securityParser.LoadXml(str);
		SecurityElement xml = this._securityParser.ToXml();
		if (xml == null)
		{
			return string.Empty;
		}
		SecurityElement securityElement = xml.SearchForChildByTag("sub");
		if (securityElement == null)
		{
			return string.Empty;
		}
		return securityElement.Text;
	}

	private void SubtitlesSwitch(bool value)
	{
		this.SubtitleRoot.gameObject.SetActiveBetter(value);
	}

	/// <summary>
	/// Unlike the panorama version, showing only activates the canvas, with no camera alignment or
	/// fade.
	/// </summary>
	private void ShowSubtitles()
	{
		this.Canvas1GameObject.SetActiveBetter(true);
	}

	private void HideSubtitles()
	{
		this.Canvas1GameObject.SetActiveBetter(false);
	}

	/// <summary>
	/// Null or empty text hides the canvas without touching the timer; any other text replaces the
	/// line and resets the countdown to SubtitlesTimeSpace.
	/// </summary>
	private void SetSubtitles(string str)
	{
		if (string.IsNullOrEmpty(str))
		{
			this.HideSubtitles();
			return;
		}
		this.CanvasText1.text = str;
		this._subtitlesTime = this.SubtitlesTimeSpace;
		this.ShowSubtitles();
	}

	/// <summary>
	/// Seconds each line stays visible before Update hides it.
	/// </summary>
	private float SubtitlesTimeSpace = 20f;

	/// <summary>
	/// Text colour in 2D mode, at 0.8 alpha.
	/// </summary>
	private Color _color2D = new Color(0.765f, 0.7f, 0.7f, 0.8f);

	private Vector3 _to2DPos = Vector3.zero;

	/// <summary>
	/// True sets the canvas x to 0 while keeping y and z and tints the text; false restores the
	/// position saved in Start and sets the text to white.
	/// </summary>
	private void ConvertTo2D(bool value)
	{
		if (value)
		{
			this._to2DPos.Set(0f, this.Canvas1RectTransform.localPosition.y, this.Canvas1RectTransform.localPosition.z);
			this.Canvas1RectTransform.localPosition = this._to2DPos;
			this.CanvasText1.color = this._color2D;
		}
		else
		{
			this.Canvas1RectTransform.localPosition = this._canvas1PosDefault;
			this.CanvasText1.color = Color.white;
		}
	}

	/// <summary>
	/// Idle reset used from Start and on Stop: countdown zeroed, both flags cleared, root inactive
	/// and canvas hidden.
	/// </summary>
	private void Clear()
	{
		this._subtitlesTime = 0f;
		this._isNeedSubtitle = false;
		this._isPlaying = false;
		this.SubtitlesSwitch(false);
		this.SetSubtitles(string.Empty);
	}

	private bool _isPlaying;

	private Vector3 _canvas1PosDefault;

	private int _testIndex;

	/// <summary>
	/// Remaining seconds for the current line; zero or less means no countdown is running.
	/// </summary>
	private float _subtitlesTime;
}
