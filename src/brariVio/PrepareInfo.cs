/*
 * Holds the parameters for on-demand playback: qpId, tvQId, vId, start position, bitstream, 3D and
 * panorama values, plus the subtitle, skip and VIP flags from the caller. Get3DType resolves the
 * layout from is3d and typeof3D. GetPlayType reports Vod, and GetStringInformation logs the raw
 * fields alongside the computed 3D type and the statistic summary.
 */
using brariVio.Tools;
using System.Linq;
using System.Text;

namespace brariVio
{
    /// <summary>
    /// hold the information for live or vod
    /// </summary>
    public class PrepareInfo : PrepareInfoBase
    {
        public long qpId;
        public long tvQId;
        public string vId;

        /// <summary>
        /// The -1 default is replaced by the constructor argument on every construction.
        /// </summary>
        public long startPosition = -1;

        public int bitstream;
        public bool is3d;
        public int typeof3D = -1;
        public int panoramaType = -1; // 是否是全景类型

        public PrepareInfo(long qpId, long tvQId, string vId,
            bool mIsVip, long startPosition, int bitstream, bool is3d, int typeof3D, int videoType, bool enableSubtitle, bool enableSkipHeaderAndTailer)
        {

            mEnableSubtitle = enableSubtitle;
            mEnableSkipHeaderAndTailer = enableSkipHeaderAndTailer;

            this.qpId = qpId;
            this.tvQId = tvQId;
            this.vId = vId;
            this.mIsVip = mIsVip;

            this.startPosition = startPosition;
            this.bitstream = bitstream;
            this.is3d = is3d;

            // The videoType argument is kept in panoramaType, because this class has no separate
            // videoType field.
            this.panoramaType = videoType;

            this.typeof3D = typeof3D;
        }


        public override Video3DType Get3DType()
        {
            return VideoPlayTools.GetVideo3DType(this.is3d, this.typeof3D);
        }

        public override DordatorPlayType GetPlayType()
        {
            return DordatorPlayType.Vod;
        }

        public override string GetStringInformation()
        {
            var sb = new StringBuilder();
            sb.Append(GetLogTitle());
            // Get3DType is called while formatting, so the log shows both the raw is3d and
            // typeof3D pair and the derived enum under CalculateTypeOf3d.
            sb.AppendFormat(@"
 qpid={0},
 tvQid={1},
 vId={2},
 isVip={3},
 startPos={4},
 bitstream={5},
 sdkVideoType={6}, {7} 
 is3d={8}
 typeof3D={9}
 panoramaType={10}
 CalculateTypeOf3d={11}
 mEnableSubtitle={12} 
 mEnableDolby={13} 
 mEnableSkipHeaderAndTailer={14} 
", qpId, tvQId, vId, this.mIsVip, this.startPosition, this.bitstream, "NOTHERE", sdkStatistic.GetStaticString(), this.is3d, this.typeof3D, this.panoramaType, this.Get3DType(), this.mEnableSubtitle, this.mEnableDolby, this.mEnableSkipHeaderAndTailer);

            return sb.ToString();
        }
    }
}
