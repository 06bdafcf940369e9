using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ValleTra;
using ValleTra.YKUI;
using VRStandardAssets.Utils;
using Xunit;
using static ValleTra.DordatorVideo;

/// <summary>Pages, views, pop-ups, dialogs, toasts, the spinner and gaze input, driven as a person does (gaze, trigger, back key).</summary>
[Collection("Program")]
public class PagesTests
{
    const string WidgetLayer = "3DPart/WorldspaceUIAlignCanvas/WorldspaceUI/UIWidgetLayer/";

    readonly StartedProgram program;

    public PagesTests(StartedProgram program)
    {
        this.program = program;
        // The home page's views finish loading after the page itself is up.
        Assert.True(StartedProgram.RunUntil(() => Status(YKViewType.ScrollView) == ViewStatus.Show && Status(YKViewType.PageTitle) == ViewStatus.Show));
    }

    static YKPageManager Pages => YKPageManager.GetInstance();
    static YKPageType Current => Pages.GetCurrentPageType();
    static ViewStatus Status(YKViewType view) => YKViewManager.GetInstance().GetYKView(view).ViewStatus;

    /// <summary>Switches as the program's buttons do and waits until the page's views have loaded.</summary>
    static void Open(YKPageType page, ViewData data = null)
    {
        Pages.SwitchToPage(page, data);
        Assert.True(StartedProgram.RunUntil(() => System.Enum.GetValues(typeof(YKViewType)).Cast<YKViewType>()
            .All(v => YKViewManager.GetInstance().GetYKView(v)?.ViewStatus != ViewStatus.Creating), 10));
    }

    static void GameSeconds(float seconds)
    {
        for (float t = 0; t < seconds; t += 1f / 60f) EngineLoop.Frame();
    }

    static void Frames(double seconds) => StartedProgram.RunUntil(() => false, seconds);

    static void Press(System.Action down, System.Action up)
    {
        down();
        EngineLoop.Frame();
        up();
        EngineLoop.Frame();
    }

    static void Back() => Press(() => Input.SetKey(KeyCode.Escape, true), () => Input.SetKey(KeyCode.Escape, false));

    static void GazeClick(GameObject target)
    {
        Physics.aimTarget = target;
        Frames(0.1);
        Press(() => Input.SetButton("Fire1", true), () => Input.SetButton("Fire1", false));
        Physics.aimTarget = null;
    }

    static GameObject Find(string path) => Player.Host.FindPath(path);

    static List<PsPage> NavList()
    {
        bool done = false;
        ProxyServer.Inst.PrepareNavList(ProxyServer.Inst.GetToken(), (token, error) => done = true);
        Assert.True(StartedProgram.RunUntil(() => done, 10));
        return ProxyServer.Inst.GetNavList();
    }

    static ToastView Toasts => GameObject.Find("toast").GetComponentInChildren<ToastView>();

    /// <summary>Waits until no toast shows (a showing one would queue the next).</summary>
    static void NoToast() => Assert.True(StartedProgram.RunUntil(() => Toasts._backgroundCanvasGroup.alpha == 0f, 12));

    [Fact]
    public void BackClosesTheTopPageAndOnTheHomePageAsksOnceMoreBeforeQuitting()
    {
        var channels = new ViewData(NavList());
        Open(YKPageType.HistoryPage);
        Open(YKPageType.HallSelectPage, channels);
        Assert.Equal(YKPageType.HallSelectPage, Current);
        Assert.Equal(ViewStatus.Hide, Status(YKViewType.ScrollView));
        Assert.Equal(ViewStatus.Hide, Status(YKViewType.NoHistoryView));

        Back();
        Assert.Equal(YKPageType.HistoryPage, Current);
        Assert.Equal(ViewStatus.Destroy, Status(YKViewType.HallAllSelect));
        Assert.Equal(ViewStatus.Show, Status(YKViewType.NoHistoryView));

        // Switching to a page already on the stack closes every page above it.
        Open(YKPageType.HallSelectPage, channels);
        Open(YKPageType.MainPage);
        Assert.Equal(YKPageType.MainPage, Current);
        Assert.Equal(ViewStatus.Show, Status(YKViewType.ScrollView));
        Assert.Equal(ViewStatus.Destroy, Status(YKViewType.HallAllSelect));
        Assert.Equal(ViewStatus.Destroy, Status(YKViewType.NoHistoryView));

        NoToast();
        Back();
        Frames(0.7);
        Assert.Equal(YKPageType.MainPage, Current);
        Assert.False(EngineLoop.HasQuit);
        Assert.Equal("再按一次退出", Toasts._toastText.text);

        // Once the 4 s window has passed, the next back asks again instead of quitting.
        Frames(4.3);
        Back();
        Frames(0.2);
        Assert.False(EngineLoop.HasQuit);
        Frames(4.3);
    }

