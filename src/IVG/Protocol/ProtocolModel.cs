using System.Text;

namespace IVG.Protocol
{
    /// <summary>
    /// One branch of a conditional play-block switch: the expression fields and the block and time
    /// to jump to if it holds.
    /// </summary>
    public class IXVAFENPlayBlockSwitchCondition
    {
        public string expressType;
        public string express;
        public string expressPara;
        public string nextPlayBlockid;
        public float nextPlayTime;
    }

    /// <summary>
    /// One branch of a conditional interact switch. Its insert time, offset and next-block fields
    /// are read through IXVAFENInteractActionConditionSwitch once that branch is chosen.
    /// </summary>
    public class IXVAFENInteractActionCondition
    {
        public string mExpressType;
        public string mExpression;
        public string mExpressPara;
        public float mInsertToTime;
        public float mSwitchOffSet;
        public string mNextPlayBlockid;
        public float mNextPlayTime;
        public int mSwitchTimeBeNextPlayTime;

        /// <summary>
        /// mSwitchOffSet and mSwitchTimeBeNextPlayTime are left out of this string.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("IXVAFENInteractActionCondition: expressType={0},express={1},expressPara={2},insertToTime={3},nextPlayBlockId={4},nextPlayTime={5}",
                mExpressType, mExpression, mExpressPara, mInsertToTime, mNextPlayBlockid, mNextPlayTime);
            return sb.ToString();
        }
    }
}
