/*
 * Holds the parsed state of a live program update: two playability flags, start and end times, a
 * message type and an error code. ToString formats all six fields for logging.
 */
using System.Text;
namespace brariVio
{
    public struct struct_LiveUpdateInfor
    {
        public bool isCanPlay;
        public bool isCanPlayBack;
        public ulong programStartTime;
        public ulong programEndTime;
        public int errorCode;
        public int messageType;
        /// <summary>
        /// The parameter order puts the message type before the error code, which is the reverse of
        /// the field declarations. The callers in the player pass -1 for both.
        /// </summary>
        public struct_LiveUpdateInfor(bool canplay, bool canplayback, ulong start, ulong end, int mt, int error)
        {
            isCanPlay = canplay;
            isCanPlayBack = canplayback;
            programStartTime = start;
            programEndTime = end;
            errorCode = error;
            messageType = mt;
        }
        public override string ToString()
        {
            StringBuilder build = new StringBuilder();
            build.AppendFormat("struct_LiveUpdateInfor: canPlay={0},canPlayBack={1},start={2},end={3},messagetype={4},errorcode={5}", isCanPlay, isCanPlayBack, programStartTime, programEndTime, messageType, errorCode);
            return build.ToString();
        }
    }
}
