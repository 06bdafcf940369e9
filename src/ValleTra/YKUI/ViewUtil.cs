/*
 * Static helpers for the video pages: VIP and login checks, slot positions, text sizing, time and
 * date strings, loading textures into RawImage, corner badges on posters and episodes, a play type
 * guessed from an id, and pixel copies from textures. The page data is fetched lazily and cached
 * in a static field. It decides whether IsVip checks the sport VIP or the general VIP, and it
 * picks the sport or VR colour for VIP corners. Bundle textures load through ResMgr callbacks, so
 * results arrive later. Other texture setters hand the work to a helper component that is added to
 * the image's GameObject on first use.
 */
using System;
using DG.Tweening;
using static brariVio.VideoStream;
using LitJson;
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Passport;

namespace ValleTra.YKUI
{
    public class ViewUtil
    {
        /// <summary>
        /// Shared fallback texture. It is set only by InitDefaultTexture's load callback and stays
        /// null until that load completes.
        /// </summary>
        private static Texture _defaultTex;

        /// <summary>
        /// Cache behind PageData. It is filled on first read and never cleared here.
        /// </summary>
        private static YKVideoPlayPageData _pageData;

        /// <summary>
        /// HTML-style RGBA strings that GetColor parses when SetVipConner and SetVipStreamTextColor
        /// colour VIP elements.
        /// </summary>
        private static string SportVipColor = "#94DD99FF";

        private static string VRVipColor = "#DEB97FFF";

        /// <summary>
        /// When the current video is a sport video, sport VIP status is checked; otherwise general
        /// VIP status is checked. Reading this goes through PageData, so it also fills the
        /// page-data cache.
        /// </summary>
        public static bool IsVip
        {
            get
            {
                if (PageData.IsSportVideoNow)
                {
                    return PassportUtil.IsSportVipUser();
                }
                return PassportUtil.IsVipUser();
            }
        }


        public static bool IsLogin
        {
            get { return VRServiceManager.GetLoginService().IsLogin(); }
        }


        /// <summary>
        /// Returns count offsets centred on zero, a full width apart. For example, count=3 and
        /// width=100 give distance=50, and n steps 2, 0, -2, producing 100, 0, -100. Odd widths
        /// lose their remainder in the shift, so 101 also gives steps of 100.
        /// </summary>
        public static float[] CalcPos(int count, int width)
        {
            int distance = width >> 1;
            float[] poss = new float[count];
            // With zero or one item the array stays all zeros: empty for 0, and [0] for 1.
            if (count < 2)
            {
                return poss;
            }

            int n = count - 1;
            for (int i = 0; i < count; i++)
            {
                poss[i] = n * distance;
                n -= 2;
            }

            return poss;
        }

        /// <summary>
        /// Measures the current string with the label's own generation settings against a 0-wide,
        /// 1000-high extent. It divides by pixelsPerUnit to turn pixels into UI units, then writes
        /// the width into sizeDelta and keeps the height.
        /// </summary>
        public static float LableWidth(Text text, float settingValue)
        {
            string str = text.text;
            TextGenerationSettings setting = text.GetGenerationSettings(new Vector2(0, 1000));
            float perUnit = text.pixelsPerUnit;
            TextGenerator generator = new TextGenerator();
            float width = generator.GetPreferredWidth(str, setting) / perUnit;
            text.rectTransform.sizeDelta = new Vector2(width, text.rectTransform.sizeDelta.y);
            return width;
        }


        /// <summary>
        /// Like LableWidth, but it measures height against a 1000-wide extent, so wrapping is
        /// judged at that width. Only the height of sizeDelta is changed.
        /// </summary>
        public static float LableHeight(Text text)
        {
            string str = text.text;
            TextGenerationSettings setting = text.GetGenerationSettings(new Vector2(1000, 0));
            float perUnit = text.pixelsPerUnit;
            TextGenerator generator = new TextGenerator();
            float height = generator.GetPreferredHeight(str, setting) / perUnit;
            text.rectTransform.sizeDelta =
                new Vector2(text.rectTransform.sizeDelta.x, height);
            return height;
        }


        /// <summary>
        /// Ordinary spaces become U+00A0 non-breaking spaces, so Unity's Text does not wrap lines
        /// at them.
        /// </summary>
        public static void SetLableText(Text text, string str)
        {
            text.text = str.Replace(" ", "\u00A0");
        }

        public static string GetStringReplaceNonBreakingSpace(string str)
        {
            return str.Replace(" ", "\u00A0");
        }