    [Fact]
    public void TheHomeTitleBarShowsTheSignInStateAndItsButtons()
    {
        // Other tests may have signed in: the bar shows whichever state the login service holds.
        Open(YKPageType.HistoryPage);
        Back();
        var title = Find(WidgetLayer + "PageTitle").GetComponent<PageTitleView>();
        bool signedIn = VRServiceManager.GetLoginService().IsLogin();
        Assert.Equal(!signedIn, title._signInIcon.gameObject.activeInHierarchy);
        Assert.Equal(signedIn, title._userIcon.gameObject.activeInHierarchy);
        Assert.All(new[] { title._searchButton, title._historyButton, title._downloadButton, title._loginButton },
            b => Assert.True(b.isActiveAndEnabled));
    }

    [Fact]
    public void PopUpsShowOneAtATimeAndBackOrTheirButtonClosesThem()
    {
        Open(YKPageType.HistoryPage);
        var answers = new List<object>();
        YKViewHelper.ShowCommonAlert(o => answers.Add(o), "Delete all?", "Delete", "Cancel");
        YKViewHelper.ShowCommonAlert(o => answers.Add(o), "Really?", "Yes", "No");
        CommonDialogAlertBox Shown() => YKRootReference.Ins.popLayer.GetComponentsInChildren<CommonDialogAlertBox>().LastOrDefault(b => b.IsOpen && b.mDialogTips.text != "");
        Assert.True(StartedProgram.RunUntil(() => Shown() != null, 5));
        Assert.Equal("Delete all?", Shown().mDialogTips.text);
        Assert.True(YKRootReference.Ins.layerMask.enabled);

        // Back closes the pop-up (answering no), keeps the page and brings the queued one.
        Back();
        Assert.Equal(YKPageType.HistoryPage, Current);
        Assert.Equal(new object[] { false }, answers);
        Assert.Equal("Really?", Shown().mDialogTips.text);

        GazeClick(Shown().mDialogFirstButton);
        Assert.Equal(new object[] { false, true }, answers);
        Assert.False(Pages.GetCurrentBasePage().HasViewPop());
        Assert.False(YKRootReference.Ins.layerMask.enabled);

        Back();
        Assert.Equal(YKPageType.MainPage, Current);
    }

    [Fact]
    public void ThePromoPopUpShowsTheServersCardAndItsCloseButtonClosesIt()
    {
        // The home carousel opens it with this list once its cards are in.
        bool done = false;
        ProxyServer.Inst.PrepareHuDongYingXiaoWeiYunYingTanChuang(ProxyServer.Inst.GetToken(), (token, error) => done = true);
        Assert.True(StartedProgram.RunUntil(() => done, 10));
        Assert.True(ProxyServer.Inst.GetHuDongYingXiaoWeiYunYingTanChuang(out var promos));
        Pages.GetCurrentBasePage().ShowPopView(YKPopViewType.YKOperation, new PopViewData(null, promos));

        RawImage Card() => YKRootReference.Ins.popLayer.GetComponentsInChildren<OperateDecorateCtrl>()
            .Select(c => c.transform.Find("mCardImage").GetComponent<RawImage>()).FirstOrDefault(i => i.texture != null);
        Assert.True(StartedProgram.RunUntil(() => Card() != null, 10));
        Assert.Equal(64, Card().texture.width); // the server's card picture

        GazeClick(YKRootReference.Ins.popLayer.GetComponentInChildren<OperationView>().closeButton.gameObject);
        Assert.False(Pages.GetCurrentBasePage().HasViewPop());
        Assert.Empty(YKRootReference.Ins.popLayer.GetComponentsInChildren<OperationView>());
        Assert.Equal(YKPageType.MainPage, Current);
    }

