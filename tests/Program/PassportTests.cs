using System;
using System.Collections.Generic;
using System.Linq;
using Passport;
using UnityEngine;
using ValleTra;
using ValleTra.YKUI;
using VRStandardAssets.Menu;
using Xunit;

/// <summary>Login, VIP state and payment requests, through the login service and the passport user as the program calls them.</summary>
[Collection("Program")]
public class PassportTests
{
    class Callback : LoginService.IRequestCallback
    {
        public bool Done;
        public int Code = -1;
        public object Param;
        public void OnSuccess(object param) { Param = param; Code = 0; Done = true; }
        public void OnFailed(int ret, string msg) { Param = msg; Code = ret; Done = true; }
        public void OnNetworkError() { Code = -2; Done = true; }
    }

    readonly Standin.StandinServer Server;

    public PassportTests(StartedProgram program)
    {
        Server = program.Server;
    }

    static LoginService Login => VRServiceManager.GetLoginService();
    static PassportUser User => Login.GetPassportUser();

    static Callback Wait(Action<Callback> start)
    {
        var cb = new Callback();
        start(cb);
        Assert.True(StartedProgram.RunUntil(() => cb.Done, 10), "no answer");
        return cb;
    }

    /// <summary>Signs in by password, runs the body and signs out again, as login state is shared by the running program.</summary>
    static void SignedIn(Action body)
    {
        Assert.Equal(0, Wait(cb => Login.LoginByPassword("viewer", "secret", string.Empty, cb)).Code);
        try { body(); }
        finally { LogOut(); }
    }

    static void LogOut()
    {
        Assert.Equal(0, Wait(cb => Login.Logout(cb)).Code);
        Assert.False(Login.IsLogin());
    }

    [Fact]
    public void PasswordLoginLoadsTheUserAndVipStateAndLogoutEndsIt()
    {
        SignedIn(() =>
        {
            Assert.True(Login.IsLogin());
            Assert.Equal("10001", User.GetUserUid());
            Assert.Equal("Viewer", User.GetUserNickname());
            Assert.Equal(0, Wait(cb => Login.UpdateUserInfo(Login.GetAuthCookie(), cb)).Code);
            Assert.False(User.IsVRVip());
        });
        Assert.Equal(string.Empty, Login.GetAuthCookie());
        Assert.Contains(Server.Received, r => r.Key.StartsWith("/apis/user/logout.action") && r.Value.Contains("authcookie=standin-cookie"));
    }

    [Fact]
    public void PhoneSmsLoginSignsIn()
    {
        Assert.Equal(0, Wait(cb => Login.GetPhoneVerifyCodei("86", "13800000000", cb)).Code);
        Assert.Equal(0, Wait(cb => Login.LoginByPhone("86", "13800000000", "123456", cb)).Code);
        try { Assert.True(Login.IsLogin()); }
        finally { LogOut(); }
    }

    [Fact]
    public void RenewingTheCookieKeepsTheUserSignedIn()
    {
        SignedIn(() =>
        {
            string old = Login.GetAuthCookie();
            Assert.Equal(0, Wait(cb => User.PrepareAuthcookieRenew(PlatformManager.GetAgentType(), old,
                VRServiceManager.GetSystemInfoService().DeviceId, string.Empty, string.Empty, PlatformManager.GetPTID(), cb)).Code);
            Assert.True(Login.IsLogin());
            Assert.Equal("standin-cookie-renewed", Login.GetAuthCookie());
        });
    }

    static T Answer<T>(Action<Action<T>> start) where T : class
    {
        T got = null;
        start(v => got = v);
        Assert.True(StartedProgram.RunUntil(() => got != null, 10), "no answer");
        return got;
    }

    [Fact]
    public void CouponsTicketsPriceAndAuthAnswerUnpaid()
    {
        SignedIn(() =>
        {
            Assert.Equal(new[] { 7, 0, 0 }, Answer<int[]>(a => User.PrepareVrCouponCount(7, (t, ret, count) => a(new[] { (int)t, ret, count }))));
            Assert.Equal(new[] { 8, 1 }, Answer<int[]>(a => User.PreparePayVrCoupon(8, 1000100L, (t, ret) => a(new[] { (int)t, ret }))));
            Assert.Equal(new[] { 9, 0, 0 }, Answer<int[]>(a => User.PrepareSportTicketCount(9, "1000123", (t, ret, count) => a(new[] { (int)t, ret, count }))));
            Assert.Equal(new object[] { 10u, 1, "no ticket" }, Answer<object[]>(a => User.PreparePaySportTicket(10, "1000123", (t, ret, msg) => a(new object[] { t, ret, msg }))));
            Assert.Equal(new object[] { 11u, 0, string.Empty }, Answer<object[]>(a => User.PrepareSportConsumeInfo(11, "1000123", (t, ret, info) => a(new object[] { t, ret, info }))));
            object[] price = Answer<object[]>(a => User.PrepareVideoPrice(12, "1000100", (t, ret, data) => a(new object[] { t, ret, data })));
            Assert.Equal(0, price[1]);
            Assert.Equal(600, ((DordatorVideo.VideoPurchaseProto)price[2]).price);
            Assert.Equal(new[] { 13, 0 }, Answer<int[]>(a => User.PrepareBatchAuth(13, "1000100", (t, ret) => a(new[] { (int)t, ret }))));
        });
    }

    [Fact]
    public void TheVipCashierSendsThePaymentSmsAndTheUserStaysUnpaid()
    {
        SignedIn(() =>
        {
            var page = YKPageManager.GetInstance().GetCurrentBasePage();
            CashierAgent.instance.OpenVipCashier(CashierType.VIP_CASHIER, CashierSMSPara.FC_Type.VIP_PERSONAL_INFO, step => { });
            Assert.True(StartedProgram.RunUntil(() => UnityEngine.Object.FindObjectsOfType<MenuButton>().Any(b => b.name.Contains("PayBtnBg2") && b.isActiveAndEnabled), 10), "the cashier did not open");
            // The cashier's pay button asks the agent for the purchase SMS.
            int[] sent = null;
            CashierAgent.instance.PrepareSendSmsForOpenVrVip(21, CashierSMSPara.GetFC(CashierSMSPara.FC_Type.VIP_PERSONAL_INFO), (t, ret) => sent = new[] { (int)t, ret });
            Assert.True(StartedProgram.RunUntil(() => sent != null, 10), "no SMS answer");
            Assert.Equal(new[] { 21, 0 }, sent);
            Assert.Contains(Server.Received, r => r.Key.StartsWith("/ivr/getPayUrlBySms") && r.Value.StartsWith("type=3&fc=9a70af51ff8758ec&"));
            Assert.False(User.IsVRVip());
            page.CloseCurrentAndShowNext(false);
        });
    }
}