        /// <summary>
        /// The badge label and its size come from GetMarkString, and both colours come from
        /// PosterColorUtils. The background width is the label's preferred width plus 17, which is
        /// read after the new text is assigned. When markSize is zero or less, both background and
        /// label are hidden, but their values are still updated.
        /// </summary>
        public static void SetPosterCorner(Image bg, Text content, SquareInterface data)
        {
            bg.color = PosterColorUtils.GetPosterCornerColor(data);

            int markSize;
            content.text = PosterTextAndSizeUtils.GetMarkString(data, out markSize, 2);
            content.color = PosterColorUtils.GetPosterCornerTextColor(data);
            bg.rectTransform.sizeDelta = new Vector2(content.preferredWidth + 17f, bg.rectTransform.sizeDelta.y);
            bg.enabled = markSize > 0;
            content.enabled = markSize > 0;
        }

        public enum VideoType
        {
            None,
            Movie,
            Teleplay,
            Cartoon,
            Variety,
            Live
        }

        /// <summary>
        /// The unchecked cast turns values above int.MaxValue negative, and those format as
        /// "00:00".
        /// </summary>
        public static string GetTimeString(uint iTimeInSecond)
        {
            return GetTimeString((int)iTimeInSecond);
        }

        /// <summary>
        /// Example: 3725 gives hour 1, minute (3725-3600)/60=2 and second 5, so "01:02:05". For 125
        /// the hour is 0, so the result is "02:05". Hours have no upper limit, so 360000 gives
        /// "100:00:00".
        /// </summary>
        public static string GetTimeString(int iTimeInSecond)
        {
            if (iTimeInSecond <= 0) return "00:00";
            int lHour = iTimeInSecond / 3600;
            int lMinute = (iTimeInSecond - (lHour * 3600)) / 60;
            int lSecond = (iTimeInSecond) % 60;

            string szHour = GetTimePreZero(lHour);
            string szMinute = GetTimePreZero(lMinute);
            string szSecond = GetTimePreZero(lSecond);

            if (lHour > 0)
                return string.Format("{0}:{1}:{2}", szHour, szMinute, szSecond);

            return string.Format("{0}:{1}", szMinute, szSecond);
        }

        /// <summary>
        /// Pads only values below 10, so a two-digit or larger number is returned unchanged.
        /// </summary>
        private static string GetTimePreZero(int time)
        {
            string szTime = time.ToString();
            if (time < 10)
                return string.Format("0{0}", szTime);
            return szTime;
        }

        /// <summary>
        /// Expects a YYYYMMDD-shaped prefix and returns "MM-DD" from characters 4-5 and 6-7. Any
        /// extra characters are ignored, and input shorter than 8 characters gives an empty string.
        /// </summary>
        public static string GetDateMM_DD(string date)
        {
            if (string.IsNullOrEmpty(date) || date.Length < 8)
            {
                return string.Empty;
            }

            string monthStr = date.Substring(4, 2);
            string dayStr = date.Substring(6, 2);
            return string.Format("{0}-{1}", monthStr, dayStr);
        }

        /// <summary>
        /// Same layout as GetDateMM_DD, but returns "YYYY.MM.DD".
        /// </summary>
        public static string GetDateYYYYMMDDDot(string date)
        {
            if (string.IsNullOrEmpty(date) || date.Length < 8)
            {
                return string.Empty;
            }

            string yearStr = date.Substring(0, 4);
            string monthStr = date.Substring(4, 2);
            string dayStr = date.Substring(6, 2);
            return string.Format("{0}.{1}.{2}", yearStr, monthStr, dayStr);
        }

        public static Color GetColor(string colorStr)
        {
            var color = Color.black;
            // The out parameter is always written by the callee, so the result is whatever
            // TryParseHtmlString leaves, whether or not parsing succeeds.
            ColorUtility.TryParseHtmlString(colorStr, out color);
            return color;
        }

        public static string GetFileName(string url)
        {
            return ImageUtils.GetImageUrlName(url);
        }

