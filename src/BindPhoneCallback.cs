/*
 * Adapts the IVerifyAccountManner callbacks to up to three optional delegates given at
 * construction, so a caller can react to verification success, failure and data completion with
 * lambdas; each callback forwards its argument unchanged and does nothing when its delegate is
 * null.
 */
using ValleTra.YKUI;
using static ValleTra.YKUI.VerifyAccountManner;
using System;

public class BindPhoneCallback : IVerifyAccountManner
{
    private Action<object> onLoginSuccessful;
    private Action<object> onLoginFailed;
    private Action<bool> onDateFinish;

    public BindPhoneCallback(Action<object> onSuccessAction = null, Action<object> onFailAction = null, Action<bool> onDateFinish = null)
    {
        onLoginSuccessful = onSuccessAction;
        onLoginFailed = onFailAction;
        this.onDateFinish = onDateFinish;
    }

    public void VerifySuccessful(object param)
    {
        if (onLoginSuccessful != null)
        {
            onLoginSuccessful(param);
        }
    }

    public void VerifyFailed(object param)
    {
        if (onLoginFailed != null)
        {
            onLoginFailed(param);
        }
    }
    /// <summary>
    /// Passes the is_OnError flag to onDateFinish exactly as received.
    /// </summary>
    public void DataFinish(bool is_OnError)
    {
        if (onDateFinish != null)
        {
            onDateFinish(is_OnError);
        }
    }

}
