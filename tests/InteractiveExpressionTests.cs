using IVG;
using Xunit;

public class InteractiveExpressionTests
{
    [Fact]
    public void AlgorithmExpressionsFollowOperatorPrecedence()
    {
        var calc = new StrExpressionCalculator();
        Assert.Equal("-1", calc.Parse("1-2*3+4"));
        Assert.Equal("2", calc.Parse("8/2/2"));
        Assert.Equal("14", calc.Parse("2*(3+4)"));
    }
}
