/*
 * Holds plain data for barrages the user sends. BarrageSendAcceptInfo carries a play type, a
 * second, a video id and a rotation. BarrageSendInfo carries the text and colour that
 * BarrageDisplayCtrl shows as the user's own barrage.
 */
using ValleTra.VideoModule;
using System.Text;
using UnityEngine;

namespace ValleTra.YKUI
{
    /// <summary>
    /// 发送弹幕数据信息，发送时所带数据
    /// </summary>
    public class BarrageSendData
    {
        /// <summary>
        /// 弹幕接受数据
        /// </summary>
        public class BarrageSendAcceptInfo
        {
            public YKBarrageType mBarrageType;
            /// <summary>
            /// 显示时间
            /// </summary>
            public int play_time_second = 0;
            /// <summary>
            /// 视频id
            /// </summary>
            public string tvid;
            public Quaternion mQuaternion;
            public override string ToString()
            {
                StringBuilder stringBuilder = new StringBuilder();

                // The rotation is left out of the text.
                stringBuilder.AppendFormat(" mBarrageType={0},play_time_second={1},tvid={2}", mBarrageType.ToString(), play_time_second, tvid);

                return stringBuilder.ToString();
            }
        }

        public class BarrageSendInfo
        {
            public string sendInputString;
            public Color sendColor;
        }

    }
}
