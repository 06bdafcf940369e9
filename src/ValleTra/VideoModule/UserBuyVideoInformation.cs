/*
 * Holds cached purchase state: coupon and sport-ticket counts, an id and the current pay info.
 * ResetInformation clears only the coupon count and the pay info.
 */
using brariVio;
using LibDordatorPlayerTypes;
using static ValleTra.DordatorVideo;

namespace ValleTra.VideoModule
{
    public class UserBuyVideoInformation
    {
        //用户购买视频后缓存起来
        public uint mUserCouponCount = 0;
        public uint mUserSportTicketCount = 0;
        public long mQpId = 0;
        public VideoPurchaseProto mCurPayInfo = null;

        public UserBuyVideoInformation()
        {

        }

        public void ResetInformation()
        {
            mUserCouponCount = 0;
            mCurPayInfo = null;
        }
    }
}
