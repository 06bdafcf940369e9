/*
 * Drives a sport card in a square grid and supplies its images. SportCardElement reads a SportItem
 * from its square data and either shows an entrance cover or fills the match name, time, score,
 * delay text, team logos and background, depending on league type. SportImageLoader is a shared
 * instance that serves images by page type and sport type: a cached server image first, otherwise
 * a bundled default texture, then each registered server cover URL in turn. SportSquareEntrance
 * builds and recognizes entrance squares by a matchId prefix, and SportUtils formats titles,
 * times, scores and corner labels. BindProperty must run before any display call, and every async
 * image callback compares matchIds so that results for an item the card no longer shows are
 * dropped.
 */
using DG.Tweening;
using Eppy;
using Newtonsoft.Json;
using ValleTra;
using static ValleTra.DordatorVideo;
using ValleTra.YKUI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 体育卡片元素
/// </summary>
public class SportCardElement : CardElement
{
	/// <summary>
	/// These request codes travel in the EppyTuple built by LoadImage, and PosterTextureCallback
	/// uses them to pick which RawImage receives the texture, so each code must stay distinct.
	/// </summary>
	public const int REQUEST_ENTRANCE = 1000;
	public const int REQUEST_HOME_TEAM_LOGO = 1001;
	public const int REQUEST_GUEST_TEAM_LOGO = 1002;

	/// <summary>
	/// _colorDefault tints _mainImage when no background texture is shown; _colorWithImage is
	/// applied once a texture is assigned so the texture is drawn untinted.
	/// </summary>
	private Color _colorDefault;
	private Color _colorWithImage;

	private Text _matchTimeText;
	private Text _matchNameText;

	/// <summary>
	/// 延时文本
	/// </summary>
	private Text _delayText;

	private Text _matchScoreText;

	private RawImage _homeTeamImage;
	private RawImage _guestTeamImage;

	/// <summary>
	/// 卡片类型：热门赛事 = PAGE_SECONDARY、体育卡片= PAGE_MAIN
	/// </summary>
	private int _pageCardType;

	/// <summary>
	/// 延时文本的宽度
	/// </summary>
	private float _delayTextWidth;

	/// <summary>
	/// 比赛类型文本初始位置
	/// </summary>
	private float _matchTypePosX;

	/// <summary>
	/// 比赛类型文本显示延时文本后的位置
	/// </summary>
	private float _matchTypePosXOnShow;

	/// <summary>
	/// 比赛类型文本初始尺寸
	/// </summary>
	private Vector2 _matchTypeTextSize;

	/// <summary>
	/// 比赛类型文本显示延时文本后的尺寸
	/// </summary>
	private Vector2 _matchTypeTextSizeOnShow;

	/// <summary>
	/// 比赛类型文本的布局信息
	/// </summary>
	private RectTransform _matchTypeTransform;

	private SportItem _sportValue;

	/// <summary>
	/// Index 0 holds the match-name text's localPosition and index 1 its localScale, captured by
	/// InitDelayValue and written back by InitSportItem before each layout pass.
	/// </summary>
	private Vector3[] saveVector3 = new Vector3[2];

	/// <summary>
	/// Resolves the square's content as a SportItem on first access and caches it. The result is
	/// null when there is no square data or the content is not a SportItem. ResetData clears the
	/// cache, so Reset or SetEmpty must run before the card shows another square, or the old item
	/// stays in use.
	/// </summary>
	private SportItem _sport
	{
		get
		{
			if (_squareData == null)
			{
				return null;
			}
			return _sportValue ?? (_sportValue = _squareData.RealContentItem() as SportItem);
		}
	}

	/// <summary>
	/// Finds child components by paths built from _cardStart and _cardIndex. For example, a
	/// _cardStart of "A" and a _cardIndex of 2 turn "{0}Text/{0}MatchText{1}" into
	/// "AText/AMatchText2". It then registers the views with the card animation.
	/// </summary>
	protected override void BindProperty()
	{
		base.BindProperty();

		_colorDefault = ColorUtil.ParseColor("#202742FF");
		_colorWithImage = Color.white;

		// The page type chosen here selects which set of default assets and server cover URLs
		// SportImageLoader uses for this card's images.
		_pageCardType = _moduleId == 10012 ? SportImageLoader.PAGE_SECONDARY : SportImageLoader.PAGE_MAIN;

		_matchTimeText = GetElementComponent<Text>(string.Format("{0}Text/{0}SubtitleText{1}", _cardStart, _cardIndex));

		_matchNameText = GetElementComponent<Text>(string.Format("{0}Text/{0}MatchText{1}", _cardStart, _cardIndex));
		_matchScoreText = GetElementComponent<Text>(string.Format("{0}Text/{0}MatchScoreText{1}", _cardStart, _cardIndex));

		_homeTeamImage = GetElementComponent<RawImage>(string.Format("{0}TeamLogo/{0}Team1Logo{1}", _cardStart, _cardIndex));
		_guestTeamImage = GetElementComponent<RawImage>(string.Format("{0}TeamLogo/{0}Team2Logo{1}", _cardStart, _cardIndex));

		if (_moduleId == 10012)//如果是热门卡片，初始化延时文本
		{
			// The delay text and its layout values exist only when _moduleId is 10012; on other
			// cards _delayText stays null, and ShowDelay returns early.
			_delayText = GetElementComponent<Text>(string.Format("{0}Text/{0}DelayText{1}", _cardStart, _cardIndex));
			// InitDelayValue reads both _matchNameText and _delayText, so it must come after both
			// lookups.
			InitDelayValue();
			AddViewForAnim(_delayText, false, false);
		}

		AddViewForAnim(_matchTimeText, true, false);
		AddViewForAnim(_matchScoreText, false, false);
		AddViewForAnim(_homeTeamImage, false, false);
		AddViewForAnim(_guestTeamImage, false, false);
	}

