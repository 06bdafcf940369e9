/*
 * Describes playback of a local file: its path, media type, precomputed 3D and panorama types,
 * start position, and the subtitle, skip, VIP and tv id values passed by the caller. Unlike the
 * online types, the 3D type is not recalculated from flags but cast straight from the stored
 * integer. The log title is overridden with the same text the base class produces.
 */
using System.Text;

namespace brariVio
{
    public class OffLinePrepareInfo : PrepareInfoBase
    {
        public long mTvId; //对接原来播放器的命令


        public int mCalculatedTypeOf3D = -1;
        public int mPanoramaType = -1;

       

        public int mMediaType = -1;

        public long startPosition = -1;


        public string mFilePath= string.Empty;

        public OffLinePrepareInfo(int typeof3D, int panoramType, int mediaType, string filePath, long startPosition,
            bool enableSubtitle, bool enableSkipHeaderAndTailer, long tvId, bool mIsVip)
        {


            this.mEnableSubtitle = enableSubtitle;
            this.mEnableSkipHeaderAndTailer = enableSkipHeaderAndTailer;

            this.mCalculatedTypeOf3D = typeof3D;
            this.mPanoramaType = panoramType;
            this.mMediaType = mediaType;

            this.mFilePath = filePath;

            this.startPosition = startPosition;

            this.mTvId = tvId;

            this.mIsVip = mIsVip;

        }

        public override Video3DType Get3DType()
        {

            // The stored integer is cast directly, so it must already match a Video3DType value;
            // casting an undefined number still succeeds and yields an unnamed enum value rather
            // than throwing.
            return (Video3DType)mCalculatedTypeOf3D;
        }

        public override DordatorPlayType GetPlayType()
        {
            return DordatorPlayType.Offline;
        }

        public override string GetStringInformation()
        {
            var sb = new StringBuilder();
            sb.Append(GetLogTitle());
            sb.AppendFormat(@"
 FilePath={0},
 mediaType={1},
 CalculateTypeOf3d={2},
 panoramType={3},
 startPosition={4}, {5} 
 isVip={6} 
 mEnableSubtitle={7} 
 mTvId={8} 
 mEnableDolby={9} 
 mEnableSkipHeaderAndTailer={10} 
 ", this.mFilePath, "NOTHERE", this.mCalculatedTypeOf3D, this.mPanoramaType, this.startPosition, sdkStatistic.GetStaticString(), this.mIsVip, this.mEnableSubtitle, this.mTvId, this.mEnableDolby, this.mEnableSkipHeaderAndTailer);

            return sb.ToString();


        }

        public override string GetLogTitle()
        {
            // This produces the same text as PrepareInfoBase.GetLogTitle, for example
            // "AppPrepareInfo PlayType=Offline->".
            return string.Format("AppPrepareInfo PlayType={0}->", GetPlayType());
        }
    }
}
