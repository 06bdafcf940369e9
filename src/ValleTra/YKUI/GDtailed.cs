/*
 * Fills and drives the detail panel of a video play page. Awake binds every UI object from a
 * fixed-index GameObjectData list, and OnInit caches components and wires buttons and the lifetime
 * event handlers. OnShow and OnHide add and remove the per-show handlers, and OnKill removes the
 * rest. SetData hands in a YKVideoPlayPageData that every handler reads, so it must come before
 * any event. InitDetail then builds either the full layout or a reduced live layout with
 * switchable lines. The play-count line and the cast portraits are requested from the page data
 * and only appear once RefreshHotDisplay or RefreshPersonHead fires back; cast heads are paged
 * four at a time, and arrows, swipes and hover bubbles all share the same page and slot indices.
 */
using Eppy;
using brariVio;
using LitJson;
using static ValleTra.DordatorVideo;
using ValleTra.VideoModule;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;
using static VRStandardAssets.Utils.VRInput;

namespace ValleTra.YKUI
{
    /// <summary>
    /// Holds two kinds of state side by side: the UI references bound in Awake, and view state
    /// (play type, title flag, current cast page and hovered slot, cached people list) that the
    /// event handlers update between SetData and OnHide.
    /// </summary>
    public class GDtailed : MonoBehaviour
    {
        #region enum
        /// <summary>
        /// Mirrors ViewUtil.VideoType through SetPlayType; any other video type becomes None, for
        /// which InitPersonInfos adds no cast entries.
        /// </summary>
        public enum PlayType
        {
            None,
            Movie,
            Teleplay,
            Cartoon,
            Variety,
            Live,
        }
        /// <summary>
        /// Chosen by which cast list a person was read from in InitPersonInfos; GetPersonNameInfo
        /// picks the hover label format from it.
        /// </summary>
        public enum PeopleType
        {
            None,
            Director,
            MainActor,
            Actor,
            Dubber,
            Host,
            Guest

        }
        #endregion
        /// <summary>
        /// One cast entry shown as a head slot; PeopleId is the key FindPeopleItem matches when
        /// portrait data comes back.
        /// </summary>
        public class PeopleItem
        {
            public string PeopleId;
            public PlayType ItemPlayType;
            public PeopleType ItemPeopleType;

            /// <summary>
            /// Stays empty until RefreshPersonHeadHandle copies the portrait in, so RefreshHead
            /// never passes null here for a fresh entry.
            /// </summary>
            public string pic = string.Empty;
            public string ActorName = string.Empty;
            public string RoleName;

        }
        /// <summary>
        /// Set only by SetData; handlers dereference it directly, so SetData has to run before any
        /// subscribed event is raised.
        /// </summary>
        private YKVideoPlayPageData _pageData;
        /// <summary>
        /// Both start as empty objects and are replaced in SetData; _ivrMetaInfo is the value
        /// GetData returned at that moment, and all later field reads use this cached copy.
        /// </summary>
        private PsIvrMeta _detailData = new PsIvrMeta();
        private IvrMetaInfo _ivrMetaInfo = new IvrMetaInfo();

        private ArrowButton _leftArrowButton;
        private ArrowButton _rightArrowButton;

        private Image _btnBgImage;
        private Image _heartImage;
        private Animation _animation;
        private MenuButton _likeMenuButton;
        private RectTransform _playerInfoBgRectTransform;

        private VRInteractiveItem _interactiveItem;
        private YKControl_ScrollView _scrollView;

        /// <summary>
        /// Heart tints for the liked and not-liked states, chosen from _pageData.IsLike in SetLike,
        /// RefreshLike and RefreshLikeNoLogin.
        /// </summary>
        private Color _alreadyLike = new Color(1f, 0.282f, 0.282f, 0.8f);
        private Color _noLike = new Color(1f, 1f, 1f, 0.8f);

        /// <summary>
        /// Captured from the scroll content in OnInit and written back at the end of each
        /// InitDetail, so new detail data opens at the starting scroll position.
        /// </summary>
        private Vector2 _defContentPos = Vector2.zero;

        private float _offectX = 5f;
        private float _space = 52f;
        /// <summary>
        /// Reused size vector for the name bubble background: the measured label width plus 18,
        /// with the bubble's current height kept.
        /// </summary>
        private Vector2 _bgSize = Vector2.one;

        /// <summary>
        /// Slot index within the visible page, not an index into _peopleItems; the list index is
        /// _currentPageIndex * 4 + _currentHeadIndex.
        /// </summary>
        private int _currentHeadIndex;
        private int _currentPageIndex;
        /// <summary>
        /// Number of four-person pages, computed as (count - 1) / 4 + 1: 9 people give 8 / 4 + 1 =
        /// 3 pages, and 0 people give 1 because C# integer division truncates -1 / 4 to 0.
        /// </summary>
        private int _pageCount;
        private HorizontalLayoutGroup _horizontalLayoutGroup;
        /// <summary>
        /// These hidden public fields are assigned in Awake by position in the GameObjectData list,
        /// so their indices must match the order of objects in that list.
        /// </summary>
        [HideInInspector]
        public UnityEngine.GameObject btn_download;
        [HideInInspector]
        public UnityEngine.GameObject btn_like;
        [HideInInspector]
        public UnityEngine.GameObject btn_people_left;
        [HideInInspector]
        public UnityEngine.GameObject btn_people_right;
        [HideInInspector]
        public GDetailTagItem m_bg;
        [HideInInspector]
        public UnityEngine.GameObject m_candownload;
        [HideInInspector]
        public UnityEngine.GameObject m_cannotdownload;
        [HideInInspector]
        public UnityEngine.GameObject m_desc_root;
        [HideInInspector]
        public UnityEngine.GameObject[] m_detailde_people;
        [HideInInspector]
        public UnityEngine.GameObject m_detailde_peopleObj;
        [HideInInspector]
        public UnityEngine.GameObject[] m_detailde_people_selects;
        [HideInInspector]
        public UnityEngine.GameObject m_detailde_people_selectsObj;
        [HideInInspector]
        public UnityEngine.GameObject m_detailed_arraw_left;
        [HideInInspector]
        public UnityEngine.GameObject m_detailed_arraw_right;
        [HideInInspector]
        public UnityEngine.GameObject m_detailedLike_root;
        [HideInInspector]
        public UnityEngine.GameObject m_detailedLikeBtnIcon;
        [HideInInspector]
        public UnityEngine.GameObject m_detailedPeople_root;
        [HideInInspector]
        public UnityEngine.GameObject m_downbuttonRoot;
        [HideInInspector]
        public UnityEngine.GameObject m_downloadfinish;
        [HideInInspector]
        public UnityEngine.GameObject m_downloading;
        [HideInInspector]
        public UnityEngine.GameObject m_people_name;
        [HideInInspector]
        public UnityEngine.GameObject m_scrollViewPanel;
        [HideInInspector]
        public UnityEngine.GameObject[] m_tag_roots;
        [HideInInspector]
        public UnityEngine.GameObject m_tag_rootsObj;
        [HideInInspector]
        public UnityEngine.GameObject m_update_strategy;
        [HideInInspector]
        public UnityEngine.GameObject txt_desc;
        [HideInInspector]
        public UnityEngine.UI.Text txt_descText;
        [HideInInspector]
        public UnityEngine.GameObject txt_downloadText;
        [HideInInspector]
        public UnityEngine.UI.Text txt_downloadTextText;
        [HideInInspector]
        public UnityEngine.GameObject txt_like_count;
        [HideInInspector]
        public UnityEngine.UI.Text txt_like_countText;
        [HideInInspector]
        public UnityEngine.GameObject txt_people_name;
        [HideInInspector]
        public UnityEngine.UI.Text txt_people_nameText;
        [HideInInspector]
        public UnityEngine.GameObject txt_time_and_playcount;
        [HideInInspector]
        public UnityEngine.UI.Text txt_time_and_playcountText;
        [HideInInspector]
        public UnityEngine.GameObject txt_title;
        [HideInInspector]
        public UnityEngine.UI.Text txt_titleText;
        [HideInInspector]
        public UnityEngine.GameObject txt_update_detailed;
        [HideInInspector]
        public UnityEngine.UI.Text txt_update_detailedText;
        [HideInInspector]
        public UnityEngine.GameObject m_sport_live_detail;
        [HideInInspector]
        public GTanslationItem m_translation_item;
        [HideInInspector]
        public UnityEngine.GameObject[] m_translations;
        [HideInInspector]
        public UnityEngine.GameObject m_translationsObj;
        [HideInInspector]
        public UnityEngine.GameObject txt_sport_desc;
        [HideInInspector]
        public UnityEngine.UI.Text txt_sport_descText;
        [HideInInspector]
        public UnityEngine.GameObject[] m_audio_track_btns;
        [HideInInspector]
        public UnityEngine.GameObject m_audio_track_btnsObj;
        [HideInInspector]
        public GAudioTrackItem m_audio_track_item;
        [HideInInspector]
        public GAudioTrackItem m_audio_track_item_0;
        [HideInInspector]
        public GAudioTrackItem m_audio_track_item_1;
        [HideInInspector]
        public GAudioTrackItem m_audio_track_item_2;
        [HideInInspector]
        public GDetailTagItem m_bg_0;
        [HideInInspector]
        public GDetailTagItem m_bg_1;
        [HideInInspector]
        public GTanslationItem m_translation_item_0;
        [HideInInspector]
        public GTanslationItem m_translation_item_1;