	/// <summary>
	/// 初始化延时文本相关参数
	/// </summary>
	private void InitDelayValue()
	{
		// The name text has two layouts. When the delay text shows, the name moves right by the
		// delay width and narrows by the same amount. For example, a delay width of 60 with the
		// name at x=10 and width 300 gives x=70 and width 240.
		saveVector3[0] = _matchNameText.rectTransform.localPosition;
		saveVector3[1] = _matchNameText.rectTransform.localScale;

		_matchTypeTransform = _matchNameText.rectTransform;
		_delayTextWidth = _delayText.rectTransform.sizeDelta.x;
		_matchTypePosX = _matchTypeTransform.localPosition.x;
		_matchTypePosXOnShow = _matchTypePosX + _delayTextWidth;
		_matchTypeTextSize = _matchTypeTransform.sizeDelta;
		_matchTypeTextSizeOnShow = new Vector2(_matchTypeTextSize.x - _delayTextWidth, _matchTypeTextSize.y);
	}

	protected override void SetChnIconAndText()
	{
		// The base class runs first; this override then chooses between the entrance layout and
		// the match layout.
		base.SetChnIconAndText();

		if (IsEntrance())//如果是体育入口
		{
			// The entrance card shows only a cover, so every match view is hidden and the logo
			// textures are released first.
			ResetViews();

			ShowEntranceImage(true);
		}
		else//不是体育入口
		{
			ShowEntranceImage(false);

			InitSportItem();
		}
	}

	private void InitSportItem()
	{
		// Without a SportItem nothing is laid out, and views keep whatever state an earlier Reset
		// left them in.
		if (_sport == null)
		{
			return;
		}

		#region 复位
		// The name text's transform is restored before ShowDelay runs, because ShowDelay only
		// moves and resizes it relative to the values captured in InitDelayValue.
		_matchNameText.rectTransform.localPosition = saveVector3[0];
		_matchNameText.rectTransform.localScale = saveVector3[1];
		_matchNameText.rectTransform.localRotation = Quaternion.identity;
		#endregion

		// Only league type "1" gets team logos and a score, and only that type leaves the
		// background untextured; every other type hides the logos and score and loads a background
		// image through SportImageLoader.
		switch (_sport.leagueType)//比赛类型：1：足球，6：拳击，3：高尔夫球，2：网球
		{
			case "1":
				ShowDelay(SportUtils.IsMatchDelay(_sport));
				ShowMatchName(true);
				ShowMatchTime(true);
				ShowTeamLogo(true);

				ShowImage(false);
				ShowMatchScore(SportUtils.IsMatchScoreShow(_sport));
				break;
			default:
				ShowDelay(SportUtils.IsMatchDelay(_sport));
				ShowMatchName(true);
				ShowMatchTime(true);

				ShowTeamLogo(false);
				ShowImage(true);
				ShowMatchScore(false);
				break;

		}
		AddViewForAnim(_matchNameText, false, true);
	}

	/// <summary>
	/// 展示延时文本
	/// </summary>
	/// <param name="show">是否显示</param>
	private void ShowDelay(bool show)
	{
		//如果不是热门卡片，延时文本的赋值操作无效
		if (_delayText == null)
		{
			return;
		}
		// IsGraphicsShow enables or disables the delay text and returns the effective flag, which
		// is false whenever there is no SportItem. The checks before each assignment skip writes
		// when the layout already matches.
		if (IsGraphicsShow(show, _delayText))
		{
			if (_matchTypeTransform.sizeDelta != _matchTypeTextSizeOnShow)
			{
				_matchTypeTransform.sizeDelta = _matchTypeTextSizeOnShow;//延时后,比赛类型文本的尺寸变小
			}
			if (_matchTypePosXOnShow != _matchTypeTransform.localPosition.x)
			{
				_matchTypeTransform.SetLocalPositionX(_matchTypePosXOnShow);//延时后,比赛类型文本向右移
			}
		}
		else//未延时
		{

			if (_matchTypeTransform.sizeDelta != _matchTypeTextSize)
			{
				_matchTypeTransform.sizeDelta = _matchTypeTextSize;//未延时,比赛类型文本的尺寸初始化
			}
			if (_matchTypePosX != _matchTypeTransform.localPosition.x)
			{
				_matchTypeTransform.SetLocalPositionX(_matchTypePosX);//未延时,比赛类型文本向左移
			}
		}
	}

	/// <summary>
	/// The name is hidden when show is false or when GetMatchType returns an invalid string. Hiding
	/// leaves the previous text in place, and only the enabled flag changes.
	/// </summary>
	private void ShowMatchName(bool show)
	{
		string matchType = null;
		if (show)
		{
			matchType = GetMatchType();
			show = StringUtil.IsValid(matchType);
		}
		if (IsGraphicsShow(show, _matchNameText))
		{
			_matchNameText.text = matchType;
		}
	}

	private string GetMatchType()
	{
		// When CardTag is null or true, the name comes from desc; otherwise it comes from
		// roundChName.
		return (CardTag == null || (bool)CardTag) ? _sport.desc : _sport.roundChName;
	}

