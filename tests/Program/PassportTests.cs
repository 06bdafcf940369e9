using System;
using System.Collections.Generic;
using System.Linq;
using Passport;
using UnityEngine;
using ValleTra;
using ValleTra.YKUI;
using VRStandardAssets.Menu;
using Xunit;
using static Reply;

/// <summary>Login, VIP state and payment requests, through the login service and the passport user as the program calls them.</summary>
[Collection("Program")]
public class PassportTests
{
    readonly Standin.StandinServer Server;

    /// <summary>
    /// xUnit passes in the collection's shared StartedProgram, so every test here works against the
    /// same running program and the same server.
    /// </summary>
    public PassportTests(StartedProgram program)
    {
        Server = program.Server;
    }

    /// <summary>
    /// Looked up on each use rather than stored, so a test sees whatever service and user the
    /// manager holds at that moment.
    /// </summary>
    static LoginService Login => VRServiceManager.GetLoginService();
    static PassportUser User => Login.GetPassportUser();

    /// <summary>Signs in by password, runs the body and signs out again, as login state is shared by the running program.</summary>
    static void SignedIn(Action body)
    {
        // Code 0 is the success value; the empty third argument means no captcha is sent, as the
        // captcha test's &vcode= body check shows.
        Assert.Equal(0, Wait(cb => Login.LoginByPassword("viewer", "secret", string.Empty, cb)).Code);
        // The body runs inside try so that a failing assertion still signs out and the next test
        // does not start signed in.
        try { body(); }
        finally { LogOut(); }
    }

    static void LogOut()
    {
        Assert.Equal(0, Wait(cb => Login.Logout(cb)).Code);
        // Logout must also clear the login flag, not just return code 0.
        Assert.False(Login.IsLogin());
    }

    [Fact]
    public void PasswordLoginLoadsTheUserAndVipStateAndLogoutEndsIt()
    {
        // Counted before signing in so the logout check below looks only at requests this test
        // made, not at older entries in the shared log.
        int before = Server.Received.Count;
        SignedIn(() =>
        {
            Assert.True(Login.IsLogin());
            Assert.Equal("10001", User.GetUserUid());
            Assert.Equal("Viewer", User.GetUserNickname());
            Assert.Empty(User.GetSportCardList());
            Assert.False(User.IsVRVip());
            // The VIP server answers unpaid unless this test's own call sets a paid VR VIP.
            Server.SetAnswer("/external/vip_users.action", "{\"code\":\"A00000\",\"data\":{\"vip_vr_vinfo\":{\"type\":\"1\",\"status\":\"1\",\"deadline\":{\"t\":1798761600000,\"date\":\"2027-01-01\"}}}}");
            try
            {
                // Refreshing with the current cookie picks up the overridden VIP answer, so the
                // user now reports a valid VR VIP whose deadline falls in 2027.
                Assert.Equal(0, Wait(cb => Login.UpdateUserInfo(Login.GetAuthCookie(), cb)).Code);
                Assert.True(User.IsVRVip());
                Assert.Equal(EnumVipStatus.Valid, User.GetVRVipStatus());
                Assert.Equal(2027, User.GetVRVipDeadline().Year);
            }
            finally { Server.SetAnswer("/external/vip_users.action", null); }
            // With the override cleared, a second refresh gets the default unpaid answer, so the
            // VIP flag follows each refresh instead of staying set.
            Assert.Equal(0, Wait(cb => Login.UpdateUserInfo(Login.GetAuthCookie(), cb)).Code);
            Assert.False(User.IsVRVip());
        });
        Assert.Equal(string.Empty, Login.GetAuthCookie());
        Assert.Contains(Server.Received.Skip(before), r => r.Key.StartsWith("/apis/user/logout.action") && r.Value.Contains("authcookie=standin-cookie"));
    }

    [Fact]
    public void PhoneSmsLoginSignsIn()
    {
        var areas = (DordatorVideo.SupportAreaCode)Wait(cb => Login.GetPhoneArea(cb)).Data;
        Assert.Equal(86, areas.data.hotareas[0].acode);
        Assert.Equal("Terms of use", ((DordatorVideo.DynamicqAgreement)Wait(cb => Login.RegisterProtocol(cb)).Data).data.content);
        // The number is reported as not registered, yet sending the code and logging in with it
        // both succeed.
        Assert.Equal(false, Wait(cb => Login.CheckPhoneRegisted("86", "13800000000", cb)).Data);
        Assert.Equal(0, Wait(cb => Login.GetPhoneVerifyCodei("86", "13800000000", cb)).Code);
        Assert.Equal(0, Wait(cb => Login.LoginByPhone("86", "13800000000", "123456", cb)).Code);
        // LogOut runs only once the phone login has succeeded, so it is never asked to end a
        // session that did not start.
        try { Assert.True(Login.IsLogin()); }
        finally { LogOut(); }
    }

