/*
 * Draws one schedule card. BindData clears the logo images of both title layouts and increments
 * _bindVersion. It then picks the centered or the normal layout, depending on whether a delay or
 * match-type label will show. For leagueType "1" it fills team names and logos; for other types it
 * fills a title. It always fills the delay, match-type, corner-tag and date/time parts. Logos load
 * asynchronously, a default image first and then the team logo. Team-logo callbacks from an
 * earlier binding are dropped by comparing versions. IsTypeAll must be set before BindData because
 * it selects the match-type text.
 */
using Eppy;
using ValleTra;
using static ValleTra.DordatorVideo;
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;

public class SportPreviewItemView : MonoBehaviour
{
    //首页展示title所需布局结构体
    private struct TitleComponent
    {
        public readonly RawImage ImgHomeLogo;
        public readonly RawImage ImgGuestLogo;
        public readonly Text TextHomeName;
        public readonly Text TextGuestName;
        public readonly Text TextTitle;

        public TitleComponent(RawImage imgHomeLogo, RawImage imgGuestLogo, Text textHomeName, Text textGuestName, Text textTitle)
        {
            ImgHomeLogo = imgHomeLogo;
            ImgGuestLogo = imgGuestLogo;
            TextHomeName = textHomeName;
            TextGuestName = textGuestName;
            TextTitle = textTitle;
        }

        //设置是否显示
        public bool Enable
        {
            // Enables or disables all five graphics of the layout together.
            set
            {
                ShowGraphics(value, ImgHomeLogo, ImgGuestLogo, TextHomeName, TextGuestName, TextTitle);
            }
        }

        //释放纹理
        public void Destroy()
        {
            DestroyTexture(ImgHomeLogo);
            DestroyTexture(ImgGuestLogo);
        }
    }

    public bool IsTypeAll { get; set; }

    private TitleComponent _titleComponent;
    private TitleComponent _titleCenterComponent;
    /// <summary>
    /// Layout chosen by the most recent BindData. The asynchronous logo callbacks write into it
    /// when they complete.
    /// </summary>
    private TitleComponent _components;
    private Text _textDelay;
    private Text _textMatchType;
    private Text _textTagName;
    private Image _imgTagBg;
    private Text _textDate;
    private Text _textTime;

    private const int _pageImageType = 2;

    /// <summary>
    /// Incremented on every BindData so that logo loads started by an earlier binding can tell they
    /// are out of date.
    /// </summary>
    private int _bindVersion;

    public void Awake()
    {
        RawImage imgHomeLogo = GetElementComponent<RawImage>("sportsTrailNoticeCardImage1");
        RawImage imgGuestLogo = GetElementComponent<RawImage>("sportsTrailNoticeCardImage2");
        Text textGuestName = GetElementComponent<Text>("sportsTrailNoticeCardText2");
        Text textGuestNameCenter = GetElementComponent<Text>("sportsTrailNoticeCardText3");
        Text textTitle = GetElementComponent<Text>("sportsTrailNoticeCardText4");
        _titleComponent = new TitleComponent(imgHomeLogo, imgGuestLogo, textGuestName, textGuestNameCenter, textTitle);

        RawImage imgCardImage1 = GetElementComponent<RawImage>("sportsTrailNoticeCardCenterImage1");//logo
        RawImage imgCardImage2 = GetElementComponent<RawImage>("sportsTrailNoticeCardCenterImage2");//logo
        Text textCardText2 = GetElementComponent<Text>("sportsTrailNoticeCardCenterText2");//主队
        Text textCardText3 = GetElementComponent<Text>("sportsTrailNoticeCardCenterText3");//客队
        Text textCardText4 = GetElementComponent<Text>("sportsTrailNoticeCardCenterText4");//title
        _titleCenterComponent = new TitleComponent(imgCardImage1, imgCardImage2, textCardText2, textCardText3, textCardText4);

        _imgTagBg = GetElementComponent<Image>("sportsTrailNoticeCardConerBg1");
        _textTagName = GetElementComponent<Text>("sportsTrailNoticeCardConerText1");
        _textDelay = GetElementComponent<Text>("sportsTrailNoticeCardDelayText");
        _textMatchType = GetElementComponent<Text>("sportsTrailNoticeCardText1");
        _textDate = GetElementComponent<Text>("sportsTrailNoticeCardTimeText1");
        _textTime = GetElementComponent<Text>("sportsTrailNoticeCardTimeText2");

        // Runs after the lookups above because it reads _textMatchType and _textDelay.
        InitDelayValue();
    }

    private RectTransform _matchTypeTransform;
    private float _delayTextWidth;
    private float _matchTypePosX;
    private float _matchTypePosXOnShow;

