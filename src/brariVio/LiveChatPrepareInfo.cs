/*
 * Describes a live chat room playback request for the player. It stores the room, user, URL and
 * platform, picks the 3D type from the platform, reports the LiveChat play type, and renders its
 * fields plus the statistic summary as a multi-line log string.
 */
using brariVio.Tools;
using System.Linq;
using System.Text;

namespace brariVio
{
    public class LiveChatPrepareInfo : PrepareInfoBase
    {
        public uint roomId;
        public ulong userId;
        public string url ;
        public int livePlatform;
        

        public LiveChatPrepareInfo(uint roomId, ulong userId, string url, int livePlatform, bool vip)
        {
            // Subtitles are always off for live chat, while VIP status comes from the caller.
            mEnableSubtitle = false;
           
            this.roomId = roomId;
            this.userId = userId;
            this.url = url;
            this.livePlatform = livePlatform;
			mIsVip = vip;
        }

        public override Video3DType Get3DType()
        {
           
            // The 3D layout is looked up from livePlatform alone; roomId and url play no part in
            // it.
            return VideoPlayTools.GetLiveChat3DType(livePlatform);
        }

        public override DordatorPlayType GetPlayType()
        {
            return DordatorPlayType.LiveChat;
        }

        public override string GetStringInformation()
        {
            var sb = new StringBuilder();
            sb.Append(GetLogTitle());
            sb.AppendFormat(@"
 roomId={0},
 userId={1},
 url={2},
 livePlatform={3},
 isVip={4},
 sdkVideoType={5},
 mEnableDolby={6}, {7} 
 ", roomId, userId, url, livePlatform, this.mIsVip, "NOTHERE", this.mEnableDolby, sdkStatistic.GetStaticString());
            return sb.ToString();
        }
    }
}
