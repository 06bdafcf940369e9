// Stand-in for the maker's network SDK helpers (DordatorNet.NetUtils): the passport session id (QC005) of this device.
using System;

namespace DordatorNet
{
    public static class NetUtils
    {
        static string _qc005;

        /// <summary>The session id, made on first use: 32 hex digits.</summary>
        public static string PassportGetQC005()
        {
            if (string.IsNullOrEmpty(_qc005)) _qc005 = Guid.NewGuid().ToString("N");
            return _qc005;
        }

        /// <summary>Drops the session id; the next get makes a new one.</summary>
        public static void PassportResetQC005()
        {
            _qc005 = null;
        }

        public static void PassportSetQC005(string qc005)
        {
            _qc005 = qc005;
        }
    }
}