    [Fact]
    public void TheDialogShowsItsTextAndBackClosesItWithoutLeavingThePage()
    {
        Open(YKPageType.HistoryPage);
        bool ok = false;
        var dialogs = ScriptManager.GetInstance().DialogBoxController;
        dialogs.ShowNewAlertBox(true, "A new version is out", "Later", () => ok = true, string.Empty, null);
        var box = YKRootReference.Ins.dialogLayer.GetComponentsInChildren<CommonDialogAlertBox>().Single();
        Assert.True(dialogs.AlertVisiable);
        Assert.Equal("A new version is out", box.mDialogTips.text);
        Assert.Equal("Later", box.mDialogFirstText.text);
        Assert.False(box.mDialogSecondButton.activeSelf);

        Back();
        Assert.False(dialogs.AlertVisiable);
        Assert.False(box.gameObject.activeInHierarchy);
        Assert.Equal(YKPageType.HistoryPage, Current);

        dialogs.ShowNewAlertBox(true, "A new version is out", "Later", () => ok = true, string.Empty, null);
        GazeClick(box.mDialogFirstButton);
        Assert.True(ok);

        dialogs.ShowNewAlertBox(false);
        Back();
        Assert.Equal(YKPageType.MainPage, Current);
    }

    [Fact]
    public void TheLoadingSpinnerShowsAfterItsDelayAndHoldsGazeInputMeanwhile()
    {
        var opening = ScriptManager.GetInstance().OpeningController;
        var spinner = Find("HVRLayoutCore/CamCtr/LeftCamera/VRCameraUI").transform.Find("loading").gameObject;
        var gaze = ScriptManager.GetInstance().MainCameraVrEyeRaycaster;

        opening.StartLoadingAnimation(false);
        Assert.False(spinner.activeSelf);
        Assert.False(gaze.EnableInput);
        Assert.True(StartedProgram.RunUntil(() => spinner.activeSelf, 2));

        opening.StopLoadingAnimation();
        Assert.False(spinner.activeSelf);
        Assert.True(gaze.EnableInput);
    }

    [Fact]
    public void TheSandTableHoldsATilePerChannelAndItsMenuButtonOpensAllChannelsWhoseExitGoesBack()
    {
        // The home page's data hands the nav list to the sand table when it arrives.
        var pages = NavList();
        SandBoxManager.GetInstance.InitSandMenus(pages);
        Assert.True(pages.Count >= 2); // a channel whose model is missing would leave the list
        var floor = Find("DiMian(Clone)");
        var tiles = floor.transform.Find("m_Transparent").GetComponentsInChildren<SandBoxMenuEx>();
        Assert.Equal(pages.Select(p => p.Id()), tiles.Select(t => t.pageId));
        Assert.Equal(Enumerable.Range(0, pages.Count), tiles.Select(t => t.menuIndex));

        GazeClick(floor.transform.Find("mMenuButton").gameObject);
        Assert.Equal(YKPageType.HallSelectPage, Current);
        Assert.True(StartedProgram.RunUntil(() => Status(YKViewType.HallAllSelect) == ViewStatus.Show, 10));
        var items = Find(WidgetLayer + "HallAllSelect").GetComponentsInChildren<HallPrefabItem>();
        Assert.Equal(16, items.Length);
        Assert.Equal(pages.Select(p => p.Name()), items.Take(pages.Count).Select(i => i.mName.text));
        Assert.All(items.Skip(pages.Count), i => Assert.Equal("", i.mName.text));

        GazeClick(Find(WidgetLayer + "HallAllSelect/exitButton"));
        Assert.Equal(YKPageType.MainPage, Current);
        Assert.Equal(ViewStatus.Destroy, Status(YKViewType.HallAllSelect));
    }

