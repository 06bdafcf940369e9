/*
 * Covers StrExpressionCalculator's arithmetic and how IXVAFENProtocolAdapterCenter adapts a
 * protocol 1.15 interact file, parsed with Newtonsoft.Json, into buttons and actions. JSON string
 * fields such as "true" and "2.5" must come out as bool and float.
 */
using IVG;
using IVG.Protocol;
using IVG.Protocol.Origin;
using Newtonsoft.Json;
using Xunit;

public class InteractiveExpressionTests
{
    [Fact]
    public void AlgorithmExpressionsFollowOperatorPrecedence()
    {
        var calc = new StrExpressionCalculator();
        // 1-2*3+4 is -1 only if * binds tighter; 8/2/2 is 2 only if division groups left to right,
        // since 8/(2/2) would be 8.
        Assert.Equal("-1", calc.Parse("1-2*3+4"));
        Assert.Equal("2", calc.Parse("8/2/2"));
        Assert.Equal("14", calc.Parse("2*(3+4)"));
    }

    [Fact]
    public void InteractFileKeepsTheDefaultButtonAndTheConditionSwitchOffset()
    {
        string json = @"{""base"":{""interactid"":""i1""},""ctrls"":[],""btns"":[
            {""id"":""b1"",""isDefaultSelect"":""false""},
            {""id"":""b2"",""isDefaultSelect"":""true"",""actionList"":[{""actionName"":""CONDITIONSWITCH"",""actionPara"":{""switchConditionList"":[
                {""express"":""x>1"",""switchOffset"":""2.5"",""nextPlayBlockid"":""p2"",""nextPlayTime"":""3""}]}}]}]}";
        var file = new IXVAFENProtocolInteractFileData();
        Assert.True(new IXVAFENProtocolAdapterCenter().AdaptInteractFile(file, JsonConvert.DeserializeObject<IVGProtocolInteractFileData>(json), "1.15"));

        Assert.False(file.mButtons[0].mIsDefault);
        Assert.True(file.mButtons[1].mIsDefault);
        // CONDITIONSWITCH adapts to a condition-switch action whose first condition keeps
        // switchOffset and nextPlayTime as floats.
        var condition = ((IXVAFENInteractActionConditionSwitch)file.mButtons[1].mActions[0]).mConditionList[0];
        Assert.Equal(2.5f, condition.mSwitchOffSet);
        Assert.Equal(3f, condition.mNextPlayTime);
    }
}