        [HideInInspector]
        public List<GDetailTagItem> m_tag_rootslist = new List<GDetailTagItem>();
        [HideInInspector]
        public List<GTanslationItem> m_translationslist = new List<GTanslationItem>();
        [HideInInspector]
        public List<GAudioTrackItem> m_audio_track_btnslist = new List<GAudioTrackItem>();
        public object context;
        List<int> _headPageList = new List<int>();
        /// <summary>
        /// Must run after Awake, since every line here reads references Awake assigned. The three
        /// EventMgr handlers added here live until OnKill, unlike the ones OnShow adds.
        /// </summary>
        public void OnInit()
        {
            _horizontalLayoutGroup = btn_like.GetComponent<HorizontalLayoutGroup>();
            _leftArrowButton = btn_people_left.GetComponent<ArrowButton>();
            _rightArrowButton = btn_people_right.GetComponent<ArrowButton>();
            _likeMenuButton = btn_like.GetComponent<MenuButton>();
            _btnBgImage = btn_like.GetComponent<Image>();
            _animation = m_detailedLikeBtnIcon.GetComponent<Animation>();

            _heartImage = m_detailedLikeBtnIcon.GetComponent<Image>();

            _interactiveItem = m_detailde_peopleObj.GetComponent<VRInteractiveItem>();
            _scrollView = m_scrollViewPanel.GetComponent<YKControl_ScrollView>();
            // Remembered so InitDetail can reset the scroll content to this position each time.
            _defContentPos = _scrollView.m_contentRoot.anchoredPosition;

            StatisticUtil.OnRegisterUpDownStatistic(_scrollView, "detail");

            // Swipes over the head row page the cast list through OnSwipe.
            _interactiveItem.OnSwipe += OnSwipe;

            // Handlers receive null as their argument; the like button starts hidden.
            _likeMenuButton.SetOnSelected(null, OnClickLike);
            _likeMenuButton.SetOnOver(null, OnEnterLikeBtn);
            _likeMenuButton.SetOnOut(null, OnOutLikeBtn);
            _likeMenuButton.gameObject.SetActive(false);

            _leftArrowButton.OnClick = OnClickLeft;
            _rightArrowButton.OnClick = OnClickRight;
            // Indexes m_detailde_people_selects with the same i, so it needs at least as many
            // entries as m_detailde_people.
            for (int i = 0; i < m_detailde_people.Length; i++)
            {
                GameObject item = m_detailde_people[i];

                AddMenuItemPopoutComponent(item);
                AddMenuItemPopoutComponent(m_detailde_people_selects[i]);

                MenuButton menuButton = item.GetComponent<MenuButton>();
                // The slot index is passed as the boxed argument of the over and out callbacks,
                // which unbox it with (int) in OnOverHead and OnOutHead.
                int index=i;
                menuButton.SetOnOver(index, OnOverHead);
                menuButton.SetOnOut(index, OnOutHead);
            }
            // The name bubble's background is the parent of the name label; OnOverHead and
            // RefreshOverHead resize it to the text width.
            _playerInfoBgRectTransform = txt_people_name.transform.parent as RectTransform;
            //一些回调
            EventMgr.RefreshPersonHead += RefreshPersonHeadHandle;
            EventMgr.OnChangedAudioLanguage += OnChangedAudioLanguage;
            EventMgr.InitVideoSteam += InitVideoSteam;


            // Every section starts hidden; InitDetail or the later events turn on the parts that
            // have data.
            Extensions.SetActiveBetter(txt_title,false);
            Extensions.SetActiveBetter(m_tag_rootsObj,false);
            Extensions.SetActiveBetter(txt_time_and_playcount,false);
            Extensions.SetActiveBetter(m_update_strategy,false);
            Extensions.SetActiveBetter(m_detailedPeople_root,false);
            Extensions.SetActiveBetter(m_desc_root,false);

            Extensions.SetActiveBetter(m_people_name,false);
            Extensions.SetActiveBetter(m_sport_live_detail,false);
            Extensions.SetActiveBetter(txt_sport_desc,false);
        }
        #region 生命周期
        /// <summary>
        /// C# multicast += adds a second copy of a handler if it is already there, so each OnShow
        /// has to be paired with an OnHide before the next OnShow.
        /// </summary>
        public void OnShow()
        {
            EventMgr.InitDetail += InitDetail;
            EventMgr.CurrentVideoDetail += CurrentVideoDetailHandle;
            EventMgr.InitDetailLike += InitDetailLike;
            EventMgr.RefreshDetailLike += RefreshDetailLike;
            EventMgr.RefreshHotDisplay += RefreshHotDisplay;

            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, OnDORDATORVideoInfoChanged
                );
        }




