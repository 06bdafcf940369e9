/*
 * Gift event data. GiftMessageData copies user and gift fields from a received chat message,
 * GiftMessageKey identifies a user and gift pair by value for use as a dictionary key, and
 * GiftMessageValue pairs a timestamp with a count. The message constructor leaves TotalCount,
 * IsContinuous, TimeStamp and UseExternalData at their defaults for the caller to fill.
 */
namespace ValleTra.YKUI
{
    /// <summary>
    /// One gift event from a viewer; levels stay as strings and are converted by LanlarioHelper when
    /// shown.
    /// </summary>
    public class GiftMessageData
    {
        public string UserName;
        public string CharmLevel;
        public string BadgeLevel;
        public string GuardLevel;

        public string GiftName;
        public string GiftIcon;
        public int GiftNum;

        public int TotalCount;
        public bool IsContinuous;
        public float TimeStamp;

        public bool UseExternalData;

        public GiftMessageData() { }

        public GiftMessageData(ValleTra.LiveChatDefs.LiveChatReceievedMessage msg)
        {
            UserName    = msg.op_userInfo.nickName;
            CharmLevel  = msg.op_userInfo.charm_level;
            BadgeLevel  = msg.op_userInfo.badge_level;
            GuardLevel  = msg.op_userInfo.guard_level;
            GiftName    = msg.op_info.content;
            GiftIcon    = msg.op_info.pic;
            GiftNum     = msg.op_info.num;
        }
    }

    public class GiftMessageKey
    {
        private string userName;
        private string giftName;

        public GiftMessageKey(string uName, string gName)
        {
            userName = uName;
            giftName = gName;
        }

        //重写hash以及equals函数使字典中判断两个是否存在包含相同的值
        public override int GetHashCode()
        {
            // Equal keys give equal sums, so hashing agrees with Equals. Swapped names hash the
            // same, but Equals still tells them apart. Both names must be non-null here.
            return (userName.GetHashCode() + giftName.GetHashCode());
        }

        public override bool Equals(object obj)
        {
            GiftMessageKey other = (GiftMessageKey)obj;
            // Both comparisons are ordinal and case-sensitive.
            return userName.Equals(other.userName) &&
                   giftName == other.giftName;
        }
    }

    public class GiftMessageValue
    {
        public float TimeStamp;
        public int num;

        public GiftMessageValue(float stamp, int n)
        {
            TimeStamp = stamp;
            num = n;
        }
    }
}
