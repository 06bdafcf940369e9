using System;
using System.Collections.Generic;
using ValleTra;
using VRThreadPool;
using static ValleTra.DordatorVideo;

/// <summary>
/// The shared core of ProxyServer: the instance, page size and cache ages, and the offline side
/// that reads back what DownloadMetaData wrote through OfflineMetaStorage.
/// </summary>
public partial class ProxyServer
{
    private static ProxyServer _inst;

    public const int SERVER_PAGE_SIZE = 20;
    public const int SECONDS_OUT_OF_DATE = 5 * 60;
    public const int SECONDS_OUT_OF_DATE_MEDIUM = 60;
    public const int SECONDS_OUT_OF_DATE_SHORT = 30;

    private readonly object _sportLocker = new object();

    /// <summary>
    /// Every episode of an album, page by page, until the server's total is reached or a page fails.
    /// </summary>
    private List<EpisodeItem> QueryAllEpisodes(long albumId)
    {
        List<EpisodeItem> all = new List<EpisodeItem>();
        int pageNo = 1;
        while (true)
        {
            RequestEpisodes request = new RequestEpisodes(albumId.ToString(), pageNo, SERVER_PAGE_SIZE);
            int ret = request.Request();
            Episodes episodes = request.Response();
            if (ret != 0 || episodes == null || episodes.data == null || episodes.data.Count == 0)
            {
                LOG($"QueryAllEpisodes: ret={ret}, albumId={albumId}, pageNo={pageNo}, count={all.Count}");
                break;
            }
            all.AddRange(episodes.data);
            if (all.Count >= episodes.total)
            {
                break;
            }
            pageNo++;
        }
        return all;
    }

    /// <summary>
    /// The people named in the meta's cast, fetched by id.
    /// </summary>
    private List<PsPersonInfo> QueryPersons(PsIvrMeta meta)
    {
        IvrMetaCast cast = meta == null || meta.GetData() == null ? null : meta.GetData().cast;
        if (cast == null)
        {
            return null;
        }
        List<string> ids = new List<string>();
        foreach (List<IvrMetaPersonInfo> group in new[] { cast.directors, cast.mainActors, cast.actors, cast.dubbers, cast.hosts, cast.guests })
        {
            if (group == null)
            {
                continue;
            }
            foreach (IvrMetaPersonInfo person in group)
            {
                if (person != null && !string.IsNullOrEmpty(person.id) && !ids.Contains(person.id))
                {
                    ids.Add(person.id);
                }
            }
        }
        return ids.Count == 0 ? null : RequestPersonInfoSync(ids.ToArray());
    }

    #region 离线详情

    /// <summary>
    /// Loads the saved metadata of a video (and its album) into the meta cache, so GetIvrMeta and
    /// the *Offline getters answer from it. Reports 0 when the video's meta was saved, else 4.
    /// </summary>
    public void PrepareOfflineMeta(uint token, PrepareDoneCallback callback, long qpId, long albumId)
    {
        Action<ClientHandle, TaskStatus, object> onExecuted = (ClientHandle handle, TaskStatus status, object threadReturn) =>
        {
            int ret = threadReturn == null ? 1 : (int)threadReturn;
            LOG($"PrepareOfflineMeta: ret={ret}, qpId={qpId}, albumId={albumId}");
            if (callback != null)
            {
                callback(token, ret);
            }
        };
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.Single, QueryOfflineMetaLocal, onExecuted, "ProxyServer:PrepareOfflineMeta", qpId);
    }

    private object QueryOfflineMetaLocal(object param)
    {
        long qpId = (long)param;
        offlineMetaStorage.PrepareData(qpId);
        PsIvrMeta meta = offlineMetaStorage.GetMeta(qpId);
        if (meta == null)
        {
            return 4;
        }
        SaveMetaToCache(meta);
        SaveMetaToCache(offlineMetaStorage.GetAlbumMeta(offlineMetaStorage.GetAlbumId()));
        return 0;
    }

    public PsIvrMeta GetMetaOffline(long qpId)
    {
        offlineMetaStorage.PrepareData(qpId);
        return offlineMetaStorage.GetMeta(qpId);
    }

    public PsIvrMeta GetAlbumMetaOffline(long albumId)
    {
        return offlineMetaStorage.GetAlbumMeta(albumId);
    }

    public PsNextSquare GetNextSquareOffline(long qpId)
    {
        return offlineMetaStorage.GetNextSquare(qpId);
    }

    public List<PsEpisodeSquare> GetEpisodesByOrderOffline(long albumId, int orderFrom, int orderTo)
    {
        PsEpisode episode = LoadOfflineEpisodes(albumId);
        return episode == null ? null : episode.GetRangeByOrder(orderFrom, orderTo);
    }

    public List<PsEpisodeSquare> GetAlbumByDateOffline(long albumId, string year, string month)
    {
        List<PsEpisodeSquare> all = offlineMetaStorage.GetEpisodesByDate(albumId);
        if (all == null)
        {
            return null;
        }
        int y, m;
        int.TryParse(year, out y);
        int.TryParse(month, out m);
        return all.FindAll(square =>
        {
            DateTime time;
            return DateTime.TryParse(square.Time(), out time) && time.Year == y && time.Month == m;
        });
    }

    /// <summary>
    /// False when nothing was saved for the video; flag tells whether the saved copy is due for a
    /// new download.
    /// </summary>
    public bool CheckMetaDataExisted(long qpId, out bool flag)
    {
        flag = IsDownloadMetaData(qpId);
        return offlineMetaStorage.CheckDataExisted(qpId);
    }

    public void DeleteMetaData(long qpId)
    {
        offlineMetaStorage.RemoveData(qpId);
    }

    public PsEpisodeSquare GetEpisodeByQpId(long albumId, long qpId)
    {
        PsEpisode episode;
        if (!dictEpisodesCache.TryGetValue(albumId, out episode))
        {
            episode = LoadOfflineEpisodes(albumId);
        }
        return episode == null ? null : episode.GetEpisodeByQpId(qpId);
    }

    private PsEpisode LoadOfflineEpisodes(long albumId)
    {
        List<EpisodeItem> items = offlineMetaStorage.GetEpisodes(albumId);
        if (items == null)
        {
            return null;
        }
        PsEpisode episode = new PsEpisode();
        episode.Append(items.Count, items, 0);
        return episode;
    }

    #endregion
}

/// <summary>
/// The status a Prepare call reports when its data came from the offline copy.
/// </summary>
public enum ProxyPrepareResult
{
    OfflineResult = 2
}
