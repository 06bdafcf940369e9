/*
 * Sends a request for custom recommendations for one qpId and playlist, and defines the reply it
 * parses into. The reply is a code plus up to four recommendation groups; each group carries its
 * own index, square type, pingback and list of brief video infos. The dict property merges the
 * groups that are present into one lookup keyed by each group's Index.
 */
using System;
using System.Collections.Generic;

namespace ValleTra
{
    public partial class DordatorVideo
    {
        public class RequestCustomRecommend : ProtocolRequest<RequestCustomRecommendInfoProto>
        {
            public RequestCustomRecommend(long qpId, string playListId)
            {
                // qpId becomes the last path segment, for example qpId 42 gives
                // ".../ivr/recommend/42".
                _url = DomainUtils.VrServerUrl + "/ivr/recommend/" + qpId;
                // Sent as form text, so playListId "abc" gives the payload "playListId=abc".
                _payload = string.Format("playListId={0}", playListId);
            }
        }

        [Serializable]
        public class RequestCustomRecommendInfoProto
        {
            public string code;
            public RequestBaseCustomRecommendInfo recommend;
            public RequestBaseCustomRecommendInfo relatives;
            public RequestBaseCustomRecommendInfo playList;
            public RequestBaseCustomRecommendInfo superCategory;
            /// <summary>The groups above by their Index, as the next-video lookups walk them.</summary>
            public Dictionary<int, RequestBaseCustomRecommendInfo> dict
            {
                get
                {
                    // A new dictionary is built on every read, so it always reflects the current
                    // field values, but each access allocates.
                    var groups = new Dictionary<int, RequestBaseCustomRecommendInfo>();
                    // Order matters: if two groups share an Index, the later one in this array
                    // wins. For example, playList and superCategory both at Index 2 leave only
                    // superCategory under key 2.
                    foreach (var group in new[] { recommend, relatives, playList, superCategory })
                    {
                        // Groups missing from the reply are null and skipped, so a reply with only
                        // recommend yields a single key.
                        if (group != null) groups[group.Index] = group;
                    }
                    return groups;
                }
            }
        }

        [Serializable]
        public class RequestBaseCustomRecommendInfo
        {
            public string name;
            public string area;
            public string bkt;
            public string eventId;
            /// <summary>
            /// Key of this group in the reply's dict; groups are expected to use distinct values.
            /// </summary>
            public int Index;
            public NextSquareType SquareType;
            public PsPingback Pingback;
            public List<RecommendBriefInfo> data;
        }
    }
}
