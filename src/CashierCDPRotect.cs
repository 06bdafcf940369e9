

/// <summary>
/// Limits how often a request may pass for each user, business type and video id, measured by
/// ValleTra.TimerService.GetTimeStamp. The first call for a key stores a record and passes. Later
/// calls pass only once at least ONE_MINUTE has gone by since the stored time, and a passing call
/// resets that time. Records are kept in recordDict and nothing here removes them.
/// </summary>
public class CashierCDProtect
{
    const long ONE_MINUTE = 60 * 1000;

    public class RequestData
    {
        public string Uid;
        public SendPayMsgParam.EnumBizType BizType;
        public long RequestTime;
        public string VideoId;
    }

    public System.Collections.Generic.Dictionary<string, RequestData> recordDict = new System.Collections.Generic.Dictionary<string, RequestData>();

    public CashierCDProtect()
    {
    }

    public bool IsValidRequest(string uid, SendPayMsgParam.EnumBizType type, string videoId = "")
    {
        RequestData requestRecord = null;
        var jointKey = GetJointKey(uid, type, videoId);
        if (recordDict.ContainsKey(jointKey))
        {
            requestRecord = recordDict[jointKey];
            long curTime = ValleTra.TimerService.GetTimeStamp();
            // A refused call leaves RequestTime alone, so the window counts from the last accepted
            // call. Example: stored at 1000, a call at 50000 gives 49000 < 60000 and is refused; a
            // call at 61000 passes and stores 61000.
            if (curTime - requestRecord.RequestTime >= ONE_MINUTE) 
            {
                requestRecord.RequestTime = curTime;
                return true;
            }
            return false;
        }
        else
        {
            requestRecord = new RequestData();
            requestRecord.Uid = uid;
            requestRecord.BizType = type;
            requestRecord.RequestTime = ValleTra.TimerService.GetTimeStamp();
            requestRecord.VideoId = videoId;
            recordDict.Add(jointKey, requestRecord);

            return true;
        }
    }

    private string GetJointKey(string uid, SendPayMsgParam.EnumBizType type, string videoId)
    {
        // The type goes in as its integer value. When videoId is left at its default, all such
        // calls for one user and type share a single key.
        return string.Format("{0}_{1}_{2}", uid, ((int)type).ToString(), videoId);
    }
}
