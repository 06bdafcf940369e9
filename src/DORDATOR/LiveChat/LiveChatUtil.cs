/*
 * Signs a live-chat parameter set. Keys are sorted by ordinal comparison, each pair is written as
 * key=value followed by '|', the sign key is appended, and the text is passed to
 * StringUtil.GetMd5Str and lowercased.
 */
using DORDATOR.LiveChat;

using ValleTra;
using static ValleTra.DordatorVideo;

using UnityEngine;

using System;
using System.Text;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using System.Collections.Generic;

namespace DORDATOR.LiveChat
{
    // 这个Util只能供该业务使用，不可以提取成公用的

    public class LiveChatUtil
    {
        public static string EncryptionLiveChat(Dictionary<string, string> keyValuePairs)
        {
            List<string> infos = new List<string>();
            infos.AddRange(keyValuePairs.Keys);
            // Ordinal order compares character codes, so uppercase keys sort before lowercase:
            // {b=2, A=3, a=1} gives A=3|a=1|b=2|.
            infos.Sort((left, right) =>
            {
                if (string.Compare(left, right, StringComparison.Ordinal) > 0)
                    return 1;
                else if (string.Compare(left, right, StringComparison.Ordinal) < 0)
                    return -1;
                else
                    return 0;
            });
            StringBuilder builder = new StringBuilder();
            foreach (var i in infos)
            {
                // Every pair, the last included, ends with '|' before the sign key is appended.
                builder.AppendFormat("{0}={1}|", i, keyValuePairs[i]);
            }
            return StringUtil.GetMd5Str(builder.ToString() + ValleTra.DordatorVideo.GetSportLiveChatSignKey()).ToLower();
        }
    }
}
