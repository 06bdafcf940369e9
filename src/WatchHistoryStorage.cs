using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The local watch history: one JSON line per entry in WATCH_HISTORY.DAT under the storage folder,
/// newest first, one entry per video; the time of the last full sync with the server beside it.
/// A logged-out user's history lives only here until it is uploaded after login.
/// </summary>
public class WatchHistoryStorage
{
    private const string DB_NAME = "WATCH_HISTORY.DAT";
    private const string SYNC_NAME = "WATCH_HISTORY_SYNC.DAT";
    private static readonly WatchHistoryStorage instance = new WatchHistoryStorage();
    private readonly object _locker = new object();
    private List<PsHistorySquare> _cache;

    public static WatchHistoryStorage Inst { get { return instance; } }

    public List<PsHistorySquare> FindAll()
    {
        lock (_locker)
        {
            return new List<PsHistorySquare>(Load());
        }
    }

    /// <summary>
    /// replaceAll: the list is the whole history (a full download); else each entry replaces the
    /// stored one of its video and moves to the front.
    /// </summary>
    public void BatchSave(List<PsHistorySquare> list, bool replaceAll)
    {
        lock (_locker)
        {
            List<PsHistorySquare> all = Load();
            if (replaceAll)
            {
                all.Clear();
            }
            if (list != null)
            {
                foreach (PsHistorySquare square in list)
                {
                    all.RemoveAll(each => each.QipuId() == square.QipuId());
                }
                all.InsertRange(0, list);
            }
            all.Sort((a, b) => b.AddTime().CompareTo(a.AddTime()));
            Store(all);
        }
    }

    public void Delete(List<long> qpIds)
    {
        lock (_locker)
        {
            List<PsHistorySquare> all = Load();
            all.RemoveAll(each => qpIds == null || qpIds.Contains(each.QipuId()));
            Store(all);
        }
    }

    public void SaveLastSyncTime(long seconds)
    {
        StorageFileUtils.Write(StorageFileUtils.GetPath(SYNC_NAME), seconds.ToString());
    }

    public long GetLastSyncTime()
    {
        List<string> lines = StorageFileUtils.Read(StorageFileUtils.GetPath(SYNC_NAME));
        long seconds = 0;
        if (lines != null && lines.Count > 0)
        {
            long.TryParse(lines[0], out seconds);
        }
        return seconds;
    }

    private List<PsHistorySquare> Load()
    {
        if (_cache == null)
        {
            _cache = new List<PsHistorySquare>();
            List<string> lines = StorageFileUtils.Read(StorageFileUtils.GetPath(DB_NAME));
            if (lines != null)
            {
                foreach (string line in lines)
                {
                    PsHistorySquare.HistoryData data = string.IsNullOrEmpty(line) ? null : JsonConvert.DeserializeObject<PsHistorySquare.HistoryData>(line);
                    if (data != null)
                    {
                        _cache.Add(new PsHistorySquare(data));
                    }
                }
            }
        }
        return _cache;
    }

    private void Store(List<PsHistorySquare> all)
    {
        string path = StorageFileUtils.GetPath(DB_NAME);
        // Write leaves a file alone for an empty list, so an emptied history removes the file.
        StorageFileUtils.Delete(path);
        StorageFileUtils.Write(path, all.ConvertAll(each => JsonConvert.SerializeObject(each.Record)));
    }
}