	private void ShowMatchScore(bool show)
	{
		 // The score is formatted as "home : guest" only when the graphic ends up visible.
		 if (IsGraphicsShow(show, _matchScoreText))
		 {
			_matchScoreText.text = SportUtils.GetMatchScoreText(_sport);
		 }
	}

	/// <summary>
	/// 显示体育入口的封面
	/// </summary>
	private void ShowEntranceImage(bool show)
	{
		if (show)//显示体育入口的封面图
		{
			// Releases any previous cover, shows the placeholder and requests the episode picture
			// under REQUEST_ENTRANCE. PosterTextureCallback later hides the placeholder when the
			// picture arrives. With no episode the url is null, and the image key becomes just
			// "matchId_".
			UnrefTexture(_mainImage);
			_mainImage.color = _emptyColor;
			_emptyImage.enabled = true;//显示占位图

			String url = _sport.episode != null ? _sport.episode.pic : null;
			LoadImage(url, REQUEST_ENTRANCE);
		}
		else//隐藏体育入口的封面图
		{
			_emptyImage.enabled = false;//隐藏占位图
		}
	}

	/// <summary>
	/// 展示体育卡片背景区域
	/// </summary>
	private void ShowImage(bool show)
	{
		// The current main texture is released before either branch, so a texture from the
		// previous item never stays in place.
		UnrefTexture(_mainImage);
		
		if (!show)//如果不显示
		{
			_mainImage.color = _colorDefault;//设置为蓝色
			return;
		}

		// matchId is passed as the loader's param so that OnImageLoaded can tell whether the
		// result still belongs to the shown item.
		SportImageLoader.Instance.Load(_sport.leagueType, _pageCardType, _sport.matchId, OnImageLoaded);
	}

	/// <summary>
	/// Drops results for a card that has since been rebound to another match. A bundled default
	/// (fromServer false) fills _mainImage only while it is empty, but a server image always
	/// replaces it. For example, a default arriving first is shown, and a server image arriving
	/// later overwrites it.
	/// </summary>
	private void OnImageLoaded(Texture texture, bool fromServer, object param)
	{
		if (_mainImage == null || _sport == null || _sport.matchId == null)
		{
			return;
		}
		String matchId = param as String;
		if (texture == null || !_sport.matchId.Equals(matchId))
		{
			return;
		}
		if (!fromServer && _mainImage.texture != null)
		{
			return;
		}
		_mainImage.texture = texture;
		_mainImage.color = _colorWithImage;
	}

	/// <summary>
	/// 展示球队LOGO
	/// </summary>
	/// <param name="show">是否显示</param>
	private void ShowTeamLogo(bool show)
	{
		// Both logos are cleared, then the loader's type "1" image is requested as a shared
		// fallback alongside each team's own URL. OnTeamLogoLoaded fills only a logo that is still
		// empty, while PosterTextureCallback assigns unconditionally, so a team's own logo always
		// wins whichever arrives first.
		if (IsGraphicsShow(show, _homeTeamImage, _guestTeamImage))
		{
			_homeTeamImage.texture = _guestTeamImage.texture = null;
			////图片加载优先级：拉取的图片原型 > 本地加载的默认图片
			SportImageLoader.Instance.Load("1", _pageCardType, _sport.matchId, OnTeamLogoLoaded);
			LoadImage(_sport.homePicUrl, REQUEST_HOME_TEAM_LOGO);
			LoadImage(_sport.guestPicUrl, REQUEST_GUEST_TEAM_LOGO);
		}
	}

	private void OnTeamLogoLoaded(Texture texture, bool fromServer, object param)
	{
		String matchId = param as String;
		// The param is the matchId passed to Load, so a fallback for a match the card no longer
		// shows is ignored.
		if (texture == null || _sport == null || !_sport.matchId.Equals(matchId))
		{
			return;
		}
		if (_homeTeamImage.texture == null)
		{
			_homeTeamImage.texture = texture;
		}
		if (_guestTeamImage.texture == null)
		{
			_guestTeamImage.texture = texture;
		}
	}

	private void LoadImage(String url, int requestCode)
	{
		// Packs the request code with the current matchId. PosterTextureCallback needs both to
		// route the texture and to reject it if the card has moved on to another match.
		EppyTuple<int, string> param = new EppyTuple<int, string>(requestCode, _sport.matchId);
		ImageMgrMono.Inst.PrepareTexture(ImageMgrMono.Inst.GetToken(), CreateImageKey(_sport.matchId, url), url, PosterTextureCallback, param);
	}

	/// <summary>
	/// Builds the cache key as matchId, an underscore, then the name returned by
	/// ImageUtils.GetImageUrlName. An empty url leaves just "matchId_".
	/// </summary>
	private static string CreateImageKey(string matchId, string url)
	{
		string key = matchId + "_";
		if (!StringUtil.IsEmpty(url))
		{
			key += ImageUtils.GetImageUrlName(url);
		}
		return key;
	}

