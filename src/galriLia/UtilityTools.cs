/*
 * Static helpers for UI setup and display text. They parent objects with reset local transforms
 * and add colliders and gaze button components to UGUI objects. They also format billing periods
 * and millisecond durations as text, read a flag from a bundled config text asset, and return
 * random integers from a shared generator.
 */
using ValleTra;
using System;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;
using static ValleTra.DordatorVideo;

namespace galriLia
{
    public class UtilityTools
    {
        public static void SetToParent(GameObject target, GameObject newRoot)
        {
            if (target == null || newRoot == null) return;
            // After re-parenting, local scale, position and rotation are reset so the object sits
            // at the new parent's origin at unit scale.
            target.transform.parent = newRoot.transform;
            target.transform.localScale = Vector3.one;
            target.transform.localPosition = Vector3.zero;
            target.transform.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// 获取当前资费的有效时长
        /// </summary>
        /// <param name="psPayInfo"></param>
        /// <returns></returns>
        public static string GetValidTime(PsPayInfo psPayInfo)
        {
            if (psPayInfo == null)
            {
                return "Invalid";
            }

            // The number is followed by a unit label for day, month or hour; any other unit gives
            // the bare number, for example 3 with an unknown unit gives "3".
            PayPeriodUnit periodUnit = psPayInfo.PeriodUnit;
            string strPeriodUnit = string.Empty;
            if (periodUnit == PayPeriodUnit.Day)
            {
                strPeriodUnit = "天";
            }
            else if (periodUnit == PayPeriodUnit.Month)
            {
                strPeriodUnit = "月";
            }
            else if (periodUnit == PayPeriodUnit.Hour)
            {
                strPeriodUnit = "小时";
            }

            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("{0}{1}", psPayInfo.Period, strPeriodUnit);
            return builder.ToString();
        }

        public static string GetValidTime(VideoPurchaseProto data)
        {
            if (data == null)
            {
                return "Invalid";
            }
            // Same output as the PsPayInfo overload, with the unit as a raw code: 1 day, 2 month,
            // 3 hour.
            int periodUnit = data.periodUnit;
            string strPeriodUnit = string.Empty;
            if (periodUnit == 1)
            {
                strPeriodUnit = "天";
            }
            else if (periodUnit == 2)
            {
                strPeriodUnit = "月";
            }
            else if (periodUnit == 3)
            {
                strPeriodUnit = "小时";
            }

            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("{0}{1}", data.period, strPeriodUnit);
            return builder.ToString();
        }

        public static string GetQAFlag()
        {
            string APKQAFlag = string.Empty;
            // Loads the text asset "appconfig" from Resources; if it is missing the result is an
            // empty string.
            TextAsset mytxtData = Resources.Load<TextAsset>("appconfig");

            if (mytxtData != null)
            {
                //txt中所有的内容都保存在这个字符串里  
                var content = mytxtData.text;
                var lines = content.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var line in lines)
                {
                    if (line.StartsWith("APKQAFlag"))
                    {
                        // Splits on ':' with empty parts removed, so "APKQAFlag:1" and
                        // "APKQAFlag::1" both yield "1"; if several lines match, the last one
                        // wins.
                        string[] parts = line.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length > 1)
                        {
                            APKQAFlag = parts[1];
                        }
                    }
                }
            }

            return APKQAFlag;
        }

        /// <summary>
        /// One generator seeded once from the timestamp truncated to int; Next(max) returns 0 to
        /// max-1 and throws for a negative max.
        /// </summary>
        static System.Random sRandom = new System.Random((int)TimerService.GetTimeStamp());
        public static int GetRandomInt(int max)
        {
            return sRandom.Next(max);
        }

        /// <summary>
        /// 给ugui控件设置collider
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="fWidth">填0代表取该obj的宽度</param>
        /// <param name="fHeight">填0代表取该obj的高度</param>
        public static void YK_SetColliderUGUI(GameObject obj, float fWidth = 0, float fHeight = 0)
        {
            if (obj == null) return;

            // An existing BoxCollider leaves the object untouched, and an existing MeshCollider is
            // only re-enabled; only objects with neither get a new BoxCollider, with the arguments
            // added to the rect size.
            if (!obj.GetComponent<BoxCollider>())
            {
                var collider = obj.GetComponent<MeshCollider>();
                if (collider == null)
                    AddBoxColliderToUGUI(obj, fWidth, fHeight);
                else
                    collider.enabled = true;
            }
        }

        /// <summary>
        ///  这个有问题啊，collider的长宽应该是比rect的宽度宽，用这个 center book用另外方法处理:)
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="checkCollider"></param>
        public static void AddBoxColliderToUGUI(GameObject obj, float addedWidth = 0, float addedHeight = 0, bool checkCollider = true)
        {
            if (obj == null) return;
            BoxCollider collider = obj.GetComponent<BoxCollider>();

            // With checkCollider false, an existing BoxCollider is resized instead of being left
            // alone.
            if (checkCollider && collider != null) return;

            if (collider == null)
                collider = obj.AddComponent<BoxCollider>();

            var rectTransform = obj.GetComponent<RectTransform>();
            // Without a RectTransform, a collider added just above keeps its default size.
            if (rectTransform == null) return;

            float w = rectTransform.rect.width;
            float h = rectTransform.rect.height;
            collider.size = new Vector3(w + addedWidth, h + addedHeight, 0.01f);

            //fix bug pivot 0.05   center = (0.5-0.05)*width
            Vector2 pivot = rectTransform.pivot;
            // The centre offset moves the box onto the rect when the pivot is not centred: width
            // 100 and pivot x 0.05 give x = 100 × 0.45 = 45.
            collider.center = new Vector3(w * (0.5f - pivot.x), h * (0.5f - pivot.y));
        }

        /// <summary>
        /// 根据毫秒数将时间转化成字符串
        /// </summary>
        /// <param name="time">毫秒数</param>
        /// <returns></returns>
        public static string GetTimeText(int time)
        {
            StringBuilder builder = new StringBuilder();
            // Milliseconds become whole seconds with the fraction dropped: 3725000 gives 3725
            // seconds, that is h 1, m 2, s 5, shown as "01:02:05", while 65000 shows as "01:05".
            time = (int)(time * 0.001f);
            int s = time % 60;
            int m = (time / 60) % 60;
            int h = (time / 60) / 60;
            if (h == 0)
            {
                builder.AppendFormat("{0:D2}:{1:D2}", m, s);
            }
            else
            {
                builder.AppendFormat("{0:D2}:{1:D2}:{2:D2}", h, m, s);
            }
            return builder.ToString();
        }

        public static void YK_SetMenuButtonUGUI(GameObject obj, object param, MenuButton.HandleCallBack OnClicked, MenuButton.HandleCallBack OnOver, MenuButton.HandleCallBack OnOut, bool isBlockRay = true, float fAddWidth = 0f, float fAddHeight = 0f)
        {
            if (obj == null) return;

            // Colliders are set up before the gaze components are added, so the object can be hit
            // by rays.
            YK_SetColliderUGUI(obj, fAddWidth, fAddHeight);

            var interactive = obj.AddComponent<VRInteractiveItem>();
            interactive.BlockRay = isBlockRay;
            var menuButton = obj.AddComponent<MenuButton>();

            // Only non-null handlers are registered, and each gets the same param object.
            if (OnClicked != null) menuButton.SetOnSelected(param, OnClicked);
            if (OnOver != null) menuButton.SetOnOver(param, OnOver);
            if (OnOut != null) menuButton.SetOnOut(param, OnOut);

            menuButton.enabled = true;
        }
    }
}