    [Fact]
    public void RenewingTheCookieKeepsTheUserSignedIn()
    {
        SignedIn(() =>
        {
            string old = Login.GetAuthCookie();
            // The renew takes the agent type, the old cookie, the device id and the platform id;
            // the two empty strings go through as given.
            Assert.Equal(0, Wait(cb => User.PrepareAuthcookieRenew(PlatformManager.GetAgentType(), old,
                VRServiceManager.GetSystemInfoService().DeviceId, string.Empty, string.Empty, PlatformManager.GetPTID(), cb)).Code);
            Assert.True(Login.IsLogin());
            Assert.Equal("standin-cookie-renewed", Login.GetAuthCookie());
        });
    }

    /// <summary>
    /// Waits for callbacks that deliver several values: the caller packs them into one T, and null
    /// stands for no answer yet, which is why T must be a class. It fails after 10 seconds of
    /// frames without an answer.
    /// </summary>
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
            // Each call's first argument comes back as the callback's first value, so the tag
            // shows the answer belongs to this call; 7 gives back 7 with result 0 and a count of
            // 0.
            Assert.Equal(new[] { 7, 0, 0 }, Answer<int[]>(a => User.PrepareVrCouponCount(7, (t, ret, count) => a(new[] { (int)t, ret, count }))));
            Assert.Equal(new[] { 8, 1 }, Answer<int[]>(a => User.PreparePayVrCoupon(8, 1000100L, (t, ret) => a(new[] { (int)t, ret }))));
            Assert.Equal(new[] { 9, 0, 0 }, Answer<int[]>(a => User.PrepareSportTicketCount(9, "1000123", (t, ret, count) => a(new[] { (int)t, ret, count }))));
            // Here the tag comes back as a uint, so the expected array holds 10u: boxed elements
            // compare by type as well as value, and a boxed 10 would not match.
            Assert.Equal(new object[] { 10u, 1, "no ticket" }, Answer<object[]>(a => User.PreparePaySportTicket(10, "1000123", (t, ret, msg) => a(new object[] { t, ret, msg }))));
            Assert.Equal(new object[] { 11u, 0, string.Empty }, Answer<object[]>(a => User.PrepareSportConsumeInfo(11, "1000123", (t, ret, info) => a(new object[] { t, ret, info }))));
            // Index 1 holds the result code and index 2 the VideoPurchaseProto carrying the price.
            object[] price = Answer<object[]>(a => User.PrepareVideoPrice(12, "1000100", (t, ret, data) => a(new object[] { t, ret, data })));
            Assert.Equal(0, price[1]);
            Assert.Equal(600, ((DordatorVideo.VideoPurchaseProto)price[2]).price);
            // The billing server answers not bought, unless this test's own call says the title is bought.
            Assert.Equal(new[] { 13, 1 }, Answer<int[]>(a => User.PrepareBatchAuth(13, "1000100", (t, ret) => a(new[] { (int)t, ret }))));
            // With this override the same title is reported as subscribed, so the next call with
            // tag 14 gets result 0 instead of the 1 just above.
            Server.SetAnswer("/services/batchAuth.action", "{\"code\":\"A00000\",\"data\":[{\"aid\":\"1000100\",\"subscribe\":\"1\"}]}");
            try { Assert.Equal(new[] { 14, 0 }, Answer<int[]>(a => User.PrepareBatchAuth(14, "1000100", (t, ret) => a(new[] { (int)t, ret })))); }
            finally { Server.SetAnswer("/services/batchAuth.action", null); }
        });
    }

    /// <summary>A billing reply that lists another title as bought leaves the title asked for unpaid.</summary>
    [Fact]
    public void AReplyListingAnotherTitleDoesNotMakeThisOneBought()
    {
        // The reply lists aid 1000100 as subscribed, but the request asks about 1000101, so the
        // result stays 1.
        Server.SetAnswer("/services/batchAuth.action", "{\"code\":\"A00000\",\"data\":[{\"aid\":\"1000100\",\"subscribe\":\"1\"}]}");
        try { Assert.Equal(new[] { 15, 1 }, Answer<int[]>(a => User.PrepareBatchAuth(15, "1000101", (t, ret) => a(new[] { (int)t, ret })))); }
        finally { Server.SetAnswer("/services/batchAuth.action", null); }
    }

    /// <summary>Waits until a gaze button whose name holds the text is shown.</summary>
    static MenuButton Shown(string name)
    {
        MenuButton button = null;
        // Re-queried every frame, matching by a substring of the name and isActiveAndEnabled, so
        // an inactive button with the same name is skipped; the assignment inside the lambda keeps
        // the match for the return.
        Assert.True(StartedProgram.RunUntil(() => (button = UnityEngine.Object.FindObjectsOfType<MenuButton>().FirstOrDefault(b => b.name.Contains(name) && b.isActiveAndEnabled)) != null, 10), name + " is not shown");
        return button;
    }

    /// <summary>Aims at the shown button and clicks it once, as the gaze raycaster does on a click.</summary>
    static void Click(string name)
    {
        var button = Shown(name);
        // Aiming at the button and running one frame lets the gaze raycaster reach it before the
        // click goes through its VRInteractiveItem, whose Click must return true.
        Physics.aimTarget = button.gameObject;
        EngineLoop.Frame();
        Assert.True(button.GetComponent<VRStandardAssets.Utils.VRInteractiveItem>().Click(), name + " took no click");
    }

    [Fact]
    public void TheVipCashierSendsThePaymentSmsAndTheUserStaysUnpaid()
    {
        SignedIn(() =>
        {
            // Collects every outcome the cashier reports; an empty list at the end means the
            // cashier reported no payment.
            var steps = new List<object>();
            CashierAgent.instance.OpenVipCashier(CashierType.VIP_CASHIER, CashierSMSPara.FC_Type.VIP_PERSONAL_INFO, step => steps.Add(step));
            Click("PayBtnBg2");
            // The SMS request is recognized by its path and a body that starts with type=3 and
            // this cashier's fc value; the single-title cashier below sends type=2 instead.
            Assert.True(StartedProgram.RunUntil(() => Server.Received.Any(r => r.Key.StartsWith("/ivr/getPayUrlBySms") && r.Value.StartsWith("type=3&fc=9a70af51ff8758ec&")), 10), "no SMS request");

            // "I have paid" in the SMS dialog reloads the user, who is still unpaid: no outcome.
            int infoRequests = Server.Received.Count(r => r.Key.StartsWith("/apis/user/info.action"));
            Click("_payFinishBtn");
            // Only a user info request made after the click counts, since the count was taken just
            // before it.
            Assert.True(StartedProgram.RunUntil(() => Server.Received.Count(r => r.Key.StartsWith("/apis/user/info.action")) > infoRequests, 10), "no user check");
            // Another half second of frames gives any late outcome time to arrive before the list
            // is checked for emptiness.
            StartedProgram.RunUntil(() => false, 0.5);
            Assert.Empty(steps);
            Assert.False(User.IsVRVip());

            // Cancelling the SMS dialog goes back to the cashier, which is then closed.
            Click("_cancelBtn");
            // The pay button showing again confirms the cancel went back to the cashier, and
            // closing the current base page leaves no cashier open for later tests.
            Shown("PayBtnBg2");
            YKPageManager.GetInstance().GetCurrentBasePage().CloseCurrentAndShowNext(false);
        });
    }

    [Fact]
    public void TheSingleTitleCashierSendsThePaymentSmsForThePricedTitle()
    {
        SignedIn(() =>
        {
            // As the download page does: the title's price, then the single-title cashier.
            var price = (DordatorVideo.VideoPurchaseProto)Answer<object[]>(a => User.PrepareVideoPrice(31, "1000101", (t, ret, data) => a(new object[] { t, ret, data })))[2];
            var steps = new List<object>();
            // Filled from the price answer the way the download page does it; aid, the product
            // code as pid, and the title reappear in the SMS body checked below.
            var data = new CashierData(step => steps.Add(step), null)
            {
                tp = CashierType.VIDEO_CASHIER, validTime = galriLia.UtilityTools.GetValidTime(price), commonPrice = price.price, vipPrice = price.vipPrice, userPrice = price.userPrice,
                videoname = "Panda Valley", title = "Panda Valley", aid = "1000101", pid = price.productCode,
                fc = CashierSMSPara.FC_Type.VIDEO_DOWNLOAD_SINGLE_BUY,
            };
            CashierAgent.instance.OpenVideoCashier(data);
            Click("sendButton");
            // Compared as the whole body, so any change in field order or in the fields sent fails
            // this check.
            Assert.True(StartedProgram.RunUntil(() => Server.Received.Any(r => r.Key.StartsWith("/ivr/getPayUrlBySms") && r.Value == "type=2&fc=af2b5eb49359e451&aid=1000101&pid=P1&title=Panda Valley"), 10), "no SMS request");
            // "I have paid" asks the billing server, which answers not bought: no outcome.
            int auths = Server.Received.Count(r => r.Key.StartsWith("/services/batchAuth.action"));
            Click("_payFinishBtn");
            // For a single title the paid check goes to the billing server rather than to user
            // info, and its default not-bought answer yields no outcome.
            Assert.True(StartedProgram.RunUntil(() => Server.Received.Count(r => r.Key.StartsWith("/services/batchAuth.action")) > auths, 10), "no buy check");
            StartedProgram.RunUntil(() => false, 0.5);
            Assert.Empty(steps);
            Click("_cancelBtn");
            Shown("sendButton");
            YKPageManager.GetInstance().GetCurrentBasePage().CloseCurrentAndShowNext(false);
        });
    }

    [Fact]
    public void BindingAPhoneSetsUpTheCryptoSendsTheSmsAndBindsWithTheVerifiedSession()
    {
        SignedIn(() =>
        {
            // Nullable, so null means the callback has not fired yet.
            BindPhone.VerifyType? env = null;
            TestLogin.Instance.Is_NeeedEmail((vt, info, toast) => env = vt);
            Assert.True(StartedProgram.RunUntil(() => env != null, 10), "no env check answer");
            Assert.Equal(BindPhone.VerifyType.NONE, env);

            object[] sms = null;
            // The SMS answer comes back as ok true with an empty message.
            TestLogin.Instance.OnGetBindPhone("13900000000", "86", (ok, msg, toast) => sms = new object[] { ok, msg });
            Assert.True(StartedProgram.RunUntil(() => sms != null, 10), "no SMS answer");
            Assert.Equal(new object[] { true, string.Empty }, sms);
            // The device's white box gives no secure value or crypt version here, so the requests go without them.
            Assert.Contains(Server.Received, r => r.Key == "/apis/secure/init_sbox.action" && r.Value.StartsWith("secure=&"));
            Assert.Contains(Server.Received, r => r.Key == "/apis/secure/send_sms.action" && r.Value.StartsWith("cellphoneNumber=13900000000&") && r.Value.Contains("&token=standin-sms-token&"));

            object[] verified = null;
            TestLogin.Instance.OnVerifyPhoneCodeSen("123456", (ok, msg, toast) => verified = new object[] { ok, msg });
            Assert.True(StartedProgram.RunUntil(() => verified != null, 10), "no verify answer");
            Assert.Equal(new object[] { true, string.Empty }, verified);

            object[] bound = null;
            // OnBindPhone is given no number or code, so it runs after the SMS and verify steps,
            // in the order shown here.
            TestLogin.Instance.OnBindPhone((ok, msg, toast) => bound = new object[] { ok, msg });
            Assert.True(StartedProgram.RunUntil(() => bound != null, 10), "no bind answer");
            Assert.Equal(new object[] { true, string.Empty }, bound);
        });
    }

    [Fact]
    public void TheCaptchaImageLoadsAndGoesWithThePasswordLogin()
    {
        // Needs no sign-in; Data is the image's bytes, and the first four ASCII characters GIF8
        // show that a GIF came back.
        var image = Wait(cb => Login.UpdateVCode(cb));
        Assert.Equal(0, image.Code);
        Assert.Equal("GIF8", System.Text.Encoding.ASCII.GetString((byte[])image.Data, 0, 4));
        Assert.Equal(0, Wait(cb => Login.LoginByPassword("viewer", "secret", "x7kq", cb)).Code);
        // The captcha text typed at login goes out as the last field of the login body.
        try { Assert.Contains(Server.Received, r => r.Key == "/apis/reglogin/login.action" && r.Value.EndsWith("&vcode=x7kq")); }
        finally { LogOut(); }
    }

    /// <summary>A password login the passport refuses for want of a captcha reaches the login view's callback as 38, which shows the captcha row.</summary>
    [Fact]
    public void ALoginRefusedForWantOfACaptchaKeepsItsCode()
    {
        var login = Wait(cb => Login.LoginByPassword("guarded", "secret", string.Empty, cb));
        // Built as an object array because Data is an object, so the code and the message are
        // compared together.
        Assert.Equal(new object[] { 38, "enter the captcha" }, new[] { login.Code, login.Data });
        Assert.False(Login.IsLogin());
    }

    [Fact]
    public void RefusedOrUnreachableSignInsReachTheCallbackAndLeaveTheUserSignedOut()
    {
        try
        {
            // A refusal code from the passport arrives as Code 1 with the server's msg as Data;
            // the SMS and phone login refusals below map the same way.
            Server.SetAnswer("/apis/reglogin/login.action", "{\"code\":\"P00117\",\"msg\":\"wrong password\"}");
            var login = Wait(cb => Login.LoginByPassword("viewer", "wrong", string.Empty, cb));
            Assert.Equal(new object[] { 1, "wrong password" }, new[] { login.Code, login.Data });

            Server.SetAnswer("/apis/phone/secure_send_cellphone_authcode.action", "{\"code\":\"P00159\",\"msg\":\"too often\"}");
            var sms = Wait(cb => Login.GetPhoneVerifyCodei("86", "13800000000", cb));
            Assert.Equal(new object[] { 1, "too often" }, new[] { sms.Code, sms.Data });

            Server.SetAnswer("/apis/reglogin/cellphone_authcode_login.action", "{\"code\":\"P00180\",\"msg\":\"wrong code\"}");
            var phone = Wait(cb => Login.LoginByPhone("86", "13800000000", "000000", cb));
            Assert.Equal(new object[] { 1, "wrong code" }, new[] { phone.Code, phone.Data });
            Assert.False(Login.IsLogin());

            // Nothing answers on the server's address: a network error, not a refusal.
            Player.Host.SetSetting("STANDIN_SERVER_URL", "http://127.0.0.1:9");
            // Nothing answers at the address set above, so the failed connection gives Code -2,
            // distinct from a refusal's 1.
            Assert.Equal(-2, Wait(cb => Login.LoginByPassword("viewer", "secret", string.Empty, cb)).Code);
            Assert.False(Login.IsLogin());
        }
        finally
        {
            Player.Host.SetSetting("STANDIN_SERVER_URL", Server.Url);
            Server.SetAnswer("/apis/reglogin/login.action", null);
            Server.SetAnswer("/apis/phone/secure_send_cellphone_authcode.action", null);
            Server.SetAnswer("/apis/reglogin/cellphone_authcode_login.action", null);
        }
    }

    [Fact]
    public void AFailedRefreshKeepsTheSessionButAnExpiredCookieEndsIt()
    {
        SignedIn(() =>
        {
            // Taken before the overrides so that both calls below use the cookie of this session.
            string cookie = Login.GetAuthCookie();
            try
            {
                Server.SetAnswer("/apis/user/info.action", "{\"code\":\"P00001\",\"msg\":\"busy\"}");
                // A busy answer fails the refresh with Code 1 but leaves the session open.
                Assert.Equal(1, Wait(cb => Login.UpdateUserInfo(cookie, cb)).Code);
                Assert.True(Login.IsLogin());

                Server.SetAnswer("/apis/user/authcookie_renew.action", "{\"code\":\"P00001\",\"msg\":\"cookie expired\"}");
                // Only the state after this call is checked, not its result code: a renew refused
                // as expired signs the user out and empties the cookie.
                Wait(cb => User.PrepareAuthcookieRenew(PlatformManager.GetAgentType(), cookie,
                    VRServiceManager.GetSystemInfoService().DeviceId, string.Empty, string.Empty, PlatformManager.GetPTID(), cb));
                Assert.False(Login.IsLogin());
                Assert.Equal(string.Empty, Login.GetAuthCookie());
            }
            finally
            {
                Server.SetAnswer("/apis/user/info.action", null);
                Server.SetAnswer("/apis/user/authcookie_renew.action", null);
            }
        });
    }
}
