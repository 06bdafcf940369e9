/*
 * Pins the code string CashierSMSPara.GetFC returns for each of four FC_Type values, so changing
 * any of those mappings fails the test.
 */
using Xunit;

public class CashierSmsCodeTests
{
    [Fact]
    public void EveryPurchaseSpotGetsItsSmsCode()
    {
        Assert.Equal("9a70af51ff8758ec", CashierSMSPara.GetFC(CashierSMSPara.FC_Type.VIP_PERSONAL_INFO));
        Assert.Equal("b06ee71bd1c98602", CashierSMSPara.GetFC(CashierSMSPara.FC_Type.VIP_VIDEO_SCENE));
        Assert.Equal("947038f63caab656", CashierSMSPara.GetFC(CashierSMSPara.FC_Type.VIDEO_PLAY_BRAND));
        Assert.Equal("af2b5eb49359e451", CashierSMSPara.GetFC(CashierSMSPara.FC_Type.VIDEO_DOWNLOAD_SINGLE_BUY));
    }
}
