/*
 * Runs each step of the account email and phone-binding flow on one shared BindPhone object as a
 * task queued on the Login thread pool, not on the caller. Each method queues a lambda that passes
 * its arguments and the caller's callback to BindPhone, then returns null. Results come back only
 * through that callback.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;
using ValleTra;
using ValleTra.YKUI;

public class TestLogin
{
    /// <summary>
    /// Static and created once, so state set by one request, such as the number stored by
    /// SetBindPhonePara, is seen by every later request.
    /// </summary>
    static public BindPhone bindPhone = new BindPhone();

    static TestLogin testLogin;
    public TestLogin() { }
    /// <summary>
    /// Created lazily on first access and reused afterwards.
    /// </summary>
    public static TestLogin Instance
    {
        get
        {
            if (testLogin == null)
                testLogin = new TestLogin();
            return testLogin;
        }
    }

    public void Is_NeeedEmail(BindPhone.OnEnvComplete tempEmail)
    {
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.Login, (param) => {
            bindPhone.EnvCheck(tempEmail);
            return null;
        }, null, "TestLogin::Is_NeeedEmail", null);
    }

    public void GetEmail(BindPhone.OnVerifyCodeSent tempEmail)
    {
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.Login, (param) => {
            bindPhone.GetMailVerify(tempEmail);
            return null;
        }, null, "TestLogin::GetEmail", null);
    }

    /// <summary>
    /// Email codes and phone codes are both checked through VerifyToken; only the code passed in
    /// differs.
    /// </summary>
    public void OnVerifyEmailCodeSent(string area, BindPhone.OnVerifyResult tempEmail)
    {
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.Login, (param) => {
            bindPhone.VerifyToken(area, tempEmail);
            return null;
        }, null, "TestLogin::OnVerifyEmailCodeSent", null);
    }

    public void OnGetBindPhone(string m_phoneNumber, string m_areaCode, BindPhone.OnVerifyCodeSent tempEmail)
    {
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.Login, (param) => {
            // Sets the number and area code inside the same queued task, right before the SMS
            // request, so the request reads these values and not ones left by an earlier call.
            bindPhone.SetBindPhonePara(m_phoneNumber, m_areaCode);
            bindPhone.GetNewPhoneSMS(tempEmail);
            return null;
        }, null, "TestLogin::OnGetBindPhone", null);
    }

    public void OnVerifyPhoneCodeSen(string sms, BindPhone.OnVerifyResult cb)
    {
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.Login, (param) => {
            bindPhone.VerifyToken(sms, cb);
            return null;
        }, null, "TestLogin::OnVerifyPhoneCodeSen", null);
    }

    public void OnBindPhone(BindPhone.OnBindPhone cb)
    {
        VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.Login, (param) => {
            bindPhone.Bind(cb);
            return null;
        }, null, "TestLogin::OnBindPhone", null);
    }
}
