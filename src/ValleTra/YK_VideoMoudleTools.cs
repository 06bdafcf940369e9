/*
 * Static helpers around video playback. They map a video's 3D and panorama attributes to an
 * integer media type, find child components and size BoxColliders to UI rects. They also convert
 * volume, brightness and time values for display or storage, and toggle visibility through layers.
 * Two helpers show toasts on the current page, and ShowVideoRelatedView opens a view only while
 * the video play page is current. Several helpers are GameObject extension methods.
 */
using brariVio.Tools;
using ValleTra.YKUI;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;

namespace ValleTra
{
    public static class YK_VideoMoudleTools
    {
        public static int GetSDKMediaType(SquareInterface meta)
        {
            // Only an Is3D value of exactly 1 counts as 3D; any other value is passed on as false.
            int is3D = meta.Is3D();
            int typeOf3D = meta.TypeOf3D();
            int videoType = meta.VideoType();

            return VideoPlayTools.GetSDKVideoType(is3D == 1, typeOf3D, videoType);
        }

        public static brariVio.Video3DType GetVideo3DType(SquareInterface meta)
        {
            int is3D = meta.Is3D();
            int typeOf3D = meta.TypeOf3D();

            return VideoPlayTools.GetVideo3DType(is3D == 1, typeOf3D);
        }

        /// <summary>
        /// Any media type other than -1 is returned as is. Otherwise, any nonzero panorama type
        /// counts as panoramic, and any 3D type other than 1 or 2 takes the 2D branch. Flat videos
        /// give 5, 6 or 1, and panoramic ones give 3, 4 or 2. For example, (-1, 1, 2) returns 4 and
        /// (-1, 0, 0) returns 1.
        /// </summary>
        public static int GetSDKMediaType(int mMediaType, int mPanoramaType, int mCalculatedTypeOf3D)
        {
            //视频的media_type越来越难理解了，没有规定值时
            //全景类型为非全景时，media_type只可能是1，2,5，6，的其中一种
            //全景类型为全景时，media_type只可能是3，4，的其中一种

            if (mMediaType != -1)
            {
                return mMediaType;
            }

            if (mPanoramaType == 0)
            {
                if (mCalculatedTypeOf3D == 1)
                {
                    //普通视频专辑，但是视频是3D，LR
                    return 5;
                }
                else if (mCalculatedTypeOf3D == 2)
                {
                    //普通视频专辑，但是视频是3D，TB
                    return 6;
                }
                else
                {
                    //普通视频专辑，视频类型为vr 2D
                    return 1;
                }
            }
            else
            {
                if (mCalculatedTypeOf3D == 1)
                {
                    //全景视频， LR
                    return 3;
                }
                else if (mCalculatedTypeOf3D == 2)
                {
                    //全景视频， TB
                    return 4;
                }
                else
                {
                    //全景视频，2D
                    return 2;
                }
            }
        }

        /// <summary>
        /// Returns null when the root is null, when the path matches no child, or when the child
        /// has no T.
        /// </summary>
        public static T FindSubWidget<T>(GameObject root, string path) where T : Component
        {
            GameObject subWidget = FindSubWidgetGameObject(root, path);
            if (subWidget != null)
            {
                return subWidget.GetComponent<T>();
            }

            return null;
        }

        public static GameObject FindSubWidgetGameObject(GameObject root, string path)
        {
            if (root == null)
            {
                return null;
            }

            // Transform.Find takes a child name or a slash-separated path and searches below root,
            // not root itself.
            Transform subWidget = root.transform.Find(path);
            if (subWidget == null)
            {
                return null;
            }
            else
            {
                return subWidget.gameObject;
            }
        }

