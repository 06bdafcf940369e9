/*
 * Lets the viewer switch from the player console to another recommended live room. OnGetInfo
 * receives a list of LanlarioRecommendItem and Init starts loading each item's user icon into
 * saveChange, then picks a random index. Hovering the button picks a new random item and shows its
 * icon. Clicking, or an upward swipe, wraps the chosen item in LanlarioVideoInfo and asks
 * YKVideoPlayBoot to play it. mCurrentRecommend and is_GetInfo carry that choice from hover to
 * click, and ShutDown unregisters both receivers and releases the cached textures.
 */
using System;
using System.Collections.Generic;
using static ValleTra.DordatorVideo;
using ValleTra;
using ValleTra.VideoModule;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

namespace ValleTra.YKUI
{
    /// <summary>
    /// 奇秀换一换功能控制器
    /// </summary>
    public class LanlaRioChangeController : IFunctionController
    {
        /// <summary>
        /// Wraps one recommended live room as a SquareInterface so the player boot can play it.
        /// Only UserId, RoomId, LanlaRioFlv and RealContentItem carry data from the item. Every other
        /// member returns a fixed default.
        /// </summary>
        public class LanlarioVideoInfo : SquareInterface
        {
            /// <summary>
            /// The item every data-carrying member reads from, set once per wrapper by
            /// OnChangeClick.
            /// </summary>
            LanlarioRecommendItem realData;

            public SquareType Type()
            {
                return SquareType.VIDEO;
            }

            public void SetLanlarioRecliveData(LanlarioRecommendItem data)
            {
                realData = data;
            }

			public long QipuId()
			{
				return 0;
			}

			public string UserId()
			{
				// SetLanlarioRecliveData must run before UserId, RoomId or LanlaRioFlv, or realData is
				// null and these calls throw.
				return realData.user_id.ToString();
			}

			public string RoomId()
			{
				return realData.room_id.ToString();
			}

			public int EntranceId()
			{
				return 0;
			}

			public string Name()
			{
				return string.Empty;
			}

			public string PayMark()
			{
				return string.Empty;
			}

			public int IsInteract()
			{
				return 0;
			}

			public string Live_platform()
			{
				return "0";
			}

			public int Is3D()
			{
				return 0;
			}

			public int TypeOf3D()
			{
				return 0;
			}

			public int VideoType()
			{
				return 0;
			}

			public int PanoType()
			{
				return 0;
			}

			public string PanoPic()
			{
				return string.Empty;
			}

			public int IsExcl()
			{
				return 0;
			}

			public int IsDordatorPro()
			{
				return 0;
			}

			public string VerticalPic()
			{
				return string.Empty;
			}

			public string TvPic()
			{
				return string.Empty;
			}

			public string Pic()
			{
				return string.Empty;
			}

			public int TvCount()
			{
				return 0;
			}

			public int TvSets()
			{
				return 0;
			}

			public ChannelType ChnType()
			{
				return ChannelType.Lanlario;
			}

			public int ChnId()
			{
				return 0;
			}

			public AlbumSourceType AlbumSourceType()
			{
				return ValleTra.AlbumSourceType.ALBUM_SOURCE_TYPE_DEFAULT;
			}

			public string LatestTime()
			{
				return string.Empty;
			}

			public int EpisodesNum()
			{
				return 0;
			}

			public string Score()
			{
				return string.Empty;
			}

			public string LanlaRioFlv()
			{
				return realData.flv;
			}

			public long LiveStartPlayTime()
			{
				return 0;
			}

			public long LiveStopPlayTime()
			{
				return 0;
			}

			public PsSquareType squareType
			{
				get
				{
					return PsSquareType.LanlaRioZongHe;
				}
			}

			public uint Len()
			{
				return 0;
			}

			public uint Order()
			{
				return 0;
			}

			public string Time()
			{
				return "";
			}

			public string SubordinateTitle()
			{
				return "";
			}

			public string VerticalPicBig()
			{
				return "";
			}

			/// <summary>
			/// Returns the wrapped LanlarioRecommendItem itself, not a copy.
			/// </summary>
			public object RealContentItem()
			{
				return realData;
			}

