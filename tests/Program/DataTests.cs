/*
 * Tests the program's data layer end to end against a local test server. Each test starts a
 * ProxyServer Prepare* or Request* call with a fresh token and a callback, then pumps engine
 * frames through StartedProgram.RunUntil until that token's callback arrives. The matching Get*
 * call then reads the cached result back. All tests share one started program through the
 * "Program" collection, including its request log, its per-path answer overrides and the program's
 * storage files. Tests that override an answer clear it in a finally, and tests that depend on
 * stored history or metadata clear it before they start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValleTra;
using static ValleTra.DordatorVideo;
using ValleTra.YKUI;
using Xunit;

/// <summary>The data layer's jobs: ProxyServer's Prepare* calls against the server stand-in, read back with its Get* calls.</summary>
[Collection("Program")]
public class DataTests
{
    /// <summary>
    /// Shared fixture whose Server logs every request as a key/body pair and lets a test set or
    /// clear the answer for a path.
    /// </summary>
    readonly StartedProgram _program;

    public DataTests(StartedProgram program)
    {
        _program = program;
    }

    /// <summary>Calls a Prepare* the way the program does (fresh token, callback) and runs frames until its callback comes.</summary>
    static int Prepare(Action<uint, ProxyServer.PrepareDoneCallback> prepare)
    {
        // The callback drops any call that carries another token, so an answer to an earlier
        // request cannot end this wait.
        uint token = ProxyServer.Inst.GetToken();
        // Nullable, so "no callback yet" stays distinct from every status, including 0, which
        // these tests treat as success.
        int? status = null;
        prepare(token, (t, s) => { if (t == token) status = s; });
        // RunUntil pumps frames up to its limit of 10, and a false return fails the test with "no
        // callback" instead of letting it wait forever.
        Assert.True(StartedProgram.RunUntil(() => status != null, 10), "no callback");
        return status.Value;
    }

    /// <summary>Calls a Prepare* that answers through an OnPostRequest and runs frames until the answer comes.</summary>
    static T Post<T>(Action<uint, ProxyServer.OnPostRequest<T>> prepare)
    {
        uint token = ProxyServer.Inst.GetToken();
        // A separate flag is needed because a default result is a real answer: RequestPlayalbe for
        // an unknown id answers null.
        bool done = false;
        T result = default;
        prepare(token, (t, r) => { if (t == token) { result = r; done = true; } });
        Assert.True(StartedProgram.RunUntil(() => done, 10), "no answer");
        return result;
    }

    /// <summary>A service as the program reaches it: VRServiceManager.Get*Service() (the manager is internal to the program).</summary>
    static T Service<T>(string getter)
    {
        // Assembly.GetType returns null for an unknown type name, so a wrong name surfaces as a
        // NullReferenceException. Invoke(null, null) works only on a static getter that takes no
        // parameters.
        return (T)typeof(ProxyServer).Assembly.GetType("ValleTra.VRServiceManager").GetMethod(getter).Invoke(null, null);
    }

    /// <summary>
    /// Searches the whole cumulative log, so requests sent by earlier tests also count. Example:
    /// ServerGot("/bi/feedback", "entityIds=12_34") is true if any request key contains the path
    /// and its body contains the ids.
    /// </summary>
    bool ServerGot(string pathPart, string bodyPart)
    {
        return _program.Server.Received.Any(r => r.Key.Contains(pathPart) && r.Value.Contains(bodyPart));
    }

    /// <summary>A file the program writes on another thread, read while it may still be written or deleted.</summary>
    static byte[] ReadNow(string path)
    {
        // FileNotFoundException and DirectoryNotFoundException both derive from IOException, so a
        // missing or locked file yields an empty array and the caller's poll simply keeps going.
        try { return File.ReadAllBytes(path); }
        catch (IOException) { return new byte[0]; }
    }

    /// <summary>
    /// Marks only that some answer arrived, whether success, failure or network error; the test
    /// checks IsLogin() separately.
    /// </summary>
    class Answer : LoginService.IRequestCallback
    {
        public bool Done;
        public void OnSuccess(object param) { Done = true; }
        public void OnFailed(int ret, string msg) { Done = true; }
        public void OnNetworkError() { Done = true; }
    }

    [Fact]
    public void ASportLiveEpisodeCardTakesTheSportColour()
    {
        const string path = "/ivr/contents/1299";
        // Replaces the card 1299 answer with a single live item, which the test expects to get the
        // sport corner colour.
        _program.Server.SetAnswer(path, "{\"code\":\"N000\",\"data\":[{\"cardID\":1299,\"dataLayout\":0,\"total\":1,\"data\":[" +
            "{\"qipuId\":1000323,\"name\":\"Harbour Live\",\"liveType\":\"7\",\"playStatus\":1,\"liveInfo\":{\"startPlayTime\":1},\"vrVip\":{\"payMark\":\"\"}}]}]}");
        try
        {
            Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareNavCard(t, cb, 1299, 0, 1)));
            // Get must pass the same (1299, 0, 1) arguments as the Prepare so it reads the slice
            // that was just cached.
            Assert.Equal(PosterColorUtils.mSportColor, PosterColorUtils.GetPosterCornerColor(ProxyServer.Inst.GetCardSquare(1299, 0, 1)[0]));
        }
        finally { _program.Server.SetAnswer(path, null); }
    }

    [Fact]
    public void HomeNavListAndAPagesCards()
    {
        // Chain of reads, each needing the Prepare before it: the nav list gives page ids 100 and
        // 101, page 100 gives its first card, and that card gives two squares.
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareNavList(t, cb)));
        List<PsPage> pages = ProxyServer.Inst.GetNavList();
        Assert.Equal(new[] { 100, 101 }, pages.Select(p => p.Id()));
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareNavPage(t, cb, 100)));
        CardItem card = ProxyServer.Inst.GetNavPage(100).GetCardItemList()[0];
        // Uses (0, 2) here, and two squares come back from the Get with the same arguments.
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareNavCard(t, cb, card.cardID, 0, 2)));
        List<PsSquare> squares = ProxyServer.Inst.GetCardSquare(card.cardID, 0, 2);
        Assert.Equal(new[] { "Panda Valley", "Ocean Deep" }, squares.Select(s => s.Name()));
    }

    [Fact]
    public void SecondLevelPagesTopicPlaylistEntranceAndFeed()
    {
        // 1000002 is read here as a playlist of two videos; the test at 186 treats the same id as
        // a topic.
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PreparePlaylist(t, cb, 1000002, 0, 20)));
        Assert.Equal(new[] { 1000100L, 1000101L }, ProxyServer.Inst.GetPlayListSquareList(1000002, 0, 20).Select(s => s.QipuId()));

        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareEntrancePage(t, cb, 100)));
        // Takes the second card of entrance page 100, whose square at index 1 is expected to be
        // "Ocean Deep".
        int cardId = ProxyServer.Inst.GetEntrancePage(100).GetCardItemList()[1].cardID;
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareEntranceCard(t, cb, cardId, 0, 6)));
        Assert.Equal("Ocean Deep", ProxyServer.Inst.GetEntranceCardSquare(cardId, 0, 6)[1].Name());

        // The feed is cached under (7, "abc"), and the Get must repeat both values.
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareFeedRecommend(t, cb, 7, "abc")));
        Assert.Equal(1000101, ProxyServer.Inst.GetFeedRecommend(7, "abc").data[0].qipuId);
    }

    [Fact]
    public void SearchPagesThroughTheResults()
    {
        // Two one-item pages of the same keyword and type add up to one result of two entries.
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareSearch(t, cb, "Panda", 0, 1, SearchType.All)));
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareSearch(t, cb, "Panda", 1, 1, SearchType.All)));
        PsSearchResult result = ProxyServer.Inst.GetSearchResult("Panda", SearchType.All);
        Assert.Equal(new[] { "Panda Valley", "Ocean Deep" }, result.Data().Select(s => s.Name()));
        // A third page past those two results answers status 5 instead of 0.
        Assert.Equal(5, Prepare((t, cb) => ProxyServer.Inst.PrepareSearch(t, cb, "Panda", 2, 1, SearchType.All)));
    }

    [Fact]
    public void HotWordsAndSearchHistoryKeptInTheStorageFile()
    {
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareHotWords(t, cb)));
        Assert.Equal(new[] { "Panda", "Ocean" }, ProxyServer.Inst.GetHotWords().Select(w => w.content));

        // Starts from an empty history so the keyword order checked below comes only from these
        // two searches.
        ProxyServer.Inst.ClearSearchHistory();
        Prepare((t, cb) => ProxyServer.Inst.PrepareSearch(t, cb, "Whale", 0, 20, SearchType.All));
        Prepare((t, cb) => ProxyServer.Inst.PrepareSearch(t, cb, "Lion", 0, 20, SearchType.All));
        string file = StorageFileUtils.GetPath("SEARCH_HISTORY.DAT");
        // Searching alone writes the keyword into the storage file, before any history Prepare.
        Assert.Contains("Whale", File.ReadAllText(file));
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareSearchHistory(t, cb)));
        // Newest first: "Lion" was searched after "Whale".
        Assert.Equal(new[] { "Lion", "Whale" }, ProxyServer.Inst.GetSearchHistory().Select(h => h.keyword));

        ProxyServer.Inst.DeleteSearchHistory("Lion");
        Prepare((t, cb) => ProxyServer.Inst.PrepareSearchHistory(t, cb));
        Assert.Equal(new[] { "Whale" }, ProxyServer.Inst.GetSearchHistory().Select(h => h.keyword));
        ProxyServer.Inst.ClearSearchHistory();
        Prepare((t, cb) => ProxyServer.Inst.PrepareSearchHistory(t, cb));
        Assert.Empty(ProxyServer.Inst.GetSearchHistory());
        // Clearing removes the file itself, not just its entries.
        Assert.False(File.Exists(file));
    }

    [Fact]
    public void WatchHistoryIsKeptLocallyWhenLoggedOut()
    {
        // Clears first so the range read below holds exactly the one uploaded record.
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareClearHistory(t, cb)));
        // While logged out the record stays local; the 60000 passed here reads back as PlayTime
        // 60.
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareUploadHistory(t, cb, 1000100, 60000)));
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareRecordHistory(t, cb)));
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareHistorySquareRange(t, cb, 0, 9)));
        PsHistorySquare record = ProxyServer.Inst.GetHistorySquareRange(0, 9).Single();
        // The record carries the album id 1000101 and that album's name, not the video's name.
        Assert.Equal(("Ocean Deep", 60, 1000101L), (record.Name(), record.PlayTime(), record.RawAlbumId()));

        // Deleting the single record empties the whole local history.
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareDeleteHistory(t, cb, new List<PsHistorySquare> { record })));
        Assert.Empty(ProxyServer.Inst.GetAllRecordHistory());
    }

    [Fact]
    public void MetadataEpisodesAlbumByDatePersonsAndLike()
    {
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareIvrMeta(t, cb, 1000100)));
        PsIvrMeta meta = ProxyServer.Inst.GetIvrMeta(1000100);
        Assert.Equal("Panda Valley", meta.Name());

        // Episodes of album 1000101 starting at order 1, two of them: videos 1000100 and 1000200.
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareEpisodesByOrder(t, cb, 1000101, 1, 2)));
        Assert.Equal(new[] { 1000100L, 1000200L }, ProxyServer.Inst.GetEpisodesByOrder(1000101, 1, 2).Select(e => e.QipuId()));

        // Year and month go in as strings, and the cache key is (album, year, month).
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareAlbumByDate(t, cb, 1000101, "2020", "05")));
        Assert.Equal(2, ProxyServer.Inst.GetAlbumByDate(1000101, "2020", "05").Count);

        // Persons are prepared and read by the same id array.
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PreparePersonInfo(t, cb, new[] { "2001" })));
        Assert.Equal("A. Director", ProxyServer.Inst.GetPersons(new[] { "2001" })[0].Name());

        // PrepareLike answers through an OnPostRequest<int>, so Post is used and the result is
        // compared with API_RESULT.SUCCESS.
        Assert.Equal((int)API_RESULT.SUCCESS, Post<int>((t, cb) => ProxyServer.Inst.PrepareLike(t, cb, 1000100, 1000101)));
    }

    [Fact]
    public void NextVideoAndWhatToPlayForAnId()
    {
        // With an album id given, the next video is the one after 1000100 in that album, matching
        // the episode order seen at 166.
        PsNextSquare next = Post<PsNextSquare>((t, cb) => ProxyServer.Inst.ReqeustNextSquare(t, cb,
            new ProxyServer.NextParam { qpId = 1000100, albumId = 1000101 }));
        Assert.Equal(1000200, next.QipuId());

        // An album id resolves to its first video, with albumId set; the topic id at 186 sets
        // topicId instead.
        PsPlayable album = Post<PsPlayable>((t, cb) => ProxyServer.Inst.RequestPlayalbe(t, 1000101, cb));
        Assert.Equal((1000100L, 1000101L), (album.qpId, album.albumId));
        PsPlayable topic = Post<PsPlayable>((t, cb) => ProxyServer.Inst.RequestPlayalbe(t, 1000002, cb));
        Assert.Equal((1000100L, 1000002L), (topic.qpId, topic.topicId));
    }

    [Fact]
    public void SportsTagsStartedAndPreviews()
    {
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareSportTags(t, cb)));
        // The first tag in the answer is "Football".
        Assert.Equal("Football", ProxyServer.Inst.GetSportTags()[0].name);
        // An expired cache entry answers 700002 once; the sport views then load again.
        Assert.Equal(0, PrepareAgainIfExpired((t, cb) => ProxyServer.Inst.PrepareSportStarted(t, cb, "", 1, 18)));
        Assert.Equal(1000123, ProxyServer.Inst.GetSportStarted("", 1, 18).Single().QipuId());
        Assert.Equal(0, PrepareAgainIfExpired((t, cb) => ProxyServer.Inst.PrepareSportPreview(t, cb, "", 1, 18)));
        Assert.Equal(1000223, ProxyServer.Inst.GetSportPreview("", 1, 18).Single().QipuId());
    }

    /// <summary>
    /// Repeats the call once, and only when the first status is 700002; the second status is
    /// returned whatever it is.
    /// </summary>
    static int PrepareAgainIfExpired(Action<uint, ProxyServer.PrepareDoneCallback> call)
    {
        int ret = Prepare(call);
        return ret == 700002 ? Prepare(call) : ret;
    }

    [Fact]
    public void MarketingSlots()
    {
        // Get returns true with the slots once, then false on the next call, so the slots are
        // handed out a single time.
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareHuDongYingXiaoWeiYunYingTanChuang(t, cb)));
        Assert.True(ProxyServer.Inst.GetHuDongYingXiaoWeiYunYingTanChuang(out List<HuDongYingXiaoWeiProto> slots));
        Assert.Equal("s1", slots.Single().strategyCode);
        Assert.False(ProxyServer.Inst.GetHuDongYingXiaoWeiYunYingTanChuang(out slots));
    }

    [Fact]
    public void StatisticsQueuedSavedOnPauseAndSent()
    {
        // A random rseat keeps this event distinct from any earlier one in Act.txt or the request
        // log.
        string rseat = "rseat" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Service<StatisticService>("GetStatisticService").OnRseatClick("vr_home", "card", rseat);
        // The statistics queue is saved to Act.txt in the Others storage folder.
        string saved = Path.Combine(Service<SystemInfoService>("GetSystemInfoService").GetLocalStoragePathByModuleType(SystemInfoService.LocalStorageType.Others), "Act.txt");
        bool wasSaved = false;
        // Pausing the engine makes the program save the queued events.
        UnityEngine.EngineLoop.Pause(true);
        try
        {
            Assert.True(StartedProgram.RunUntil(() =>
            {
                // Latched with |=, because the file can be emptied or deleted after sending; a
                // single read that contains the rseat is enough.
                wasSaved |= System.Text.Encoding.UTF8.GetString(ReadNow(saved)).Contains(rseat);
                return wasSaved && ServerGot("/v5/alt/act", rseat);
            }, 10));
        }
        finally
        {
            // Resumes in finally so later tests run with the engine unpaused even if the wait
            // fails.
            UnityEngine.EngineLoop.Pause(false);
        }
    }

    [Fact]
    public void PosterImageFetchedCachedOnDiskAndReused()
    {
        // The random id goes into both the file name and the query, so neither the disk cache nor
        // the server log holds an earlier copy.
        string id = Guid.NewGuid().ToString("N").Substring(0, 8);
        string name = "data_poster_" + id + ".jpg";
        string url = _program.Server.Url + "/img/a_480_270.jpg?v=" + id;
        var flags = new List<PosterImageFlag>();
        ImageRef image = null;
        // Each callback records the image and its flag in order: flags[0] is the first load,
        // flags[1] the second, and so on.
        ImageMgrMono.PrepareTextureCallback callback = (t, r, f, p) => { image = r; flags.Add(f); };

        ImageMgrMono.Inst.PrepareTexture(ImageMgrMono.Inst.GetToken(), name, url, callback);
        byte[] served = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "ServerData", "img", "a_480_270.jpg"));
        // The file is written on another thread, so the wait also polls until its bytes equal the
        // served image.
        Assert.True(StartedProgram.RunUntil(() => flags.Count == 1 && ReadNow(ImageUtils.GetLocalImagePath(name)).SequenceEqual(served), 10));
        Assert.Equal(PosterImageFlag.ImageFromUrl, flags[0]);
        Assert.NotNull(image.Ref());

        ImageMgrMono.Inst.PrepareTexture(ImageMgrMono.Inst.GetToken(), name, url, callback);
        // Read with no frames pumped: a poster still held in memory answers during the
        // PrepareTexture call itself.
        Assert.Equal(PosterImageFlag.ImageFromCache, flags[1]);

        // Passing true drops the in-memory copy, so the next load has to come from the disk file.
        ImageMgrMono.Inst.UnRef(name, true);

        ImageMgrMono.Inst.PrepareTexture(ImageMgrMono.Inst.GetToken(), name, url, callback);
        Assert.True(StartedProgram.RunUntil(() => flags.Count == 3, 10));
        Assert.Equal(PosterImageFlag.ImageFromLocal, flags[2]);
        // Only one request ever carried the id, so the third load used the disk and made no new
        // download.
        Assert.Single(_program.Server.Received, r => r.Key.Contains(id));
    }

    [Fact]
    public void OfflineMetadataWrittenForADownloadAndReadBack()
    {
        // Deletes first so the forced download writes a fresh file.
        ProxyServer.Inst.DeleteMetaData(1000100);
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.DownloadMetaData(t, cb, 1000100, 1000101, new CloudParam(1000100, "", "", ""), true)));
        Assert.True(File.Exists(StorageFileUtils.GetPath("OFFLINEMETA1000100")));
        Assert.True(ProxyServer.Inst.CheckMetaDataExisted(1000100, out bool due));
        // Right after writing, the check reports the data present and not yet due for another
        // write.
        Assert.False(due);

        // Loads the stored file so the four *Offline reads below have data.
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareOfflineMeta(t, cb, 1000100, 1000101)));
        Assert.Equal("Panda Valley", ProxyServer.Inst.GetMetaOffline(1000100).Name());
        Assert.Equal("Ocean Deep", ProxyServer.Inst.GetAlbumMetaOffline(1000101).Name());
        Assert.Equal(1000200, ProxyServer.Inst.GetNextSquareOffline(1000100).QipuId());
        Assert.Equal(new[] { 1000100L, 1000200L }, ProxyServer.Inst.GetEpisodesByOrderOffline(1000101, 1, 2).Select(e => e.QipuId()));
    }

    [Fact]
    public void WatchHistoryWithTheServerWhenLoggedIn()
    {
        LoginService login = Service<LoginService>("GetLoginService");
        MessageService messages = Service<MessageService>("GetMessageService");
        int syncs = 0;
        MessageService.MessageReceiver onSynced = msg => syncs++;
        // Counts sync-done messages so the waits below can see when a login or logout sync has
        // finished.
        messages.RegisterMessageReceiver(MessageServiceKeys.OnSyncRecordsDone, onSynced);
        // Records newer than the last sync (whole seconds) are the ones kept for upload.
        StartedProgram.RunUntil(() => DateUtil.TimeSecondsFrom1970() > WatchHistoryStorage.Inst.GetLastSyncTime(), 2);
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareUploadHistory(t, cb, 1000400, 30000)));
        // Logged out, the upload is kept locally and not sent.
        Assert.False(ServerGot("/history/upload", "1000400"));
        var answer = new Answer();
        // The callback records only that an answer came; success is checked through IsLogin().
        login.LoginByPhone("86", "13800000000", "123456", answer);
        try
        {
            // Login syncs the history by itself: the logged-out record goes up, the server's list comes down.
            Assert.True(StartedProgram.RunUntil(() => answer.Done && syncs > 0, 10));
            Assert.True(login.IsLogin());
            Assert.True(ServerGot("/history/upload", "1000400"));
            // After the sync the local list holds just the server's record.
            Assert.Equal("Panda Valley", ProxyServer.Inst.GetAllRecordHistory().Single().Name());

            Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareUploadHistory(t, cb, 1000100, 30000)));
            Assert.True(ServerGot("/history/upload", "1000100"));
            Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareClearHistory(t, cb)));
            // Clearing while logged in sends a delete request with "empty=1" and empties the local
            // list.
            Assert.True(ServerGot("/history/delete", "empty=1"));
            Assert.Empty(ProxyServer.Inst.GetAllRecordHistory());
        }
        finally
        {
            // A fresh Answer and a zero count make the wait see the logout's own sync, not the
            // login's.
            answer = new Answer();
            syncs = 0;
            login.Logout(answer);
            // The result is ignored so that cleanup goes on even if logout never answers.
            StartedProgram.RunUntil(() => answer.Done && syncs > 0, 10);
            // Unregisters so this receiver, and its counter, do not outlive the test.
            messages.UnregisterMessageReceiver(MessageServiceKeys.OnSyncRecordsDone, onSynced);
        }
    }

    // Rules the jobs rest on.

    [Fact]
    public void SearchKeepsAKeywordOnceNewestFirstAndCachesTenSearches()
    {
        ProxyServer.Inst.ClearSearchHistory();
        // Twelve searches with "k1" repeated last give 11 distinct keywords, with k1 moved to the
        // front.
        foreach (string keyword in new[] { "k0", "k1", "k2", "k3", "k4", "k5", "k6", "k7", "k8", "k9", "k10", "k1" })
            Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareSearch(t, cb, keyword, 0, 20, SearchType.All)));
        Prepare((t, cb) => ProxyServer.Inst.PrepareSearchHistory(t, cb));
        Assert.Equal(new[] { "k1", "k10", "k9" }, ProxyServer.Inst.GetSearchHistory().Take(3).Select(h => h.keyword));
        Assert.Equal(11, ProxyServer.Inst.GetSearchHistory().Count);
        // The ten most recent results are k1 and k10 down to k2, so k0's cached result has been
        // dropped.
        Assert.Null(ProxyServer.Inst.GetSearchResult("k0", SearchType.All));
        Assert.NotNull(ProxyServer.Inst.GetSearchResult("k10", SearchType.All));
        ProxyServer.Inst.ClearSearchHistory();
    }

    [Fact]
    public void HistoryKeepsVideosOnlyAndWhatToPlayResumesFromIt()
    {
        // An album id is refused with status 3; only video ids are kept in history.
        Assert.Equal(3, Prepare((t, cb) => ProxyServer.Inst.PrepareUploadHistory(t, cb, 1000101, 5000)));
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareUploadHistory(t, cb, 1000500, 42000)));
        PsPlayable resumed = Post<PsPlayable>((t, cb) => ProxyServer.Inst.RequestPlayalbe(t, 1000500, cb));
        // RequestPlayalbe for a video in history resumes at the stored 42000.
        Assert.Equal((1000500L, 42000), (resumed.qpId, resumed.playTime));
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareClearHistory(t, cb)));
    }

    [Fact]
    public void EpisodeOrderOfAVideoInItsAlbum()
    {
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareEpisodeOrder(t, cb, 1000101, 1000200)));
        // Video 1000200 is second in album 1000101.
        Assert.Equal(2, ProxyServer.Inst.GetEpisodeOrder(1000101, 1000200));
    }

    [Fact]
    public void NoEpisodesAskedOfAnAlbumNotYetCachedAnswerAnEmptyList()
    {
        const string path = "/ivr/episodes/1000701";
        _program.Server.SetAnswer(path, "{\"code\":\"N000\",\"total\":1,\"data\":[{\"qipuId\":1000700,\"name\":\"Reef 1\",\"order\":1}]}");
        // Even with an answer set on the server, the synchronous call returns an empty list here.
        try { Assert.Empty(ProxyServer.Inst.RequestEpisodesSync(1000701, 0, 0)); }
        finally { _program.Server.SetAnswer(path, null); }
    }

    [Fact]
    public void SportsRefuseAZeroPageOrSize()
    {
        // Counts sport list requests before the calls so the test can check that none were added.
        int requests = _program.Server.Received.Count(r => r.Key.StartsWith("/sport/list"));
        // A page of 0 or a size of 0 answers status 3 without sending any request.
        Assert.Equal(3, Prepare((t, cb) => ProxyServer.Inst.PrepareSportStarted(t, cb, "", 0, 18)));
        Assert.Equal(3, Prepare((t, cb) => ProxyServer.Inst.PrepareSportPreview(t, cb, "", 1, 0)));
        Assert.Equal(requests, _program.Server.Received.Count(r => r.Key.StartsWith("/sport/list")));
    }

    [Fact]
    public void DislikeSendsTheIdsJoinedAndRefusesAnEmptyArea()
    {
        // The two ids are joined with "_" in the request body.
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.RequestBiDislike(t, cb, "rec", 0, new long[] { 12, 34 })));
        Assert.True(ServerGot("/bi/feedback", "entityIds=12_34"));
        // An empty area string answers status 1.
        Assert.Equal(1, Prepare((t, cb) => ProxyServer.Inst.RequestBiDislike(t, cb, "", 0, new long[] { 12 })));
    }

    [Fact]
    public void NextVideoOutsideAnAlbumComesFromTheRecommendations()
    {
        // With no album id, the next video comes from the recommendations.
        PsNextSquare next = Post<PsNextSquare>((t, cb) => ProxyServer.Inst.ReqeustNextSquare(t, cb, new ProxyServer.NextParam { qpId = 1000100 }));
        Assert.Equal(1000101, next.QipuId());
    }

    [Fact]
    public void NextVideoIsTheOneAfterItInTheRecommendationGroupThatHoldsIt()
    {
        const string path = "/ivr/recommend/1000400";
        // 1000400 sits in the "relatives" group followed by 1000101, while the "recommend" group
        // holds 1000200.
        _program.Server.SetAnswer(path, "{\"code\":\"N000\"," +
            "\"recommend\":{\"name\":\"You may like\",\"area\":\"rec\",\"Index\":1,\"data\":[{\"qipuId\":1000200,\"name\":\"Ocean Deep 2\",\"type\":1}]}," +
            "\"relatives\":{\"name\":\"Related\",\"area\":\"rel\",\"Index\":2,\"data\":[{\"qipuId\":1000400,\"name\":\"Bamboo Trail\",\"type\":1},{\"qipuId\":1000101,\"name\":\"Ocean Deep\",\"type\":1}]}}");
        try
        {
            PsNextSquare next = Post<PsNextSquare>((t, cb) => ProxyServer.Inst.ReqeustNextSquare(t, cb, new ProxyServer.NextParam { qpId = 1000400 }));
            // The next video is the one after 1000400 within its own group, not the first entry of
            // another group.
            Assert.Equal(1000101, next.QipuId());
        }
        finally { _program.Server.SetAnswer(path, null); }
    }

    [Fact]
    public void NavListComesFromTheCacheUntilAPageOutlivesItsCacheTime()
    {
        Func<int> requests = () => _program.Server.Received.Count(r => r.Key.StartsWith("/ivr/navlist"));
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareNavList(t, cb)));
        int before = requests();
        // The second Prepare is served from the cache, so the request count stays the same.
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareNavList(t, cb)));
        Assert.Equal(before, requests());

        PsPage page = ProxyServer.Inst.GetNavList()[0];
        // Backdates the first page's cache time one second past its cache duration, so the next
        // Prepare counts as expired.
        page._cachedTime = DateTime.Now.AddSeconds(-page.GetCacheDuration() - 1);
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.PrepareNavList(t, cb)));
        // Exactly one new request is sent, and the list comes back with the same page ids.
        Assert.Equal(before + 1, requests());
        Assert.Equal(new[] { 100, 101 }, ProxyServer.Inst.GetNavList().Select(p => p.Id()));
    }

    [Fact]
    public void OfflineMetadataIsWrittenOncePerIntervalUnlessForcedAndDeleted()
    {
        var cloud = new CloudParam(1000100, "", "", "");
        string file = StorageFileUtils.GetPath("OFFLINEMETA1000100");
        ProxyServer.Inst.DeleteMetaData(1000100);
        Assert.False(ProxyServer.Inst.CheckMetaDataExisted(1000100, out bool due));
        // When nothing is stored, the check returns false and reports the data as due.
        Assert.True(due);

        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.DownloadMetaData(t, cb, 1000100, 1000101, cloud)));
        string written = File.ReadAllText(file);
        // Within the interval an unforced download leaves the file byte for byte unchanged.
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.DownloadMetaData(t, cb, 1000100, 1000101, cloud)));
        Assert.Equal(written, File.ReadAllText(file));
        // Forcing rewrites the file, and the new text differs from the first write.
        Assert.Equal(0, Prepare((t, cb) => ProxyServer.Inst.DownloadMetaData(t, cb, 1000100, 1000101, cloud, true)));
        Assert.NotEqual(written, File.ReadAllText(file));

        ProxyServer.Inst.DeleteMetaData(1000100);
        Assert.False(File.Exists(file));
        // With the file deleted, the offline prepare answers status 4.
        Assert.Equal(4, Prepare((t, cb) => ProxyServer.Inst.PrepareOfflineMeta(t, cb, 1000100, 1000101)));
    }

    [Fact]
    public void PostersNotInUseAreDroppedFromMemoryOncePastTheLimit()
    {
        string id = Guid.NewGuid().ToString("N").Substring(0, 8);
        var flags = new Dictionary<string, PosterImageFlag>();
        // Keys flags by the name passed as the last argument, so each flag is read per poster.
        ImageMgrMono.PrepareTextureCallback callback = (t, r, f, p) => flags[(string)p] = f;
        Action<int> load = i =>
        {
            string name = "data_many_" + id + "_" + i + ".png";
            ImageMgrMono.Inst.PrepareTexture(ImageMgrMono.Inst.GetToken(), name, _program.Server.Url + "/img/tag_1.png?v=" + id + i, callback, name);
        };
        string first = "data_many_" + id + "_0.png", last = "data_many_" + id + "_64.png";
        load(0);
        Assert.True(StartedProgram.RunUntil(() => flags.Count == 1 && File.Exists(ImageUtils.GetLocalImagePath(first)), 10));
        // Advances the clock 0.1 so the first poster is older than the 64 loaded after it.
        UnityEngine.EngineLoop.Run(0.1f);
        for (int i = 1; i < 65; i++)
            load(i);
        Assert.True(StartedProgram.RunUntil(() => flags.Count == 65, 10));
        // One more frame before the empty-url loads below.
        UnityEngine.EngineLoop.Frame();

        flags.Clear();
        // An empty url means neither load can download, so each must come from memory or from
        // disk.
        ImageMgrMono.Inst.PrepareTexture(ImageMgrMono.Inst.GetToken(), last, "", callback, last);
        ImageMgrMono.Inst.PrepareTexture(ImageMgrMono.Inst.GetToken(), first, "", callback, first);
        Assert.True(StartedProgram.RunUntil(() => flags.Count == 2, 10));
        Assert.Equal(PosterImageFlag.ImageFromCache, flags[last]);
        // The newest poster is still in memory, while the oldest has been dropped and is read back
        // from disk.
        Assert.Equal(PosterImageFlag.ImageFromLocal, flags[first]);
    }

    [Fact]
    public void AnIdTheServerDoesNotKnowGivesNoMetaAndNothingToPlay()
    {
        Prepare((t, cb) => ProxyServer.Inst.PrepareIvrMeta(t, cb, 1000901));
        // An unknown id leaves no meta cached, and RequestPlayalbe answers null for it.
        Assert.Null(ProxyServer.Inst.GetIvrMeta(1000901));
        Assert.Null(Post<PsPlayable>((t, cb) => ProxyServer.Inst.RequestPlayalbe(t, 1000901, cb)));
    }
}
