/*
 * Editor demo component that builds a logo configuration from hard-coded ID lists and can download
 * the logo images to disk. Running "DownLoadNow" from the context menu creates one SportLogoData
 * per ID array (category label, bundle name, the "textures" prefix and the IDs), stores it in slra
 * and logs it as JSON. If download is set, it also starts one DownloadNow coroutine per category.
 * Each coroutine requests mDownloadUrlPrefix + id + ".png" one ID at a time. It writes non-empty
 * successful responses to mSavePath/<bundle name>/<id>.png and logs failures without stopping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;
using System.Xml.Serialization;

namespace ValleTra.ClientAsset.Tools
{
    public class BuildSportLogoConfig
    {
        public BuildSportLogoConfig()
        {
        }
    }

    /// <summary>
    /// 下载运动赛事的列表  用于提取一些抓取到的ID到图标用于显示的一个Demo Tools
    /// </summary>
    public class Downloadsportlogos : MonoBehaviour
    {
        /// <summary>
        /// Gates the network phase. When false, a run only rebuilds slra and logs its JSON.
        /// </summary>
        public bool download;
        /// <summary>
        /// The ID and ".png" are appended directly to this prefix, so it must end with a slash.
        /// </summary>
        public string mDownloadUrlPrefix = "http://image.ssports.com/images/team_small_20/";

        /// <summary>
        /// A bundle-name sub-folder and a trailing slash are appended directly to this path, so it
        /// must end with a directory separator.
        /// </summary>
        public string mSavePath = @"E:\xr\sportslogos\";
        /// <summary>
        /// The ID arrays are used as-is by their categories. Some IDs appear in more than one
        /// array, for example 15840 in both myingguan and myingjia; each category downloads its own
        /// copy into its own folder.
        /// </summary>
        int[] mxijia = new int[]{30166,30167,30168,30170,30171,30172,30173,30174,30176,30178,30179,30182,30183,30184,30187,30188,30190,30193,30204,30340
        };
        int[] mouguolian = new int[]{12088,12163,12201,12257,12774,12883,13100,13980,14130,14432,14698,14867,15347,15945,17496,17802,
        17950,18491,19585,19877,21361,21774,22270,22552,22762,23128,24080,24172,24375,24409,24630,24811,24912,25011,25181,26167,26398,
        26918,27585,28106,28716,29256,29307,29623,30019,30281,31664,32260,32750,33272,33489,33870,34008,34059,34089
        };
        int[] myingguan = new int[]{15839,15840,15841,15842,15843,15845,15846,15851,15852,15855,15859,15860,15861,15862,15863,15864,
        15866,15867,15868,15872,15875,15880,15885,15888,15891,15894,15897,15898,33470,33472
        };
        int[] myingjia = new int[]{15840,15842,15847,15857,15859,15865,15868,15873,15874,15877,15878,15879,15885,15886,15888,15889,
        15893,15896,15903,15905,15908,15910,15912,15913,15918,15920,15922,15932,15935,15975,16107
        };
        int[] mkalabaobei = new int[]{15834,15835,15836,15837,15838,15839,15841,15842,15845,15846,15847,15848,15849,15850,15851,15852,
        15853,15854,15855,15856,15857,15858,15860,15861,15862,15863,15864,15865,15866,15867,15868,15869,15870,15871,15873,15874,15875,
        15876,15877,15878,15879,15880,15881,15883,15884,15885,15886,15887,15888,15889,15890,15891,15894,15896,15897,15898,15900,15903,
        15904,15905,15907,15908,15910,15911,15912,15914,15916,15918,15920,15922,15923,15928,15930,15932,15935,15952,15975,16295,33470,
        33472,33504
        };
        int[] mxiyi = new int[]{30192,30186,30341,30931,30194,30235,30205,30189,30206,30169,30180,30199,30282,30492,30181,30232,30248,30177,30200,30233,30294,30175
        };

        /// <summary>
        /// Serialized so the built configuration can be seen in the inspector. Each run replaces
        /// its list and timestamp.
        /// </summary>
        [SerializeField]
        public SportLogosResData slra = new SportLogosResData();
        /// <summary>
        /// 下载的列表数据
        /// </summary>
        [ContextMenu("DownLoadNow")]
        void DownloadLogosNow()
        {
            // A new list is made on each run, so repeated runs do not stack up duplicate
            // categories.
            slra.logoDatas = new List<SportLogoData>();
            // Records the local time in the current culture's default date format.
            slra.mDateTime = DateTime.Now.ToString();
            SportLogoData data = new SportLogoData();
            data.mCategoryName = "西甲";
            data.mAbName = "yk_logo_xijia_patch";
            data.mAbPrefixPath = "textures";
            data.mLogoIds = mxijia;
            slra.logoDatas.Add(data);

            data = new SportLogoData();
            data.mCategoryName = "欧国联";
            data.mAbName = "yk_logo_ouguolian_patch";
            data.mAbPrefixPath = "textures";
            data.mLogoIds = mouguolian;
            slra.logoDatas.Add(data);

            data = new SportLogoData();
            data.mCategoryName = "英冠";
            data.mAbName = "yk_logo_yingguan_patch";
            data.mAbPrefixPath = "textures";
            data.mLogoIds = myingguan;
            slra.logoDatas.Add(data);

            data = new SportLogoData();
            data.mCategoryName = "英甲";
            data.mAbName = "yk_logo_yingjia_patch";
            data.mAbPrefixPath = "textures";
            data.mLogoIds = myingjia;
            slra.logoDatas.Add(data);

            data = new SportLogoData();
            data.mCategoryName = "卡拉宝杯";
            data.mAbName = "yk_logo_kalabaobei_patch";
            data.mAbPrefixPath = "textures";
            data.mLogoIds = mkalabaobei;
            slra.logoDatas.Add(data);

            data = new SportLogoData();
            data.mCategoryName = "西乙";
            data.mAbName = "yk_logo_xiyi_patch";
            data.mAbPrefixPath = "textures";
            data.mLogoIds = mxiyi;
            slra.logoDatas.Add(data);

            // The JSON is only logged, not written to disk, so it can be copied from the console.
            string jsonStr = JsonUtility.ToJson(slra);
            Debug.Log(jsonStr);

            if (download)
            {
                for (int i = 0; i < slra.logoDatas.Count; i++)
                {
                    // Categories download concurrently, each in its own coroutine; the IDs inside
                    // one category are fetched one after another.
                    StartCoroutine(DownloadNow(slra.logoDatas[i]));
                }
            }

        }

        IEnumerator DownloadNow(SportLogoData data)
        {
            // Waits one frame before the first request.
            yield return 0;

            Debug.Log("Start---");
            for (int i = 0; i < data.mLogoIds.Length; i++)
            {
                // Example: for ID 30166 the request is mDownloadUrlPrefix followed by "30166.png".
                string requestUrl = string.Format("{0}{1}.png", mDownloadUrlPrefix, data.mLogoIds[i]);
                // The using block disposes each request once its iteration ends, even though the
                // coroutine yields inside it.
                using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(requestUrl))
                {
                    yield return uwr.SendWebRequest();
                    // Any network error, HTTP error or non-empty error text counts as a failure.
                    // It is logged with its response code and URL, and the loop moves on to the
                    // next ID.
                    if (uwr.isNetworkError || uwr.isHttpError || !string.IsNullOrEmpty(uwr.error))
                    {
                        UnityEngine.Debug.LogError(
                            String.Format("NetworkError[{0}] HttpError[{1}] HttpCode[{2}] Error[{3}] url[{4}]", uwr.isNetworkError, uwr.isHttpError, uwr.responseCode, uwr.error, requestUrl)
                            );
                    }
                    else
                    {
                        // A response without errors but with zero bytes is logged as an error, and
                        // no file is written.
                        if (uwr.downloadedBytes == 0)
                        {
                            UnityEngine.Debug.LogError(
                                String.Format("downloadedBytes[{0}] downloadProgress=[{1}] url[{2}]", uwr.downloadedBytes, uwr.downloadProgress, requestUrl)
                                );
                        }
                        else
                        {
                            Debug.Log("bytes=" + uwr.downloadedBytes);
                            string mAbName = data.mAbName;
                            // Example: for bundle "yk_logo_xijia_patch" and ID 30166, the file
                            // becomes mSavePath + "yk_logo_xijia_patch/30166.png". The folder is
                            // created on first use.
                            string mAbPath = string.Format("{0}{1}/", mSavePath, mAbName);
                            if (!Directory.Exists(mAbPath))
                            {
                                Directory.CreateDirectory(mAbPath);
                            }
                            string abpath = mAbPath + data.mLogoIds[i] + ".png";
                            var texture = DownloadHandlerTexture.GetContent(uwr);
                            if (File.Exists(abpath))
                            {
                                File.Delete(abpath);
                            }
                            // Writes the raw downloaded bytes as received, without re-encoding
                            // them. Any existing file was deleted just before.
                            File.WriteAllBytes(abpath, uwr.downloadHandler.data);
                        }

                    }
                }
            }
            // Logged once per category coroutine, so a run with six categories logs this six
            // times.
            Debug.Log("End--- Save Path=" + mSavePath);
        }
    }
}