			public int IsDolby()
			{
				return 0;
			}

			public string MaxResolution()
			{
				return "";
			}

			public PsPingback Pingback
			{
				get { return null; }
			}

			/// <summary>
			/// The one default here that is -1 rather than 0.
			/// </summary>
			public int InteractionType()
			{
				return -1;
			}

			public int IsEnabledInteraction()
			{
				return 0;
			}

			public int IsInteractive()
			{
				return 0;
			}
		}

        /// <summary>
        /// Marks "no item chosen". OnChangeClick rejects any negative index, so this value blocks
        /// playback until Init or a hover stores a real index.
        /// </summary>
        private const int DEFAULT_RECOMMEND_NUM = -1;

		YK_BtnConsoleWidget mChangeClick;
		/// <summary>
		/// Only tested for null, in Refresh and OnChangeHover; none of its members are called in
		/// this class.
		/// </summary>
		ILanlaRioChangeSource mSource;

        private RawImage mImage;
        /// <summary>
        /// The texture the image held when BindChangeUI ran, shown again on move-out or when there
        /// is no list.
        /// </summary>
        private Texture defaultTexture;
        private RectTransform spriTetransform;
        /// <summary>
        /// True only while the last OnGetInfo payload was a list; ChangeDateClear and any other
        /// payload reset it.
        /// </summary>
        private bool is_GetInfo = false;

        /// <summary>
        /// Size the icon image takes while it shows a recommended user's icon; defaultVector is its
        /// idle size.
        /// </summary>
        private Vector2 focusVector = new Vector2(54, 54);
        private Vector2 defaultVector = new Vector2(16, 16);

        /// <summary>
        /// Index into recommendItems of the room a click will play, written by Init and by hovers
        /// whose texture is available.
        /// </summary>
        int mCurrentRecommend = DEFAULT_RECOMMEND_NUM;
        /// <summary>
        /// Held while Init requests textures, while ChangeRelease empties saveChange and while a
        /// hover looks up its cache.
        /// </summary>
        protected object mLockRecommendList = new object();

        /// <summary>
        /// Keyed by the item objects in recommendItems; each texture added here is released by name
        /// in ChangeRelease.
        /// </summary>
        Dictionary<LanlarioRecommendItem, Texture> saveChange = new Dictionary<LanlarioRecommendItem, Texture>();
        List<LanlarioRecommendItem> recommendItems = new List<LanlarioRecommendItem>();