	/// <summary>
	/// Ignores loading-in-progress and None flags, null textures and results whose matchId no
	/// longer matches the current item. An entrance result also turns _mainImage untinted and hides
	/// the placeholder. An unknown request code leaves rawImage null and nothing is assigned. Any
	/// NullReferenceException raised inside is logged rather than propagated.
	/// </summary>
	private void PosterTextureCallback(uint token, ImageRef imgRef, PosterImageFlag flag, object param)
	{
		try
		{
			if (param == null || gameObject == null || _sport == null)
			{
				return;
			}
			if (flag == PosterImageFlag.LoadingTexutre || flag == PosterImageFlag.None)
			{
				return;
			}
			if (imgRef == null || imgRef.isNullTexture)
			{
				return;
			}
			EppyTuple<int, string> tuple = param as EppyTuple<int, string>;
			if (!_sport.matchId.Equals(tuple.Item2))
			{
				return;
			}
			int requestCode = tuple.Item1;
			RawImage rawImage = null;
			
			switch (requestCode)
			{
				case REQUEST_ENTRANCE:
					rawImage = _mainImage;
					rawImage.color = _colorWithImage;
					_emptyImage.enabled = false;
					break;
				case REQUEST_HOME_TEAM_LOGO:
					rawImage = _homeTeamImage;
					break;
				case REQUEST_GUEST_TEAM_LOGO:
					rawImage = _guestTeamImage;
					break;
			}
			if (rawImage == null)
			{
				return;
			}
			rawImage.texture = imgRef.Ref();
			// Clamp keeps the texture's edges from wrapping around when it is stretched or offset
			// on the card.
			rawImage.texture.wrapMode = TextureWrapMode.Clamp;
		}
		catch (NullReferenceException exception)
		{
			DordatorLog.LogError("UNITY", "PosterTextureCallback exception ==========" + exception.Message);
		}
	}

	/// <summary>
	/// The override is empty so the base poster logic does nothing here; images come from
	/// ShowImage, ShowEntranceImage and ShowTeamLogo instead.
	/// </summary>
	protected override void SetPoster()
	{
		//体育卡片不需要该方法
	}

	private void ShowMatchTime(bool show)
	{
		if (IsGraphicsShow(show, _matchTimeText))
		{
			_matchTimeText.text = SportUtils.GetMatchTime(_sport);
		}
	}

	/// <summary>
	/// Forces show to false when there is no SportItem, applies the flag to every given graphic and
	/// returns it, so callers fill content only when it will be visible. For example,
	/// ShowMatchScore(true) with no item hides the score and never formats it.
	/// </summary>
	private bool IsGraphicsShow(bool show, params Graphic[] views)
	{
		show = show && _sport != null;
		ShowGraphics(show, views);
		return show;
	}

	/// <summary>
	/// Null graphics are skipped, which lets ResetViews pass _delayText on cards where it was never
	/// found.
	/// </summary>
	private static void ShowGraphics(bool show, params Graphic[] views)
	{
		foreach (Graphic graphic in views)
		{
			if (graphic != null)
			{
				graphic.enabled = show;
			}
		}
	}

	protected override string GetCardTitle()
	{
		// Entrance cards and cards without data get an empty title. League type "1" gets "home VS
		// guest", and every other type uses leagueTitle.
		if (_sport == null || IsEntrance())
		{
			return string.Empty;
		}
		switch (_sport.leagueType)
		{
			case "1":
				return SportUtils.GetFootballTitle(_sport);
			default:
				return _sport.leagueTitle;
		}
	}

	private bool IsEntrance()
	{
		return SportSquareEntrance.IsEntrance(_squareData);
	}

	/// <summary>
	/// Besides the base handling, this hides the match views, releases the logos and drops the
	/// cached SportItem, so the next access re-reads the square data.
	/// </summary>
	public override void SetEmpty(bool isEmpty)
	{
		base.SetEmpty(isEmpty);
		ResetViews();
		ResetData();
	}

	public override void Reset()
	{
		base.Reset();
		ResetViews();
		ResetData();
	}

	private void ResetViews()
	{
		// Each Show call with false only disables its views. ShowDelay(false) also restores the
		// name text's original width and position.
		ShowMatchName(false);
		ShowMatchScore(false);
		ShowTeamLogo(false);
		ShowMatchTime(false);
		ShowDelay(false);//不是热门卡片，该方法无效

		UnrefTexture(_homeTeamImage);
		UnrefTexture(_guestTeamImage);
	}

	/// <summary>
	/// Releases the texture by name through ImageMgrMono before clearing it from the image; a null
	/// image or a null texture is skipped.
	/// </summary>
	private void UnrefTexture(RawImage image)
	{
		if (image != null)
		{
			if (image.texture != null)
			{
				ImageMgrMono.Inst.UnRef(image.texture.name);
			}
			image.texture = null;
		}
	}

	private void ResetData()
	{
		_sportValue = null;
	}
}

/// <summary>
/// Shared loader for sport backgrounds and logos. Every cache key has the form
/// "pageType_sportType", so page 0 with sport "1" gives "0_1".
/// </summary>
public class SportImageLoader
{

	/// <summary>
	/// Carries the cache key, the caller's param, the URL index being tried and the callback
	/// through an async server load, so a failure can retry with the next URL.
	/// </summary>
	private struct LoaderParam
	{
		public readonly string key;
		public readonly object returnParam;
		public readonly int index;
		public readonly OnImageLoaded callback;
		public LoaderParam(string key,object returnParam, int index, OnImageLoaded callback)
		{
			this.key = key;
			this.returnParam = returnParam;
			this.index = index;
			this.callback = callback;
		}
	}
	/// <summary>
	/// The page constant is used as an index into AB_NAMES and selects which asset array backs the
	/// page, so it must stay between 0 and 2.
	/// </summary>
	public const int PAGE_MAIN = 0;
	public const int PAGE_SECONDARY = 1;
	public const int PAGE_PREVIEW = 2;

	private static readonly SportImageLoader Loader = new SportImageLoader();

	private readonly string[] AB_NAMES = 
	{
		"yk_sport",
		"yk_sport",
		"yk_sport",
	};