    [Fact]
    public void HallModelRequestsMadeBeforeTheConfigOrDuringALoadAreEachAnsweredWithEveryModel()
    {
        var loader = new ValleTra.ClientAsset.DORDATORSportHallLoader();
        loader.InitDORDATORSportLogoLoader((ValleTra.ClientAsset.DORDATORClientAssetManager)ScriptManager.GetInstance().ResMgr);
        var counts = new[] { -1, -1, -1 };
        loader.LoadHallModule(models => counts[0] = models.Count);
        loader.LoadHallModule(models => counts[1] = models.Count);
        loader.GetHallConfig();
        Assert.True(StartedProgram.RunUntil(() => loader.mhallConfig != null, 5));
        loader.LoadHallModule(models => counts[2] = models.Count); // the models are still loading
        Assert.True(StartedProgram.RunUntil(() => counts.All(c => c == 2), 5), string.Join(" ", counts));
    }

    /// <summary>
    /// A home card page takes its module's layout from the pool by the config's asset name: the title bar shows the
    /// channel and the card, and a dislike of the card sends the feedback.
    /// </summary>
    [Fact]
    public void AHomeCardPageShowsItsModuleAndTakesADislike()
    {
        PsPage page = NavList()[0];
        // The carousel shows once the nav list is there; its items are a blank prefab's children, made here on first use.
        var carousel = ((YKBaseView)YKViewManager.GetInstance().GetYKView(YKViewType.ScrollView)).viewGameobject;
        carousel.SetActive(true);
        var item = carousel.transform.Find("item").GetComponent<Scroll3DItem>();
        try
        {
            bool ready = false;
            item.InitItem(() => ready = true);
            Assert.True(StartedProgram.RunUntil(() => ready, 5));
            item.SetScrollData(page, Scroll3DItem.NodeType.Main);
            var texts = Find(WidgetLayer + "PageTitle").GetComponentsInChildren<Text>();
            Assert.True(StartedProgram.RunUntil(() => texts.Any(t => t.text == "Recommended"), 10), "the card's page did not show");
            Assert.Contains(texts, t => t.text == page.Name());

            // The title bar's dislike hands the carousel's main item the card's feedback info.
            item.Dislike(TitleModuleBiInfo.Create(1234, "rec", new[] { 1000100L }, null));
            Assert.True(StartedProgram.RunUntil(() => program.Server.Received.Any(r => r.Key.StartsWith("/bi/feedback") && r.Value.Contains("entityIds=1000100")), 5));
        }
        finally
        {
            // The dislike dropped the card from the cached page: it is fetched again next time.
            ProxyServer.Inst.GetNavPage(page.Id())._cachedTime = System.DateTime.MinValue;
            Object.Destroy(item.gameObject);
            carousel.SetActive(false);
        }
    }

    /// <summary>A purchase alert's page grows its background only by the text's height above the one-line minimum.</summary>
    [Fact]
    public void AOneLineAuthAlertKeepsItsBackgroundSize()
    {
        var root = new GameObject("page");
        root.SetActive(false);
        var page = root.AddComponent<AuthenTicationDialogAlertBoxOneBtn>();
        page.DescText = new GameObject("desc", typeof(Text)).GetComponent<Text>();
        page.BgRectTransform = new GameObject("bg", typeof(RectTransform)).GetComponent<RectTransform>();
        page.BgRectTransform.sizeDelta = new Vector2(400, 100);
        root.SetActive(true);
        try
        {
            page.DescText.rectTransform.sizeDelta = new Vector2(300, page._descTextHeightMin);
            page.ShowAlertBox("Buy this title?");
            Assert.Equal(new Vector2(400, 100), page.BgRectTransform.sizeDelta);
        }
        finally { Object.Destroy(root); }
    }

    /// <summary>A bounded carousel's move tells each item, before it moves, the slot it leaves.</summary>
    [Fact]
    public void ABoundedCarouselTellsEachItemTheSlotItLeaves()
    {
        var root = Object.Instantiate(Resources.Load<GameObject>("boundedCarousel"));
        var types = new[] { Scroll3DItem.NodeType.Second, Scroll3DItem.NodeType.Main, Scroll3DItem.NodeType.Hide };
        for (int i = 0; i < types.Length; i++)
            root.transform.Find("item" + i).GetComponent<Scroll3DItem>()._nodeType = types[i];
        var view = root.AddComponent<Scroll3DWidgetSingleView>();
        var left = new List<Scroll3DItem.NodeType>();
        view._onPreSelectItem = (item, from, to, index) => left.Add(from);
        try
        {
            view.ResetTotalNum(3);
            view.QuickScrollByOffsetIndex(1);
            Assert.Equal(types, left);
            Frames(0.6);
        }
        finally { Object.Destroy(root); }
    }

