/*
 * Serializable data classes describing video and audio streams, written as JSON by
 * EditorVideoPlayer through JsonUtility, which matches public fields by name. IBitStream pairs one
 * video stream with one audio stream, the list classes and IBitStreamDownLoad wrap whole lists,
 * and ISwitchingIBitStream holds a from/to pair. The only behaviour is SortWithBitStream and the
 * two ToString overrides.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace LibDordatorPlayerTypes
{
    [Serializable]
    public class IVideoStream
    {
        public int definition; /*!< 视频分辨率码率值 */
        public int codecType; /*!< 视频编码器类型值 */
        public int hdrType; /*!< HDR类型*/
        public int playType; /*!< 播放点类型*/
        public long previewTime; /*!< 预览时间*/
        public bool isVip; /*!< 是否VIP播放*/
        public int ctrlType; /*!< 控制类型 1：允许 0：不允许*/
        public string vid;
        public int width; /*!< 宽度*/
        public int height; /*!< 高度*/
        public int bitRate; /*!< 比特率，单位为bit*/
        public int streamLogo; /*预留 */

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Only a few fields are reported; hdrType, bitRate and size are left out.
            sb.AppendFormat(string.Format("IVideoStream:definition={0},codecType={1},playType={2},ctrlType={3},streamLogo={4}", definition, codecType, playType, ctrlType, streamLogo));
            return sb.ToString();
        }
    }

    [Serializable]
    public class IAudioStream
    {
        public string languageId;
        public string name;
        public int audioType;
        public int channelType;
        public int playType;
        public int ctrlType;
        public long previewTime;
        public bool isDefault;

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(string.Format("IAudioStream:lid={0},name={1},audiotype={2},playtype={3}", languageId, name, audioType, playType));
            return sb.ToString();
        }
    }

    [Serializable]
    public class IBitStream
    {
        /// <summary>
        /// EditorVideoPlayer serializes this pair as the payload of its bit-stream events.
        /// </summary>
        public IVideoStream videoStream;
        public IAudioStream audioStream;
    }

    [Serializable]
    public class IBitStreamDownLoad
    {
        public List<IAudioStream> audioStreamList;
        public List<IVideoStream> videoStreamList;
        public string tvId;
        public string SdkError;

        /// <summary>
        /// Orders videoStreamList by definition, highest first. For example, definitions 4, 14, 10
        /// become 14, 10, 4. A null list is left alone, and equal definitions may end up in either
        /// order.
        /// </summary>
        public void SortWithBitStream()
        {
            if (this.videoStreamList != null)
            {
                this.videoStreamList.Sort(delegate(IVideoStream s1, IVideoStream s2)
                {
                    if (s1.definition < s2.definition)
                        return 1;
                    else if (s1.definition > s2.definition)
                        return -1;
                    else
                        return 0;
                });
            }
        }
    }

    [Serializable]
    public class ISwitchingIBitStream
    {
        public IBitStream from;
        public IBitStream to;
    }

    [Serializable]
    public class IVideoStreamList
    {
        public List<IVideoStream> videoStreamList;
    }

    [Serializable]
    public class IAudioStreamList
    {
        public List<IAudioStream> audioStreamList;
    }
}
