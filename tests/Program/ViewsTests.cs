// Jobs of the view pages (search, history, downloads, my page, login, cashier, sport) run through the started program.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using ValleTra;
using ValleTra.YKUI;
using VRStandardAssets.Menu;
using Xunit;
using DORDATOR.UI;

[Collection("Program")]
public class ViewsTests
{
    /// <summary>
    /// The running program shared by these tests. Its Server keeps every request the program has
    /// sent as key/value pairs, where the key starts with the request path and the value holds the
    /// body, for example "type=3&amp;...".
    /// </summary>
    readonly StartedProgram program;

    /// <summary>
    /// xUnit passes in the StartedProgram of the "Program" collection, so these tests drive one
    /// shared running program. That is why each test ends in a finally block that goes back to the
    /// home page, and signs out where it signed in.
    /// </summary>
    public ViewsTests(StartedProgram program)
    {
        this.program = program;
    }

    /// <summary>
    /// Fetched from the page manager's GetInstance on every use rather than kept in a field.
    /// </summary>
    static YKPageManager Pages => YKPageManager.GetInstance();

    /// <summary>The active object of that name (a view root is named after its view type).</summary>
    static GameObject Active(string name) =>
        UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name && g.activeInHierarchy);

    /// <summary>The component on the object at that path under the view (the last name may lie deeper), without making any.</summary>
    static T Part<T>(string view, string path) where T : Component
    {
        // Only the last one or two names are checked. For
        // "textPart/keywordHotText/keywordHotListText2", the match is a component named
        // keywordHotListText2 whose parent is keywordHotText, and textPart is ignored.
        var names = path.Split('/');
        // Passing true to GetComponentsInChildren also returns inactive children, so a hidden text
        // such as the third hot word can still be inspected. The result is null when the view is
        // not active.
        return Active(view)?.GetComponentsInChildren<T>(true).FirstOrDefault(c => c.name == names[names.Length - 1]
            && (names.Length == 1 || c.transform.parent.name == names[names.Length - 2]));
    }

    /// <summary>The gaze click a menu button gets from its interactive item.</summary>
    static void Press(MenuButton button)
    {
        // As in a frame, a fault in the handler is logged and the program goes on.
        try { typeof(MenuButton).GetMethod("HandleSelected", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, null); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        // A condition that never holds turns this into a plain 0.3 second run of the program, so
        // the click's effects (page switches, requests, pop-ups) can happen before the test looks.
        StartedProgram.RunUntil(() => false, 0.3);
    }

    /// <summary>
    /// Matches the request key by prefix, and over everything the program has sent so far. Tests
    /// that need a new request count the matches before and after instead.
    /// </summary>
    bool Requested(string path) => program.Server.Received.Any(r => r.Key.StartsWith(path));

    /// <summary>What the speech recognizer hands the program for a spoken phrase.</summary>
    static void Say(string phrase, ASRService.ASRResultType type = ASRService.ASRResultType.ResultNormal)
    {
        // Waits up to 5 seconds for something to subscribe to OnResult, and fails with "nobody
        // listens" if no page is listening for speech.
        var asr = VRServiceManager.GetASRService();
        Assert.True(StartedProgram.RunUntil(() => asr.OnResult != null, 5), "nobody listens");
        // Calls the subscriber directly with a result of the given type. ResultNormal is the
        // default, and the long-speech test passes ResultPartial.
        asr.OnResult(new ASRService.ASRResult { ResultType = type, ResultString = phrase });
        // Gives the page 0.2 seconds to react to the phrase before the caller checks it.
        StartedProgram.RunUntil(() => false, 0.2);
    }

    /// <summary>
    /// Looked up through the service manager on every use, like Pages.
    /// </summary>
    static LoginService Login => VRServiceManager.GetLoginService();

    /// <summary>
    /// Records the login service's answer as a string, so callers can wait until it is no longer
    /// null and put it in a failure message.
    /// </summary>
    class Reply : LoginService.IRequestCallback
    {
        public string Result;
        public void OnSuccess(object param) { Result = "ok"; }
        /// <summary>
        /// Keeps the return code in the text, so a refusal with code 3 reads "failed 3".
        /// </summary>
        public void OnFailed(int ret, string msg) { Result = "failed " + ret; }
        public void OnNetworkError() { Result = "network"; }
    }

    /// <summary>Signs in through the login service (the login views' own path is a job of its own).</summary>
    static void SignIn(string account = "user01")
    {
        // A new Reply for each call, so an answer from an earlier sign-in cannot satisfy the wait.
        var reply = new Reply();
        Login.LoginByPassword(account, "secret", "", reply);
        // Up to 10 seconds for any answer. The sign-in then also has to show in IsLogin. A
        // "network" or "failed n" answer ends the wait early and appears in the message.
        Assert.True(StartedProgram.RunUntil(() => reply.Result != null, 10) && Login.IsLogin(), "not signed in: " + reply.Result);
    }

    /// <summary>Opens the cashier from My page's VR membership card.</summary>
    static void OpenCashier()
    {
        // My page is opened fresh, so the card belongs to the current user.
        Pages.SwitchToPage(YKPageType.MyPage, null);
        MyPageView page = null;
        // Waits until the view exists and the second card button has its mOnHandleSelected set, so
        // the press below reaches a wired handler.
        Assert.True(StartedProgram.RunUntil(() => (page = Active("YKMyPage")?.GetComponent<MyPageView>()) != null && page.mVrBaseCard.secondButton.mOnHandleSelected != null, 10), "no my page");
        Press(page.mVrBaseCard.secondButton);
    }

    static void SignOut()
    {
        // Returns when nobody is signed in, so finally blocks can call it whether or not the test
        // got as far as signing in.
        if (!Login.IsLogin()) return;
        var reply = new Reply();
        Login.Logout(reply);
        // The logout answer is awaited for up to 10 seconds but not checked.
        StartedProgram.RunUntil(() => reply.Result != null, 10);
    }

    /// <summary>The alert dialog that is up.</summary>
    static CommonDialogAlertBox Alert()
    {
        CommonDialogAlertBox alert = null;
        // Searches all alert boxes and takes the first one that is both marked IsOpen and active
        // in the hierarchy. It fails with "no alert" after 10 seconds.
        Assert.True(StartedProgram.RunUntil(() => (alert = UnityEngine.Object.FindObjectsOfType<CommonDialogAlertBox>().FirstOrDefault(a => a.IsOpen && a.gameObject.activeInHierarchy)) != null, 10), "no alert");
        return alert;
    }

    /// <summary>
    /// Closes the current base page's pop-ups one by one until none is left, then switches to the
    /// main page. The finally blocks use it so the next test starts from the home page.
    /// </summary>
    static void Home()
    {
        while (Pages.GetCurrentBasePage().HasViewPop()) Pages.GetCurrentBasePage().CloseCurrentAndShowNext(false);
        // The switch comes after the pop-ups are closed, and the 0.5 second run lets the main page
        // settle.
        Pages.SwitchToPage(YKPageType.MainPage, null);
        StartedProgram.RunUntil(() => false, 0.5);
    }

    /// <summary>
    /// Search page: hot words come from the server, a final voice result opens the search, and the
    /// phrase lands in the history, which the delete button then empties.
    /// </summary>
    [Fact]
    public void SearchShowsHotWordsTakesAVoiceResultAndKeepsItInHistory()
    {
        try
        {
            Pages.SwitchToPage(YKPageType.SearchPage, null);
            // Waits for the second hot word, "Ocean", to fill in, which shows the hot-word list
            // has arrived.
            Assert.True(StartedProgram.RunUntil(() => Part<Text>("SearchingView", "textPart/keywordHotText/keywordHotListText2")?.text == "Ocean", 10), "no hot words");
            Assert.Equal("Panda", Part<Text>("SearchingView", "textPart/keywordHotText/keywordHotListText1").text);
            // The third slot is inactive, so with this server answer only two hot words show.
            Assert.False(Part<Text>("SearchingView", "textPart/keywordHotText/keywordHotListText3").gameObject.activeSelf);

            Say("Ocean Deep");
            // The result view must be up and an /ivr/search request sent. The view alone could
            // come up without the request.
            Assert.True(StartedProgram.RunUntil(() => Active("SearchResultView") != null && Requested("/ivr/search"), 10), "the voice result opened no search");
            // The searching view is replaced, not covered.
            Assert.Null(Active("SearchingView"));
            Assert.Equal("Ocean Deep", Part<Text>("SearchResultView", "searchTexts/searchResultText").text);

            // Leaving and reopening the search page builds the searching view again, so the
            // history is read anew.
            Home();
            Pages.SwitchToPage(YKPageType.SearchPage, null);
            var view = Active("SearchingView")?.GetComponent<SearchingView>();
            // The view is looked up inside the condition, because the instance may only appear
            // after the switch. The spoken phrase must be the first history entry, and the history
            // text must be enabled.
            Assert.True(StartedProgram.RunUntil(() => (view = Active("SearchingView")?.GetComponent<SearchingView>()) != null
                && view._historyTextList[0].text == "Ocean Deep" && view._historyText.enabled, 10), "the search is not in the history");

            // Pressing _delectHistoryBtn must both disable the history text and leave
            // SearchHistoryStorage empty.
            Press(view._delectHistoryBtn);
            Assert.False(view._historyText.enabled);
            Assert.Empty(SearchHistoryStorage.Inst.FindAll());
        }
        finally { Home(); }
    }

    /// <summary>
    /// My page for a signed-in user: name and UID from the server, the two VR card buttons, and
    /// signing out through the confirmation pop-up.
    /// </summary>
    [Fact]
    public void MyPageShowsTheUserItsCardsLeadOnAndItSignsOut()
    {
        try
        {
            // Signs in the default account "user01", for whom the server answers with the name
            // "Viewer" and UID 10001.
            SignIn();
            Pages.SwitchToPage(YKPageType.MyPage, null);
            MyPageView page = null;
            // The wait ends only once the user name text holds "Viewer", so the user info has
            // reached the page.
            Assert.True(StartedProgram.RunUntil(() => (page = Active("YKMyPage")?.GetComponent<MyPageView>()) != null
                && page.transform.Find("userName")?.GetComponent<Text>().text == "Viewer", 10), "no user on the page");
            Assert.Equal("UID：10001", page.transform.Find("userUID").GetComponent<Text>().text);

            // The activation code needs a bound phone: the user is asked to bind one first.
            Press(page.mVrBaseCard.firstButton);
            // The first card button brings up an alert rather than a code.
            var alert = Alert();
            Assert.Equal("绑定手机号后获取激活码兑换短信", alert.mDialogTips.text);
            // The alert's second button dismisses it without going on.
            Press(alert.mDialogSecondButton.GetComponent<MenuButton>());
            Assert.False(alert.gameObject.activeInHierarchy);

            // Opening the VR membership leads to the cashier, which asks an unbound user to bind a phone.
            Press(page.mVrBaseCard.secondButton);
            launcherTipsVipPayUser user = null;
            Assert.True(StartedProgram.RunUntil(() => (user = UnityEngine.Object.FindObjectsOfType<launcherTipsVipPayUser>().FirstOrDefault(u => u.gameObject.activeInHierarchy)) != null, 10), "no cashier");
            // For this user the cashier shows the Name2 object and hides Name3. A guest sees
            // Name1, and the "buyer" account sees Name3.
            Assert.True(user.launcherTipsVipPayUserName2GameObject.activeSelf);
            Assert.False(user.launcherTipsVipPayUserName3GameObject.activeSelf);
            var frame = UnityEngine.Object.FindObjectsOfType<launcherTipsVipPayFrame>().First(f => f.gameObject.activeInHierarchy);
            // The first pay button of the active frame closes the cashier's user panel and brings
            // up an alert.
            Press(frame.launcherTipsVipPayFramePayBtnBg1MenuButton);
            Assert.False(user.gameObject.activeInHierarchy);
            alert = Alert();
            Assert.Equal("放弃优惠", alert.mDialogSecondText.text);
            // Dismissing through the second button leaves no pop-up on the base page.
            Press(alert.mDialogSecondButton.GetComponent<MenuButton>());
            Assert.False(Pages.GetCurrentBasePage().HasViewPop());

            // Sign out: the confirmation pop-up, then the request.
            Press(page.loginOutButton);
            YKLoginoutView confirm = null;
            // The first active YKLoginoutView is the confirmation.
            Assert.True(StartedProgram.RunUntil(() => (confirm = UnityEngine.Object.FindObjectsOfType<YKLoginoutView>().FirstOrDefault(v => v.gameObject.activeInHierarchy)) != null, 10), "no sign-out pop-up");
            Press(confirm.mConfirmButton);
            // The sign-out takes effect only after the confirm press.
            Assert.True(StartedProgram.RunUntil(() => !Login.IsLogin(), 10), "still signed in");
            // The sign-out must go to the server, not only clear local state.
            Assert.True(Requested("/apis/user/logout"));
            // The pop-up closes after the sign-out.
            Assert.True(StartedProgram.RunUntil(() => !confirm.gameObject.activeInHierarchy, 5));
        }
        finally { SignOut(); Home(); }
    }

    /// <summary>
    /// Downloads page: storage bar text, default and switched tabs, then a task added as from the
    /// play page, selected in edit mode and deleted.
    /// </summary>
    [Fact]
    public void DownloadsShowTheStorageBarSwitchTabsAndDeleteWhatIsSelected()
    {
        try
        {
            Pages.SwitchToPage(YKPageType.DownloadPage, null);
            Assert.True(StartedProgram.RunUntil(() => Active("YKDownload") != null, 10), "the downloads page did not come up");
            // The storage text starts with one fixed fragment and contains another, so the check
            // does not depend on the sizes.
            Assert.StartsWith("可用", Part<Text>("YKDownload", "downloadingTabText/downloadingMemorySizeText").text);
            Assert.Contains("/ 总空间", Part<Text>("YKDownload", "downloadingTabText/downloadingMemorySizeText").text);
            var behaviour = Active("YKDownload").GetComponent<DownloadListViewBehaviour>();
            // The page opens on the downloaded tab, where the empty-list text shows.
            Assert.Equal(DownloadStateType.downloaded, behaviour.selectTab);
            Assert.Equal("快去下载你喜欢的视频吧", Part<Text>("YKDownload", "downloadEditEmpty/downloadingEditEmptyText").text);

            // The MenuButton named downloadingTabDownloadingText under downloadingTabText switches
            // to the downloading tab.
            Press(Part<MenuButton>("YKDownload", "downloadingTabText/downloadingTabDownloadingText"));
            Assert.True(StartedProgram.RunUntil(() => behaviour.selectTab == DownloadStateType.downloading, 5), "the tab did not switch");
            // The downloading tab shows a different empty text.
            Assert.NotEqual("快去下载你喜欢的视频吧", Part<Text>("YKDownload", "downloadEditEmpty/downloadingEditEmptyText").text);
            // The task is added while the page is closed, and the page is opened again below.
            Home();

            // An episode downloading (as the play page's download button adds it) is listed, selected in edit mode and deleted.
            var input = new TryDownloadItemInputData();
            // Asks the proxy for the album (1000101) and episode (1000100) metadata.
            foreach (long id in new[] { 1000101L, 1000100L })
            {
                // Starts at -1, so the wait fails unless the callback reports 0.
                int ret = -1;
                ProxyServer.Inst.PrepareIvrMeta(ProxyServer.Inst.GetToken(), (t, r) => ret = r, id);
                Assert.True(StartedProgram.RunUntil(() => ret == 0, 10), "no meta for " + id);
            }
            // GetIvrMeta reads back what PrepareIvrMeta fetched. The NotNull checks catch metadata
            // that did not arrive.
            input.mAlbumMeta = ProxyServer.Inst.GetIvrMeta(1000101);
            input.mEpisodeMeta = ProxyServer.Inst.GetIvrMeta(1000100);
            Assert.NotNull(input.mAlbumMeta);
            Assert.NotNull(input.mEpisodeMeta);
            input.mUserRealDownloadStreamData.mDefinition = 4;
            VideoDownloadService.VideoDownloadTask added = null;
            // The task comes back through the callback, and the test waits for it.
            YKDownloadTaskManager.GetInstance.AddDownloadTask(input, null, (task, o) => added = task, null);
            Assert.True(StartedProgram.RunUntil(() => added != null, 10), "no task added");

            Pages.SwitchToPage(YKPageType.DownloadPage, null);
            Assert.True(StartedProgram.RunUntil(() => Active("YKDownload") != null, 10), "the downloads page did not come up again");
            behaviour = Active("YKDownload").GetComponent<DownloadListViewBehaviour>();
            // The page data holds the task list the view shows. Exactly one task is expected.
            var data = YkDataManager.GetInstance().GetPageData(YKPageType.DownloadPage) as YKDownloadPageData;
            Assert.Single(data.GetTaskList());
            // Edit, select all, then delete, with each press run for 0.3 seconds.
            Press(behaviour._editButton);
            Assert.True(data.isEditModel);
            Press(behaviour._selectAllButton);
            Press(behaviour._deleteButton);
            var alert = Alert();
            Assert.Equal("确认要删除选中的视频吗?", alert.mDialogTips.text);
            // The first button confirms the deletion.
            Press(alert.mDialogFirstButton.GetComponent<MenuButton>());
            // A null list and an empty list both count as deleted.
            Assert.True(StartedProgram.RunUntil(() => data.GetTaskList() == null || data.GetTaskList().Count == 0, 10), "the task was not deleted");
            VideoDownloadService.VideoDownloadTask[] left = null;
            // Besides the page data, the download service's own task list must end up empty.
            VRServiceManager.GetVideoDownloadService().GetTasks((tasks, o) => left = tasks, null);
            Assert.True(StartedProgram.RunUntil(() => left != null, 10));
            Assert.Empty(left);
            // Deleting also leaves edit mode.
            Assert.False(data.isEditModel);
        }
        finally { Home(); }
    }

    /// <summary>
    /// Sport page: tags and matches appear, and choosing a tag changes the title and asks for that
    /// tag's matches.
    /// </summary>
    [Fact]
    public void SportPageShowsTagsAndMatchesAndFollowsTheChosenTag()
    {
        try
        {
            // A sports card opens the page with its tag id (none here: all matches).
            Pages.SwitchToPage(YKPageType.SportPage, new ViewData(string.Empty));
            // The first active tag item is the one checked and later pressed.
            SportTagsItemView tag = null;
            Assert.True(StartedProgram.RunUntil(() => (tag = UnityEngine.Object.FindObjectsOfType<SportTagsItemView>().FirstOrDefault(t => t.gameObject.activeInHierarchy)) != null, 10), "no sport tags");
            Assert.Equal("Football", tag.transform.Find("sportsTabSeclectedlText").GetComponent<Text>().text);
            // An empty tag id gives the title for all matches.
            Assert.True(StartedProgram.RunUntil(() => Part<Text>("SportStarted", "sportTitle")?.text == "全部赛事", 10), "no title for all matches");
            // A match card with "Home" in its text shows the match list arrived.
            Assert.True(StartedProgram.RunUntil(() => UnityEngine.Object.FindObjectsOfType<SportPreviewItemView>().Any(v => v.gameObject.activeInHierarchy
                && v.transform.Find("sportsTrailNoticeCardText2")?.GetComponent<Text>().text == "Home"), 10), "no match on the page");

            // Counts the /sport/list requests so far, so only a request after the press satisfies
            // the wait below.
            int lists = program.Server.Received.Count(r => r.Key.StartsWith("/sport/list"));
            Press(tag.ImgButton);
            // The title becomes the tag name plus a fixed suffix, for example "Football" gives
            // "Football赛事".
            Assert.True(StartedProgram.RunUntil(() => Part<Text>("SportStarted", "sportTitle")?.text == "Football赛事", 5), "the chosen tag is not the title");
            Assert.True(StartedProgram.RunUntil(() => program.Server.Received.Count(r => r.Key.StartsWith("/sport/list")) > lists, 5), "the tag's matches were not asked for");
        }
        finally { Home(); }
    }

    /// <summary>
    /// Without a network the search page shows an error view whose retry restores it, and signing
    /// out on My page does nothing.
    /// </summary>
    [Fact]
    public void OfflineTheSearchPageOffersARetryAndMyPageKeepsTheUser()
    {
        try
        {
            // The program reads this reachability, so setting it makes the next page see no
            // network.
            Application.internetReachability = NetworkReachability.NotReachable;
            Pages.SwitchToPage(YKPageType.SearchPage, null);
            YkCommonErrorViewBehaviour error = null;
            // The common error view comes up, and the searching view is not shown.
            Assert.True(StartedProgram.RunUntil(() => (error = Active("CommonErrorView")?.GetComponent<YkCommonErrorViewBehaviour>()) != null, 10), "no error view");
            Assert.Null(Active("SearchingView"));
            Assert.Equal("Oops, 当前无网络连接请检查", error.TipsTxt.text);

            // The network is restored before the retry, or the retry would show the error again.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Press(error.RetryMenuButton);
            // After the retry the search view is up and the error view is gone.
            Assert.True(StartedProgram.RunUntil(() => Active("SearchingView") != null && Active("CommonErrorView") == null, 5), "the retry did not bring the search back");
            Home();

            // Signing out needs the network: offline the pop-up does not come and the user stays.
            SignIn();
            Pages.SwitchToPage(YKPageType.MyPage, null);
            MyPageView page = null;
            Assert.True(StartedProgram.RunUntil(() => (page = Active("YKMyPage")?.GetComponent<MyPageView>()) != null, 10), "no my page");
            // Set after My page is already up, so only the sign-out press meets the missing
            // network.
            Application.internetReachability = NetworkReachability.NotReachable;
            Press(page.loginOutButton);
            // A fixed 0.5 second run, because the test checks that nothing happens.
            StartedProgram.RunUntil(() => false, 0.5);
            Assert.False(Pages.GetCurrentBasePage().HasViewPop());
            Assert.True(Login.IsLogin());
        }
        finally
        {
            // The network is restored first, so the logout in SignOut and later tests run with it.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            SignOut();
            Home();
        }
    }

    /// <summary>
    /// Signed out: the history page invites sign-in, and the activation code and cashier ask for a
    /// login.
    /// </summary>
    [Fact]
    public void SignedOutHistoryTheActivationCodeAndTheCashierAskForALogin()
    {
        try
        {
            // Relies on every earlier test having signed out in its finally block.
            Assert.False(Login.IsLogin());
            // A guest's history page is the sign-in invitation, closed back to the home page.
            Pages.SwitchToPage(YKPageType.HistoryPage, null);
            NoLoginhistoryView guest = null;
            // A guest gets NoHistoryView, with no HistoryView beside it.
            Assert.True(StartedProgram.RunUntil(() => (guest = Active("NoHistoryView")?.GetComponent<NoLoginhistoryView>()) != null, 10), "no guest history view");
            Assert.Null(Active("HistoryView"));
            // Its close button goes back to the main page.
            Press(guest._closeBtn);
            Assert.Equal(YKPageType.MainPage, Pages.GetCurrentPageType());

            Pages.SwitchToPage(YKPageType.MyPage, null);
            MyPageView page = null;
            // Waits for the first card button's handler, since that button is pressed next.
            Assert.True(StartedProgram.RunUntil(() => (page = Active("YKMyPage")?.GetComponent<MyPageView>()) != null && page.mVrBaseCard.firstButton.mOnHandleSelected != null, 10), "no my page");

            Press(page.mVrBaseCard.firstButton);
            var alert = Alert();
            // Both texts differ from the signed-in user's, and the first button offers the login.
            Assert.Equal("登录后获取激活码兑换短信", alert.mDialogTips.text);
            Assert.Equal("立即登录", alert.mDialogFirstText.text);
            // Dismissed through the second button, like the bind-phone alert.
            Press(alert.mDialogSecondButton.GetComponent<MenuButton>());

            Press(page.mVrBaseCard.secondButton);
            launcherTipsVipPayUser user = null;
            Assert.True(StartedProgram.RunUntil(() => (user = UnityEngine.Object.FindObjectsOfType<launcherTipsVipPayUser>().FirstOrDefault(u => u.gameObject.activeInHierarchy)) != null, 10), "no cashier");
            // A guest sees Name1, and Name3 stays hidden.
            Assert.True(user.launcherTipsVipPayUserName1GameObject.activeSelf);
            Assert.False(user.launcherTipsVipPayUserName3GameObject.activeSelf);
            Press(UnityEngine.Object.FindObjectsOfType<launcherTipsVipPayFrame>().First(f => f.gameObject.activeInHierarchy).launcherTipsVipPayFramePayBtnBg1MenuButton);
            // The first pay button leads to the same give-up alert as for the signed-in user.
            Assert.Equal("放弃优惠", Alert().mDialogSecondText.text);
        }
        finally { Home(); }
    }

    /// <summary>
    /// The cashier's benefit grids show the right number of items after the rights list shrinks and
    /// grows back.
    /// </summary>
    [Fact]
    public void TheCashiersBenefitsGoBackIntoTheirGridsWhenTheListGrowsAgain()
    {
        // Kept outside the try, so the finally block can put the original lists back.
        DordatorVideo.DynamicqVipRights rights = null;
        System.Collections.Generic.List<DordatorVideo.Rights> vr = null, sport = null;
        try
        {
            SignIn();
            OpenCashier();
            launcherTipsVipPayPower power = null;
            Assert.True(StartedProgram.RunUntil(() => (power = UnityEngine.Object.FindObjectsOfType<launcherTipsVipPayPower>().FirstOrDefault(p => p.gameObject.activeInHierarchy)) != null, 10), "no cashier");
            // The proxy's rights object is changed in place, so its lists must be restored
            // afterwards.
            rights = ProxyServer.Inst.GetVipRights();
            (vr, sport) = (rights.vrvip, rights.sportvip);
            // The list shrinks and grows again, as the server's list may between two shows.
            foreach (int count in new[] { 2, 1, 2 })
            {
                // With count 2 each list holds normal, super, normal, super, which is two per
                // grid. With count 1 it holds one per grid.
                rights.vrvip = rights.sportvip = Enumerable.Range(0, count).SelectMany(i => new[] { "normal", "super" }).Select(t => new DordatorVideo.Rights { type = t }).ToList();
                // Both kinds are applied every round, so all four grids go 2, 1, 2.
                power.SetVipType(CashierCtrl.VipType.VR_VIP);
                power.SetVipType(CashierCtrl.VipType.SPORT_VIP);
            }
            // After the last round each of the four private grids must have exactly 2 active
            // children. An item hidden in the round of 1 has to be shown again.
            foreach (string grid in new[] { "_vrCommonLayout", "_vrSuperLayout", "_sportCommonLayout", "_sportSuperLayout" })
                Assert.Equal(2, ((Component)typeof(launcherTipsVipPayPower).GetField(grid, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(power)).transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        }
        finally
        {
            // Restored only if the rights were fetched before a failure.
            if (rights != null) (rights.vrvip, rights.sportvip) = (vr, sport);
            // Back home before signing out.
            Home(); SignOut();
        }
    }

    /// <summary>
    /// The cashier's SMS purchase sends the request and shows the masked phone, and "paid" rechecks
    /// the user but keeps the dialog when the membership is missing.
    /// </summary>
    [Fact]
    public void TheCashierSendsThePurchaseSmsAndAPaymentNotMadeIsNotTakenForOne()
    {
        try
        {
            // A user of their own: purchase SMS go out at most once a minute per user and kind.
            SignIn("buyer");
            // The cashier opens for the "buyer" account.
            OpenCashier();
            launcherTipsVipPayUser user = null;
            Assert.True(StartedProgram.RunUntil(() => (user = UnityEngine.Object.FindObjectsOfType<launcherTipsVipPayUser>().FirstOrDefault(u => u.gameObject.activeInHierarchy)) != null, 10), "no cashier");
            // For this account the cashier shows Name3.
            Assert.True(user.launcherTipsVipPayUserName3GameObject.activeSelf);

            // The second pay button starts the SMS purchase.
            Press(UnityEngine.Object.FindObjectsOfType<launcherTipsVipPayFrame>().First(f => f.gameObject.activeInHierarchy).launcherTipsVipPayFramePayBtnBg2MenuButton);
            CashierSendSMSDialog sms = null;
            Assert.True(StartedProgram.RunUntil(() => (sms = UnityEngine.Object.FindObjectsOfType<CashierSendSMSDialog>().FirstOrDefault(d => d.gameObject.activeInHierarchy)) != null, 10), "no SMS dialog");
            // The request goes to /ivr/getPayUrlBySms, with a body that starts "type=3&".
            Assert.Contains(program.Server.Received, r => r.Key.StartsWith("/ivr/getPayUrlBySms") && r.Value.StartsWith("type=3&"));
            // The dialog text holds the phone number in the masked form the server gave.
            Assert.Contains("139****0000", sms._contentText.text);

            // "Paid" asks the server for the user again; the membership is not there, so the dialog stays.
            int infos = program.Server.Received.Count(r => r.Key.StartsWith("/apis/user/info"));
            // The "paid" button triggers the user info check.
            Press(sms._payFinishBtn);
            // Only a user info request after the counted ones shows the check ran.
            Assert.True(StartedProgram.RunUntil(() => program.Server.Received.Count(r => r.Key.StartsWith("/apis/user/info")) > infos, 10), "the payment was not checked");
            // Extra 0.5 seconds so the answer is applied before the membership is checked.
            StartedProgram.RunUntil(() => false, 0.5);
            Assert.False(Login.GetPassportUser().IsVRVip());
            // With no VR membership, the dialog stays open.
            Assert.True(sms.gameObject.activeInHierarchy);
        }
        finally { Home(); SignOut(); }
    }

    /// <summary>
    /// Long partial speech: the search keeps the first 16 characters and the title is shortened.
    /// </summary>
    [Fact]
    public void LongSpeechIsCutToSixteenCharactersAndTheTitleShortened()
    {
        try
        {
            Pages.SwitchToPage(YKPageType.SearchPage, null);
            // Waits for the searching view, so the speech reaches it.
            Assert.True(StartedProgram.RunUntil(() => Active("SearchingView") != null, 10), "no search page");
            // Partial results show as they come; once the text passes 16 characters the search runs on the first 16.
            Say("abcdefghijklmnopqrst", ASRService.ASRResultType.ResultPartial);
            // The 20-character partial shows as it came, and no search has started yet.
            Assert.Equal("abcdefghijklmnopqrst", Part<Text>("SearchingView", "textPart/recognitionInputText").text);
            Assert.Null(Active("SearchResultView"));
            Say("abcdefghijklmnopqrstuv", ASRService.ASRResultType.ResultPartial);
            // The 22-character partial starts the search. The title shows "abcdefg", then "...",
            // then "mnop".
            Assert.True(StartedProgram.RunUntil(() => Active("SearchResultView") != null, 10), "no search");
            // A title over 12 characters keeps its first 7 and last 4.
            Assert.Equal("abcdefg...mnop", Part<Text>("SearchResultView", "searchTexts/searchResultText").text);
            // History keeps the 16 characters searched, not the 22 spoken.
            Assert.Equal("abcdefghijklmnop", SearchHistoryStorage.Inst.FindAll()[0].keyword);
        }
        finally
        {
            // Clears the history this test added, so it does not show up in later history checks.
            SearchHistoryStorage.Inst.Clear();
            Home();
        }
    }
}
