/*
 * Holds static helpers for offline caching: one converts an SDK bitstream description into the
 * app's video and audio stream lists, and the others style a download status Image for a given
 * YKDownLoadButtonStatus. The status methods pick a sprite name, a colour, whether the image
 * shows, and whether an effect is wanted. They apply the colour and visibility at once and the
 * sprite either from a shared cache or after an asynchronous load. The sprite cache is shared by
 * the refresh methods and PreLoadDownloadSprites, and entries are added only after a successful
 * load.
 */
using UnityEngine;
using brariVio;
using LibDordatorPlayerTypes;
using System.Collections.Generic;
using UnityEngine.UI;

namespace ValleTra.YKUI
{
    public class YKVideoDownloadTools
    {
        /// <summary>
        /// These are the names PreLoadDownloadSprites fetches. The "detailedDownload01" sprite used
        /// by RefreshDownloadStatusButton is not listed, so it loads on first use.
        /// </summary>
        private static string[] spriteNames = new string[]{"SelectionTeleplayOptionClose","SelectionTeleplayOptionPerfect", "SelectionTeleplayOptionDownload"};
        
        /// <summary>
        /// Keyed by sprite name and shared by all calls. Entries are added only from load callbacks
        /// and are never removed.
        /// </summary>
        private static Dictionary<string, Sprite> sStaticDownloadSprites = new Dictionary<string, Sprite>();
        
        public YKVideoDownloadTools() { }

        public static void UpdateDownloadStreamList(IBitStreamDownLoad sdkData, List<VideoStreamData> videostreamList, List<AudioStreamData> audioStreamList)
        {
            // Null inputs return before clearing, so the lists keep their previous contents in
            // that case.
            if (sdkData == null) return;
            if (videostreamList == null || audioStreamList == null) return;

            // Both lists are cleared first, so after the call they hold only the streams from
            // sdkData.
            videostreamList.Clear();
            audioStreamList.Clear();
            YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;

            foreach (IVideoStream dxdData in sdkData.videoStreamList)
            {
                // While PosterTextAndSizeUtils.displayEightStr is false, streams with definition
                // 60, 62, 80 or 82 are skipped and never reach the list.
                if(!PosterTextAndSizeUtils.displayEightStr)
                {
                    if (dxdData.definition == 62 ||
                    dxdData.definition == 82 ||
                    dxdData.definition == 80 ||
                    dxdData.definition == 60)
                    {
                        continue;
                    }
                }
                
                VideoStreamData vsdata = new VideoStreamData();
                VideoStreamData.ConvertFromSDK(dxdData, vsdata, true);
                videostreamList.Add(vsdata);
                // Runs after the Add on the same object, so the entry in the list receives the
                // show name derived from the play page's panorama, 3D, live and sport flags.
                vsdata.UpdateShowNameAndAppCtrl(pageData.IsPanorama, pageData.Is3DVideo, pageData.IsLive, pageData.IsSportVideoNow);
                
            }
            // Audio streams are all converted in SDK order, with no filtering.
            foreach (IAudioStream dxdData in sdkData.audioStreamList)
            {
                AudioStreamData asdata = new AudioStreamData();
                AudioStreamData.ConvertFromSDK(dxdData, asdata);
                audioStreamList.Add(asdata);
            }
        }

        /// <summary>
        /// Sets sprite, colour and visibility on image for the given status, and returns true only
        /// for CanDownload, the one state that asks for an effect. The image needs at least one
        /// child, used as the progress indicator, because GetChild(0) throws otherwise.
        /// </summary>
        public static bool RefreshDownloadStatusButton(YKVideoPlayPageData.YKDownLoadButtonStatus status, Image image)
        {
            if (image == null) return false;

            bool withEffect = false;
            //图片名称
            string spriteName = string.Empty;
            // 颜色
            string hexColor = "#6CCC49FF";
            //对勾的显示
            bool isFillStatus = false;
            //设置初始为不可见
            image.enabled = false;

            // 进度的Go
            GameObject processGO = image.transform.GetChild(0).gameObject;

            // A status not yet known (None) is treated as CanNotDownload here; the outer caller decides the icon.
            if (status == YKVideoPlayPageData.YKDownLoadButtonStatus.CanNotDownload ||
               status == YKVideoPlayPageData.YKDownLoadButtonStatus.None)  //不确定是否能下载的也为不能下载，前置条件为里面的不能下载，外面的控制什么图标
            {
                spriteName = "SelectionTeleplayOptionClose";
                isFillStatus = true;
                hexColor = "#EF576CFF";
                processGO.SetActiveBetter(false);
             
            }
            else if (status == YKVideoPlayPageData.YKDownLoadButtonStatus.Downloading)
            {
                spriteName = "detailedDownload01";
                isFillStatus = true;
                hexColor = "#1B9EFFFF";
                processGO.SetActiveBetter(true);
            }
            else if (status == YKVideoPlayPageData.YKDownLoadButtonStatus.CanDownload)
            {
                spriteName = "SelectionTeleplayOptionPerfect";
                //对勾 为白色 半透明
                hexColor = "#FFFFFFCC";

                // CanDownload is the only status that leaves the image hidden, even though its
                // sprite and colour are still assigned.
                isFillStatus = false;
                withEffect = true;
                processGO.SetActiveBetter(false);
            }
            else if (status == YKVideoPlayPageData.YKDownLoadButtonStatus.DownloadFinish)
            {
                spriteName = "SelectionTeleplayOptionDownload";
                isFillStatus = true;
                hexColor = "#6CCC49FF";
                processGO.SetActiveBetter(false);
  
            }

            // The image ends visible for CanNotDownload, None, Downloading and DownloadFinish,
            // hidden for CanDownload, and also hidden for any status not listed above.
            image.enabled = isFillStatus;

            image.color = ColorUtil.ParseColor(hexColor);
            // A cached sprite applies immediately. Otherwise it loads asynchronously from
            // "yk_common", so on a first use the image shows the new colour before its sprite
            // changes.
            if (sStaticDownloadSprites.ContainsKey(spriteName))
            {
                image.sprite = sStaticDownloadSprites[spriteName];
            }
            else
            {
                ScriptManager.GetInstance().ResMgr.LoadSprite("yk_common", spriteName, (ps) =>
                {
                    // The Image may be destroyed before the load returns; Unity's null check on a
                    // destroyed object then skips the assignment.
                    if (ps != null && image != null)
                    {
                        image.sprite = ps as Sprite;
                        // Two loads for the same name can be in flight at once; whichever returns
                        // first is cached and the later one is not stored.
                        if (!sStaticDownloadSprites.ContainsKey(spriteName))
                        {
                            sStaticDownloadSprites[spriteName] = image.sprite;
                        }
                    }
                });
            }
    
            return withEffect;
        }