        /// <summary>
        /// An empty bundle path clears the texture but does not change enabled. Otherwise the image
        /// is hidden while the asynchronous load runs. The callback assigns the result, optionally
        /// applies native size, and shows the image again. If the loaded object is not a Texture,
        /// the assigned texture is null but the image is still re-enabled.
        /// </summary>
        public static void SetTexture(RawImage rawImage, string abPath, string assetName, bool isSetNativeSize = false)
        {
            if (string.IsNullOrEmpty(abPath))
            {
                rawImage.texture = null;
                return;
            }

            rawImage.enabled = false;
            ScriptManager.GetInstance().ResMgr.LoadTexture(abPath, assetName, OnLoadTextureCB);

            void OnLoadTextureCB(UnityEngine.Object objs)
            {
                Texture tex = objs as Texture;
                rawImage.texture = tex;
                if (isSetNativeSize)
                {
                    rawImage.SetNativeSize();
                }

                rawImage.enabled = true;
                return;
            }
        }

        /// <summary>
        /// Loads a fixed bundle asset into the shared _defaultTex. The rawImage argument plays no
        /// part in the load.
        /// </summary>
        public static void InitDefaultTexture(RawImage rawImage)
        {
            ScriptManager.GetInstance().ResMgr.LoadTexture("yk_recommend", "recommendEmptyLogo", OnLoadDefaultTexture);
            void OnLoadDefaultTexture(UnityEngine.Object objs)
            {
                _defaultTex = objs as Texture;
                return;
            }
        }

        /// <summary>
        /// Before the default load finishes, this leaves the image's current texture unchanged.
        /// </summary>
        public static void SetDefaultTexture(RawImage rawImage)
        {
            if (_defaultTex != null)
            {
                rawImage.texture = _defaultTex;
            }
        }

        /// <summary>
        /// Reuses the SetRawImageClass on the image's GameObject, or adds one, so repeated calls
        /// share a single loader per object.
        /// </summary>
        public static void SetTexture(RawImage rawImage, SquareInterface data, ImageUtils.ImageType imageType
            , Action setDefaultCallBack = null, Action setSuccessCallBack = null)
        {
            var imageObject = rawImage.gameObject;
            var _SetRawImageClass = imageObject.GetComponent<SetRawImageClass>();
            if (!_SetRawImageClass)
                _SetRawImageClass = imageObject.AddComponent<SetRawImageClass>();
            _SetRawImageClass.SetTexture(rawImage, data, imageType, setDefaultCallBack, setSuccessCallBack);
        }

        /// <summary>
        /// Same reuse pattern as SetTexture, but with SetTexturePicClass.
        /// </summary>
        public static void SetTexturePic(RawImage rawImage, SquareInterface data, ImageUtils.ImageType imageType
            , Action setDefaultCallBack = null, Action setSuccessCallBack = null)
        {
            var imageObject = rawImage.gameObject;
            var _SetRawImageClass = imageObject.GetComponent<SetTexturePicClass>();
            if (!_SetRawImageClass)
                _SetRawImageClass = imageObject.AddComponent<SetTexturePicClass>();
            _SetRawImageClass.SetTexture(rawImage, data, imageType, setDefaultCallBack, setSuccessCallBack);
        }

        /// <summary>
        /// Same reuse pattern, with SetRoleHeadRawImage loading the head picture from url.
        /// </summary>
        public static void SetHeadIcon(RawImage rawImage, string url)
        {
            var imageObject = rawImage.gameObject;
            var _SetRoleHeadRawImage = imageObject.GetComponent<SetRoleHeadRawImage>();
            if (!_SetRoleHeadRawImage)
                _SetRoleHeadRawImage = imageObject.AddComponent<SetRoleHeadRawImage>();
            _SetRoleHeadRawImage.SetRolePic(rawImage, url);
        }

        /// <summary>
        /// Lazily fetches the video-play page data and casts it with as. A result that is not
        /// YKVideoPlayPageData caches null, so the lookup runs again on the next read.
        /// </summary>
        public static YKVideoPlayPageData PageData
        {
            get
            {
                if (_pageData == null)
                {
                    _pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                }

                return _pageData;
            }
        }