	/// <summary>
	/// Aligned by index with each asset array: entry i of ASSETS_MAIN, ASSETS_SECONDARY and
	/// ASSETS_PREVIEW is the default asset for ASSETS_TYPES[i].
	/// </summary>
	private readonly string[] ASSETS_TYPES = { "1", "6", "3", "2", "9" };

	private readonly string[] ASSETS_MAIN =
	{
		"sport_main_team_logo_default",
		"sport_main_boxing_default",
		"sport_main_golf_default",
		"sport_main_tennis_default",
		"sport_main_others_default",
	};
	private readonly string[] ASSETS_SECONDARY =
	{
		"sport_secondary_team_logo_default",
		"sport_secondary_boxing_default",
		"sport_secondary_golf_default",
		"sport_secondary_tennis_default",
		"sport_secondary_others_default",
	};
	/// <summary>
	/// Only type "1" has a preview default. The other preview entries are empty, so LoadFromLocal
	/// reports a null texture for them.
	/// </summary>
	private readonly string[] ASSETS_PREVIEW =
	{
		"sport_preview_team_logo_default",
		String.Empty,
		String.Empty,
		String.Empty,
		String.Empty,
	};

	/// <summary>
	/// _mapping holds default asset names, _textures holds loaded bundled textures, _serverTextures
	/// holds server images that loaded successfully, and _serverCoverUrls holds the candidate URL
	/// list for each key.
	/// </summary>
	private readonly Dictionary<string, string> _mapping;
	private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
	private readonly Dictionary<string, ImageRef> _serverTextures = new Dictionary<string, ImageRef>();
	private readonly Dictionary<string, string[]> _serverCoverUrls = new Dictionary<string, string[]>();

	/// <summary>
	/// Fills _mapping with 15 entries, three pages times five types. Dictionary.Add throws on a
	/// duplicate key, so each page and type pair must be unique.
	/// </summary>
	private SportImageLoader()
	{
		_mapping = new Dictionary<string, string>();
		InitDict(PAGE_MAIN, ASSETS_MAIN);
		InitDict(PAGE_SECONDARY, ASSETS_SECONDARY);
		InitDict(PAGE_PREVIEW, ASSETS_PREVIEW);
	}

	public static SportImageLoader Instance
	{
		get
		{
			return Loader;
		}
	}

	private void InitDict(int pageType, string[] assets)
	{
		for (int i = 0; i < ASSETS_TYPES.Length; i++)
		{
			_mapping.Add(GetDictKey(ASSETS_TYPES[i], pageType), assets[i]);
		}
	}

	/// <summary>
	/// A null tag is ignored; otherwise the tag is wrapped in a list and handled like a batch.
	/// </summary>
	public void SetSportTag(SportTagInfo tag, int pageType)
	{
		if (tag == null)
		{
			return;
		}
		SetSportTags(ListUtil.ValueOf(tag), pageType);
	}

	/// <summary>
	/// The tag id becomes the sport type in the key, and its pic is a comma-separated URL list that
	/// replaces any earlier list for that key. For example, id "2" on page 1 with pic "u1,u2"
	/// stores ["u1","u2"] under "1_2". An already cached server texture for that key is kept and
	/// still served first.
	/// </summary>
	public void SetSportTags(List<SportTagInfo> tags, int pageType)
	{
		if (tags == null)
		{
			return;
		}
		foreach (var tagInfo in tags)
		{
			String[] coverUrls = ParsePic(tagInfo.pic);
			if (coverUrls != null)
			{
				AddOrSet(_serverCoverUrls, GetDictKey(tagInfo.id, pageType), coverUrls);
			}
		}
	}

	private String[] ParsePic(String picStr)
	{
		// An invalid string yields null, so the tag is skipped instead of storing an empty list.
		return StringUtil.IsNotValid(picStr) ? null : picStr.Split(',');
	}

	/// <summary>
	/// 加载图片
	/// </summary>
	/// <param name="sportType">SportItem.CONTENT_TYPE</param>
	/// <param name="pageType"></param>
	/// <param name="param"></param>
	/// <param name="onImageLoaded"></param>
	public void Load(string sportType, int pageType, object param, OnImageLoaded onImageLoaded)
	{
		// A cached server image is delivered at once with fromServer true. Otherwise the bundled
		// default is delivered (at once or after loading), and then, if URLs are registered, the
		// server URLs are tried from index 0. The callback can therefore fire twice, first with
		// the default and then with the server image.
		string key = GetDictKey(sportType, pageType);
		ImageRef imageRef;
		bool existed = IsServerExisted(key, out imageRef);
		if (imageRef != null && !imageRef.isNullTexture)
		{
			onImageLoaded(imageRef.Ref(), true, param);//展示拉取的图片
			return;
		}
		LoadFromLocal(sportType, pageType, param, onImageLoaded);
		if (!existed)
		{
			return;
		}
		LoadFromServer(key, param, onImageLoaded);
	}

	private bool IsServerExisted(string key, out ImageRef imageRef)
	{
		// Returns true when a server image is cached, which also fills imageRef, or when cover
		// URLs are registered for the key.
		_serverTextures.TryGetValue(key, out imageRef);
		if (imageRef != null)
		{
			return true;
		}
		return _serverCoverUrls.ContainsKey(key);
	}

