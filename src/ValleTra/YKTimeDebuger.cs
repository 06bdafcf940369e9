/*
 * Measures the time between StartRecord and EndRecord using TimerService timestamps and logs the
 * duration tagged with its debug type. EndRecord acts only while a recording is open, so a second
 * EndRecord without a new StartRecord logs nothing.
 */
using UnityEngine;
using System.Text;

namespace ValleTra
{
    public class YKTimeDebuger
    {

        /// <summary>
        /// Stored in whatever units TimerService.GetTimeStamp returns.
        /// </summary>
        private long startTime;

        private long endTime;

        /// <summary>
        /// Holds the duration of the last completed recording.
        /// </summary>
        private long preTotalTime;

        private bool isRecording;

        private YKTimeDebugType type;

        public string mOtherInfor = string.Empty;

        public YKTimeDebuger(YKTimeDebugType newType)
        {
            this.type = newType;
        }

        public void StartRecord()
        {
            startTime = TimerService.GetTimeStamp();
            endTime = 0;
            // Calling StartRecord again before EndRecord simply restarts the measurement from now.
            isRecording = true;
        }

        public void EndRecord(string str)
        {
            if (isRecording == true)
            {
                // The text is stored for every type, but only PlayVideoTotal prints it below.
                mOtherInfor = str;
                endTime = TimerService.GetTimeStamp();
                // With a start of 1000 and an end of 1250, the logged take is 250.
                long tookTime = endTime - startTime;

                isRecording = false;
                StringBuilder sb = new StringBuilder();
                if (type == YKTimeDebugType.PlayVideoTotal)
                {
                    sb.AppendFormat("EndRecord [{0}] take={1}\n Recordinfor={2}", type.ToString(), tookTime, mOtherInfor);
                }
                else
                {
                    sb.AppendFormat("EndRecord [{0}] take={1}", type.ToString(), tookTime);
                }
                preTotalTime = tookTime;
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ykTimeDebuger, sb.ToString());
            }
        }
    }
}