        public void OnHide()
        {
            //向事件总线注销事件
            EventMgr.CurrentVideoDetail -= CurrentVideoDetailHandle;
            EventMgr.InitDetail -= InitDetail;
            EventMgr.InitDetailLike -= InitDetailLike;
            EventMgr.RefreshDetailLike -= RefreshDetailLike;
            EventMgr.RefreshHotDisplay -= RefreshHotDisplay;

            // Clearing the flag lets the next SetTitle write the title again after the panel is
            // shown anew.
            _isSetTitle = false;
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, OnDORDATORVideoInfoChanged);

        }

        /// <summary>
        /// Removes the lifetime handlers added in OnInit; the per-show handlers are removed in
        /// OnHide.
        /// </summary>
        public void OnKill()
        {
            _interactiveItem.OnSwipe -= OnSwipe;
            EventMgr.RefreshPersonHead -= RefreshPersonHeadHandle;
            EventMgr.OnChangedAudioLanguage -= OnChangedAudioLanguage;
            EventMgr.InitVideoSteam -= InitVideoSteam;
        }

        /// <summary>
        /// Hides the highlight of the last hovered slot and the name bubble, so no hover state is
        /// left visible when the panel is enabled again.
        /// </summary>
        private void OnDisable()
        {
            Extensions.SetActiveBetter(m_detailde_people_selects[_currentHeadIndex], false);
            Extensions.SetActiveBetter(m_people_name, false);
        }

        #endregion

        #region 私有方法
        /// <summary>
        /// Configures the MenuItemPopout on a head or highlight object with a 0.1 scale at speed
        /// 40, leaving the collider size and position unchanged and using a zero popout distance.
        /// </summary>
        private void AddMenuItemPopoutComponent(GameObject go)
        {
            MenuItemPopout popoutComponent = go.GetNullAddComponent<MenuItemPopout>();
            popoutComponent.Scale = 0.1f;
            popoutComponent.ScaleSpeed = 40.0f;
            popoutComponent.ResizeCollider = false;
            popoutComponent.ChangePosition = false;
            popoutComponent.PopoutDistence = Vector3.zero;
        }
        /// <summary>
        /// Set by CurrentVideoDetailHandle and cleared in OnHide; while set, SetTitle leaves the
        /// title text alone.
        /// </summary>
        private bool _isSetTitle;
        private PlayType _playType = PlayType.None;
        private bool IsLikeNoLogin = false;

        /// <summary>
        /// Only updates the selection state of the existing track buttons, not their labels,
        /// visibility or handlers. Unlike InitLanguageAudioStream it also runs with a single
        /// stream, and nothing changes when CurVideoAudioStreamData is null.
        /// </summary>
        private void OnChangedAudioLanguage()
        {
            if (_pageData.AudioStreamDataList == null || _pageData.AudioStreamDataList.Count <= 0)
            {
                return;
            }
            int audioCount = _pageData.AudioStreamDataList.Count;
            for (int i = 0; i < m_audio_track_btnslist.Count; i++)
            {
                if (i < audioCount)
                {
                    GAudioTrackItem audioTrackItem = m_audio_track_btnslist[i];
                    AudioStreamData audioStreamData = _pageData.AudioStreamDataList[i];
                    YKButton ykButton = audioTrackItem.GetComponent<YKButton>();
                    if (_pageData.CurVideoAudioStreamData != null)
                    {
                        bool isSelect = audioStreamData.mLanguageId == _pageData.CurVideoAudioStreamData.mLanguageId;
                        ykButton.IsSelect = isSelect;
                        ykButton.FreezeMenuButton(isSelect);
                    }
                }
            }
        }
        /// <summary>
        /// Both arguments are ignored. The title is shown, and for cartoon, teleplay and variety it
        /// is overwritten with the detail name. The flag is set for every type, so a later
        /// SetDetail keeps whatever title is already there.
        /// </summary>
        private void CurrentVideoDetailHandle(long arg1, int arg2)
        {
            Extensions.SetActiveBetter(txt_title, true);
            SetPlayType();
            if (_playType == PlayType.Cartoon || _playType == PlayType.Teleplay || _playType == PlayType.Variety)
            {
                string name = _detailData.Name();
                ViewUtil.SetLableText(txt_titleText, name);
            }
            _isSetTitle = true;
        }
        /// <summary>
        /// Both arguments are ignored; the line is rebuilt entirely from _pageData.HotDisplay.
        /// </summary>
        private void RefreshHotDisplay(long arg1, long arg2)
        {
            SetTimeAndPlayCount();
        }
        /// <summary>
        /// Events for a different qipuId are dropped. The likeCount argument is not used, because
        /// SetLike reads the count from _pageData.
        /// </summary>
        private void InitDetailLike(long qipuId, int likeCount)
        {
            if (qipuId != _detailData.QipuId())
            {
                return;
            }
            IsLikeNoLogin = false;
            SetLike();
        }

        /// <summary>
        /// Same qipuId filter as InitDetailLike; RefreshLike also reads count and state from
        /// _pageData.
        /// </summary>
        private void RefreshDetailLike(long qipuId, int likeCount)
        {
            if (qipuId != _detailData.QipuId())
            {
                return;
            }
            RefreshLike();
        }

        /// <summary>
        /// Only stores references and does not touch the UI; the panel is redrawn when InitDetail
        /// or the other events fire.
        /// </summary>
        public void SetData(YKVideoPlayPageData pageData)
        {
            _pageData = pageData;
            _detailData = _pageData.DetailData;
            _ivrMetaInfo = _detailData.GetData();
        }
        /// <summary>
        /// Matches each returned person to a cast entry through FindPeopleItem, using the person's
        /// position i as a hint, then resets to page 0, slot 0 and shows the heads.
        /// </summary>
        private void RefreshPersonHeadHandle(long arg)
        {

            for (int i = 0; i < _pageData.Persons.Count; i++)
            {
                PsPersonInfo psPersonInfo = _pageData.Persons[i];
                PeopleItem peopleItem = FindPeopleItem(psPersonInfo.GetId(), i);
                peopleItem.pic = psPersonInfo.PicPortrait();
            }

            // Page count is based on the returned persons rather than _peopleItems; for example 6
            // persons give 5 / 4 + 1 = 2 pages.
            _pageCount = (_pageData.Persons.Count - 1) / 4 + 1;

            _currentPageIndex = 0;
            _currentHeadIndex = 0;
            SetHead();
        }


        /// <summary>
        /// Hides the name bubble first so no bubble from the previous video remains. Without detail
        /// metadata the whole scroll panel is hidden; otherwise the play type is computed before
        /// SetDetail or SetDetailLive, because both read _playType.
        /// </summary>
        private void InitDetail()
        {
            Extensions.SetActiveBetter(m_people_name,false);
            if (_detailData == null || _detailData.GetData() == null)
            {
                Extensions.SetActiveBetter(m_scrollViewPanel.gameObject, false);
                return;
            }
            Extensions.SetActiveBetter(m_scrollViewPanel.gameObject, true);
            SetPlayType();
            if (_playType == PlayType.Live)
            {
                SetDetailLive();
            }
            else
            {
                SetDetail();
            }
            _scrollView.m_contentRoot.anchoredPosition = _defContentPos;
        }
        /// <summary>
        /// Order matters only through shared state: SetUpdateDesc and InitHead read _playType set
        /// just before by InitDetail. InitTimeAndPlayCount and InitHead leave their sections hidden
        /// until their asynchronous results arrive.
        /// </summary>
        private void SetDetail()
        {
      
            SetTitle();
            SetTags();
            InitTimeAndPlayCount();
            Extensions.SetActiveBetter(m_sport_live_detail,false);
            SetUpdateDesc();
            InitLanguageAudioStream();
            InitHead();
            SetDesc();
            InitLike();

            Extensions.SetActiveBetter(m_downbuttonRoot,true);

        }

        /// <summary>
        /// Live layout: the title is written directly, bypassing _isSetTitle, and tags, update
        /// strategy, audio tracks, cast, like and download are hidden. The layout rebuild makes the
        /// parent resize to the changed live block in this frame rather than at the next layout
        /// pass.
        /// </summary>
        private void SetDetailLive()
        {
            Extensions.SetActiveBetter(txt_title, true);
            ViewUtil.SetLableText(txt_titleText, _detailData.Name());
            Extensions.SetActiveBetter(m_tag_rootsObj, false);
            InitTimeAndPlayCount();

            InitLiveMultiInfo();

            Extensions.SetActiveBetter(m_update_strategy,false);
            Extensions.SetActiveBetter(m_audio_track_btnsObj,false);
            Extensions.SetActiveBetter(m_detailedPeople_root,false);
            SetDesc();
            Extensions.SetActiveBetter(m_detailedLike_root,false);
            Extensions.SetActiveBetter(m_downbuttonRoot,false);

           LayoutRebuilder.ForceRebuildLayoutImmediate(m_sport_live_detail.transform.parent as RectTransform);

        }
        /// <summary>
        /// ViewUtil.SetPlayType decides the video type from the qipu id, album source and channel;
        /// this only translates that result into the local enum.
        /// </summary>
        private void SetPlayType()
        {
            AlbumSourceType albumSourceType = _detailData.AlbumSourceType();
            ChannelType channelType = _detailData.ChnType();

            var videoType = ViewUtil.SetPlayType(_detailData.QipuId(), albumSourceType, channelType);
            switch (videoType)
            {
                case ViewUtil.VideoType.Movie:
                    _playType = PlayType.Movie;
                    break;
                case ViewUtil.VideoType.Teleplay:
                    _playType = PlayType.Teleplay;
                    break;
                case ViewUtil.VideoType.Cartoon:
                    _playType = PlayType.Cartoon;
                    break;
                case ViewUtil.VideoType.Variety:
                    _playType = PlayType.Variety;
                    break;
                case ViewUtil.VideoType.Live:
                    _playType = PlayType.Live;
                    break;
                default:
                    _playType = PlayType.None;
                    break;
            }
        }
        private void SetTitle()
        {
            //当详情的名字在影片名字设置后，会刷新影片名字，所以这里判断当影片名字设置后不再刷新
            if (_isSetTitle) { return; }
            Extensions.SetActiveBetter(txt_title, true);

            ViewUtil.SetLableText(txt_titleText, _detailData.Name());

        }

        /// <summary>
        /// Sport videos show no tags. Otherwise vrTags is split on commas and slot i shows tags[i];
        /// tags past the slot count are dropped and empty entries hide their slot. For example,
        /// "a,,b" with three slots shows a, hides the second slot and shows b.
        /// </summary>
        private void SetTags()
        {

            if (_pageData.IsSportVideoNow)
            {
                Extensions.SetActiveBetter(m_tag_rootsObj, false);
                return;
            }
            Extensions.SetActiveBetter(m_tag_rootsObj, true);
            if (string.IsNullOrEmpty(_ivrMetaInfo.vrTags))
            {
                for (int i = 0; i < m_tag_rootslist.Count; i++)
                {
                    Extensions.SetActiveBetter(m_tag_roots[i], false);
                }
                return;
            }
            string[] tags = _ivrMetaInfo.vrTags.Split(',');
            for (int i = 0; i < m_tag_rootslist.Count; i++)
            {
                if (i < tags.Length && !string.IsNullOrEmpty(tags[i]))
                {
                    Extensions.SetActiveBetter(m_tag_roots[i], true);
                    m_tag_rootslist[i].txt_tagText.text = tags[i];
                }
                else
                {
                    Extensions.SetActiveBetter(m_tag_roots[i], false);
                }
            }
        }
        /// <summary>
        /// One button is shown per multiInfo entry, up to the number of translation slots. The
        /// entry whose qipuId equals the playing one is not interactable, and selecting another
        /// starts that qipuId with the current subject id and name.
        /// </summary>
        private void InitLiveMultiInfo()
        {
            if (_ivrMetaInfo.multiInfo == null || _ivrMetaInfo.multiInfo.Count <= 0)
            {
                Extensions.SetActiveBetter(m_sport_live_detail, false);
                DordatorLog.LogInfo("[nolan] InitLiveMultiInfo:"+_ivrMetaInfo.multiInfo);
            }
            else
            {
                DordatorLog.LogInfo("[nolan] InitLiveMultiInfo Count:"+_ivrMetaInfo.multiInfo.Count);
                Extensions.SetActiveBetter(m_sport_live_detail, true);
                for (int i = 0; i < m_translations.Length; i++)
                {
                    if (i < _ivrMetaInfo.multiInfo.Count)
                    {
                        Extensions.SetActiveBetter(m_translations[i], true);
                        GTanslationItem tanslationItem=m_translationslist[i];
                        MultiInfo multiInfo = _ivrMetaInfo.multiInfo[i];
                        tanslationItem.txt_language_nameText.text = multiInfo.narration;
                        DordatorLog.LogInfo("[nolan] InitLiveMultiInfo info.payMark:"+multiInfo.payMark);
                        SetCorner(multiInfo.payMark,tanslationItem.m_conner,tanslationItem.txt_translation_connerText);
                        YKButton ykButton = tanslationItem.GetComponent<YKButton>();
                        ykButton.Interactable = multiInfo.qipuId != _ivrMetaInfo.qipuId;
                        // multiInfo is declared inside the loop, so each lambda captures its own
                        // entry rather than the last one.
                        ykButton.SetOnSelected(null, obj =>
                        {
                            //切换线
                            YKVideoPlayBoot.Ins.TryPlayVideoWithQpId(multiInfo.qipuId, _pageData.SubjectQpId, _pageData.SubjectName, VideoWhereSourceType.UnKnown);
                            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(StatisticUtil.GetStatisticCurrentPlayVideoType, "detail", "play", string.Empty);
                        });

                    }
                    else
                    {
                        Extensions.SetActiveBetter(m_translations[i], false);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the audio track row when the InitVideoSteam event fires.
        /// </summary>
        private void InitVideoSteam()
        {
            InitLanguageAudioStream();
        }

        /// <summary>
        /// The row stays hidden unless there are at least two streams. A button is selected and
        /// frozen when its language id matches the current stream. The select handler and enabled
        /// state are only set when a current stream exists.
        /// </summary>
        private void InitLanguageAudioStream()
        {
            if (_pageData.AudioStreamDataList == null || (_pageData.AudioStreamDataList.Count <= 1))
            {
                Extensions.SetActiveBetter(m_audio_track_btnsObj, false);
            }
            else
            {
                DordatorLog.LogInfo("[nolan] GDtailed InitLanguageAudioStream AudioStreamDataList.Count:"+_pageData.AudioStreamDataList.Count);
                Extensions.SetActiveBetter(m_audio_track_btnsObj, true);
                int audioCount = _pageData.AudioStreamDataList.Count;
                for (int i = 0; i < m_audio_track_btnslist.Count; i++)
                {
                    if (i < audioCount)
                    {
                        Extensions.SetActiveBetter(m_audio_track_btns[i], true);
                        GAudioTrackItem audioTrackItem = m_audio_track_btnslist[i];
                        AudioStreamData audioStreamData = _pageData.AudioStreamDataList[i];
                        ViewUtil.SetLableText(audioTrackItem.txt_audio_trackText, audioStreamData.mName);
                        YKButton ykButton = audioTrackItem.GetComponent<YKButton>();
                        if (_pageData.CurVideoAudioStreamData != null)
                        {
                            bool isSelect = audioStreamData.mLanguageId == _pageData.CurVideoAudioStreamData.mLanguageId;
                            ykButton.IsSelect = isSelect;
                            ykButton.FreezeMenuButton(isSelect);
                            // Non-selected buttons take their enabled state from the play
                            // manager's IfEnableSettingControl, and only when the play view and
                            // its manager are present.
                            YKVideoPlayView playView = YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoPlay)as YKVideoPlayView;
                            if (!isSelect && playView != null && playView.CurVideoPlayManager != null)
                            {
                                ykButton.IsEable =  playView.CurVideoPlayManager.IfEnableSettingControl();
                            }
                            // audioStreamData is a per-iteration local, so each button's handler
                            // requests its own stream.
                            ykButton.SetOnSelected(null, (obj) =>
                            {
                                //选择语言音轨
                               YKVideoPlayManagerFactory.Ins.GetTheaterPlay().TrySelectLanguageAudioStream(audioStreamData);
                                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(StatisticUtil.GetStatisticCurrentPlayVideoType, "detail", "language", string.Empty);
                            });
                        }
                    }
                    else
                    {
                        Extensions.SetActiveBetter(m_audio_track_btns[i], false);
                    }
                }
            }

        }

        /// <summary>
        /// Shared helper that turns a pay mark string into a corner badge. An empty mark, None or
        /// an unlisted flag hides the badge; Vip and FunVip show the same label.
        /// </summary>
        public static void SetCorner(string mark,GameObject connerRoot,Text text)
        {
            if (string.IsNullOrEmpty(mark))
            {
                Extensions.SetActiveBetter(connerRoot,false);
                return;
            }
            PosterMarkFlag posterMarkFlag = YkPsDataUtils.GetPayMarkFlagByString(mark);
            switch (posterMarkFlag)
            {
                case PosterMarkFlag.None:
                    Extensions.SetActiveBetter(connerRoot,false);
                    break;
                case PosterMarkFlag.Vip:
                    Extensions.SetActiveBetter(connerRoot,true);
                    text.text = "会员";
                    break;
                case PosterMarkFlag.FunVip:
                    Extensions.SetActiveBetter(connerRoot,true);
                    text.text = "会员";
                    break;
                case PosterMarkFlag.Charge:
                    Extensions.SetActiveBetter(connerRoot,true);
                    text.text = "付费";
                    break;
                case PosterMarkFlag.Coupon:
                    Extensions.SetActiveBetter(connerRoot,true);
                    text.text = "用券";
                    break;
                case PosterMarkFlag.SportVip:
                    Extensions.SetActiveBetter(connerRoot,true);
                    text.text = "体育会员";
                    break;
                case PosterMarkFlag.SportPay:
                    Extensions.SetActiveBetter(connerRoot,true);
                    text.text = "体育付费";
                    break;
                default:
                    Extensions.SetActiveBetter(connerRoot,false);
                    break;
            }


        }

        /// <summary>
        /// The line is hidden while the data is requested; in this class it is shown again only
        /// when SetTimeAndPlayCount runs from the RefreshHotDisplay event.
        /// </summary>
        private void InitTimeAndPlayCount()
        {
            Extensions.SetActiveBetter(txt_time_and_playcount, false);
            _pageData.GetHotDisplayData(_detailData.QipuId(),_pageData.CurPlayAlbumQpid);

        }

        /// <summary>
        /// Three formats. Sport live shows only the count with inline Unity rich-text colors.
        /// HotDisplayType.None shows the date through string 24. Other types use string 23 for Hot
        /// or 19 otherwise, with date and count. A count of 0 or less is replaced by placeholder
        /// text.
        /// </summary>
        private void SetTimeAndPlayCount()
        {
            if (_pageData == null || _pageData.HotDisplay == null)
            {
                return;
            }

            if (_pageData.CurVideoDataProvider.IsSportLive)
            {
                long count = _pageData.HotDisplay.GetCount();
                Extensions.SetActiveBetter(txt_time_and_playcount, true);
                string countStr = count > 0 ? count.ToString() : "计算中";
                txt_time_and_playcountText.text = string.Format("<color=#8E8D96FF>热度:</color>" + "<color=#FFFFFFB3> {0}</color>", countStr);
                return;
            }
            if (_pageData.HotDisplay.GetDisplayType() == HotDisplayType.None)
            {
                Extensions.SetActiveBetter(txt_time_and_playcount, true);
                txt_time_and_playcountText.text = LanguageUtil.GetString(24, ViewUtil.GetDateYYYYMMDDDot(_ivrMetaInfo.time));
            }
            else
            {
                Extensions.SetActiveBetter(txt_time_and_playcount, true);
                int strKey = _pageData.HotDisplay.GetDisplayType() == HotDisplayType.Hot ? 23 : 19;
                long count = _pageData.HotDisplay.GetCount();
                string countStr = count > 0 ? count.ToString() : "计算中";
                txt_time_and_playcountText.text = LanguageUtil.GetString(strKey, ViewUtil.GetDateYYYYMMDDDot(_ivrMetaInfo.time), countStr);
            }
        }

        /// <summary>
        /// The update line is hidden for movie, cartoon and live, for a variety show with
        /// isFinished == 1, when TvSets equals EpisodesNum, and when strategy is empty. For
        /// example, a teleplay with TvSets 12 and EpisodesNum 30 and a non-empty strategy shows it,
        /// while 30 and 30 hides it.
        /// </summary>
        private void SetUpdateDesc()
        {
            if (_playType == PlayType.Movie || _playType == PlayType.Cartoon || _playType == PlayType.Live)
            {
                Extensions.SetActiveBetter(m_update_strategy, false);
                return;
            }
            if (_playType == PlayType.Variety && _ivrMetaInfo.isFinished == 1)
            {
                Extensions.SetActiveBetter(m_update_strategy, false);
                return;
            }

            int tvSets = _detailData.TvSets();
            int episodesNum = _detailData.EpisodesNum();
            if (tvSets == episodesNum)
            {
                Extensions.SetActiveBetter(m_update_strategy, false);
                return;
            }

            if (string.IsNullOrEmpty(_ivrMetaInfo.strategy))
            {
                Extensions.SetActiveBetter(m_update_strategy, false);
                return;
            }
            Extensions.SetActiveBetter(m_update_strategy, true);
            txt_update_detailedText.text = _ivrMetaInfo.strategy;
        }
        /// <summary>
        /// The cast section stays hidden until RefreshPersonHeadHandle calls SetHead; this only
        /// builds the list and requests portraits.
        /// </summary>
        private void InitHead()
        {
            Extensions.SetActiveBetter(m_detailedPeople_root, false);

            InitPersonInfos();
            ReqPersonHead();
        }
        /// <summary>
        /// Ids are sent in list order, which is why RefreshPersonHeadHandle can try each returned
        /// position as a direct index first.
        /// </summary>
        private void ReqPersonHead()
        {
            string[] ids = new string[_peopleItems.Count];
            for (int i = 0; i < _peopleItems.Count; i++)
            {
                ids[i] = _peopleItems[i].PeopleId;
            }

            _pageData.PreparePerson(ids);
        }
        /// <summary>
        /// Shows the section, then fills the current page and sets arrow visibility and
        /// interactability.
        /// </summary>
        private void SetHead()
        {
            Extensions.SetActiveBetter(m_detailedPeople_root, true);
            RefreshHead();
            SetArrowBtn();
            CheckArrowBtn();
        }
        /// <summary>
        /// Collects at most 10 people across the lists in the order given. A movie with 3 directors
        /// and 9 main actors keeps the 3 directors and 7 main actors, and the actor and dubber
        /// lists are skipped because the list is already full. Play types without a case leave the
        /// list empty.
        /// </summary>
        private void InitPersonInfos()
        {
            _peopleItems.Clear();
            int maxCount = 10;
            switch (_playType)
            {
                case PlayType.Variety:
                    SetPersonInfoList(_ivrMetaInfo.cast.hosts, PeopleType.Host, _peopleItems, maxCount);
                    SetPersonInfoList(_ivrMetaInfo.cast.guests, PeopleType.Guest, _peopleItems, maxCount);
                    break;
                case PlayType.Teleplay:
                    SetPersonInfoList(_ivrMetaInfo.cast.mainActors, PeopleType.MainActor, _peopleItems, maxCount);
                    break;
                case PlayType.Cartoon:
                    SetPersonInfoList(_ivrMetaInfo.cast.dubbers, PeopleType.Dubber, _peopleItems, maxCount);
                    break;
                case PlayType.Movie:
                    SetPersonInfoList(_ivrMetaInfo.cast.directors, PeopleType.Director, _peopleItems, maxCount);
                    SetPersonInfoList(_ivrMetaInfo.cast.mainActors, PeopleType.MainActor, _peopleItems, maxCount);
                    SetPersonInfoList(_ivrMetaInfo.cast.actors, PeopleType.Actor, _peopleItems, maxCount);
                    SetPersonInfoList(_ivrMetaInfo.cast.dubbers, PeopleType.Dubber, _peopleItems, maxCount);
                    break;
            }

        }

        /// <summary>
        /// Clears every highlight, then fills the slots from the page's first entry. With 6 people
        /// on page index 1, beginIndex is 4, so slots 0 and 1 show entries 4 and 5 and the
        /// remaining slots are hidden.
        /// </summary>
        private void RefreshHead()
        {
            for (int i = 0; i < m_detailde_people_selects.Length; i++)
            {
                Extensions.SetActiveBetter(m_detailde_people_selects[i],false);
            }
            int beginIndex = _currentPageIndex * 4;
            for (int i = 0; i < m_detailde_people.Length; i++)
            {
                if (beginIndex + i < _peopleItems.Count)
                {
                    var item = _peopleItems[beginIndex + i];
                    Extensions.SetActiveBetter(m_detailde_people[i], true);
                    ViewUtil.SetHeadIcon(m_detailde_people[i].GetComponent<RawImage>(), item.pic);
                }
                else
                {
                    Extensions.SetActiveBetter(m_detailde_people[i], false);
                }

            }
            Extensions.SetActiveBetter(m_detailedPeople_root, true);
        }

        /// <summary>
        /// Arrows appear only when there is more than one page's worth (over 4 people).
        /// </summary>
        private void SetArrowBtn()
        {
            if (_peopleItems.Count > 4)
            {
                    Extensions.SetActiveBetter(btn_people_left,true);
                    Extensions.SetActiveBetter(btn_people_right,true);
            }
            else
            {
                Extensions.SetActiveBetter(btn_people_left,false);
                Extensions.SetActiveBetter(btn_people_right,false);
            }
        }
        /// <summary>
        /// With 3 pages, page 0 disables left and enables right, and page 2 enables left and
        /// disables right.
        /// </summary>
        private void CheckArrowBtn()
        {
            _rightArrowButton.SetInteractable(_currentPageIndex < _pageCount - 1);
            _leftArrowButton.SetInteractable(_currentPageIndex > 0);
        }
        /// <summary>
        /// Arrow clicks do the same paging as swipes and also record a left or right click
        /// statistic.
        /// </summary>
        private void OnClickLeft(GameObject go)
        {
             OnLeft(go);
            StatisticUtil.OnLeftRightClickStatistic(true, "detail");
        }
        private void OnClickRight(GameObject go)
        {
            OnRight(go);
            StatisticUtil.OnLeftRightClickStatistic(false, "detail");
        }
        /// <summary>
        /// Does nothing on the first page. RefreshOverHead keeps the name bubble on the same slot
        /// while showing the person now in that slot.
        /// </summary>
        private void OnLeft(GameObject go)
        {
            if (_currentPageIndex <= 0) { return; }
            _currentPageIndex--;
            SetHead();
            CheckArrowBtn();
            RefreshOverHead();
            AudioManager.Instance().PlayOnScroll();
        }
        private void OnRight(GameObject go)
        {
            if (_currentPageIndex >= _pageCount - 1) { return; }
            _currentPageIndex++;
            SetHead();
            CheckArrowBtn();
            RefreshOverHead();
            AudioManager.Instance().PlayOnScroll();
        }

        /// <summary>
        /// A right swipe moves to the previous page and a left swipe to the next; other directions
        /// change nothing but are still recorded in the statistic.
        /// </summary>
        private void OnSwipe(VRInput.SwipeDirection direction)
        {
            if (direction == VRInput.SwipeDirection.RIGHT)
            {
                OnLeft(null);
            }
            else if (direction == VRInput.SwipeDirection.LEFT)
            {
                OnRight(null);
            }

            StatisticUtil.OnLeftRightStatistic(direction, "detail");
        }

        /// <summary>
        /// Converts the hovered slot to a list index using the current page, sets the bubble text,
        /// and sizes the background to the measured width plus 18 (a 120 wide label gives 138). A
        /// statistic is sent on every hover.
        /// </summary>
        private void OnOverHead(object agr)
        {

            int index = (int)agr;
            _currentHeadIndex = index;
            m_people_name.transform.position = m_detailde_people[index].transform.position;
            int beginIndex = _currentPageIndex * 4;
            int index2 = beginIndex + index;
            PeopleItem peopleItem = _peopleItems[index2];
            txt_people_nameText.text = GetPersonNameInfo(peopleItem);
            float width = LableWidth(txt_people_nameText, 1000f);
            _bgSize.Set(width + 18, _playerInfoBgRectTransform.sizeDelta.y);
            _playerInfoBgRectTransform.sizeDelta = _bgSize;
            Extensions.SetActiveBetter(m_detailde_people_selects[index], true);
            Extensions.SetActiveBetter(m_people_name, true);
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(StatisticUtil.GetStatisticCurrentPlayVideoType, "detail", "creator", string.Empty);
        }

        /// <summary>
        /// Runs only while the bubble is visible. If the new page has no one at the hovered slot,
        /// the bubble is hidden: with 6 people, slot 3 on page 1 gives index 7, which is past the
        /// end.
        /// </summary>
        private void RefreshOverHead()
        {
            if (!m_people_name.activeSelf) { return; }
            if (_currentHeadIndex < 0) { return; }
            int beginIndex = _currentPageIndex * 4;
            int index2 = beginIndex + _currentHeadIndex;
            if (index2 >= _peopleItems.Count)
            {
                Extensions.SetActiveBetter(m_people_name, false);
                return;
            }
            m_people_name.transform.position = m_detailde_people[_currentHeadIndex].transform.position;
            PeopleItem peopleItem = _peopleItems[index2];
            txt_people_nameText.text = GetPersonNameInfo(peopleItem);
            float width = LableWidth(txt_people_nameText, 1000f);
            _bgSize.Set(width + 18, _playerInfoBgRectTransform.sizeDelta.y);
            _playerInfoBgRectTransform.sizeDelta = _bgSize;
            Extensions.SetActiveBetter(m_detailde_people_selects[_currentHeadIndex], true);
            Extensions.SetActiveBetter(m_people_name, true);
        }

        /// <summary>
        /// The bubble is hidden only when the slot being left is still the current one, so a late
        /// out event from a previous slot does not hide the bubble of the newly entered slot.
        /// </summary>
        private void OnOutHead(object agr)
        {
            int index = (int)agr;

            Extensions.SetActiveBetter(m_detailde_people_selects[index], false);
            if (_currentHeadIndex == index)
            {
                Extensions.SetActiveBetter(m_people_name, false);
            }
        }

        /// <summary>
        /// Directors use string 22 with the name, and hosts and guests show only the name. Everyone
        /// else shows the name alone when no role is set, or string 21 with the name and role.
        /// </summary>
        private string GetPersonNameInfo(PeopleItem peopleItem)
        {
            switch (peopleItem.ItemPeopleType)
            {
                case PeopleType.Director:

                    return LanguageUtil.GetString(22, peopleItem.ActorName);
                case PeopleType.Host:
                case PeopleType.Guest:
                    return peopleItem.ActorName;
                default:
                    {
                        if (string.IsNullOrEmpty(peopleItem.RoleName))
                        {
                            return peopleItem.ActorName;
                        }
                        else
                        {
                            return LanguageUtil.GetString(21, peopleItem.ActorName, peopleItem.RoleName);
                        }
                    }
            }
        }

        /// <summary>
        /// The description block is hidden when desc is null or empty, and shown with the text
        /// otherwise.
        /// </summary>
        private void SetDesc()
        {
            if (string.IsNullOrEmpty(_ivrMetaInfo.desc))
            {
                Extensions.SetActiveBetter(m_desc_root, false);
            }
            else
            {
                Extensions.SetActiveBetter(m_desc_root, true);
                ViewUtil.SetLableText(txt_descText, _ivrMetaInfo.desc);
            }
        }
        /// <summary>
        /// The like area is shown only when upDownStatus is 1. The count and hover background stay
        /// off until InitDetailLike or RefreshDetailLike supply data.
        /// </summary>
        private void InitLike()
        {
            Extensions.SetActiveBetter(m_detailedLike_root, _ivrMetaInfo.upDownStatus == 1);
            Extensions.SetActiveBetter(txt_like_count, false);
            _btnBgImage.enabled = false;
        }
        private void SetLike()
        {
            SetLikeText(_pageData.LikeCount);

            _heartImage.color = _pageData.IsLike ? _alreadyLike : _noLike;
        }
        /// <summary>
        /// Right padding is 16 while a count is shown and 5 when it is hidden. Counts above 999999
        /// are shown in units of ten thousand by integer division with a suffix, so 1234567 shows
        /// 123 followed by the suffix. A count of 0 or less hides the label.
        /// </summary>
        private void SetLikeText(int count)
        {
            if (count > 0)
            {
                if (_horizontalLayoutGroup.padding.right != 16)
                {
                    _horizontalLayoutGroup.padding.right = 16;
                }
            }
            else
            {
                if (_horizontalLayoutGroup.padding.right != 5)
                {
                    _horizontalLayoutGroup.padding.right = 5;
                }
            }
            Extensions.SetActiveBetter(txt_like_count, count > 0);
            if (count > 999999)
            {
                txt_like_countText.text = $"{count / 10000}万";
            }
            else {
                txt_like_countText.text = count.ToString();

            }
        }

        /// <summary>
        /// The label is forced visible first, but SetLikeText then sets its visibility from the
        /// count, so a count of 0 still ends up hidden.
        /// </summary>
        private void RefreshLike()
        {
            Extensions.SetActiveBetter(txt_like_count, true);
            SetLikeText(_pageData.LikeCount);
            _heartImage.color = _pageData.IsLike ? _alreadyLike : _noLike;
        }

        /// <summary>
        /// Shows one more than the stored like count, while the heart tint still follows IsLike.
        /// </summary>
        private void RefreshLikeNoLogin()
        {
            Extensions.SetActiveBetter(txt_like_count, true);
            SetLikeText(_pageData.LikeCount + 1);

            _heartImage.color = _pageData.IsLike ? _alreadyLike : _noLike;
        }
        private void OnClickLike(object o)
        {
        }

        /// <summary>
        /// The like button's background image is visible only while the gaze is over the button.
        /// </summary>
        private void OnEnterLikeBtn(object o)
        {
            _btnBgImage.enabled = true;
        }

        private void OnOutLikeBtn(object o)
        {
            _btnBgImage.enabled = false;
        }

        /// <summary>
        /// Appends entries until peopleItems reaches maxCount, checking before the loop and after
        /// each add, so later calls for a full list add nothing.
        /// </summary>
        private void SetPersonInfoList(List<IvrMetaPersonInfo> personInfos, PeopleType peopleType, List<PeopleItem> peopleItems, int maxCount)
        {
            if (peopleItems.Count >= maxCount)
            {
                return;
            }

            for (int i = 0; i < personInfos.Count; i++)
            {
                PeopleItem peopleItem = new PeopleItem();
                peopleItem.PeopleId = personInfos[i].id;

                peopleItem.ActorName = personInfos[i].name;
                peopleItem.RoleName = personInfos[i].role;
                peopleItem.ItemPlayType = _playType;
                peopleItem.ItemPeopleType = peopleType;
                peopleItems.Add(peopleItem);
                if (peopleItems.Count >= maxCount)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Tries the given index first, then scans the whole list for a matching id; returns null
        /// when no entry has that id.
        /// </summary>
        public PeopleItem FindPeopleItem(string id, int index)
        {
            if (_peopleItems.Count > index && _peopleItems[index].PeopleId.Equals(id))
            {
                return _peopleItems[index];
            }
            for (int i = 0; i < _peopleItems.Count; i++)
            {
                if (_peopleItems[i].PeopleId == id)
                {
                    return _peopleItems[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Rebuilt by InitPersonInfos on each SetDetail; page, slot and hover logic all index into
        /// it.
        /// </summary>
        private List<PeopleItem> _peopleItems = new List<PeopleItem>();


        private void OnDORDATORVideoInfoChanged(object info)
        {
            if (info != null)
            {
                // Payloads that are not this tuple type become null through as and are ignored, as
                // are all statuses other than RefreshExceptionErrorUI.
                EppyTuple<VideoInfoStatus, object> status = info as EppyTuple<VideoInfoStatus, object>;
                if (status != null && status.Item1 == VideoInfoStatus.RefreshExceptionErrorUI)
                {
                    //这里的逻辑是重新刷新二级页的信息
                    InitLanguageAudioStream();
                }
            }
        }

       /// <summary>
       /// Measures the text's preferred width with generation settings for a 0 by 1000 extent,
       /// converts it from pixels with pixelsPerUnit, sets the label's rect width to that value and
       /// returns it.
       /// </summary>
       public static float LableWidth(Text text, float settingValue)
        {
            string str = text.text;
            TextGenerationSettings settings = text.GetGenerationSettings(new Vector2(0.0f, 1000f));
            TextGenerator generator = new TextGenerator();
            float pixelsPerUnit = text.pixelsPerUnit;
            float width = generator.GetPreferredWidth(str, settings) / pixelsPerUnit;
                text.rectTransform.sizeDelta = new Vector2(width, text.rectTransform.sizeDelta.y);
            return width;
        }
        #endregion
        #region 生成代码

        /// <summary>
        /// Binds all fields by fixed position 0 to 41 in the GameObjectData list. Positions 8, 9,
        /// 20, 31 and 33 hold a UIGameObjectList whose objects become the slot arrays, and
        /// component fields come from AddComponentIfNotExist.
        /// </summary>
        public void Awake()
        {
            GameObjectData data = this.gameObject.GetComponent<GameObjectData>();

            this.btn_download = data.GameObjects[0].gameObject;
            this.btn_like = data.GameObjects[1].gameObject;
            this.btn_people_left = data.GameObjects[2].gameObject;
            this.btn_people_right = data.GameObjects[3].gameObject;
            this.m_bg = data.GameObjects[4].AddComponentIfNotExist<GDetailTagItem>();
            this.m_candownload = data.GameObjects[5].gameObject;
            this.m_cannotdownload = data.GameObjects[6].gameObject;
            this.m_desc_root = data.GameObjects[7].gameObject;
            this.m_detailde_people = data.GameObjects[8].gameObject.GetComponent<UIGameObjectList>().objects;
            this.m_detailde_peopleObj = data.GameObjects[8].gameObject;
            this.m_detailde_people_selects = data.GameObjects[9].gameObject.GetComponent<UIGameObjectList>().objects;
            this.m_detailde_people_selectsObj = data.GameObjects[9].gameObject;
            this.m_detailed_arraw_left = data.GameObjects[10].gameObject;
            this.m_detailed_arraw_right = data.GameObjects[11].gameObject;
            this.m_detailedLike_root = data.GameObjects[12].gameObject;
            this.m_detailedLikeBtnIcon = data.GameObjects[13].gameObject;
            this.m_detailedPeople_root = data.GameObjects[14].gameObject;
            this.m_downbuttonRoot = data.GameObjects[15].gameObject;
            this.m_downloadfinish = data.GameObjects[16].gameObject;
            this.m_downloading = data.GameObjects[17].gameObject;
            this.m_people_name = data.GameObjects[18].gameObject;
            this.m_scrollViewPanel = data.GameObjects[19].gameObject;
            this.m_tag_roots = data.GameObjects[20].gameObject.GetComponent<UIGameObjectList>().objects;
            this.m_tag_rootsObj = data.GameObjects[20].gameObject;
            // The item lists are filled only while empty, so running Awake again does not add
            // duplicate entries.
            if (this.m_tag_rootslist.Count <= 0)
            {
                for (int i = 0; i < this.m_tag_roots.Length; i += 1)
                {
                    this.m_tag_rootslist.Add(this.m_tag_roots[i].gameObject.AddComponentIfNotExist<GDetailTagItem>());
                }
            }
            this.m_update_strategy = data.GameObjects[21].gameObject;
            this.txt_desc = data.GameObjects[22].gameObject;
            this.txt_descText = this.txt_desc.GetComponent<UnityEngine.UI.Text>();
            this.txt_downloadText = data.GameObjects[23].gameObject;
            this.txt_downloadTextText = this.txt_downloadText.GetComponent<UnityEngine.UI.Text>();
            this.txt_like_count = data.GameObjects[24].gameObject;
            this.txt_like_countText = this.txt_like_count.GetComponent<UnityEngine.UI.Text>();
            this.txt_people_name = data.GameObjects[25].gameObject;
            this.txt_people_nameText = this.txt_people_name.GetComponent<UnityEngine.UI.Text>();
            this.txt_time_and_playcount = data.GameObjects[26].gameObject;
            this.txt_time_and_playcountText = this.txt_time_and_playcount.GetComponent<UnityEngine.UI.Text>();
            this.txt_title = data.GameObjects[27].gameObject;
            this.txt_titleText = this.txt_title.GetComponent<UnityEngine.UI.Text>();
            this.txt_update_detailed = data.GameObjects[28].gameObject;
            this.txt_update_detailedText = this.txt_update_detailed.GetComponent<UnityEngine.UI.Text>();
            this.m_sport_live_detail = data.GameObjects[29].gameObject;
            this.m_translation_item = data.GameObjects[30].AddComponentIfNotExist<GTanslationItem>();
            this.m_translations = data.GameObjects[31].gameObject.GetComponent<UIGameObjectList>().objects;
            this.m_translationsObj = data.GameObjects[31].gameObject;
            if (this.m_translationslist.Count <= 0)
            {
                for (int i = 0; i < this.m_translations.Length; i += 1)
                {
                    this.m_translationslist.Add(this.m_translations[i].gameObject.AddComponentIfNotExist<GTanslationItem>());
                }
            }
            this.txt_sport_desc = data.GameObjects[32].gameObject;
            this.txt_sport_descText = this.txt_sport_desc.GetComponent<UnityEngine.UI.Text>();
            this.m_audio_track_btns = data.GameObjects[33].gameObject.GetComponent<UIGameObjectList>().objects;
            this.m_audio_track_btnsObj = data.GameObjects[33].gameObject;
            if (this.m_audio_track_btnslist.Count <= 0)
            {
                for (int i = 0; i < this.m_audio_track_btns.Length; i += 1)
                {
                    this.m_audio_track_btnslist.Add(this.m_audio_track_btns[i].gameObject.AddComponentIfNotExist<GAudioTrackItem>());
                }
            }
            this.m_audio_track_item = data.GameObjects[34].AddComponentIfNotExist<GAudioTrackItem>();
            this.m_audio_track_item_0 = data.GameObjects[35].AddComponentIfNotExist<GAudioTrackItem>();
            this.m_audio_track_item_1 = data.GameObjects[36].AddComponentIfNotExist<GAudioTrackItem>();
            this.m_audio_track_item_2 = data.GameObjects[37].AddComponentIfNotExist<GAudioTrackItem>();
            this.m_bg_0 = data.GameObjects[38].AddComponentIfNotExist<GDetailTagItem>();
            this.m_bg_1 = data.GameObjects[39].AddComponentIfNotExist<GDetailTagItem>();
            this.m_translation_item_0 = data.GameObjects[40].AddComponentIfNotExist<GTanslationItem>();
            this.m_translation_item_1 = data.GameObjects[41].AddComponentIfNotExist<GTanslationItem>();
        }

        #endregion
    }
}