	private void LoadFromLocal(string sportType, int pageType, object param, OnImageLoaded onImageLoaded)
	{
		// A cached bundled texture is returned at once. An invalid asset name produces a null
		// callback, which both card callbacks ignore. Otherwise the texture loads from the bundle,
		// and only non-null results are cached.
		string key = GetDictKey(sportType, pageType);
		if (_textures.ContainsKey(key))
		{
			onImageLoaded(_textures[key], false, param);
			return;
		}
		string assetName = GetAssetName(sportType, pageType);
		if (StringUtil.IsNotValid(assetName))
		{
			onImageLoaded(null, false, param);
			return;
		}
		// The bundle name is chosen by indexing AB_NAMES with pageType.
		ScriptManager.GetInstance().ResMgr.LoadTexture(AB_NAMES[pageType], assetName, delegate (UnityEngine.Object objs)
		{
			Texture value = objs as Texture;
			if (value != null)
			{
				AddOrSet(_textures, key, value);
			}
			onImageLoaded(value, false, param);
		});
	}

	private void LoadFromServer(string key, object param, OnImageLoaded onImageLoaded)
	{
		LoadFromServer(0, key, param, onImageLoaded);
	}

	/// <summary>
	/// Tries the URL at index. When the list is exhausted it stops without a callback, so the
	/// caller keeps the default it already received.
	/// </summary>
	private void LoadFromServer(int index, string key, object param, OnImageLoaded onImageLoaded)
	{
		String[] coverUrls = _serverCoverUrls[key];
		if (coverUrls == null || index >= coverUrls.Length)
		{
			return;
		}
		String urlAt = coverUrls[index];
		LoaderParam loaderParam = new LoaderParam(key,param,index,onImageLoaded);
		ImageMgrMono.Inst.PrepareTexture(ImageMgrMono.Inst.GetToken(), CreateImageKey(key, urlAt), urlAt, OnLoadedFromServer, loaderParam);
	}

	/// <summary>
	/// In-progress notifications are ignored because a final callback follows. A None flag or a
	/// null texture moves on to the next URL; a success is cached and delivered with fromServer
	/// true. For example, with ["u1","u2"], a failure on u1 tries u2, and a failure on u2 reaches
	/// index 2 and stops.
	/// </summary>
	private void OnLoadedFromServer(uint token, ImageRef imgRef, PosterImageFlag flag, object param)
	{
		LoaderParam loaderParam = (LoaderParam)param;

		string key = loaderParam.key;
		object returnParam = loaderParam.returnParam;
		int index = loaderParam.index;
		OnImageLoaded onImageLoaded = loaderParam.callback;
		if (flag == PosterImageFlag.LoadingTexutre)
		{
			return;
		}
		bool loadError = flag == PosterImageFlag.None;
		bool nullImage = imgRef == null || imgRef.isNullTexture;
		DordatorLog.LogDebug("Loader", "loadError: " + loadError + ", imgNull: " + nullImage + ", param: " + returnParam + ", key: " + key);
		if (loadError || nullImage)
		{
			index = index + 1;
			LoadFromServer(index, key, returnParam, onImageLoaded);
			return;
		}
		AddOrSet(_serverTextures, key, imgRef);
		onImageLoaded(imgRef.Ref(), true, returnParam);
	}

	private static String CreateImageKey(String key, String url)
	{
		// Prefixes the image name with the dictionary key, such as "1_2_", so the same URL used
		// under different keys gets separate cache entries.
		String imageKey = key + "_";
		if (!StringUtil.IsEmpty(url))
		{
			imageKey += ImageUtils.GetImageUrlName(url);
		}
		return imageKey;
	}

	/// <summary>
	/// Destroys the bundled textures for the page, with asset destruction allowed, and removes them
	/// from the cache. It then releases the page's cached server images. The matching entries are
	/// copied first because removing from a Dictionary while enumerating it throws. Cover URLs are
	/// kept, so a later Load fetches again.
	/// </summary>
	public void Release(int pageType)
	{
		for (int i = 0; i < ASSETS_TYPES.Length; i++)
		{
			Texture texture;
			string key = GetDictKey(ASSETS_TYPES[i], pageType);
			_textures.TryGetValue(key, out texture);
			if (texture == null)
			{
				continue;//确保texture不会被销毁两次
			}
			UnityEngine.Object.DestroyImmediate(texture, true);//清1、6、3、2、9贴图
			texture = null;
			_textures.Remove(key);
		}
		Dictionary<string, ImageRef> dict = new Dictionary<string, ImageRef>();
		foreach (KeyValuePair<string, ImageRef> entry in _serverTextures)
		{
			if (IsTargetPageType(entry.Key,pageType))
			{
				dict.Add(entry.Key, entry.Value);//筛选需要unref贴图
			}
		}
		foreach (KeyValuePair<string, ImageRef> entry in dict)
		{
			ImageRef texture = entry.Value;
			if (texture != null)
			{
				ImageMgrMono.Inst.UnRef(texture.name);
				_serverTextures.Remove(entry.Key);
			}
		}
	}

	/// <summary>
	/// An unknown sport type falls back to the "9" entry of the same page. For example, "5" on page
	/// 0 finds no "0_5" and returns the asset under "0_9".
	/// </summary>
	private string GetAssetName(string sportType, int pageType)
	{
		string key = GetDictKey(sportType, pageType);
		if (_mapping.ContainsKey(key))
		{
			return _mapping[key];
		}
		return _mapping[GetDictKey("9", pageType)];
	}

	/// <summary>
	/// Overwrites an existing entry instead of letting Dictionary.Add throw on a duplicate key.
	/// </summary>
	private static void AddOrSet<TKey, TValue>(Dictionary<TKey, TValue> dict, TKey key, TValue value)
	{
		if (dict.ContainsKey(key))
		{
			dict[key] = value;
		}
		else
		{
			dict.Add(key, value);
		}
	}