        /// <summary>
        /// Order of precedence: an interactive episode (both flags equal 1) gets the "互" badge, a
        /// preview gets "预", an empty pay mark hides everything, and otherwise the parsed pay flag
        /// decides. The default background colour is set first, so the Charge/SportPay branch,
        /// which does not set its own colour, keeps it.
        /// </summary>
        public static void SetCorner(PsEpisodeSquare data, Image bg, Image vip, Text text)
        {
            string markString = data.PayMark();
            SquareType squareType = data.Type();
            bg.color = YKViewHelper.TryParseHtmlString("#D5A769FF");

            if (data.IsEnabledInteraction() == 1
                && data.InteractionType() == 1)
            {
                bg.SetEnable(true);
                bg.color = PosterColorUtils.mInteractiveColor;
                vip.SetEnable(false);
                text.SetEnable(true);
                text.text = "互";
                text.color = PosterColorUtils.mCornerTextColor;
                return;
            }

            if (squareType == SquareType.PREVIEW)
            {
                bg.SetEnable(true);
                bg.color = PosterColorUtils.mInteractiveColor;
                vip.SetEnable(false);
                text.SetEnable(true);
                text.text = "预";
                text.color = PosterColorUtils.mCornerTextColor;
                return;
            }

            if (string.IsNullOrEmpty(markString))
            {
                bg.SetEnable(false);
                vip.SetEnable(false);
                text.SetEnable(false);
                return;
            }

            // VIP-type flags show the VIP icon and recolour the background, sport or VR depending
            // on the current video. Paid flags show "付" on the default background.
            switch (YkPsDataUtils.GetPayMarkFlagByString(markString))
            {
                case PosterMarkFlag.None:
                    bg.SetEnable(false);
                    vip.SetEnable(false);
                    text.SetEnable(false);
                    break;
                case PosterMarkFlag.Vip:
                case PosterMarkFlag.FunVip:
                case PosterMarkFlag.SportVip:
                    bg.SetEnable(true);
                    vip.SetEnable(true);
                    YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                    SetVipConner(pageData.IsSportVideoNow ? AppCtrlType.SportVip : AppCtrlType.VRVip, bg);
                    text.SetEnable(false);
                    break;
                case PosterMarkFlag.Charge:
                case PosterMarkFlag.SportPay:
                    bg.SetEnable(true);
                    vip.SetEnable(false);
                    text.SetEnable(true);
                    text.text = "付";
                    text.color = PosterColorUtils.mSportTextColor;
                    break;
                default:
                    bg.SetEnable(false);
                    vip.SetEnable(false);
                    text.SetEnable(false);
                    break;
            }
        }

        /// <summary>
        /// Same badge rules as SetCorner, with one extra step: after the interactive and preview
        /// checks and before the pay mark, isMemberOnlyDown == 1 shows the VIP icon on the default
        /// colour without calling SetVipConner.
        /// </summary>
        public static void SetCornerDownload(PsEpisodeSquare data, Image bg, Image vip, Text text)
        {
            string markString = data.PayMark();
            SquareType squareType = data.Type();
            int isVip = data.GetData().isMemberOnlyDown;
            bg.color = YKViewHelper.TryParseHtmlString("#D5A769FF");

            if (data.IsEnabledInteraction() == 1
                && data.InteractionType() == 1)
            {
                bg.SetEnable(true);
                bg.color = PosterColorUtils.mInteractiveColor;
                vip.SetEnable(false);
                text.SetEnable(true);
                text.text = "互";
                text.color = PosterColorUtils.mCornerTextColor;
                return;
            }

            if (squareType == SquareType.PREVIEW)
            {
                bg.SetEnable(true);
                bg.color = PosterColorUtils.mInteractiveColor;
                vip.SetEnable(false);
                text.SetEnable(true);
                text.text = "预";
                text.color = PosterColorUtils.mCornerTextColor;
                return;
            }

            if (isVip == 1)
            {
                bg.SetEnable(true);
                vip.SetEnable(true);
                text.SetEnable(false);
                return;
            }

            if (string.IsNullOrEmpty(markString))
            {
                bg.SetEnable(false);
                vip.SetEnable(false);
                text.SetEnable(false);
                return;
            }

            switch (YkPsDataUtils.GetPayMarkFlagByString(markString))
            {
                case PosterMarkFlag.None:
                    bg.SetEnable(false);
                    vip.SetEnable(false);
                    text.SetEnable(false);
                    break;
                case PosterMarkFlag.Vip:
                case PosterMarkFlag.FunVip:
                case PosterMarkFlag.SportVip:
                    bg.SetEnable(true);
                    vip.SetEnable(true);
                    YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                    SetVipConner(pageData.IsSportVideoNow ? AppCtrlType.SportVip : AppCtrlType.VRVip, bg);
                    text.SetEnable(false);
                    break;
                case PosterMarkFlag.Charge:
                case PosterMarkFlag.SportPay:
                    bg.SetEnable(true);
                    vip.SetEnable(false);
                    text.SetEnable(true);
                    text.text = "付";
                    text.color = PosterColorUtils.mSportTextColor;
                    break;
                default:
                    bg.SetEnable(false);
                    vip.SetEnable(false);
                    text.SetEnable(false);
                    break;
            }
        }