    /// <summary>
    /// Records the match-type label's original X and its X when the delay label is visible. For
    /// example, X = -100 with a delay width of 60 gives -40.
    /// </summary>
    private void InitDelayValue()
    {
        _matchTypeTransform = _textMatchType.rectTransform;
        _delayTextWidth = _textDelay.rectTransform.sizeDelta.x;
        _matchTypePosX = _matchTypeTransform.localPosition.x;
        _matchTypePosXOnShow = _matchTypePosX + _delayTextWidth;
    }

    //绑定每项赛程数据
    public void BindData(PsSportSquare sport)
    {
        // Textures are cleared before the new binding so that the default-logo callback, which
        // only fills empty images, can place a placeholder.
        ResetData();
        _bindVersion++;

        bool matchDelay = SportUtils.IsMatchDelay(sport.Data);
        string matchType;
        bool matchTypeShow = GetMatchType(sport, out matchType);
        // The centered layout is used only when neither label shows, for example when there is no
        // delay and the match-type text is empty.
        bool titleCenter = !matchTypeShow && !matchDelay;
        _components = GetAndShowTitleComponent(titleCenter);

        //leagueType :1 为赛事，其他为演出
        switch (sport.Data.leagueType)
        {
            case "1":
                {
                    ShowTeamInfo(sport, true);//主客队联赛信息
                    ShowTitle(sport, false);//title

                    ShowDelay(sport, matchDelay);//信号延迟
                    ShowMatchType(sport, matchType, matchTypeShow);//比赛类型

                    ShowTags(sport, true);//其他信息

                    ShowDateTime(sport, true);
                    break;
                }
            default:
                {
                    ShowTeamInfo(sport, false);//主客队联赛信息
                    ShowTitle(sport, true);//title

                    ShowDelay(sport, matchDelay);//信号延迟
                    ShowMatchType(sport, matchType, matchTypeShow);//比赛类型

                    ShowTags(sport, true);//其他信息

                    ShowDateTime(sport, true);
                    break;
                }

        }
    }

    //展示主客队信息（联赛）
    private void ShowTeamInfo(PsSportSquare sport, bool show)
    {
        // IsGraphicsShow disables the graphics whenever they are not shown. The texts and logos
        // are filled only when it returns true.
        if (IsGraphicsShow(sport, show, _components.ImgHomeLogo, _components.ImgGuestLogo, _components.TextHomeName, _components.TextGuestName))
        {
            LoadTeamLogo(sport.Data.homeTeamId, true);
            LoadTeamLogo(sport.Data.guestTeamId, false);
            _components.TextHomeName.text = sport.Data.homeTeamName;
            _components.TextGuestName.text = sport.Data.guestTeamName;
        }
    }

    //展示title信息（演出、联赛）
    private void ShowTitle(PsSportSquare sport, bool show)
    {
        if (IsGraphicsShow(sport, show, _components.TextTitle))
        {
            _components.TextTitle.text = sport.Data.leagueTitle;
        }
    }

    private void ShowDelay(PsSportSquare sport, bool show)
    {
        if (IsGraphicsShow(sport, show, _textDelay))
        {
            // While the delay label is shown, the match-type label is moved right by the delay
            // width. The comparison skips setting a position that is already correct.
            if (_matchTypePosXOnShow != _matchTypeTransform.localPosition.x)
            {
                _matchTypeTransform.SetLocalPositionX(_matchTypePosXOnShow);
            }
        }
        else
        {
            if (_matchTypePosX != _matchTypeTransform.localPosition.x)
            {
                _matchTypeTransform.SetLocalPositionX(_matchTypePosX);
            }
        }
    }

    private void ShowMatchType(PsSportSquare sport, string matchType, bool show)
    {
        if (IsGraphicsShow(sport, show, _textMatchType))
        {
            _textMatchType.text = matchType;
        }
    }

    /// <summary>
    /// Returns false for a null sport. Otherwise it picks desc for "all" lists and roundChName for
    /// the rest, and returns true only when that string is valid.
    /// </summary>
    private bool GetMatchType(PsSportSquare sport, out string matchType)
    {
        matchType = null;
        if (sport == null)
        {
            return false;
        }

        matchType = IsTypeAll ? sport.Data.desc : sport.Data.roundChName;
        return StringUtil.IsValid(matchType);
    }

    /// <summary>
    /// Returns a copy of the chosen struct, but its references are the same graphics that were just
    /// enabled.
    /// </summary>
    private TitleComponent GetAndShowTitleComponent(bool center)
    {
        if (center)
        {
            _titleCenterComponent.Enable = true;
            _titleComponent.Enable = false;
            return _titleCenterComponent;
        }

        _titleComponent.Enable = true;
        _titleCenterComponent.Enable = false;
        return _titleComponent;
    }