	private static string GetDictKey(string sportType, int pageType)
	{
		return pageType + "_" + sportType;
	}

	private static bool IsTargetPageType(string key, int pageType)
	{
		// The underscore is part of the prefix, so page 1 matches keys like "1_2".
		return key.StartsWith(pageType + "_");
	}

	/// <summary>
	/// fromServer tells the receiver whether the texture came from a server URL, and param echoes
	/// whatever the caller passed to Load.
	/// </summary>
	public delegate void OnImageLoaded(Texture texture, bool fromServer, object param);
}

/// <summary>
/// 大厅体育入口
/// </summary>
public class SportSquareEntrance
{
	/// <summary>
	/// 入口ID前缀
	/// </summary>
	public const String ENTRANCE_PREFIX = "Sport_Entrance_";

	/// <summary>
	/// 根据大厅卡片id创建PsSquare
	/// </summary>
	/// <param name="cardId">大厅卡片id</param>
	/// <param name="tagId">体育类型id</param>
	/// <param name="pic">封面图url</param>
	public static PsSquare Create(int cardId, String tagId, String pic)
	{
		// Builds synthetic content whose matchId is the entrance prefix plus the card id, for
		// example "Sport_Entrance_7" for card 7, which IsEntrance later recognizes. The cover URL
		// is stored in episode.pic, where ShowEntranceImage reads it.
		var contentsItem = new ContentsItem();
		contentsItem.dataLayout = 9;
		contentsItem.sportTag = tagId;
		contentsItem.cardID = cardId;
		var contentsCardItem = new ContentsCardItem();
		contentsCardItem.matchId = ENTRANCE_PREFIX + cardId;
		contentsCardItem.episode = new SportEpisodeInfo();
		contentsCardItem.episode.pic = pic;
		return PsSquare.Create(contentsItem, contentsCardItem);
	}

	/// <summary>
	/// 是否是体育入口
	/// </summary>
	public static bool IsEntrance(SquareInterface square)
	{
		// A null square, or content that is not a SportItem, gives a null id and is not an
		// entrance.
		if (square == null)
		{
			return false;
		}
		String id = GetEntranceId(square);
		return id != null && id.StartsWith(ENTRANCE_PREFIX);
	}

	private static String GetEntranceId(SquareInterface square)
	{
		var sport = square.RealContentItem() as SportItem;
		return sport != null ? sport.matchId : null;
	}
}

public class SportUtils
{
	/// <summary>
	/// Formats and labels shared by the card title, the score and the corner text.
	/// </summary>
	public const String FOOTBALL_TITLE = "{0} VS {1}";
	/// <summary>
	/// 角标文案分隔符
	/// </summary>
	public const String CORNER_SEPARATOR = "·";
	public const String MATCH_SCORE = "{0} : {1}";
	public const String PAY_VIP = "体育会员";
	public const String PAY_BUY = "体育付费";

	public const String STATE_NOT_BEGIN = "未开始";
	public const String STATE_PLAYING = "直播中";
	public const String STATE_END = "已结束";

	/// <summary>
	/// Server playtime strings are parsed with MATCH_SERVER_TIME and re-rendered with the display
	/// formats below.
	/// </summary>
	public const String MATCH_SERVER_TIME = "yyyy-MM-dd mm:ss";
	public const String MATCH_SHOW_DATE_TIME = "MM月dd日 mm:ss";
	public const String MATCH_SHOW_DATE = "MM月dd日";
	public const String MATCH_SHOW_TIME = "mm:ss";

	public static String GetFootballTitle(SportItem sport)
	{
		return String.Format(SportUtils.FOOTBALL_TITLE, sport.homeTeamName, sport.guestTeamName);
	}

	/// <summary>
	/// 获取角标文本
	/// </summary>
	/// <param name="sport">体育数据结构</param>
	/// <param name="max">展示文案最大个数</param>
	/// <param name="size">文案总规格点数</param>
	public static String GetCornerText(SportItem sport, int max, out int size)
	{
		// Appends each non-empty part with a leading separator, then strips the first one. size
		// sums each part's points and adds 1 when a separator remains between them. For example,
		// "playing" (6) plus the VIP label (8) with max 2 gives "直播中·体育会员" and 15. With max 1 only
		// the state part is used, unless it is empty. If no part exists, the result is null.
		StringBuilder builder = new StringBuilder();
		int count = 0;
		size = 0;
		int part;
		String leftSide = GetCornerStateText(sport, out part);
		size += part;
		AppendCornerText(leftSide, ref count, ref builder);
		if (count < max)
		{
			String rightSide = GetCornerPayText(sport, out part);
			size += part;
			AppendCornerText(rightSide, ref count, ref builder);
		}
		if (count <= 0)
		{
			return null;
		}
		if (builder.Length > 0)
		{
			builder = builder.Remove(0, CORNER_SEPARATOR.Length);
		}

		String cornerText = builder.ToString();
		if (cornerText.Contains(CORNER_SEPARATOR))
		{
			size += 1;
		}
		return cornerText;
	}

	private static void AppendCornerText(String text, ref int count, ref StringBuilder builder)
	{
		if (StringUtil.IsValid(text))
		{
			builder.Append(CORNER_SEPARATOR).Append(text);
			count++;
		}
	}