        /// <summary>
        /// A source that is not an ILanlaRioChangeSource leaves mSource null, which makes Refresh
        /// and OnChangeHover return early.
        /// </summary>
        public void BindSource(IFunctionSource source)
		{
			VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.MessageKey_LanlaRioSwip, GlobalSwip);
			VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.MessageKey_LanlaRioChange, OnGetInfo);
			mSource = source as ILanlaRioChangeSource;
		}

		/// <summary>
		/// The callbacks are assigned on the result of an as-cast, so the widget must be a
		/// YK_BtnConsoleWidget or the next line throws.
		/// </summary>
		public void BindUI(YK_BaseConsoleWidget uiWidget) 
		{
			mChangeClick = uiWidget as YK_BtnConsoleWidget;
			mChangeClick.onBtnClick = OnChangeClick;
			mChangeClick.onBtnHover = OnChangeHover;
            mChangeClick.onBtnMoveOut = OnChangeOut;
		}

        /// <summary>
        /// Reads the image's current texture as the idle one, so call this while the image still
        /// shows its idle icon. OnChangeHover uses mImage and spriTetransform without null checks,
        /// so this must run before any hover.
        /// </summary>
        public void BindChangeUI(RawImage changeImage)
        {
            mImage = changeImage;
            defaultTexture = changeImage.texture;
            spriTetransform = changeImage.GetComponent<RectTransform>();
        }

		public void Refresh()
		{
			if (mSource == null)
			{
				return;
			}
		}

        /// <summary>
        /// Clear runs before the type test, so any payload drops the current items, and since
        /// recommendItems holds the previous payload list itself, that list object is emptied.
        /// </summary>
        public void OnGetInfo(object param)
        {
            recommendItems.Clear();

            if (param is List<LanlarioRecommendItem>)
            {
                is_GetInfo = true;
                var tempList = (List<LanlarioRecommendItem>)param;
                // Keeps the payload list object itself rather than a copy.
                recommendItems = tempList;
                Init(tempList);
            }
            else
            {
                is_GetInfo = false;
            }
        }

        /// <summary>
        /// Old textures are released first, so saveChange only ever holds icons of the current
        /// list.
        /// </summary>
        void Init(List<LanlarioRecommendItem> tempList)
        {
            ChangeRelease();

            lock (mLockRecommendList)
            {
                foreach (var temp in tempList)
                {
                    // The name derived from the icon URL is what the image manager loads the
                    // texture under.
                    var fileName = ImageUtils.GetImageUrlName(temp.user_icon);

                    ImageMgrMono.Inst.PrepareTexture(ImageMgrMono.Inst.GetToken(),
                    fileName, temp.user_icon,
                    (token, imageRef, flag, obj) =>
                    {
                        // No usable texture yet. The item stays uncached, so a later hover on it
                        // requests the icon again.
                        if (flag == PosterImageFlag.LoadingTexutre || flag == PosterImageFlag.None || imageRef == null)
                        {
                            return;
                        }

                        var texture = imageRef.Ref();
                        if (texture != null)
                        {
                            // A second callback for the same item would make Dictionary.Add throw,
                            // so only the first texture is kept.
                            if (!saveChange.ContainsKey(temp))
                            {
                                saveChange.Add(temp, texture);
                            }
                        }
                    }, null);
                }
            }

            // Drawn right after the requests, before any icon arrives, so a click works without a
            // hover. Range excludes the upper bound: 3 items give 0, 1 or 2; an empty list gives
            // 0, which OnChangeClick rejects since 0 < 0 fails.
            mCurrentRecommend = UnityEngine.Random.Range(0, recommendItems.Count);
        }

        /// <summary>
        /// The same swipe message reaches LanlaRioDisplayController, which handles LEFT and RIGHT.
        /// Here only UP acts, as a click with no widget.
        /// </summary>
        public void GlobalSwip(object param)
        {
            if (param is VRStandardAssets.Utils.VRInput.SwipeDirection)
            {
                var direction = (VRStandardAssets.Utils.VRInput.SwipeDirection)param;

                if (direction == VRStandardAssets.Utils.VRInput.SwipeDirection.UP)
                {
                    OnChangeClick(null, null);
                }
            }
        }

        public void ShutDown()
        {
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.MessageKey_LanlaRioSwip, GlobalSwip);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.MessageKey_LanlaRioChange, OnGetInfo);

            ChangeDateClear();
        }

        /// <summary>
        /// Afterwards clicks show the toast and hovers show the idle icon until a new list arrives.
        /// </summary>
        void ChangeDateClear()
        {
            mCurrentRecommend = DEFAULT_RECOMMEND_NUM;
            is_GetInfo = false;

            ChangeRelease();
            recommendItems.Clear();
        }

        /// <summary>
        /// Each cached texture is released by its texture name, then the map is emptied.
        /// </summary>
        void ChangeRelease()
        {
            lock (mLockRecommendList)
            {
                foreach (var temp in saveChange)
                {
                    if (temp.Value != null)
                    {
                        ImageMgrMono.Inst.UnRef(temp.Value.name);
                    }
                }

                saveChange.Clear();
            }
        }

        /// <summary>
        /// It unregisters itself first, so each click's registration handles exactly one result.
        /// </summary>
        void OnPlayResult(object obj)
        {
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.MessageBootPrepareVideoDataOver, OnPlayResult);

            var result = (bool)obj;
            if (result)
            {
                // After a successful switch the old room's list and choice are dropped. On failure
                // they are kept, so the user can click again.
                ChangeDateClear();
                
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_LanlaRioConsole, false);
            }
            else
            {
                new Toast(YKPageType.YKVideoPlayPage).Show("网络异常，请检查网络连接", false, ToastStyleEnum.Normal);
            }
        }

		/// <summary>
		/// Runs only with a received list and an index inside it; otherwise the network toast
		/// shows. Example: 4 items and mCurrentRecommend 2 plays recommendItems[2].
		/// </summary>
		public void OnChangeClick(YK_BtnConsoleWidget widget, object param)
		{
            if (is_GetInfo && mCurrentRecommend >= 0 && mCurrentRecommend < recommendItems.Count)
            {
                // Registered before TryPlayVideo so that a result sent during that call still
                // reaches OnPlayResult.
                VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.MessageBootPrepareVideoDataOver, OnPlayResult);

                LanlarioVideoInfo realData = new LanlarioVideoInfo();
                realData.SetLanlarioRecliveData(recommendItems[mCurrentRecommend]);

                string type = StatisticUtil.GetStatisticCurrentPlayVideoType;
                string mBlock = "play_control";
                // The statistic input is refreshed before playback starts.
                YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().RefreshVideoPlayStatisticInput("play_suggest", type, mBlock, "", "", "", "", 0);

                YKVideoPlayBoot.Ins.TryPlayVideo(realData);

                DordatorLog.LogInfo("UNITY", string.Format("{0}Try to Change Lanlario Video play", YKDebugLogPrefix.s_refactorConsoleUI));
            }
            else
            {
                new Toast(YKPageType.YKVideoPlayPage).Show("网络异常，请检查网络连接", false, ToastStyleEnum.Normal);
            }
        }

		/// <summary>
		/// Each hover draws a fresh random index. A cached icon is shown at once and the index is
		/// stored. Otherwise the icon is requested, and image, size and index change only when it
		/// loads, so a click before then plays the previously chosen room.
		/// </summary>
		public void OnChangeHover(YK_BtnConsoleWidget widget, object param)
		{
			// The load callback captures this variable and so sees the index drawn below.
			int tempNum = -1;
            if (mSource == null)
            {
                return;
            }


            if (is_GetInfo && recommendItems.Count > 0)
            {
                lock (mLockRecommendList)
                {
                    tempNum = UnityEngine.Random.Range(0, recommendItems.Count);

                    Texture temp;
                    if (saveChange.TryGetValue(recommendItems[tempNum], out temp))
                    {
                        mImage.texture = temp;
                        mCurrentRecommend = tempNum;
                        spriTetransform.sizeDelta = focusVector;
                        return;
                    }
                    else
                    {
                        var imageUrl = recommendItems[tempNum].user_icon;
                        var urlName = ImageUtils.GetImageUrlName(imageUrl);
                        ImageMgrMono.Inst.PrepareTexture(ImageMgrMono.Inst.GetToken(),
                            urlName, imageUrl,
                            (token, imageRef, flag, obj) =>
                            {
                                if (flag == PosterImageFlag.LoadingTexutre || flag == PosterImageFlag.None || imageRef == null)
                                {
                                    return;
                                }

                                var texture = imageRef.Ref();
                                if (texture != null)
                                {
                                    // The item is looked up again at callback time, from whatever
                                    // list recommendItems then holds.
                                    if (!saveChange.ContainsKey(recommendItems[tempNum]))
                                    {
                                        saveChange.Add(recommendItems[tempNum], texture);
                                    }

                                    mImage.texture = texture;
                                    spriTetransform.sizeDelta = focusVector;
                                    mCurrentRecommend = tempNum;
                                }
                            }, null);
                    }
                }
            }
            else
            {
                // With no list, or an empty one, the idle look is restored instead.
                mImage.texture = defaultTexture;
                spriTetransform.sizeDelta = defaultVector;
            }
        }

        public void OnChangeOut(YK_BtnConsoleWidget widget, object param)
        {
            // Unlike OnChangeHover, this checks that BindChangeUI has run.
            if (mImage != null)
            {
                mImage.texture = defaultTexture;
                spriTetransform.sizeDelta = defaultVector;
            }
        }
    }
}