    /// <summary>
    /// After IsGraphicsShow enables the tag parts, the corner text decides again. If there is no
    /// valid text, both are hidden.
    /// </summary>
    private void ShowTags(PsSportSquare sport, bool show)
    {
        if (!IsGraphicsShow(sport, show, _textTagName, _imgTagBg))
        {
            return;
        }
        int color;
        string cornerText = SportUtils.GetCornerPayText(sport.Data, out color);
        //角标
        if (StringUtil.IsValid(cornerText))
        {
            _textTagName.text = cornerText;
            ShowGraphics(true, new Graphic[] { _textTagName, _imgTagBg });
            _imgTagBg.color = PosterColorUtils.GetPosterCornerColor(sport);//背景颜色
            // The background is the text's preferred width plus 17, with a fixed height. Text 40
            // wide gives a 57 by 17.4 background.
            _imgTagBg.rectTransform.sizeDelta = new Vector2(_textTagName.preferredWidth + 17, 17.4f);//背景尺寸
        }
        else
        {
            ShowGraphics(false, new Graphic[] { _textTagName, _imgTagBg });
        }
    }

    private void ShowDateTime(PsSportSquare sport, bool show)
    {
        if (!IsGraphicsShow(sport, show, _textDate, _textTime))
        {
            return;
        }
        // The date and time come as one pair; Item1 goes to the date label and Item2 to the time
        // label.
        EppyTuple<string, string> pair = SportUtils.GetMatchDateTime(sport.Data);
        _textDate.text = pair.Item1;
        _textTime.text = pair.Item2;
    }

    //判断有无正常数据展示
    private bool IsGraphicsShow(PsSportSquare sport, bool show, params Graphic[] views)
    {
        // A null sport forces the graphics off, whatever the caller asked for.
        show = show && sport != null;
        ShowGraphics(show, views);
        return show;
    }

    //设置控件是否显示
    private static void ShowGraphics(bool show, params Graphic[] views)
    {
        foreach (Graphic v in views)
        {
            v.enabled = show;
        }
    }

    /// <summary>
    /// Both layouts are cleared because the previous binding may have used either of them.
    /// </summary>
    private void ResetData()
    {
        _titleComponent.Destroy();
        _titleCenterComponent.Destroy();
    }

    //加载logo图片
    private void LoadTeamLogo(string teamId, bool isHomeTeam)
    {
        // The version is captured per call. If the cell is rebound, for example from version 3 to
        // 4 before the logo arrives, the callback sees a mismatch and drops the texture.
        int version = _bindVersion;
        if (isHomeTeam)
        {
            // The default logo is not version-checked. OnDefaultLogoLoaded reads home or guest
            // from its param and fills only an empty image.
            SportImageLoader.Instance.Load("1", _pageImageType, true, OnDefaultLogoLoaded);

            ScriptManager.GetInstance().ResMgr.LoadSmallSportLogo(teamId, texture =>
            {
                if (version == _bindVersion)
                {
                    OnHomeLogoLoaded(texture);
                }
            });

        }
        else
        {
            SportImageLoader.Instance.Load("1", _pageImageType, false, OnDefaultLogoLoaded);

            ScriptManager.GetInstance().ResMgr.LoadSmallSportLogo(teamId, texture =>
            {
                if (version == _bindVersion)
                {
                    OnGuestLogoLoaded(texture);
                }
            });
        }
    }

    //展示logo
    private void OnHomeLogoLoaded(object texture)
    {
        // Reads _components when the load finishes; results requested by an earlier binding of
        // the cell are dropped before reaching here.
        OnLogoLoaded(_components.ImgHomeLogo, texture, true);
    }

    //展示logo
    private void OnGuestLogoLoaded(object texture)
    {
        // The logo lands in whichever layout _components holds when the load finishes.
        OnLogoLoaded(_components.ImgGuestLogo, texture, false);
    }

    private void OnLogoLoaded(RawImage image, object textureObject, bool homeOrGuest)
    {
        // A null texture or a result that is not a Texture is ignored, so the placeholder stays.
        Texture texture = textureObject as Texture;
        if (texture != null)
        {
            image.texture = texture;
        }
    }

    //展示空白状态主客队logo
    private void OnDefaultLogoLoaded(Texture texture, bool fromServer, object param)
    {
        if (texture == null)
        {
            return;
        }
        bool homeOrGuest = (bool)param;
        // Only an empty image is filled, so a team logo that arrived first is not overwritten by
        // the placeholder.
        if (homeOrGuest && _components.ImgHomeLogo != null && _components.ImgHomeLogo.texture == null)
        {
            _components.ImgHomeLogo.texture = texture;
        }
        else if (!homeOrGuest && _components.ImgGuestLogo != null && _components.ImgGuestLogo.texture == null)
        {
            _components.ImgGuestLogo.texture = texture;
        }

    }

    //释放纹理
    private static void DestroyTexture(RawImage image)
    {
        if (image != null)
        {
            image.texture = null;
        }
    }

    /// <summary>
    /// Looks up a named child component under this card's transform.
    /// </summary>
    private T GetElementComponent<T>(string childname) where T : Component
    {
        return YKViewHelper.GetElementComponent<T>(transform, childname);
    }
}