	/// <summary>
	/// 获取角标text状态文案
	/// </summary>
	public static String GetCornerStateText(SportItem sport, out int size)
	{
		// A delayed match always reads as not started, whatever its state. State "2" is labelled
		// ended only when IsNoReplay holds, and an unknown state gives null and size 0.
		size = 0;
		if (IsMatchDelay(sport))
		{
			size = 6;
			return STATE_NOT_BEGIN;
		}
		switch (sport.state)
		{
			case "0":
				size = 6;
				return STATE_NOT_BEGIN;
			case "1":
				size = 6;
				return STATE_PLAYING;
			case "2":
				if (IsNoReplay(sport))//赛事结束但没有回看,显示已结束会给用户错误的表达
				{
					size = 6;
					return STATE_END;
				}
				return null;
		}
		return null;
	}

	/// <summary>
	/// 获取角标text支付类型文案
	/// </summary>
	public static String GetCornerPayText(SportItem sport, out int size)
	{
		// For ended matches the label comes from the episode's vrVip pay mark; otherwise isGuess
		// "B" maps to the VIP label and "A" to the paid label. Each label counts 8 points, and no
		// label leaves size 0.
		size = 0;
		if (IsEnd(sport))
		{
			if (sport.episode != null && sport.episode.vrVip != null)
			{
				switch (YkPsDataUtils.GetPayMarkFlagByString(sport.episode.vrVip.payMark))
				{
					case PosterMarkFlag.SportVip:
						size = 8;
						return SportUtils.PAY_VIP;
					case PosterMarkFlag.SportPay:
						size = 8;
						return SportUtils.PAY_BUY;
				}
			}
		}
		else
		{
			switch (sport.isGuess)
			{
				case "B":
					size = 8;
					return SportUtils.PAY_VIP;
				case "A":
					size = 8;
					return SportUtils.PAY_BUY;
			}
		}
		return null;
	}

	/// <summary>
	/// 获取比赛时间字符串
	/// </summary>
	public static String GetMatchTime(SportItem sport)
	{
		// An unparseable or missing playtime yields an empty string rather than an exception.
		DateTime time;
		if (DateUtil.TryParse(sport.playtime, SportUtils.MATCH_SERVER_TIME, out time))
		{
			return time.ToString(SportUtils.MATCH_SHOW_DATE_TIME);
		}
		return String.Empty;
	}

	/// <summary>
	/// 获取日期和时间字符串
	/// </summary>
	/// <returns>日期(01月01日)、时间(16:00)</returns>
	public static EppyTuple<string, string> GetMatchDateTime(SportItem sport)
	{
		// On parse failure both parts are empty strings, so callers can display them without null
		// checks.
		DateTime time;
		if (!DateUtil.TryParse(sport.playtime, SportUtils.MATCH_SERVER_TIME, out time))
		{
			return new EppyTuple<string, string>(String.Empty, String.Empty);
		}
		var date = time.ToString(MATCH_SHOW_DATE);
		var mTime = time.ToString(MATCH_SHOW_TIME);
		return new EppyTuple<string, string>(date, mTime);
	}

	/// <summary>
	/// 是否显示比赛分数
	/// </summary>
	public static bool IsMatchScoreShow(SportItem sport)
	{
		// The constant's Equals is called, so a null state returns false instead of throwing.
		return "1".Equals(sport.state) || "2".Equals(sport.state);
	}

	/// <summary>
	/// 是否延时
	/// </summary>
	public static bool IsMatchDelay(SportItem sport)
	{
		return "1".Equals(sport.delay);
	}

	/// <summary>
	/// 赛事得分
	/// </summary>
	public static String GetMatchScoreText(SportItem sport)
	{
		return String.Format(SportUtils.MATCH_SCORE, sport.homeClubScore, sport.guestClubScore);
	}

	/// <summary>
	/// 赛事是否已结束
	/// </summary>
	public static bool IsEnd(SportItem sport)
	{
		// A null item counts as not ended.
		return sport != null && "2".Equals(sport.state);
	}

	/// <summary>
	/// 是否在大厅展示
	/// </summary>
	public static bool IsHall
	{
		get
		{
			// The hall counts as shown only when the ScrollView view's status is Show.
			bool isHall = false;
			if (YKViewManager.GetInstance().GetYKView(YKViewType.ScrollView).ViewStatus == ViewStatus.Show)
			{
				isHall = true;
			}
			return isHall;
		}
	}

	/// <summary>
	/// 赛事是否已结束并且没有回看
	/// 节目信息正常：episode > 0
	/// 节目信息没返回：episode == null || episode == 0
	/// </summary>
	public static bool IsNoReplay(SportItem sport)
	{
		// Only ended matches can lack a replay. In the hall, replay depends on optaQipuId;
		// elsewhere it depends on the episode having a positive qipuId.
		if (!IsEnd(sport))
		{
			return false;
		}
		if (IsHall)
		{
			return StringUtil.IsNotValid(sport.optaQipuId);
		}
		return sport.episode == null || sport.episode.qipuId <= 0;
	}

	/// <summary>
	/// 卡片是否可播（未结束赛事的节目信息可用才能播放）
	/// </summary>
	public static bool IsPlayable(SportItem sport)
	{
		// Ended matches are judged by episode and others by live. Either way the result is true
		// when that info is null, its qipuId is 0 or its status is 1.
		if ("2".Equals(sport.state))
		{
			return sport.episode == null || sport.episode.qipuId == 0 || sport.episode.status == 1;
		}
		return sport.live == null || sport.live.qipuId == 0 || sport.live.status == 1;
	}
}
