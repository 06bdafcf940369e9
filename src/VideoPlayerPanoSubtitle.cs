/*
 * Shows timed subtitle text for NormalPanorama videos, driven by two message-service events that
 * Start registers and OnDestroy removes. OnDORDATORVideoInfoChanged follows playback: the Start
 * event arms the subtitle root, OnGotSubtitle turns a "text:type" payload into a SetSubtitles
 * call, and Stop resets everything through Clear. SetSubtitles shows a line, restarts a 20 second
 * countdown and turns the object toward the camera with a fade-in. Update hides the line once the
 * countdown expires. DORDATORVideoScreenChanged fits the subtitle to the 2D screen's bottom edge
 * and width, and ConvertTo2D swaps position and colour between 2D and default modes.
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

public class VideoPlayerPanoSubtitle : SingletonMono<VideoPlayerPanoSubtitle>
{
	public RectTransform Canvas1RectTransform;

	public Text CanvasText1;

	public Transform SubtitleRoot;

	private GameObject Canvas1GameObject;

	private FadeInAndFadeOut textFadeEffect;

	private CanvasGroup textCg;

	/// <summary>
	/// Width constants for the scale formula in DORDATORVideoScreenChanged.
	/// </summary>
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

	/// <summary>
	/// Finds the fade component on CanvasText1 on first read, adds one if none exists, and caches
	/// it so later reads skip the lookup.
	/// </summary>
	public FadeInAndFadeOut TextFadeEffect
	{
		get
		{
			if (this.textFadeEffect == null)
			{
				this.textFadeEffect = this.CanvasText1.GetComponent<FadeInAndFadeOut>();
			}
			if (this.textFadeEffect == null)
			{
				this.textFadeEffect = this.CanvasText1.gameObject.AddComponent<FadeInAndFadeOut>();
			}
			return this.textFadeEffect;
		}
	}

	/// <summary>
	/// Uses the same lookup-or-add for the CanvasGroup whose alpha the fade callback in
	/// ShowSubtitles sets.
	/// </summary>
	public CanvasGroup TextCg
	{
		get
		{
			if (this.textCg == null)
			{
				this.textCg = this.CanvasText1.GetComponent<CanvasGroup>();
			}
			if (this.textCg == null)
			{
				this.textCg = this.CanvasText1.gameObject.AddComponent<CanvasGroup>();
			}
			return this.textCg;
		}
	}

	private void Start()
	{
		this.Canvas1RectTransform.GetComponent<Canvas>().enabled = true;
		this.Canvas1GameObject = this.Canvas1RectTransform.gameObject;
		VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DORDATORVideoScreenChanged, new MessageService.MessageReceiver(this.DORDATORVideoScreenChanged));
		VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, new MessageService.MessageReceiver(this.OnDORDATORVideoInfoChanged));
		// The default local position must be read here, before any ConvertTo2D(true) call moves
		// the canvas, because ConvertTo2D(false) restores exactly this value.
		this._canvas1PosDefault = this.Canvas1RectTransform.localPosition;
		// Clear leaves the object idle until a Start event arrives: both flags false, root
		// inactive and canvas hidden.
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
	/// The countdown runs only while CanvasText1 exists, subtitles are wanted and playback has
	/// started; otherwise the remaining time is kept unchanged.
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
			// Example: with 0.05 s left and a 0.1 s frame, the timer reaches -0.05 and the line
			// hides; the timer then stays non-positive until SetSubtitles sets it again.
			if (this._subtitlesTime <= 0f)
			{
				this.HideSubtitles();
			}
		}
	}

	/// <summary>
	/// Anchors SubtitleRoot at the screen's bottom point while keeping its own z, sets the canvas
	/// width to the screen width at its current height, and scales the text with that width.
	/// </summary>
	private void DORDATORVideoScreenChanged(object msg)
	{
		YKVideoPlayPageData ykvideoPlayPageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
		ValleTra.VideoModule.Video2DScreenSizeData video2DScreenScreenWidthAndHeightAndPosition = ykvideoPlayPageData.GetVideo2DScreenScreenWidthAndHeightAndPosition;
		this._screenSize.Set(video2DScreenScreenWidthAndHeightAndPosition.bottom.x, video2DScreenScreenWidthAndHeightAndPosition.bottom.y, this.SubtitleRoot.position.z);
		this.SubtitleRoot.position = this._screenSize;
		this._sizeDelta.Set(video2DScreenScreenWidthAndHeightAndPosition.width, this.Canvas1RectTransform.sizeDelta.y);
		this.Canvas1RectTransform.sizeDelta = this._sizeDelta;
		// Scale rises by 1 for every 1188 units of width and is 3.5 at width 1782: width 2970
		// gives (2970 - 1782) / 1188 + 3.5 = 4.5, and width 594 gives 2.5.
		float textScale = (video2DScreenScreenWidthAndHeightAndPosition.width - this.MinWidth) / this.WidthSpace + 3.5f;
		this._textScale.Set(textScale, textScale, textScale);
		this.CanvasText1.transform.localScale = this._textScale;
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
		// Only NormalPanorama videos are handled here; VideoPlayerSubtitle returns on exactly this
		// type, so the two classes split the messages by video type.
		if (ykvideoPlayPageData.GetVideoStaticType != DordatorStaticVideoType.NormalPanorama)
		{
			return;
		}
		switch (videoInfo.Item1)
		{
		// Entering playback clears the text and reads the subtitle setting, but only the Start
		// case changes the root's active state.
		case VideoInfoStatus.EnterVideoPlay:
			this.SetSubtitles(string.Empty);
			this._isNeedSubtitle = ykvideoPlayPageData.HasAndEnableSubTitle;
			DordatorLog.LogDebug("[kai]pageData.HasAndEnableSubTitle .EnterVideoPlay:" + ykvideoPlayPageData.HasAndEnableSubTitle, new object[0]);
			break;
		// _isPlaying must be set for Update's countdown to run; the root is activated only when
		// the page reports subtitles as present and enabled.
		case VideoInfoStatus.Start:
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
			// through its <sub> child, and any other type changes nothing. Text that itself holds
			// ':' is kept whole, as the type follows the last colon.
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
			// Examples: "Hello:0" splits into "Hello" and "0", "a:b:2" into "a:b" and "2", and
			// "Hello" with no colon stays whole, so the type stays 0 and the text is shown.
			int subtitleType = 0;
			if (parts.Length > 1)
			{
				// int.Parse throws FormatException when the text after the last colon is not an
				// integer, as in "x:abc", so the handler ends before the display changes.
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
				// Example: "<r><sub>Hi</sub></r>:2" shows Hi.
				this.SetSubtitles(this.GetStrFromXml(parts[0]));
			}
			DordatorLog.LogDebug("[kai]VideoPlayerSubtitle.OnGotSubtitle:" + parts[0], new object[0]);
			break;
		}
		case VideoInfoStatus.ConvertTo2D:
		{
			// The payload is unboxed as bool, so this case needs a boxed bool.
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
	/// Parses with the shared parser and returns the text of the root's "sub" child. It returns an
	/// empty string when there is no root or no such child, and SetSubtitles treats that as a
	/// request to hide.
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

	private void ShowSubtitles()
	{
		this.Canvas1GameObject.SetActiveBetter(true);
		YKVideoPlayPageData ykvideoPlayPageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
		// Panorama180 videos keep their current orientation and skip the fade, so only the canvas
		// activation applies to them.
		if (ykvideoPlayPageData != null && ykvideoPlayPageData.CurVideoDataProvider.GetVideoPanoramaType == VideoRenderType.Panorama180)
		{
			return;
		}
		// Aligns the whole object with the camera-based UI rotation, then drops roll and subtracts
		// 12 degrees from the x angle before applying it again.
		EppyTuple<Quaternion, Vector3> uiCoord = YKRelactiveToCameraTools.CalUICoordWithCamera();
		base.transform.rotation = uiCoord.Item1;
		Vector3 eulerAngles = base.transform.rotation.eulerAngles;
		eulerAngles.z = 0f;
		eulerAngles.x -= 12f;
		base.transform.rotation = Quaternion.Euler(eulerAngles);
		// The fade passes each alpha through the callback into TextCg, with 0.15 as its float
		// argument; hiding never resets alpha, so each show fades in again.
		this.TextFadeEffect.StartFadeInEffect(delegate(float alpha)
		{
			this.TextCg.alpha = alpha;
		}, 0.15f, null);
	}

	private void HideSubtitles()
	{
		this.Canvas1GameObject.SetActiveBetter(false);
	}

	/// <summary>
	/// Null or empty text hides the canvas and leaves the timer alone; any other text replaces the
	/// line and restarts the countdown at SubtitlesTimeSpace.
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
	/// Number of seconds a line stays visible, counted down by Update.
	/// </summary>
	private float SubtitlesTimeSpace = 20f;

	/// <summary>
	/// Text colour used in 2D mode; its 0.8 alpha makes the text slightly translucent.
	/// </summary>
	private Color _color2D = new Color(0.765f, 0.7f, 0.7f, 0.8f);

	private Vector3 _to2DPos = Vector3.zero;

	/// <summary>
	/// True centres the canvas horizontally at x = 0, keeps y and z and applies the 2D tint; false
	/// restores the position saved in Start and sets the text to white.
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
	/// Returns to the idle state used after Start and on Stop: no countdown, no playback, root
	/// inactive and canvas hidden.
	/// </summary>
	private void Clear()
	{
		this._subtitlesTime = 0f;
		this._isNeedSubtitle = false;
		this._isPlaying = false;
		this.SubtitlesSwitch(false);
		this.SetSubtitles(string.Empty);
	}

	/// <summary>
	/// Set by the Start event and cleared on Stop; Update's countdown depends on it.
	/// </summary>
	private bool _isPlaying;

	private Vector3 _canvas1PosDefault;

	private int _testIndex;

	/// <summary>
	/// Seconds left before the shown line hides; zero or less means no countdown is running.
	/// </summary>
	private float _subtitlesTime;
}