        /// <summary>
        /// Classifies by the last two decimal digits of qipuId. "23" means Live. "00" means Movie
        /// for Movie or NetMovie channels and None for any other channel. For other endings, a
        /// source album gives Variety, the default AlbumSourceType gives Cartoon on the Cartoon
        /// channel and Teleplay elsewhere, and any other source type gives None. Example: 12300
        /// with ChannelType.Movie returns Movie.
        /// </summary>
        public static VideoType SetPlayType(long qipuId, AlbumSourceType albumSourceType, ChannelType chnType)
        {
            if (qipuId.ToString().EndsWith("23"))
            {
                return VideoType.Live;
            }
            else if (qipuId.ToString().EndsWith("00"))
            {
                if (chnType == ChannelType.Movie || chnType == ChannelType.NetMovie)
                {
                    return VideoType.Movie;
                }
                else
                {
                    return VideoType.None;
                }
            }
            else
            {
                VideoType mVideoType = VideoType.None;
                if (albumSourceType == AlbumSourceType.ALBUM_SOURCE_TYPE_SOURCE)
                {
                    mVideoType = VideoType.Variety;
                }
                else if (albumSourceType == default(AlbumSourceType))
                {
                    if (chnType == ChannelType.Cartoon)
                    {
                        mVideoType = VideoType.Cartoon;
                    }
                    else
                    {
                        mVideoType = VideoType.Teleplay;
                    }
                }
                return mVideoType;
            }
        }

        /// <summary>
        /// Copies a 195x195 block starting at x=0, y=60 (Unity counts rows from the bottom) into a
        /// new RGB24 texture, which drops alpha. The source must be readable and at least 195 wide
        /// and 255 tall for GetPixels to succeed. No file is written.
        /// </summary>
        public static Texture SaveTextureToPNG(Texture2D rt)
        {
            Color[] pixels = rt.GetPixels(0, 60, 195, 195);

            Texture2D newPngFile = new Texture2D(195, 195, TextureFormat.RGB24, false);
            newPngFile.SetPixels(pixels);
            newPngFile.Apply();
            return newPngFile;
        }

        /// <summary>
        /// ReadPixels reads from RenderTexture.active, so rt is made active for the read and the
        /// previous target is restored afterwards. The PNG goes to contents/pngName.png: the folder
        /// is created if missing and an existing file is replaced. The temporary Texture2D is
        /// destroyed before returning.
        /// </summary>
        public bool SaveRenderTextureToPNG(RenderTexture rt, string contents, string pngName)
        {
            RenderTexture prev = RenderTexture.active;
            RenderTexture.active = rt;
            Texture2D png = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
            png.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
            byte[] bytes = png.EncodeToPNG();
            if (!System.IO.Directory.Exists(contents))
                System.IO.Directory.CreateDirectory(contents);
            System.IO.FileStream file = System.IO.File.Open(contents + "/" + pngName + ".png",
                System.IO.FileMode.Create);
            System.IO.BinaryWriter writer = new System.IO.BinaryWriter(file);
            writer.Write(bytes);
            file.Close();
            UnityEngine.Object.DestroyImmediate(png);
            png = null;
            RenderTexture.active = prev;
            return true;
        }

        /// <summary>
        /// Defaults to the VR VIP colour, so any AppCtrlType other than SportVip ends up with the
        /// VR colour.
        /// </summary>
        public static void SetVipConner(AppCtrlType mAppCtrlType, Image bg)
        {
            Color color = GetColor(VRVipColor);
            switch (mAppCtrlType)
            {
                case AppCtrlType.SportVip:
                    color = GetColor(SportVipColor);
                    break;
                case AppCtrlType.VRVip:
                    color = GetColor(VRVipColor);
                    break;
                default:
                    break;
            }

            bg.color = color;
        }

        /// <summary>
        /// Same colour choice as SetVipConner, applied to a Text.
        /// </summary>
        public static void SetVipStreamTextColor(AppCtrlType mAppCtrlType, Text text)
        {
            Color color = GetColor(VRVipColor);
            switch (mAppCtrlType)
            {
                case AppCtrlType.SportVip:
                    color = GetColor(SportVipColor);
                    break;
                case AppCtrlType.VRVip:
                    color = GetColor(VRVipColor);
                    break;
                default:
                    break;
            }

            text.color = color;
        }
    }
}
