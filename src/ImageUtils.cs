/*
 * Maps each ImageType to a size and a file-name suffix, rewrites a picture URL by putting that
 * suffix before its extension, and turns the URL's file name into the key an image is cached under
 * on disk. GetYKImageUrl and GetYKDownloadImageUrl gather candidate URL/key pairs from a
 * SquareInterface or a VideoDownloadTaskInfo in priority order, and stop early when a candidate is
 * already cached. DownLoadImageForTask sends the uncached ones to ImageMgrMono. Every cache check
 * goes through GetImageCachePath, which resolves and creates the cache folder once and keeps it in
 * static fields.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

using ValleTra;
using static ValleTra.VideoDownloadService;

public class ImageUtils
{
    /// <summary>
    /// Each value is looked up in mImageTable and has one row there. A value outside the enum, cast
    /// from an int, gets the 0 or empty defaults of the getters.
    /// </summary>
    public enum ImageType : int
    {
        LargeLandscape,
        Landscape,
        SmallLandscape,
        Portrait,
        Landscape_280x160,
        Square,
        LargeLandscapeDefault,
        LandscapeDefault,
        PortraitDefault,
        SquareDefault,
        SquareLEGO,
        LargeLandscapeVertical,
        LandscapeVertical,
        PortraitVertical,
        SquareVertical,
        tvPicPortait,
        LanlarioRecommendLandscape,
        LanlarioRecommendPortrait,
        LanlarioRecommendSquare,
        LanlarioListPagePortrait,
        LanlarioListPageLandscape,
        Size260x360,
        Size690x388,
        Size284x160,
        Size640x640,
        Size480x270,
        Size330x684,
        Size332x332,
        Size490x332,
        SingleSize690x388,
        none
    }

    public enum ImageLoadType : int
    {
        resPicType,
        tvPicType,
        picType
    }

    /// <summary>
    /// One row of mImageTable: the width and height in pixels, and the suffix GetImageUrl puts
    /// before the extension. An empty suffix leaves the URL's file name unchanged.
    /// </summary>
    public struct ImageTable
    {
        public ImageType type;
        public int width;
        public int height;
        public string suffix;
        public ImageTable(ImageType type, int width, int height, string suffix)
        {
            this.type = type;
            this.width = width;
            this.height = height;
            this.suffix = suffix;
        }
    }

    /// <summary>
    /// The table is searched front to back and the first row whose type matches wins, so a second
    /// row for the same type would never be reached. Rows with an empty suffix make GetImageUrl
    /// keep the source name: SquareDefault keeps "a.jpg", while Square gives "a_480_360.jpg".
    /// </summary>
    private static ImageTable[] mImageTable = new ImageTable[]
    {
        new ImageTable(ImageType.SingleSize690x388, 690, 388, "_690_388"),
        new ImageTable(ImageType.LargeLandscape, 720, 405, "_720_405"),
        new ImageTable(ImageType.Landscape, 480, 270, "_480_270"),
        new ImageTable(ImageType.SmallLandscape, 192, 108, "_192_108"),
        new ImageTable(ImageType.Landscape_280x160, 284, 160, "_284_160"),
        new ImageTable(ImageType.Portrait, 260, 360, "_260_360"),
        new ImageTable(ImageType.Square, 480, 360, "_480_360"),
        new ImageTable(ImageType.LargeLandscapeDefault, 720, 405, string.Empty),
        new ImageTable(ImageType.LandscapeDefault, 480, 270, string.Empty),
        new ImageTable(ImageType.PortraitDefault, 260, 360, string.Empty),
        new ImageTable(ImageType.SquareDefault, 480, 360, string.Empty),
        new ImageTable(ImageType.SquareLEGO, 128, 128, "_128_128"),
        new ImageTable(ImageType.LargeLandscapeVertical, 720, 405, string.Empty),
        new ImageTable(ImageType.LandscapeVertical, 480, 270, string.Empty),
        new ImageTable(ImageType.PortraitVertical, 260, 360, string.Empty),
        new ImageTable(ImageType.SquareVertical, 480, 360, string.Empty),  

        new ImageTable(ImageType.tvPicPortait, 260, 360, "_260_360"),
        new ImageTable(ImageType.LanlarioRecommendLandscape, 16, 16, string.Empty),
        new ImageTable(ImageType.LanlarioRecommendPortrait, 16, 16, string.Empty),
        new ImageTable(ImageType.LanlarioRecommendSquare, 16, 16, string.Empty),
        new ImageTable(ImageType.LanlarioListPagePortrait, 16, 16, string.Empty),
        new ImageTable(ImageType.LanlarioListPageLandscape, 16, 16, string.Empty),
        new ImageTable(ImageType.Size260x360, 260, 360, "_260_360"),
        new ImageTable(ImageType.Size690x388, 480, 270, "_480_270"),
        new ImageTable(ImageType.Size284x160, 284, 160, "_284_160"),
        new ImageTable(ImageType.Size640x640, 640, 640, string.Empty),
        new ImageTable(ImageType.Size480x270, 480, 270, "_480_270"),
        new ImageTable(ImageType.Size330x684, 330, 684, "_330_684"),
        new ImageTable(ImageType.Size332x332, 332, 332, "_332_332"),
        new ImageTable(ImageType.Size490x332, 490, 332, "_490_332"),
        new ImageTable(ImageType.none, 0, 0, string.Empty),
    };
    /// <summary>
    /// Public and mutable. It holds the same 16 that the Lanlario rows use for width and height.
    /// </summary>
    public static int DefaultSize = 16;

    /// <summary>
    /// misCheckedPath and mCachePath are set together by the first GetImageCachePath call and are
    /// never reset, so the folder path is resolved and created once per run.
    /// </summary>
    private static bool misCheckedPath = false;
    private static string mCachePath = string.Empty;

    /// <summary>
    /// Joins the cache folder and a key from GenerateImageKey: the key "p_480_270.jpg" maps to
    /// &lt;cache&gt;/p_480_270.jpg. CheckHasPic tests whether exactly this path exists.
    /// </summary>
    public static string GetLocalImagePath(string storeName)
    {
        string fullPath = GetImageCachePath() + Path.DirectorySeparatorChar + storeName;
        return fullPath;
    }

    /// <summary>
    /// The folder is &lt;Resources storage&gt;/cache/imagev1.2, built from the SystemInfoService
    /// path. Cached files are found only through this path. If the last segment is renamed,
    /// CheckHasPic misses every image stored before, and those images are downloaded again.
    /// </summary>
    public static string GetImageCachePath()
    {
        if (misCheckedPath)
        {
            return mCachePath;
        }

        mCachePath = ValleTra.VRServiceManager.GetSystemInfoService().GetLocalStoragePathByModuleType(SystemInfoService.LocalStorageType.Resources) + Path.DirectorySeparatorChar + "cache" + Path.DirectorySeparatorChar + "imagev1.2";

        if (!misCheckedPath)
        {
            // Create makes the folder and any missing parents before the flag is set. If Create
            // throws, the flag stays false and the next call tries again.
            DirectoryInfo cachePathInfo = new DirectoryInfo(mCachePath);
            if (!cachePathInfo.Exists)
            {
                cachePathInfo.Create();
            }
            misCheckedPath = true;
        }

        return mCachePath;
    }

    public static string GenerateImageKey(ulong qpId, string url)
    {
        string key = qpId.ToString();
        if (!ValleTra.StringUtil.IsEmpty(url))
        {
            key = GetImageUrlName(url);
        }
        return key;
    }

    /// <summary>
    /// GetWidth, GetHeight and GetSuffix do the same linear scan of mImageTable. Each returns the
    /// matching field of the first row whose type matches, or 0 or string.Empty when no row
    /// matches.
    /// </summary>
    public static int GetWidth(ImageType type)
    {
        for (int i = 0; i < mImageTable.Length; i++)
        {
            ImageTable info = mImageTable[i];
            if (info.type == type)
            {
                return info.width;
            }
        }

        return 0;
    }

    public static int GetHeight(ImageType type)
    {
        for (int i = 0; i < mImageTable.Length; i++)
        {
            ImageTable info = mImageTable[i];
            if (info.type == type)
            {
                return info.height;
            }
        }

        return 0;
    }

    public static string GetSuffix(ImageType type)
    {
        for (int i = 0; i < mImageTable.Length; i++)
        {
            ImageTable info = mImageTable[i];
            if (info.type == type)
            {
                return info.suffix;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// This is only a length test: null, empty, or up to four characters fails ("a.jp" is false,
    /// "a.jpg" is true). The text is not parsed as a URL.
    /// </summary>
    public static bool CheckUrl(string url)
    {
        if (string.IsNullOrEmpty(url) || url.Length <= 4)
        {
            return false;
        }

        return true;
    }

    public static string GetImageUrl(string url, ImageType type)
    {
        string imageUrl = null;
        if (CheckUrl(url))
        {
            string extName = Path.GetExtension(url);
            string urlNotExt = string.IsNullOrEmpty(extName) ? url : url.Replace(extName, string.Empty);
            imageUrl = urlNotExt + GetSuffix(type) + extName;
        }

        return imageUrl;
    }

    /// <summary>
    /// Appends candidates in this order: VerticalPic as is, then TvPic and Pic, both passed through
    /// GetImageUrl. Each is paired with its key from GenerateImageKey on the QipuId. A cached
    /// candidate ends the search only when it is the first key in the list. Example: with empty
    /// lists, an uncached vertical pic and a cached tv pic, both pairs stay and Pic is still
    /// appended, giving three pairs. Returns whether the list holds any URL.
    /// </summary>
    public static bool GetYKImageUrl(SquareInterface square, ImageType type, ref List<string> urlList, ref List<string> imgKeyList)
    {
        // These are the same list objects as the ref arguments. Every Add and Clear below is seen
        // by the caller, and entries already there are kept.
        List<string> imageUrlList = urlList;
        List<string> imageKeyList = imgKeyList;

        string url = string.Empty;
        string imgKey = string.Empty;

        if (!string.IsNullOrEmpty(square.VerticalPic()))
        {
            url = square.VerticalPic();

            if (CheckUrl(url))
            {
                imageUrlList.Add(url);

                imgKey = GenerateImageKey((ulong)square.QipuId(), url);
                imageKeyList.Add(imgKey);

                // Count == 1 means this candidate was added to an empty list. Clear followed by
                // Add leaves only this one pair.
                if (CheckHasPic(imgKey) && imageKeyList.Count == 1)
                {
                    imageUrlList.Clear();
                    imageKeyList.Clear();

                    imageUrlList.Add(url);
                    imageKeyList.Add(imgKey);

                    return imageUrlList.Count > 0;
                }
            }
        }

        if (!string.IsNullOrEmpty(square.TvPic()))
        {
            url = square.TvPic();

            if (CheckUrl(url))
            {
                url = GetImageUrl(url, type);

                imageUrlList.Add(url);

                imgKey = GenerateImageKey((ulong)square.QipuId(), url);
                imageKeyList.Add(imgKey);

                if (CheckHasPic(imgKey) && imageKeyList.Count == 1)
                {
                    imageUrlList.Clear();
                    imageKeyList.Clear();

                    imageUrlList.Add(url);
                    imageKeyList.Add(imgKey);

                    return imageUrlList.Count > 0;
                }
            }
        }

        if (!string.IsNullOrEmpty(square.Pic()))
        {
            url = square.Pic();

            if (CheckUrl(url))
            {
                url = GetImageUrl(url, type);

                imageUrlList.Add(url);

                imgKey = GenerateImageKey((ulong)square.QipuId(), url);
                imageKeyList.Add(imgKey);

                if (CheckHasPic(imgKey) && imageKeyList.Count == 1)
                {
                    imageUrlList.Clear();
                    imageKeyList.Clear();

                    imageUrlList.Add(url);
                    imageKeyList.Add(imgKey);

                    return imageUrlList.Count > 0;
                }
            }
        }

        return imageUrlList.Count > 0;
    }

    /// <summary>
    /// Uses the same priority search as the overload above, with two differences. When useBigPic is
    /// set, VerticalPicBig is tried first, and it goes straight to CheckUrl, which rejects null or
    /// empty. TvPic is tried only when useTvPic is set.
    /// </summary>
    public static bool GetYKImageUrl(SquareInterface square, ImageType type, ref List<string> urlList, ref List<string> imgKeyList, bool useBigPic, bool useTvPic)
    {
        List<string> imageUrlList = urlList;
        List<string> imageKeyList = imgKeyList;

        string url = string.Empty;
        string imgKey = string.Empty;

        if(useBigPic)
        {
            url = square.VerticalPicBig();
            if (CheckUrl(url))
            {
                imageUrlList.Add(url);

                imgKey = GenerateImageKey((ulong)square.QipuId(), url);
                imageKeyList.Add(imgKey);

                if (CheckHasPic(imgKey) && imageKeyList.Count == 1)
                {
                    imageUrlList.Clear();
                    imageKeyList.Clear();

                    imageUrlList.Add(url);
                    imageKeyList.Add(imgKey);

                    return imageUrlList.Count > 0;
                }
            }
        }

        if (!string.IsNullOrEmpty(square.VerticalPic()))
        {
            url = square.VerticalPic();

            if (CheckUrl(url))
            {
                imageUrlList.Add(url);

                imgKey = GenerateImageKey((ulong)square.QipuId(), url);
                imageKeyList.Add(imgKey);

                if (CheckHasPic(imgKey) && imageKeyList.Count == 1)
                {
                    imageUrlList.Clear();
                    imageKeyList.Clear();

                    imageUrlList.Add(url);
                    imageKeyList.Add(imgKey);

                    return imageUrlList.Count > 0;
                }
            }
        }

        if (useTvPic && !string.IsNullOrEmpty(square.TvPic()))
        {
            url = square.TvPic();

            if (CheckUrl(url))
            {
                url = GetImageUrl(url, type);

                imageUrlList.Add(url);

                imgKey = GenerateImageKey((ulong)square.QipuId(), url);
                imageKeyList.Add(imgKey);

                if (CheckHasPic(imgKey) && imageKeyList.Count == 1)
                {
                    imageUrlList.Clear();
                    imageKeyList.Clear();

                    imageUrlList.Add(url);
                    imageKeyList.Add(imgKey);

                    return imageUrlList.Count > 0;
                }
            }
        }

        if (!string.IsNullOrEmpty(square.Pic()))
        {
            url = square.Pic();

            if (CheckUrl(url))
            {
                url = GetImageUrl(url, type);

                imageUrlList.Add(url);

                imgKey = GenerateImageKey((ulong)square.QipuId(), url);
                imageKeyList.Add(imgKey);

                if (CheckHasPic(imgKey) && imageKeyList.Count == 1)
                {
                    imageUrlList.Clear();
                    imageKeyList.Clear();

                    imageUrlList.Add(url);
                    imageKeyList.Add(imgKey);

                    return imageUrlList.Count > 0;
                }
            }
        }

        return imageUrlList.Count > 0;
    }

    /// <summary>
    /// True when the file for this key exists in the cache folder. On first use this also creates
    /// that folder, through GetImageCachePath.
    /// </summary>
    public static bool CheckHasPic(string storeName)
    {
        string fullPath = GetLocalImagePath(storeName);
        return File.Exists(fullPath);
    }

    /// <summary>
    /// Tries verticalPic as is, then pic resized to the given type, both keyed by albumId. A cached
    /// candidate ends the search wherever it comes in the list. Earlier candidates are cleared, so
    /// only that pair remains: an uncached vertical pic followed by a cached pic leaves just the
    /// pic pair.
    /// </summary>
    public static bool GetYKDownloadImageUrl(VideoDownloadTaskInfo task, ImageType type, ref List<string> urlList, ref List<string> imgKeyList)
    {
        List<string> imageUrlList = urlList;
        List<string> imageKeyList = imgKeyList;

        string url = string.Empty;
        string imgKey = string.Empty;

        if (!string.IsNullOrEmpty(task.verticalPic))
        {
            url = task.verticalPic;

            if (CheckUrl(url))
            {
                imageUrlList.Add(url);

                imgKey = GenerateImageKey((ulong)task.albumId, url);
                imageKeyList.Add(imgKey);

                if (CheckHasPic(imgKey))
                {
                    imageUrlList.Clear();
                    imageKeyList.Clear();

                    imageUrlList.Add(url);
                    imageKeyList.Add(imgKey);

                    return imageUrlList.Count > 0;
                }
            }
        }

        if (!string.IsNullOrEmpty(task.pic))
        {
            url = task.pic;

            if (CheckUrl(url))
            {
                url = GetImageUrl(url, type);

                imageUrlList.Add(url);

                imgKey = GenerateImageKey((ulong)task.albumId, url);
                imageKeyList.Add(imgKey);

                if (CheckHasPic(imgKey))
                {
                    imageUrlList.Clear();
                    imageKeyList.Clear();

                    imageUrlList.Add(url);
                    imageKeyList.Add(imgKey);

                    return imageUrlList.Count > 0;
                }
            }
        }

        return imageUrlList.Count > 0;
    }

    /// <summary>
    /// Collects up to three URL-to-key entries. The episode picture at Size480x270 is always added.
    /// The raw verticalPic and pic are added only when neither of their keys is cached yet. Each
    /// entry that has a valid URL, a non-empty key and no cached file is passed to
    /// ImageMgrMono.PrepareTexture with a fresh token.
    /// </summary>
    public static void DownLoadImageForTask(VideoDownloadTaskInfo task)
    {
        Dictionary<string, string> downUrlDict = new Dictionary<string, string>();

        string url = ImageUtils.GetImageUrl(task.episodePic, ImageUtils.ImageType.Size480x270);
        string imgKey = ImageUtils.GenerateImageKey((ulong)task.albumId, url);
        AddDownUrl(downUrlDict, url, imgKey);

        // These keys come from the raw URLs, with no size suffix, so they are checked against the
        // unsuffixed file names.
        string verticalImgKey = ImageUtils.GenerateImageKey((ulong)task.albumId, task.verticalPic);
        string imgKeyPic = ImageUtils.GenerateImageKey((ulong)task.albumId, task.pic);
        // If either the vertical picture or the plain picture is already cached, neither one is
        // queued.
        if (!CheckHasPic(verticalImgKey) && !CheckHasPic(imgKeyPic))
        {
            AddDownUrl(downUrlDict, task.verticalPic, verticalImgKey);
            AddDownUrl(downUrlDict, task.pic, imgKeyPic);
        }

        foreach (var item in downUrlDict)
        {
            uint token = ImageMgrMono.Inst.GetToken();
            if (ImageUtils.CheckUrl(item.Key)
                        && !StringUtil.IsEmpty(item.Value)
                        && !ImageUtils.CheckHasPic(item.Value))
            {
                DordatorLog.LogInfo("yk download", string.Format("下载视频启动下载海报图 url:{0}, image:{1} ", item.Key, item.Value));
                ImageMgrMono.Inst.PrepareTexture(token, item.Value, item.Key);
            }
        }
    }

    /// <summary>
    /// Entries are keyed by URL, so a URL already present keeps its first key and a repeat is
    /// dropped. Null URLs are skipped, since a Dictionary key cannot be null.
    /// </summary>
    private static void AddDownUrl(Dictionary<string, string> dict, string url, string key)
    {
        if (url != null && !dict.ContainsKey(url))
        {
            dict.Add(url, key);
        }
    }


    public static string GetImageUrlName(string url)
    {
        int idx = url.IndexOf('?');
        if (idx != -1)
        {
            url = url.Substring(0, idx);
        }

        return Path.GetFileName(url);
    }
}