        /// <summary>
        ///  为存在RectTransform的对象添加BoxCollider
        /// </summary>
        /// <param name="obj">目标对象</param>
        /// <param name="addedWidth">定制化的宽度增量</param>
        /// <param name="addedHeight">定制化的高度增量</param>
        /// <param name="offset">定制化的中心偏移</param>
        public static void AddBoxColliderToUGUI(GameObject obj, float addedWidth, float addedHeight, Vector3 offset)
        {
            if (obj == null || obj.GetComponent<BoxCollider>() != null)
                return;

            // The collider is added before the RectTransform check, so an object without a
            // RectTransform keeps an unsized default collider.
            BoxCollider box = obj.AddComponent<BoxCollider>();
            RectTransform rt = obj.GetComponent<RectTransform>();
            if (rt == null)
                return;

            float width = rt.rect.width;
            float height = rt.rect.height;

            box.size = new Vector3(width + addedWidth, height + addedHeight, 0.01f);
            Vector2 pivot = rt.pivot;
            // Moves the center from the pivot to the middle of the rect so the box covers the
            // rect. With width 200, pivot.x 0 gives center x 100, and pivot 0.5 gives 0.
            box.center = new Vector3(width * (0.5f - pivot.x), height * (0.5f - pivot.y));

            box.center += offset;
        }

        /// <summary>
        /// With checkCollider set to false, an existing BoxCollider is reused and resized instead
        /// of skipped. Unlike the overload above, this one takes no offset, and extension syntax
        /// such as obj.AddBoxColliderToUGUI() resolves here.
        /// </summary>
        public static void AddBoxColliderToUGUI(this GameObject obj, float addedWidth = 0.0f, float addedHeight = 0.0f, bool checkCollider = true)
        {
            if (null == obj)
            {
                return;
            }

            BoxCollider box = obj.GetComponent<BoxCollider>();
            if (checkCollider && null != box)
            {
                return;
            }

            if (null == box)
            {
                box = obj.AddComponent<BoxCollider>();
            }

            RectTransform rt = obj.GetComponent<RectTransform>();
            if (null == rt)
            {
                return;
            }

            var width = rt.rect.width;
            var height = rt.rect.height;

            box.size = new Vector3(width + addedWidth, height + addedHeight, 0.01f);
            Vector2 pivot = rt.pivot;
            box.center = new Vector3(width * (0.5f - pivot.x), height * (0.5f - pivot.y));
        }

        public static int FormatIntVolume(float volume)
        {
            //使获取的音量大小去掉浮点数影响
            var intvolume = (int)(volume * 10f + 0.5f);
            // Scales 0..1 to 0..10 with rounding. Anything below 0.001 gives 0, while a larger
            // volume that rounds to 0 is raised to 1. For example, 0.04 gives 1, 0.37 gives 4, and
            // 1.2 is capped at 10.
            if (volume < 0.001f)
            {
                intvolume = 0;
            }
            else if (intvolume == 0)
            {
                intvolume += 1;
            }
            intvolume = intvolume > 10 ? 10 : intvolume;
            intvolume = intvolume < 0 ? 0 : intvolume;
            return intvolume;
        }

        public static void SaveVideoBrightness(bool isLanlario, float brightness)
        {
            // Stores a whole percentage by truncating: 0.557 is saved as 55 and read back as 0.55.
            // Lanlario has its own key.
            PlayerPrefs.SetInt(isLanlario ? "CacheKey_Brightness_Lanlario" : "CacheKey_Brightness", (int)(brightness * 100f));
        }

