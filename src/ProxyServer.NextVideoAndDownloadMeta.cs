/*
 * Picks the video to play after the current one, and caches per-video metadata for offline use.
 * QueryNext is the central routine. It fetches the current item's meta and first tries the next
 * episode of its album, by order or by month. Depending on the source type, it then tries the
 * related, playlist or super-category list, and finally the custom recommend sections through
 * GetNextRecommendData. Every list accessor reads the same data from GetLeftCustomRecommend, keyed
 * by a main id and a playlist id, and QueryNext calls PrepareLeftRecommendSync before the
 * non-peripheral lookups. The async entry points queue work on VRThreadPool and answer through a
 * callback tagged with the caller's token, while the download path writes meta, hot display,
 * persons, episodes and the computed next square through offlineMetaStorage, subject to a
 * save-time cooldown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static ValleTra.DordatorVideo;
using Object = UnityEngine.Object;
using ValleTra;
using ValleTra.VideoModule;

public partial class ProxyServer : MonoBehaviour
{

        /// <summary>
        /// Returns the first entry of the custom recommend section stored under key targetIndex,
        /// and sets type to that section's SquareType. The entry is wrapped with a pingback built
        /// from the section's bkt, area and eventId. QueryRelatedNext, QueryTopicNext,
        /// QuerySuperNext and GetNextRecommendData use it to jump to the head of a following
        /// section once a list runs out. It returns null and leaves type untouched when there is no
        /// recommend data, no section under that key, or an empty section.
        /// </summary>
        public PsRecommendSquare GetFistRecommendData(long qipuId, string playListId, int targetIndex, ref NextSquareType type)
    {
        PsRecommendSquare square = null;
        RequestCustomRecommendInfoProto customRecommend = GetLeftCustomRecommend(qipuId, playListId);
        if (customRecommend != null) {
            RequestBaseCustomRecommendInfo baseCustomRecommend = null;
            // TryGetValue leaves baseCustomRecommend null on a missing key, and the next check
            // treats that the same as an empty section.
            customRecommend.dict.TryGetValue(targetIndex, out baseCustomRecommend);
            if (baseCustomRecommend != null && baseCustomRecommend.data.Count > 0) {
                type = baseCustomRecommend.SquareType;
                RecommendBriefInfo briefInfo = baseCustomRecommend.data [0];
                return new PsRecommendSquare(new PsPingback() {
                    Bucket = baseCustomRecommend.bkt,
                    Area = baseCustomRecommend.area,
                    EventId = baseCustomRecommend.eventId
                }, briefInfo);
            }
        }
        // This line is reached only when nothing was found, so square is still null here and the
        // log records 0.
        LOG(string.Format("QueryNext-GetFistRecommendData: qpId={0}", square == null ? 0 : square.QipuId()));
        return square;
    }
    
    /// <summary>
    /// Finds the item after the current one in the custom recommend sections. Each section is
    /// turned into a list by Append and searched first for qipuId, then for albumId, so an episode
    /// can be matched through its album entry. A targetIndex of -1 means all sections are searched.
    /// A hit before the end of a section returns the following item with that section's SquareType,
    /// and a hit on the last item returns the head of the section keyed Index + 1. Example: a hit
    /// at position 4 of a 5-item section with Index 2 yields the head of section 3.
    /// </summary>
    public PsRecommendSquare GetNextRecommendData(long qipuId, long albumId, string playListId, ref NextSquareType type, int targetIndex = -1)
    {
        PsRecommendSquare square = null;
        RequestCustomRecommendInfoProto customRecommend = GetLeftCustomRecommend(qipuId, playListId);
        if (customRecommend != null) {
            Predicate<PsRecommendSquare> QipuIdPredicate = delegate(PsRecommendSquare item) {
                return item.QipuId() == qipuId;
            };
            Predicate<PsRecommendSquare> albumIdPredicate = delegate(PsRecommendSquare item) {
                return item.QipuId() == albumId;
            };
            int index = -1;
            foreach (KeyValuePair<int, RequestBaseCustomRecommendInfo> pair in customRecommend.dict) {
                // When targetIndex is set, every section whose Index differs is skipped. QueryNext
                // passes 1 here after the last episode of an album.
                if (targetIndex != -1 && pair.Value.Index != targetIndex)
                    continue;
                var _list = Append(pair.Value);
                foreach (var r in _list)
                {
                    LOG(string.Format("QueryNext-GetNextRecommendData(list): qpId={0}", r.QipuId()));
                }
                // The item's own id takes priority; the album id is tried only when the item
                // itself is absent from this section.
                index = _list.FindIndex(QipuIdPredicate);
                if (index < 0) {
                    index = _list.FindIndex(albumIdPredicate);
                }
                if (index >= 0) {
                    if (index < _list.Count - 1) {
                        square = _list.Get(index + 1);
                        type = pair.Value.SquareType;
                        LOG(string.Format("QueryNext-GetNextRecommendData(index < _list.Count - 1): qpId={0}", qipuId));
                        break;
                    } else {
                        LOG(string.Format("QueryNext-GetNextRecommendData(index >= _list.Count): qpId={0}", qipuId));
                        // The matched item ends this section, so the result is the first item of
                        // the section keyed Index + 1. A null from that lookup is returned as it
                        // is.
                        square = GetFistRecommendData(qipuId, playListId, pair.Value.Index + 1, ref type);
                        break;
                    }
                } else {
                    LOG(string.Format("QueryNext-GetNextRecommendData(index < 0): qpId={0}", qipuId));
                    // No match in this section, so the head of section 1 is taken for now. The
                    // loop keeps going, so a later section that contains the id replaces this
                    // value and breaks out.
                    square = GetFistRecommendData(qipuId, playListId, 1, ref type);
                }
            }
        }
        LOG(string.Format("QueryNext-GetNextRecommendData: qpId={0}", square == null ? 0 : square.QipuId()));
        return square;
    }

    /// <summary>
    /// Returns the playlist section as a flat list built by Append, and hands the section itself
    /// back through info for its pingback fields. Returns null, with info unchanged, when there is
    /// no recommend data or no playlist section.
    /// </summary>
    public List<PsRecommendSquare> GetPlayList(long qipuId, string playListId, ref RequestBaseCustomRecommendInfo info)
    {
        RequestCustomRecommendInfoProto customRecommend = GetLeftCustomRecommend(qipuId, playListId);
        if (customRecommend != null && customRecommend.playList != null) {
            info = customRecommend.playList;
            return Append(customRecommend.playList);
        }
        return null;
    }

    /// <summary>
    /// Same contract as GetPlayList, but for the super-category section.
    /// </summary>
    public List<PsRecommendSquare> GetSuperCategory(long qipuId, string playListId, ref RequestBaseCustomRecommendInfo info)
    {
        RequestCustomRecommendInfoProto customRecommend = GetLeftCustomRecommend(qipuId, playListId);
        if (customRecommend != null && customRecommend.superCategory != null) {
            info = customRecommend.superCategory;
            return Append(customRecommend.superCategory);
        }
        return null;
    }

    /// <summary>
    /// Returns the recommend section as one square per brief info, each with its own pingback copy
    /// of the section's bkt, area and eventId. It also stores a pingback on the section object
    /// itself, so later readers of info.Pingback see the same values. Returns null when the data or
    /// the section is missing.
    /// </summary>
    public List<PsRecommendSquare> GetLeftRecommend(long qpId, string playListId, ref RequestBaseCustomRecommendInfo info)
    {
        RequestCustomRecommendInfoProto customRecommend = GetLeftCustomRecommend(qpId, playListId);
        if (customRecommend != null && customRecommend.recommend != null) {
            info = customRecommend.recommend;
            info.Pingback = new PsPingback() {
                Bucket = info.bkt,
                Area = info.area,
                EventId = info.eventId
            };
            List<PsRecommendSquare> ret = new List<PsRecommendSquare>();
            foreach (RecommendBriefInfo briefInfo in customRecommend.recommend.data) {
                PsPingback pb = new PsPingback();
                pb.Bucket = info.bkt;
                pb.Area = info.area;
                pb.EventId = info.eventId;
                ret.Add(new PsRecommendSquare(pb, briefInfo));
            }
            return ret;
        }
        return null;
    }
    
    /// <summary>
    /// Works like GetLeftRecommend but on the relatives section. Each square is built from the area
    /// value alone rather than from a full pingback, while the section itself still receives a full
    /// Pingback.
    /// </summary>
    public List<PsRecommendSquare> GetRelated(long qipuId, string playListId, ref RequestBaseCustomRecommendInfo info)
    {
        RequestCustomRecommendInfoProto customRecommend = GetLeftCustomRecommend(qipuId, playListId);
        if (customRecommend != null && customRecommend.relatives != null) {
            info = customRecommend.relatives;
            info.Pingback = new PsPingback() {
                Bucket = info.bkt,
                Area = info.area,
                EventId = info.eventId
            };
            List<PsRecommendSquare> ret = new List<PsRecommendSquare>();
            foreach (RecommendBriefInfo briefInfo in customRecommend.relatives.data) {
                ret.Add(new PsRecommendSquare(info.area, briefInfo));
            }
            return ret;
        }
        return null;
    }

    /// <summary>
    /// Runs QueryNext on the TVAPI thread pool. The result goes to callback together with token, so
    /// the caller can match the answer to its request. The callback receives null when nothing was
    /// found or when the return is not a PsNextSquare.
    /// </summary>
    public void ReqeustNextSquare(uint token, OnPostRequest<PsNextSquare> callback, NextParam nextParam)
    {
        Action<VRThreadPool.ClientHandle, VRThreadPool.TaskStatus, object> threadCb = delegate(VRThreadPool.ClientHandle handle, VRThreadPool.TaskStatus status, object threadReturn) {
            LOG("PrepareNext:OnQueryNextEnd");
            if (callback != null) {
                callback(token, threadReturn as PsNextSquare);
            }
        };
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ValleTra.ThreadPoolType.TVAPI, QueryNext, threadCb, "ProxyServer:PrepareNext", nextParam);
    }

    /// <summary>
    /// Blocking variant of ReqeustNextSquare that runs QueryNext on the calling thread, including
    /// all of its synchronous meta requests. QueryOfflineMeta calls it from inside its own pool
    /// task.
    /// </summary>
    public PsNextSquare RequestNextSquareSync(NextParam nextParam)
    {
        return QueryNext(nextParam) as PsNextSquare;
    }

    /// <summary>
    /// Resolves the next square for nextParam and wraps it with an album id, an album name and a
    /// NextSquareType. Returns null when the current item's meta cannot be fetched or no candidate
    /// is found. Candidates are tried in a fixed order, and each later step runs only while retPs
    /// is still null.
    /// </summary>
    object QueryNext(object param)
    {
        NextParam nextParam = (NextParam)param;
        
        long qpId = nextParam.qpId;
        long albumId = nextParam.albumId;
        // Ids that fail the album or topic check are reset to 0. A zero album id disables the
        // album step, and a zero topic id makes the playlist id empty.
        if (albumId != 0 && !TVApiUtil.CheckIfZhuanjiAlbum(albumId.ToString()))
            albumId = 0;
        long topicId = nextParam.topicId;
        if (topicId != 0 && !TVApiUtil.CheckIfTopicAlbum(topicId.ToString()))
            topicId = 0;
        long mainId = nextParam.mainId;
        long retAlbumId = 0;
        string albumName = string.Empty;
        NextSquareType squareType = NextSquareType.NONE;
        LOG(string.Format("QueryNext: qpId={0}, albumId={1}, topicId={2}, mainId={3}, sourceType={4}",
             qpId, albumId, topicId, mainId, nextParam.sourceType));
        // Without meta for the current item there is nothing to compare against, so the whole
        // lookup gives up.
        PsIvrMeta qpMeta = RequestIvrMetaSync(qpId);
        if (qpMeta == null || qpMeta.GetData() == null)
            return null;
        IvrMetaInfo metaInfo = qpMeta.GetData();
        PsIvrMeta albumMeta = albumId == 0 ? null : RequestIvrMetaSync(albumId);
        string topicIdStr = topicId == 0 ? string.Empty : topicId.ToString();
        SquareInterface retPs = null;
        bool isLast = false;
        if (albumMeta != null && albumMeta.GetData() != null) {
            LOG(string.Format("QueryNext: albumId={0}, albumMeta={1}", albumId, albumMeta));
            // Album stepping applies only when the current item is a video or a preview. Other
            // types fall through to the list-based steps with isLast still false.
            if (qpMeta.Type() == SquareType.VIDEO || qpMeta.Type() == SquareType.PREVIEW) {
                retPs = QueryAlbumNext(metaInfo, albumMeta, out isLast);
                if (retPs != null) {
                    retAlbumId = albumId;
                    albumName = albumMeta.Name();
                    squareType = NextSquareType.ALBUM;
                }
                LOG(string.Format("QueryNext-专辑: qpId={0}, isAlbumLast={1}", retPs == null ? 0 : retPs.QipuId(), isLast));
            }
        }
        if (retPs == null) {
            // Peripheral videos are looked up in the related list of mainId, and this branch does
            // not call PrepareLeftRecommendSync.
            if (nextParam.sourceType == VideoWhereSourceType.PeripheralVideo) {
                retPs = QueryRelatedNext(mainId, qpId, albumId, topicIdStr, ref squareType);
                LOG(string.Format("QueryNext-周边视频: qpId={0}", retPs == null ? 0 : retPs.QipuId()));
            } else {
                // PrepareLeftRecommendSync runs before the playlist, super-category and recommend
                // sections are read with the same qpId and playlist id.
                PrepareLeftRecommendSync(qpId, topicIdStr);
                if (nextParam.sourceType == VideoWhereSourceType.SubjectTopic) {
                    retPs = QueryTopicNext(qpId, qpId, albumId, topicIdStr, ref squareType);
                } else if (nextParam.sourceType == VideoWhereSourceType.Recommend) {
                    retPs = QuerySuperNext(qpId, qpId, albumId, topicIdStr, ref squareType);
                }
                if (retPs == null) {
                    int targetIndex = -1;
                    // After the album's last episode, the recommend search is limited to the
                    // section whose Index is 1.
                    if (retPs == null && isLast) {
                        targetIndex = 1;
                        LOG("QueryNext-专辑最后一集:begin");
                    }
                    retPs = GetNextRecommendData(qpId, albumId, topicIdStr, ref squareType, targetIndex);
                }
            }
        }
        if (retPs != null) {
            // Peripheral results keep the incoming album id, and take the album name from that
            // album's meta when the id is nonzero.
            if (squareType == NextSquareType.PERIPHERAL) {
                retAlbumId = albumId;
                if (albumId != 0) {
                    PsIvrMeta albmData = RequestIvrMetaSync(albumId);
                    if (albmData != null) {
                        albumName = albmData.Name();
                    }
                }
            } else if (TVApiUtil.CheckIfJiemuAlbum(retPs.QipuId().ToString())) {
                PsIvrMeta meta = RequestIvrMetaSync(retPs.QipuId());
                if (meta != null && meta.GetData() != null) {
                    long metaAlbumId;
                    long.TryParse(meta.GetData().albumId, out metaAlbumId);
                    if (metaAlbumId != 0) {
                        PsIvrMeta albumData = RequestIvrMetaSync(metaAlbumId);
                        if (albumData != null) {
                            retAlbumId = albumData.QipuId();
                            albumName = albumData.Name();
                        }else {
                            LOGInfo("QueryNext-QuerySuperNext GuessLike NULL squareAlbum");
                        }
                    }
                }
            }
        }

        // A result that is itself a Zhuanji album becomes its own album, overriding any id and
        // name set above.
        if(retPs != null && TVApiUtil.CheckIfZhuanjiAlbum(retPs.QipuId().ToString()))
        {
            retAlbumId  = retPs.QipuId();
            albumName = retPs.Name();
            
        }

        if (retPs != null) {
            PsNextSquare nextStruct = new PsNextSquare(retPs) {
                AlbumId = retAlbumId,
                AlbumName = albumName,
                NextType = squareType
            };
            LOG(string.Format("QueryNext: find next, qpId={0}, name={1} AlbumId={2}, AlbumName={3}, NextType={4}", 
                retPs.QipuId(), retPs.Name(), retAlbumId, albumName, squareType));
            return nextStruct;
        } else {
            LOG(string.Format("QueryNext: cant find next, qpId={0}, albumId={1}, topicId={2}, mainId={3}", qpId, albumId, topicId, mainId));
        }
        return null;
    }

    /// <summary>
    /// Chooses how to step through an album. An albumSourceType of 0 steps by episode order, which
    /// needs a positive order on the current item; otherwise it returns no result with isLast
    /// false. Any other source type steps by date.
    /// </summary>
    SquareInterface QueryAlbumNext(IvrMetaInfo metaInfo, PsIvrMeta albumMeta, out bool isLast)
    {
        if (albumMeta.GetData().albumSourceType == 0) {
            if (metaInfo.order > 0) {
                return QueryAlbumNextByOrder(metaInfo, albumMeta, out isLast);
            } else {
                isLast = false;
                return null;
            }
        }
        return QueryAlbumNextByDate(metaInfo, albumMeta, out isLast);
    }

    /// <summary>
    /// Finds the episode after the current one by order. It first looks in the cached episode list
    /// from GetEpisodes. On a miss, it requests the orders from the current one to order + 5 and
    /// expects the current item to come first. Example: order 7 requests orders 7 to 12. A reply of
    /// [current, next, ...] returns next, a reply holding only the current item sets isLast, and a
    /// reply that starts with another item returns null.
    /// </summary>
    SquareInterface QueryAlbumNextByOrder(IvrMetaInfo metaInfo, PsIvrMeta albumMeta, out bool isLast)
    {
        long albumId = albumMeta.QipuId();
        PsEpisode episodes = GetEpisodes(albumId);
        if (episodes != null && ListUtil.IsNotEmpty<PsEpisodeSquare>(episodes.Data)) {
            int index = episodes.Data.FindIndex(delegate(PsEpisodeSquare item) {
                return item != null && item.QipuId() == metaInfo.qipuId;
            });
            // A cached list that lacks the current item, or yields nothing after it, gives null
            // here and falls through to the server request below.
            SquareInterface nextSquare = index >= 0 ? episodes.Data.Get(index + 1) : null;
            LOG(string.Format("QueryNext-QueryAlbumNextByOrder: Found square in cache, current index={0}, nextSquare={1}",
                index, nextSquare == null ? string.Empty : nextSquare.QipuId() + "_" + nextSquare.Name()));             
            if (nextSquare != null) {
                isLast = false;
                return nextSquare;
            }
        }
        int startOrder = metaInfo.order;
        int endOrder = metaInfo.order + 5;
        isLast = false;
        List<PsEpisodeSquare> squareContents = RequestEpisodesByOrderSync(albumId, startOrder, endOrder);
        if (squareContents != null && squareContents.Count > 0) {
            // If the first returned episode is not the current one, the order range does not line
            // up with this item, so no next episode is chosen.
            if (squareContents[0].QipuId() != metaInfo.qipuId) {
                return null;
            } else {
                if (squareContents.Count >= 2) {
                    return squareContents[1];
                } else {
                    isLast = true;
                    return null;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the next episode for albums listed by month. The first four characters of time are
    /// taken as the year and the next two as the month, so a string shorter than six characters
    /// makes Substring throw. The current month's list comes from the cache, or from a synchronous
    /// request when the cache is empty. If the current item is found and is not last, its successor
    /// is returned. Otherwise the first episode of the following month in the album's
    /// content-by-month table is returned, and isLast is set only when that also yields nothing.
    /// </summary>
    SquareInterface QueryAlbumNextByDate(IvrMetaInfo metaInfo, PsIvrMeta albumMeta, out bool isLast)
    {
        long albumId = albumMeta.QipuId();
        string time = metaInfo.time;
        LOG(string.Format("QueryNext-QueryAlbumNextByDate: albumId={0}, time={1}", albumId, time));
        isLast = false;
        if (!time.IsValid())
            return null;
        string year = time.Substring(0, 4);
        string month = time.Substring(4, 2);
        List<PsEpisodeSquare> squareContents = GetAlbumByDate(albumId, year, month);
        if (ListUtil.IsEmpty<PsEpisodeSquare>(squareContents)) {
            squareContents = RequestAlbumByDateSync(albumId, year, month);
        }
        if (squareContents != null && squareContents.Count > 0) {
            int index = -1;
            for (int i = 0; i < squareContents.Count; ++i) {
                if (squareContents[i].QipuId() == metaInfo.qipuId) {
                    index = i;
                    break;
                }
            }
            // If the current item is missing from its month's list, no guess is made and isLast
            // stays false.
            if (index < 0) {
                return null;
            }
            if (index + 1 < squareContents.Count) {
                return squareContents[index + 1];
            }
        }
        List<Dictionary<string, List<string>>> contentByMonth = IvrMetaInfoEx.SerializeContentByMonth(albumMeta.GetData());
        string nextYear, nextMonth;
        // Reached when the current item is the last one of its month, or when that month's list
        // came back empty.
        GetNextYearMonth(contentByMonth, year, month, out nextYear, out nextMonth);
        LOG(string.Format("QueryNext-QueryAlbumNextByDate-GetNextYearMonth: current: {0}-{1}, next: {2}-{3}",
            year, month, nextYear, nextMonth));
        if (nextYear.IsValid() && nextMonth.IsValid()) {
            squareContents = GetAlbumByDate(albumId, nextYear, nextMonth);
            if (ListUtil.IsEmpty<PsEpisodeSquare>(squareContents)) {
                squareContents = RequestAlbumByDateSync(albumId, nextYear, nextMonth);
            }
            DordatorLog.LogDebug("QueryNext-RequestAlbumByDateSync " + nextYear + "-" + nextMonth + " qpId="
                    + ((squareContents != null && squareContents.Count > 0) ? squareContents[0].QipuId() : 0),
                  new object[]{});
            if (squareContents != null && squareContents.Count > 0) {
                return squareContents[0];
            }
        }
        // Only here does the album count as finished, which lets QueryNext limit the recommend
        // search to section 1.
        isLast = true;
        return null;
    }


    /// <summary>
    /// Looks up the month after year and month in a list of year-to-month-list maps, scanned in
    /// list order. Both outputs stay null when the table is empty or when the year or month is not
    /// present. Example: [{"A": ["m1","m2"]}, {"B": ["m3"]}] with year A and month m2 gives B and
    /// m3, because m2 is the last month of its year and the next entry is used.
    /// </summary>
    void GetNextYearMonth(List<Dictionary<string, List<string>>> contentByMonth, string year, string month,
        out string nextYear, out string nextMonth)
    {
        nextYear = null;
        nextMonth = null;
        if (contentByMonth == null || contentByMonth.Count == 0)
            return;
        int yearIndex = -1, monthIndex = -1;
        for (int i = 0; i < contentByMonth.Count; ++i) {
            Dictionary<string, List<string>> item = contentByMonth[i];
            if (item.ContainsKey(year)) {
                yearIndex = i;
                break;
            }
        }
        if (yearIndex < 0) 
            return;
        List<string> monthList = contentByMonth[yearIndex][year];
        for (int i = 0; i < monthList.Count; ++i) {
            if (monthList[i] == month) {
                monthIndex = i;
                break;
            }
        }
        if (monthIndex < 0) 
            return;
        if (monthIndex + 1 < monthList.Count) {
            nextYear = year;
            nextMonth = monthList[monthIndex + 1];
        } else if (yearIndex + 1 < contentByMonth.Count) {
            Dictionary<string, List<string>> item = contentByMonth[yearIndex + 1];
            // Only the first key that the next entry's enumeration yields is taken, together with
            // the first month listed under it.
            foreach (string y in item.Keys) {
                nextYear = y;
                nextMonth = item[y][0];
                break;
            }
        }
    }
    
    /// <summary>
    /// Steps through the related list of mainId. It looks for qpId, or failing that albumId, and
    /// returns the following item tagged PERIPHERAL. When Get yields no following item, it moves to
    /// the head of the recommend section keyed RELATIVES + 1. Returns null when the list is empty
    /// or contains neither id, and playListId matters only for that fallback.
    /// </summary>
    PsRecommendSquare QueryRelatedNext(long mainId, long qpId, long albumId, string playListId, ref NextSquareType type)
    {
        Predicate<PsRecommendSquare> qpIdPredicate = delegate(PsRecommendSquare item) {
            return item.QipuId() == qpId;
        };
        Predicate<PsRecommendSquare> albumIdPredicate = delegate(PsRecommendSquare item) {
            return item.QipuId() == albumId;
        };
        int index = -1;
        RequestBaseCustomRecommendInfo info = null;
        // Related data is read with an empty playlist id, so it is keyed only by the main item.
        List<PsRecommendSquare> relatedList = GetRelated(mainId, string.Empty, ref info);
        if (ListUtil.IsNotEmpty(relatedList)) {
            index = relatedList.FindIndex(qpIdPredicate);
            if (index < 0) {
                index = relatedList.FindIndex(albumIdPredicate);
            }
            LOG(string.Format("QueryNext-周边视频: Found related, index={0}", index));
            if (index >= 0) {
                PsRecommendSquare retPs = relatedList.Get(index + 1);
                if (retPs != null) {
                    type = NextSquareType.PERIPHERAL;
                    return retPs;
                } else {
                    retPs = GetFistRecommendData(mainId, playListId, ValleTra.YKUI.YKVideoPlayPageData.RELATIVES + 1, ref type);
                    return retPs;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same stepping as QueryRelatedNext, but over the playlist section. Results are tagged TOPIC,
    /// and the fallback is the section keyed TOPIC + 1.
    /// </summary>
    PsRecommendSquare QueryTopicNext(long mainId, long qpId, long albumId, string playListId, ref NextSquareType type)
    {
        Predicate<PsRecommendSquare> qpIdPredicate = delegate(PsRecommendSquare item) {
            return item.QipuId() == qpId;
        };
        Predicate<PsRecommendSquare> albumIdPredicate = delegate(PsRecommendSquare item) {
            return item.QipuId() == albumId;
        };
        int index = -1;
        RequestBaseCustomRecommendInfo info = null;
        List<PsRecommendSquare> relatedList = GetPlayList(mainId, playListId, ref info);
        if (ListUtil.IsNotEmpty(relatedList)) {
            index = relatedList.FindIndex(qpIdPredicate);
            if (index < 0) {
                index = relatedList.FindIndex(albumIdPredicate);
            }
            LOG(string.Format("QueryNext-播单: Found index={0}", index));
            if (index >= 0) {
                PsRecommendSquare retPs = relatedList.Get(index + 1);
                if (retPs != null) {
                    type = NextSquareType.TOPIC;
                    return retPs;
                } else {
                    retPs = GetFistRecommendData(mainId, playListId, ValleTra.YKUI.YKVideoPlayPageData.TOPIC + 1, ref type);
                    return retPs;
                }
            }
        }
        return null;
    }
    
    /// <summary>
    /// Same stepping as QueryRelatedNext, but over the super-category section. Results are tagged
    /// SUPER, and the fallback is the section keyed SUPERCATEGORY + 1.
    /// </summary>
    PsRecommendSquare QuerySuperNext(long mainId, long qpId, long albumId, string playListId, ref NextSquareType type)
    {
        Predicate<PsRecommendSquare> qpIdPredicate = delegate(PsRecommendSquare item) {
            return item.QipuId() == qpId;
        };
        Predicate<PsRecommendSquare> albumIdPredicate = delegate(PsRecommendSquare item) {
            return item.QipuId() == albumId;
        };
        int index = -1;
        RequestBaseCustomRecommendInfo info = null;
        List<PsRecommendSquare> superList = GetSuperCategory(mainId, playListId, ref info);
        if (ListUtil.IsNotEmpty(superList)) {
            index = superList.FindIndex(qpIdPredicate);
            if (index < 0) {
                index = superList.FindIndex(albumIdPredicate);
            }
            LOG(string.Format("QueryNext-超剧集: Found index={0}", index));
            if (index >= 0) {
                PsRecommendSquare retPs = superList.Get(index + 1);
                if (retPs != null) {
                    type = NextSquareType.SUPER;
                    return retPs;
                } else {
                    retPs = GetFistRecommendData(mainId, playListId, ValleTra.YKUI.YKVideoPlayPageData.SUPERCATEGORY + 1, ref type);
                    return retPs;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Steps through the recommend section by qpId only and tags results RECOMMEND. A match with no
    /// following item falls back to the section keyed SUPERCATEGORY + 1. No match at all gives the
    /// head of the section keyed RECOMMEND.
    /// </summary>
    PsRecommendSquare QueryRecommendNext(long mainId, long qpId, string playListId, ref NextSquareType type)
    {
        Predicate<PsRecommendSquare> qpIdPredicate = delegate(PsRecommendSquare item) {
            return item.QipuId() == qpId;
        };
        int index = -1;
        RequestBaseCustomRecommendInfo info = null;
        List<PsRecommendSquare> recommentList = GetLeftRecommend(mainId, playListId, ref info);
        if (ListUtil.IsNotEmpty(recommentList)) {
            index = recommentList.FindIndex(qpIdPredicate);
            LOG(string.Format("QueryNext-推荐: Found index={0}", index));
            if (index >= 0) {
                PsRecommendSquare retPs = recommentList.Get(index + 1);
                if (retPs != null) {
                    type = NextSquareType.RECOMMEND;
                    return retPs;
                } else {
                    retPs = GetFistRecommendData(mainId, playListId, ValleTra.YKUI.YKVideoPlayPageData.SUPERCATEGORY + 1, ref type);
                    return retPs;
                }
            } else {
                return GetFistRecommendData(mainId, playListId, ValleTra.YKUI.YKVideoPlayPageData.RECOMMEND, ref type);
            }
        }
        return null;
    }
    
    /// <summary>
    /// First part of the crux meta download. It resets an albumId that fails the Zhuanji check,
    /// queues QueryOfflineCruxMeta on the Single pool, and reports the resulting status code to
    /// callback together with token.
    /// </summary>
    public void DownloadCruxMetaPart1(uint token, PrepareDoneCallback callback, long qpId, long albumId, CloudParam cloudParam)
    {
        if (albumId != 0 && !TVApiUtil.CheckIfZhuanjiAlbum(albumId.ToString()))
            albumId = 0;
        Action<VRThreadPool.ClientHandle, VRThreadPool.TaskStatus, object> threadCb = delegate(VRThreadPool.ClientHandle handle, VRThreadPool.TaskStatus status, object threadReturn) {
            // A null task result is reported as 1, the same code as a failed meta request.
            // Otherwise the task's int is passed on: 0 for success or 11 for no network.
            int ret = threadReturn == null ? 1 : (int)threadReturn;
            LOG("DownloadCruxMetaPart1:onQueryEnd ret=" + ret);
            if (callback != null) {
                callback(token, ret);
            }
        };
        DownloadParam param = new DownloadParam(qpId, albumId, cloudParam, true);
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ValleTra.ThreadPoolType.Single, QueryOfflineCruxMeta, threadCb, "ProxyServer:DownloadCruxMetaPart1", param);
    }

    /// <summary>
    /// Checks the network and fetches the item's meta; nothing is written to offline storage here.
    /// Returns 11 without a network, 1 when the meta is missing, and 0 otherwise.
    /// </summary>
    object QueryOfflineCruxMeta(object param)
    {
        DownloadParam downloadParam = (DownloadParam)param;
        long qpId = downloadParam.QpId;

        if (!VRServiceManager.GetSystemInfoService().HasNetworkConnect()) {
            LOG("QueryOfflineMeta: network unreachable");
            return 11;
        }

        PsIvrMeta meta = RequestIvrMetaSync(qpId);
        if (meta == null || meta.GetData() == null)
            return 1;
        return 0;
    }


    /// <summary>
    /// Second part of the crux meta download. It runs the full QueryOfflineMeta on the MetaDownload
    /// pool with forceDownload true, so the save-time cooldown is bypassed.
    /// </summary>
    public void DownloadCruxMetaPart2(uint token, PrepareDoneCallback callback, long qpId, long albumId, CloudParam cloudParam)
    {
        if (albumId != 0 && !TVApiUtil.CheckIfZhuanjiAlbum(albumId.ToString()))
            albumId = 0;
        Action<VRThreadPool.ClientHandle, VRThreadPool.TaskStatus, object> threadCb = delegate (VRThreadPool.ClientHandle handle, VRThreadPool.TaskStatus status, object threadReturn) {
            int ret = threadReturn == null ? 1 : (int)threadReturn;
            LOG("DownloadCruxMetaPart2:onQueryEnd ret=" + ret);
            if (callback != null) {
                callback(token, ret);
            }
        };
        DownloadParam param = new DownloadParam(qpId, albumId, cloudParam, true);
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ValleTra.ThreadPoolType.MetaDownload, QueryOfflineMeta, threadCb, "ProxyServer:DownloadCruxMetaPart2", param);
    }

    /// <summary>
    /// Same as DownloadCruxMetaPart2 but on the Single pool, and the cooldown applies unless
    /// forceDownload is true.
    /// </summary>
    public void DownloadMetaData(uint token, PrepareDoneCallback callback, long qpId, long albumId, CloudParam cloudParam, bool forceDownload = false)
    {
        if (albumId != 0 && !TVApiUtil.CheckIfZhuanjiAlbum(albumId.ToString()))
            albumId = 0;
        Action<VRThreadPool.ClientHandle, VRThreadPool.TaskStatus, object> threadCb = delegate(VRThreadPool.ClientHandle handle, VRThreadPool.TaskStatus status, object threadReturn) {
            int ret = threadReturn == null ? 1 : (int)threadReturn;
            LOG("DownloadMetaData:onQueryEnd ret=" + ret);
            if (callback != null) {
                callback(token, ret);
            }
        };
        DownloadParam param = new DownloadParam(qpId, albumId, cloudParam, forceDownload);
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ValleTra.ThreadPoolType.Single, QueryOfflineMeta, threadCb, "ProxyServer:DownloadMetaData", param);
    }

    /// <summary>
    /// Collects what is needed to show the item offline and writes it through offlineMetaStorage,
    /// keyed by qpId. The steps run in a fixed order: network check, cooldown check, then the
    /// item's meta. Missing meta returns 1 before anything is written. Hot display and the next
    /// square are requested for every item, while album meta, episodes and album persons are
    /// requested only when albumId is nonzero.
    /// </summary>
    object QueryOfflineMeta(object param)
    {
        DownloadParam downloadParam = (DownloadParam)param;
        long qpId = downloadParam.QpId;
        long albumId = downloadParam.AlbumId;
        bool forceDownload = downloadParam.ForceDownload;
        CloudParam cloudParam = downloadParam.CloudParam;
        if (!VRServiceManager.GetSystemInfoService().HasNetworkConnect()) {
            LOG("QueryOfflineMeta: network unreachable");
            return 11;
        }

        // While the last save is more recent than the cooldown from GetDownloadCDtime, nothing is
        // fetched and the task reports success.
        if (!forceDownload && !IsDownloadMetaData(qpId)) {
            LOG("QueryOfflineMeta: no need to download");
            return 0;
        }

        PsIvrMeta meta = RequestIvrMetaSync(qpId);
        if (meta == null || meta.GetData() == null)
            return 1;
        IvrMetaInfo metaInfo = meta.GetData();
        UpDownQudbItem likeCount = null;
        PsHotDisplay hotDisplay = RequestHotDisplaySync(qpId, albumId, cloudParam);
        List<PsPersonInfo> persons = null;
        IvrMetaInfo albumMetaInfo = null;
        List<EpisodeItem> episodesByDate = null;
        List<EpisodeItem> episodesByOrder = null;
        // Only the ids are set, so QueryNext runs with the default source type for this lookup.
        NextParam nextParam = new NextParam {
            qpId = qpId,
            albumId = albumId,
        };
        PsNextSquare nextSquare = RequestNextSquareSync(nextParam);
        LOG("save next square to local, next=" + nextSquare);
        bool isAlbum = albumId != 0;
        if (isAlbum) {
            PsIvrMeta albumMeta = RequestIvrMetaSync(albumId);
            if (albumMeta != null && albumMeta.GetData() != null) {
                albumMetaInfo = albumMeta.GetData();
                // Episodes of a source-type album go into the by-date slot and all others into the
                // by-order slot; the unused slot stays null.
                if (albumMeta.AlbumSourceType() == AlbumSourceType.ALBUM_SOURCE_TYPE_SOURCE) {
                    episodesByDate = QueryAllEpisodes(albumId);
                } else {
                    episodesByOrder = QueryAllEpisodes(albumId);
                }
                persons = QueryPersons(albumMeta);
            }
        } else {
            persons = QueryPersons(meta);
        }
        // Persons are stored here only for single items; for albums they go into albumData
        // instead.
        var commonData = new Dictionary<OfflineMetaStorage.DataType, object> {
            {OfflineMetaStorage.DataType.META, metaInfo},

            {OfflineMetaStorage.DataType.ALBUM_ID, albumId},
            {OfflineMetaStorage.DataType.PERSONS, isAlbum ? null : persons},
            {OfflineMetaStorage.DataType.LIKE_COUNT, likeCount},
            {OfflineMetaStorage.DataType.HOT_DISPLAY, hotDisplay},
            {OfflineMetaStorage.DataType.NEXT, nextSquare},
        };

        Dictionary<OfflineMetaStorage.DataType, object> albumData = null;
        if (isAlbum) {
            albumData = new Dictionary<OfflineMetaStorage.DataType, object> {
                {OfflineMetaStorage.DataType.ALBUM_ID, albumId},
                {OfflineMetaStorage.DataType.ALBUM_META, albumMetaInfo},
                {OfflineMetaStorage.DataType.PERSONS, persons},
                {OfflineMetaStorage.DataType.EPISODES_BY_ORDER, episodesByOrder},
                {OfflineMetaStorage.DataType.EPISODES_BY_DATE, episodesByDate},
            };
        }
        offlineMetaStorage.Write(qpId, commonData, albumData);

        return 0;
    }

    /// <summary>
    /// True when more ticks have passed since the last save than the cooldown allows. Example: with
    /// the debug key set, the cooldown is 6,000,000,000 ticks, which is 10 minutes, so a save made
    /// 5 minutes ago returns false.
    /// </summary>
    private bool IsDownloadMetaData(long qpId)
    {
        var lastSaveTime = offlineMetaStorage.GetSaveTime(qpId);
        return DateTime.Now.Ticks - lastSaveTime > GetDownloadCDtime();
    }


    /// <summary>
    /// Returns the cooldown in DateTime ticks: 10 minutes when the debug_download_offline_cd key is
    /// on, otherwise OFFLINE_META_DOWNLOAD_INTERVAL. That constant is compared against tick
    /// differences, so it is read as a tick count too.
    /// </summary>
    private long GetDownloadCDtime()
    {
        if (YKDebugerConfig.GetInstance().GetDebugKey("debug_download_offline_cd"))
            return 10 * 60 * 1000 * TimeSpan.TicksPerMillisecond;
        return OFFLINE_META_DOWNLOAD_INTERVAL;
    }
}