    /// <summary>A carousel that supports only horizontal sliding still moves sideways (here by the side menu's jump).</summary>
    [Fact]
    public void AHorizontalOnlyCarouselStillMovesSideways()
    {
        // One card between the two edge colliders, as the carousel's prefab holds them.
        var root = new GameObject("carousel");
        new GameObject("item", typeof(Scroll3DItem)).transform.SetParent(root.transform);
        var edges = new GameObject("colliderGroup").transform;
        edges.SetParent(root.transform);
        foreach (string edge in new[] { "leftCollider", "rightCollider" })
            new GameObject(edge, typeof(VRInteractiveItem), typeof(BoxCollider)).transform.SetParent(edges);
        var view = root.AddComponent<Scroll3DWidgetSingleView>();
        try
        {
            view.SupportDir = SlideDirection.Horizon;
            view.ResetTotalNum(3);
            view.QuickScrollByOffsetIndex(1);
            Assert.Equal(1, view.DataIndex);
            Frames(0.6);
        }
        finally { Object.Destroy(root); }
    }

    /// <summary>
    /// The unbounded carousel: a jump of zero stays put, a jump moves all items one slot at once and tells each the
    /// slot it leaves, and a reset in mid-move leaves it free to move again.
    /// </summary>
    [Fact]
    public void TheUnboundedCarouselMovesItsItemsTogether()
    {
        var root = Object.Instantiate(Resources.Load<GameObject>("unboundedCarousel"));
        var types = new[] { Scroll3DItem.NodeType.Second, Scroll3DItem.NodeType.Main, Scroll3DItem.NodeType.Hide };
        var items = types.Select((type, i) =>
        {
            var item = root.transform.Find("item" + i).GetComponent<Scroll3DItem>();
            item.transform.position = new Vector3(i, 0, 0);
            item._nodeType = type;
            return item.transform;
        }).ToArray();
        var view = root.AddComponent<Scroll3DWidgetView>();
        var left = new List<Scroll3DItem.NodeType>();
        view._onPreSelectItem = (item, from, to, index) => left.Add(from);
        view._onSelectItem = (item, from, to, index) => { };
        void Jump(int offset, params float[] xs)
        {
            view.QuickScrollByOffsetIndex(offset);
            GameSeconds(0.6f);
            Assert.Equal(xs, items.Select(t => t.position.x));
            Frames(0.6); // the move's end timer
        }
        try
        {
            Jump(0, 0, 1, 2);
            Jump(2, 2, 0, 1);
            Assert.Equal(types, left);
            view.QuickScrollByOffsetIndex(1);
            view.ResetView();
            Jump(1, 2, 0, 1);
        }
        finally { Object.Destroy(root); }
    }

    // Rules the jobs rest on.

    [Fact]
    public void OpeningTheTopPageAgainAddsNoEntryAndAnUnknownPageIsRefused()
    {
        Open(YKPageType.HistoryPage);
        Open(YKPageType.HistoryPage);
        Assert.Null(Pages.SwitchToPage(YKPageType.None, null));
        Assert.Equal(YKPageType.HistoryPage, Current);
        Assert.Equal(ViewStatus.Show, Status(YKViewType.NoHistoryView));

        Back();
        Assert.Equal(YKPageType.MainPage, Current);
        Assert.Equal(ViewStatus.Show, Status(YKViewType.PageTitle));
    }

    [Fact]
    public void ToastsWaitTheirTurnAndAToastForAnotherPageIsDropped()
    {
        var view = Toasts;
        NoToast();

        new Toast().Show("Saved");
        new Toast().Show("Deleted");
        new Toast(YKPageType.MyPage).Show("Signed in");
        GameSeconds(1);
        Assert.Equal("Saved", view._toastText.text);
        Assert.Equal(1f, view._backgroundCanvasGroup.alpha);

        // The first closes itself after its 4 s, then the queued one shows; the other page's never does.
        Assert.True(StartedProgram.RunUntil(() => view._toastText.text != "Saved", 8));
        Assert.Equal("Deleted", view._toastText.text);
    }
}
