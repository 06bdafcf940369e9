using UnityEngine;
using ValleTra;
using ValleTra.YKUI;
using Xunit;

[Collection("Program")]
public class StartTests
{
    [Fact]
    public void TheSplashEndsOnTheHomePage()
    {
        Assert.Null(GameObject.Find("StartUpLOGO"));
        Assert.Equal(YKPageType.MainPage, YKPageManager.GetInstance().GetCurrentPageType());
    }
}
