/*
 * Exercises QYIVGXModule, which holds story variables, against an index that declares a=1, b=3 and
 * c=2. Variables come from a saved last point or from the index. Button show conditions and
 * play-block end switches then read them, and algorithm expressions change them. The helpers adapt
 * JSON through IXVAFENProtocolAdapterCenter and print variables sorted by name, so a whole state
 * compares as one string.
 */
using System.Collections.Generic;
using System.Linq;
using IVG;
using IVG.Protocol;
using IVG.Protocol.Origin;
using Newtonsoft.Json;
using ValleTra;
using Xunit;

/// <summary>The story variables of an interactive video: where they start, the conditions on them and the algorithms that change them.</summary>
public class InteractiveStoryRulesTests
{
    /// <summary>
    /// The p1 end switch lists a false a&gt;5, then a max test that b=3 wins, then a&lt;=5, which
    /// also holds; list order decides the pick.
    /// </summary>
    const string Index = @"{""base"":{""filename"":""100"",""protocolVersion"":""1.15"",""interactMode"":""1""},
        ""globle"":{""varList"":[{""name"":""a"",""initValue"":""1""},{""name"":""b"",""initValue"":""3""},{""name"":""c"",""initValue"":""2""}]},
        ""playBlockList"":[{""blockid"":""p1"",""filename"":""100"",""endAction"":{""actionName"":""CONDITIONSWITCH"",""switchConditionList"":[
            {""expressType"":""condition"",""express"":""a>5"",""nextPlayBlockid"":""p2""},
            {""expressType"":""max"",""express"":""a,b,c"",""expressPara"":""b"",""nextPlayBlockid"":""p3""},
            {""expressType"":""condition"",""express"":""a<=5"",""nextPlayBlockid"":""p4""}]}}],
        ""interactBlockList"":[]}";

    static IXVAFENProtocolIndexFileData AdaptIndex()
    {
        var index = new IXVAFENProtocolIndexFileData();
        Assert.True(new IXVAFENProtocolAdapterCenter().AdaptIndexFile(index, JsonConvert.DeserializeObject<IVGIndexFileData>(Index)));
        return index;
    }

    /// <summary>
    /// Wraps the given condition objects in one button's showConditionList and returns that adapted
    /// button.
    /// </summary>
    static IXVAFENInteractButton Button(string conditions)
    {
        var file = new IXVAFENProtocolInteractFileData();
        string json = @"{""base"":{""interactid"":""i1""},""ctrls"":[],""btns"":[{""id"":""x"",""showConditionList"":[" + conditions + "]}]}";
        Assert.True(new IXVAFENProtocolAdapterCenter().AdaptInteractFile(file, JsonConvert.DeserializeObject<IVGProtocolInteractFileData>(json), "1.15"));
        return file.mButtons[0];
    }

    /// <summary>
    /// Sorting by key makes the text independent of dictionary order, e.g. "a=1,b=3,c=2".
    /// </summary>
    static string Values(QYIVGXModule x) => string.Join(",", x.XValues.OrderBy(p => p.Key).Select(p => p.Key + "=" + p.Value));

    [Fact]
    public void VariablesStartFromTheLastPointAndTheIndexFillsTheRest()
    {
        var x = new QYIVGXModule();
        var lastPoint = new DordatorVideo.InteractiveLastPointInfoProto
        {
            pathData = new DordatorVideo.InteractivePathData { blockId = "b1", globalValues = new Dictionary<string, string> { { "a", "9" }, { "c", "high" } } }
        };
        // Saved values override index values by name: a becomes 9, b keeps 3 from the index, and
        // the non-numeric "high" gives c the value 0.
        x.InitXModuleWithLastPointOrIndexFile(AdaptIndex(), lastPoint);
        Assert.Equal("a=9,b=3,c=0", Values(x));

        // A last point without a block id is not a saved story: the index values stand.
        lastPoint.pathData.blockId = "";
        x.InitXModuleWithLastPointOrIndexFile(AdaptIndex(), lastPoint);
        Assert.Equal("a=1,b=3,c=2", Values(x));
    }

    [Fact]
    public void ConditionsCompareJoinAndPickTheExtremeVariable()
    {
        var x = new QYIVGXModule();
        x.InitXModuleWithLastPointOrIndexFile(AdaptIndex(), null);

        // Spaces around operators and && are accepted: 1<2 and 3>=3 both hold, while b!=3 is false
        // and fails the whole conjunction.
        Assert.True(x.CheckInteractButtonCondition(Button(@"{""expressType"":""condition"",""express"":""a < 2 && b >= 3""}")));
        Assert.False(x.CheckInteractButtonCondition(Button(@"{""expressType"":""condition"",""express"":""a<2&&b!=3""}")));
        // Any one of a button's conditions shows it.
        Assert.True(x.CheckInteractButtonCondition(Button(@"{""expressType"":""condition"",""express"":""a>1""},{""expressType"":""min"",""express"":""a,b,c"",""expressPara"":""a""}")));
        // A max condition holds when expressPara names the largest listed variable; the unknown zz
        // does not stop b=3 from winning. A sum type and a truncated "a>" both count as false.
        Assert.True(x.CheckInteractButtonCondition(Button(@"{""expressType"":""max"",""express"":""a,b,zz"",""expressPara"":""b""}")));
        Assert.False(x.CheckInteractButtonCondition(Button(@"{""expressType"":""max"",""express"":""a,b,c"",""expressPara"":""a""}")));
        Assert.False(x.CheckInteractButtonCondition(Button(@"{""expressType"":""sum"",""express"":""a,b""}")));
        Assert.False(x.CheckInteractButtonCondition(Button(@"{""expressType"":""condition"",""express"":""a>""}")));

        // The play block's end switch takes the first condition that holds, in list order.
        var end = (IXVAFENPlayBlockActionConditionSwitchVideo)AdaptIndex().FindPlayBlock("p1").mActions[0];
        // a>5 is false for a=1 and b is the maximum, so p3 is chosen even though a<=5 also holds.
        Assert.Equal("p3", x.CheckPlayBlockActionCondition(end).nextPlayBlockid);
    }

    [Fact]
    public void AVariableWhoseNameStartsWithAnotherKeepsItsOwnValue()
    {
        var index = new IXVAFENProtocolIndexFileData();
        // Inserts ab=7 before c, so one variable's name is a prefix of another's.
        string json = Index.Replace(@"{""name"":""c""", @"{""name"":""ab"",""initValue"":""7""},{""name"":""c""");
        Assert.True(new IXVAFENProtocolAdapterCenter().AdaptIndexFile(index, JsonConvert.DeserializeObject<IVGIndexFileData>(json)));
        var x = new QYIVGXModule();
        x.InitXModuleWithLastPointOrIndexFile(index, null);

        // ab<10 must read ab as 7 rather than as a followed by b; likewise a=ab+1 yields 8.
        Assert.True(x.CheckInteractButtonCondition(Button(@"{""expressType"":""condition"",""express"":""ab<10""}")));
        var algorithm = new IXVAFENInteractActionAlgorithmX();
        algorithm.mAlgorithmExpList.Add("a=ab+1");
        x.DoAlgorithmAction(algorithm);
        Assert.Equal("a=8,ab=7,b=3,c=2", Values(x));
    }

    [Fact]
    public void AlgorithmsAssignToExistingVariablesOnly()
    {
        var x = new QYIVGXModule();
        x.InitXModuleWithLastPointOrIndexFile(AdaptIndex(), null);
        var algorithm = new IXVAFENInteractActionAlgorithmX();
        // Expressions run in order, each seeing the values the earlier ones left.
        algorithm.mAlgorithmExpList.AddRange(new[] { "b=b-a*(c+2)", "a=b*2-c", "z=1", "c==1", "c=c/0*" });
        x.DoAlgorithmAction(algorithm);

        // b = 3-1*4 = -1; a = (0-1)*2-2 = -4; an unknown variable, "==" and a broken formula change nothing.
        Assert.Equal("a=-4,b=-1,c=2", Values(x));
        // -4 < -1 and -1 < 0, so conditions see the values the algorithm assigned.
        Assert.True(x.CheckInteractButtonCondition(Button(@"{""expressType"":""condition"",""express"":""a<b&&b<0""}")));
    }
}
