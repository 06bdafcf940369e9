/*
 * Supplies the predefined download bit-stream list for a kind of video. On first use it loads a
 * Unity text resource in which each line is JSON that JsonUtility turns into a list, and each list
 * is sorted. The four lists are cached in static fields and handed out by
 * CreateDownloadVideoStreamData for the rest of the process.
 */
using LibDordatorPlayerTypes;
using System.IO;
using UnityEngine;

namespace ValleTra
{
    public static class VideoStreamFactory
    {
        private static string predefinebitstreamPath = "downloadprebitstream";
        private static IBitStreamDownLoad preDefine_PanoramaDownloadList;
        private static IBitStreamDownLoad preDefine_Normal2dDownloadList;
        private static IBitStreamDownLoad preDefine_Normal3dDownloadList;
        private static IBitStreamDownLoad preDefine_Sport2dDownloadList;

        /// <summary>
        /// Set before the resource is read. If loading throws, later calls skip loading and return
        /// null lists.
        /// </summary>
        private static bool mInitOver = false;

        public static IBitStreamDownLoad CreateDownloadVideoStreamData(bool isPanorama, bool is3d, bool isSport)
        {
            InitPreDefineDownloadBitstream();

            // Order of precedence is panorama, then 3D, then sport, then 2D. For example,
            // isPanorama and is3d both true returns the panorama list.
            if (isPanorama)
            {
                return preDefine_PanoramaDownloadList;
            }

            if (is3d)
            {
                return preDefine_Normal3dDownloadList;
            }

            if (isSport)
            {
                return preDefine_Sport2dDownloadList;
            }

            return preDefine_Normal2dDownloadList;
        }

        private static void InitPreDefineDownloadBitstream()
        {
            if (mInitOver)
                return;

            mInitOver = true;
            string predefineSerializeJson = Resources.Load<TextAsset>(predefinebitstreamPath).text;

            // The line index picks the target: 0 is panorama, 1 is normal 2D, 2 is normal 3D and 3
            // is sport 2D. Lines after the fourth are read and ignored, and a shorter file leaves
            // the later lists null.
            int getNetDataIndex = 0;
            using (StringReader stringReader = new StringReader(predefineSerializeJson))
            {
                string json = string.Empty;
                while ((json = stringReader.ReadLine()) != null)
                {
                    if (getNetDataIndex == 0)
                    {
                        preDefine_PanoramaDownloadList = JsonUtility.FromJson<IBitStreamDownLoad>(json);
                        preDefine_PanoramaDownloadList.SortWithBitStream();
                    }
                    else if (getNetDataIndex == 1)
                    {
                        preDefine_Normal2dDownloadList = JsonUtility.FromJson<IBitStreamDownLoad>(json);
                        preDefine_Normal2dDownloadList.SortWithBitStream();
                    }
                    else if (getNetDataIndex == 2)
                    {
                        preDefine_Normal3dDownloadList = JsonUtility.FromJson<IBitStreamDownLoad>(json);
                        preDefine_Normal3dDownloadList.SortWithBitStream();
                    }
                    else if (getNetDataIndex == 3)
                    {
                        preDefine_Sport2dDownloadList = JsonUtility.FromJson<IBitStreamDownLoad>(json);
                        preDefine_Sport2dDownloadList.SortWithBitStream();
                    }

                    getNetDataIndex++;
                }
            }
        }

    }
}
