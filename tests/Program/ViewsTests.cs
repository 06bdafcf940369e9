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

[Collection("Program")]
public class ViewsTests
{
    readonly StartedProgram program;

    public ViewsTests(StartedProgram program)
    {
        this.program = program;
    }

    static YKPageManager Pages => YKPageManager.GetInstance();

    /// <summary>The active object of that name (a view root is named after its view type).</summary>
    static GameObject Active(string name) =>
        UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name && g.activeInHierarchy);

    static T Part<T>(string view, string path) where T : Component => Active(view)?.transform.Find(path)?.GetComponent<T>();

    /// <summary>The gaze click a menu button gets from its interactive item.</summary>
    static void Press(MenuButton button)
    {
        typeof(MenuButton).GetMethod("HandleSelected", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, null);
        StartedProgram.RunUntil(() => false, 0.3);
    }

    bool Requested(string path) => program.Server.Requests.Any(r => r.StartsWith(path));

    /// <summary>What the speech recognizer hands the program for a spoken phrase.</summary>
    static void Say(string phrase)
    {
        var asr = typeof(YKPageManager).Assembly.GetType("ValleTra.VRServiceManager").GetMethod("GetASRService").Invoke(null, null);
        var type = asr.GetType().Assembly.GetType("ValleTra.ASRService+ASRResult");
        object result = Activator.CreateInstance(type);
        type.GetField("ResultType").SetValue(result, Enum.Parse(type.GetField("ResultType").FieldType, "ResultNormal"));
        type.GetField("ResultString").SetValue(result, phrase);
        var onResult = asr.GetType().GetField("OnResult");
        Assert.True(StartedProgram.RunUntil(() => onResult.GetValue(asr) != null, 5), "nobody listens");
        ((Delegate)onResult.GetValue(asr)).DynamicInvoke(result);
    }

    static void Home()
    {
        Pages.SwitchToPage(YKPageType.MainPage, null);
        StartedProgram.RunUntil(() => false, 0.5);
    }

    [Fact]
    public void SearchShowsHotWordsTakesAVoiceResultAndKeepsItInHistory()
    {
        try
        {
            Pages.SwitchToPage(YKPageType.SearchPage, null);
            Assert.True(StartedProgram.RunUntil(() => Part<Text>("SearchingView", "textPart/keywordHotText/keywordHotListText2")?.text == "Ocean", 10), "no hot words");
            Assert.Equal("Panda", Part<Text>("SearchingView", "textPart/keywordHotText/keywordHotListText1").text);
            Assert.False(Part<Text>("SearchingView", "textPart/keywordHotText/keywordHotListText3").gameObject.activeSelf);

            Say("Ocean Deep");
            Assert.True(StartedProgram.RunUntil(() => Active("SearchResultView") != null && Requested("/ivr/search"), 10), "the voice result opened no search");
            Assert.Null(Active("SearchingView"));
            Assert.Equal("Ocean Deep", Part<Text>("SearchResultView", "searchTexts/searchResultText").text);

            Home();
            Pages.SwitchToPage(YKPageType.SearchPage, null);
            var view = Active("SearchingView")?.GetComponent<SearchingView>();
            Assert.True(StartedProgram.RunUntil(() => (view = Active("SearchingView")?.GetComponent<SearchingView>()) != null
                && view._historyTextList[0].text == "Ocean Deep" && view._historyText.enabled, 10), "the search is not in the history");

            Press(view._delectHistoryBtn);
            Assert.False(view._historyText.enabled);
            Assert.Empty(SearchHistoryStorage.Inst.FindAll());
        }
        finally { Home(); }
    }
}