        /// <summary>
        /// Works like RefreshDownloadStatusButton but touches no progress child, so the Image needs
        /// no children. Downloading shows the "Perfect" check sprite tinted blue instead of
        /// "detailedDownload01".
        /// </summary>
        public static bool RefreshDownloadStatusItemButton(YKVideoPlayPageData.YKDownLoadButtonStatus status, Image image)
        {
            if (image == null) return false;

            bool withEffect = false;
            //图片名称
            string spriteName = string.Empty;
            //颜色
            string hexColor = "#6CCC49FF";
            //对勾的显示
            bool isFillStatus = false;
            //设置初始为不可见
            image.enabled = false;
            
            if (status == YKVideoPlayPageData.YKDownLoadButtonStatus.CanNotDownload ||
               status == YKVideoPlayPageData.YKDownLoadButtonStatus.None)
            {
                spriteName = "SelectionTeleplayOptionClose";
                isFillStatus = true;
                hexColor = "#EF576CFF";
            }
            else if (status == YKVideoPlayPageData.YKDownLoadButtonStatus.Downloading)
            {
                spriteName = "SelectionTeleplayOptionPerfect";
                isFillStatus = true;
                hexColor = "#1B9EFFFF";
            }
            else if (status == YKVideoPlayPageData.YKDownLoadButtonStatus.CanDownload)
            {
                spriteName = "SelectionTeleplayOptionPerfect";
                //对勾 为白色 半透明
                hexColor = "#FFFFFFCC";

                isFillStatus = false;
                withEffect = true;
            }
            else if (status == YKVideoPlayPageData.YKDownLoadButtonStatus.DownloadFinish)
            {
                spriteName = "SelectionTeleplayOptionDownload";
                isFillStatus = true;
                hexColor = "#6CCC49FF";
            }

            image.enabled = isFillStatus;

            image.color = ColorUtil.ParseColor(hexColor);
            
            if (sStaticDownloadSprites.ContainsKey(spriteName))
            {
                image.sprite = sStaticDownloadSprites[spriteName];
            }
            else
            {
                ScriptManager.GetInstance().ResMgr.LoadSprite("yk_common", spriteName, (ps) =>
                {
                    if (ps != null && image != null)
                    {
                        image.sprite = ps as Sprite;
                        if (!sStaticDownloadSprites.ContainsKey(spriteName))
                        {
                            sStaticDownloadSprites[spriteName] = image.sprite;
                        }
                    }
                });
            }

            return withEffect;
        }

        /// <summary>
        /// Requests every name in spriteNames so later refresh calls can apply them from the cache
        /// without waiting.
        /// </summary>
        public static void PreLoadDownloadSprites()
        {
            foreach (string spriteName in spriteNames)
            {
                PreLoadSprite(spriteName);
            }
        }

        private static void PreLoadSprite(string spriteName)
        {
            // Names already cached are skipped. A name whose load is still pending is not tracked,
            // so calling again before it finishes issues a second load.
            if (sStaticDownloadSprites.ContainsKey(spriteName))
            {
                return;
            }
            ScriptManager.GetInstance().ResMgr.LoadSprite("yk_common", spriteName, (ps) =>
            {
                if (ps != null)
                {
                    Sprite sprite = ps as Sprite;
                    if (!sStaticDownloadSprites.ContainsKey(spriteName))
                    {
                        sStaticDownloadSprites[spriteName] =sprite;
                    }
                }
            });
        }
    }

    
}
