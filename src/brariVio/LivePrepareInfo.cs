/*
 * Holds the parameters for a live channel playback: channel and program ids, bitstream and 3D
 * values. Get3DType derives the layout from is3d and typeof3D through the shared tool. GetPlayType
 * reports Live, and GetStringInformation joins the base log title with these fields and the
 * statistic summary.
 */
using brariVio.Tools;
using System.Text;

namespace brariVio
{
    public class LivePrepareInfo : PrepareInfoBase
    {
        public ulong liveChannelId;
        public ulong programId;

        public int bitstream;
        public bool is3d;

        /// <summary>
        /// The -1 defaults here and on videoType never survive construction, since the constructor
        /// always overwrites both with its arguments.
        /// </summary>
        public int typeof3D = -1;

        public int videoType = -1;
    
        public LivePrepareInfo(ulong liveChannelId, ulong programId, int bitstream, bool is3d, int typeof3D, int videoType)
        {
            // Subtitles are off for live channels, and the VIP, skip and Dolby flags keep their
            // base default of false.
            mEnableSubtitle = false;
            this.liveChannelId = liveChannelId;
            this.programId = programId;

            this.bitstream = bitstream;
            this.is3d = is3d;

            this.typeof3D = typeof3D;

            this.videoType = videoType;
        }

        /// <summary>
        /// 获取播放的3D类型
        /// </summary>
        /// <returns></returns>
        public override Video3DType Get3DType()
        {

            return VideoPlayTools.GetVideo3DType(this.is3d, this.typeof3D);
        }

        public override DordatorPlayType GetPlayType()
        {
            return DordatorPlayType.Live;
        }

        public override string GetStringInformation()
        {
            var sb = new StringBuilder();

            sb.Append(GetLogTitle());
            sb.AppendFormat(@"
 liveChannelId={0} 
 programId={1} 
 bitStream={2}
 is3d={3} 
 typeof3D={4} 
 videoType={5}, {6} 
 mEnableSubtitle={7} 
 mEnableDolby={8} 
", this.liveChannelId, this.programId, this.bitstream, this.is3d, this.typeof3D, this.videoType , sdkStatistic.GetStaticString(), mEnableSubtitle, mEnableDolby);

            return sb.ToString();
        }
    }
}