        public static float GetVideoBrightness(bool isLanlario)
        {
            // With nothing saved yet, the defaults are 100 for Lanlario and 80 otherwise. Stored
            // values are clamped to 0..100 before scaling back to 0..1.
            int brightness = PlayerPrefs.GetInt(isLanlario ? "CacheKey_Brightness_Lanlario" : "CacheKey_Brightness", isLanlario ? 100 : 80);
            brightness = brightness < 0 ? 0 : brightness;
            brightness = brightness > 100 ? 100 : brightness;
            return brightness * 0.01f;
        }
        public static string GetTimeText(int time)
        {
            StringBuilder timeTextBuilder = new StringBuilder();
            // Seconds are truncated, and hours are not wrapped into days. For example, 3,725,000
            // ms gives 01:02:05, and 65,400 ms gives 01:05.
            time = (int)(time * 0.001f);//播放的时间获取为ms单位，转换为s 单位
            int seconds = time % 60;
            int minutes = (time / 60) % 60;
            int hours = (time / 60) / 60;
            const string format = "{0:D2}:{1:D2}";
            const string timeFormat = "{0:D2}:{1:D2}:{2:D2}";
            if (hours != 0)
            {
                timeTextBuilder.AppendFormat(timeFormat, hours, minutes, seconds);
            }
            else
            {
                timeTextBuilder.AppendFormat(format, minutes, seconds);
            }

            return timeTextBuilder.ToString();
        }

        /// <summary>
        /// Returns the existing T if there is one and otherwise adds one; a null object gives null.
        /// </summary>
        public static T GetNullAddComponent<T>(this GameObject obj) where T : Component
        {
            if (obj == null)
                return null;

            T comp = obj.GetComponent<T>();
            if (comp == null)
                comp = obj.AddComponent<T>();

            return comp;
        }

        public static bool IsNetworkStateNotReachable()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                // Besides returning true, this shows a toast on the current page; nothing is shown
                // when the network is reachable.
                new Toast(YKPageManager.GetInstance().GetCurrentPageType()).Show("网络异常，请检查", false, ToastStyleEnum.Normal);
                return true;
            }
            return false;
        }

        public static void ShowGetVideoPlayParamFailTips()
        {
            new Toast(YKPageManager.GetInstance().GetCurrentPageType()).Show("内容异常，换一个看看", false, ToastStyleEnum.Normal);
        }

        private static void SetLayerRecursively(GameObject go, int newlayer)
        {
            // Walks every descendant depth first, inactive ones included, and writes the layer
            // only where it differs.
            if (go.layer != newlayer)
            {
                go.layer = newlayer;
            }

            Transform transform = go.transform;
            for (int i = 0; i < transform.childCount; i++)
            {
                SetLayerRecursively(transform.GetChild(i).gameObject, newlayer);
            }
        }

        public static void SetLayerRecursively(GameObject go, string layerName)
        {
            // NameToLayer returns -1 for an undefined layer name, and that -1 is passed on
            // unchanged.
            int newlayer = LayerMask.NameToLayer(layerName);
            SetLayerRecursively(go, newlayer);
        }

        public static void SetActiveUseChangeLayer(GameObject target, bool active)
        {
            if (target == null)
                return;

            // The objects stay active, so their scripts keep running; whether they are visible
            // depends on which layers the cameras render.
            string layerName = active ? "UI" : "UnVisibleLayer";
            SetLayerRecursively(target, layerName);
        }

        public static void SetParent(RectTransform child, RectTransform parent, bool toLast)
        {
            if (child != null && parent != null)
            {
                // SetParent keeps the world position by default; making the child the last sibling
                // draws it on top of its siblings in UGUI.
                child.SetParent(parent);
                if (toLast)
                    child.SetAsLastSibling();
            }
        }

        public static void ShowVideoRelatedView(YKViewType viewType, bool status, ViewData viewData = null)
        {
            // Hiding works on any page, but showing happens only when the current page is the
            // video play page; on any other page the request is logged and dropped.
            if(status == false)
            {
                YKViewManager.GetInstance().HideView(viewType);
                return;
            }
            
            YKBasePage basePage = YKPageManager.GetInstance().GetCurrentBasePage();
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, $"ShowVideoRelatedView() viewtype={viewType},status={status},pageType={basePage.type}");
            if (basePage.type == YKPageType.YKVideoPlayPage)
            {
                basePage.OpenView(viewType, viewData);
            }
        }
    }
}
