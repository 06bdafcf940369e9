/*
 * Plain data holders. BarrageMsg carries a barrage text with the sender's charm level and identity
 * as strings, and its parameterless constructor sets all three to empty strings. YKRetParam
 * carries a return code and a continuity flag left at their defaults.
 */
namespace ValleTra.YKUI
{
    public class BarrageMsg
    {
        public string charm_level;
        public string barrageMessage;
        public string user_identify;


        public BarrageMsg(string charm_level, string barrageMessage, string user_identify)
        {
            this.charm_level = charm_level;
            this.barrageMessage = barrageMessage;
            this.user_identify = user_identify;
        }

        public BarrageMsg()
        {
            charm_level = string.Empty;
            barrageMessage = string.Empty;
            user_identify = string.Empty;
        }
    }

    public class YKRetParam
    {
        public int retCode;
        public bool isContinous;


        public YKRetParam() { }
    }
}
