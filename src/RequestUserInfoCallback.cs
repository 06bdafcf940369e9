/*
 * Adapts IRequestCallback to three optional delegates given at construction, forwarding success
 * data, the failure code with its message, and network errors; any callback whose delegate was
 * left null returns without doing anything.
 */
using System;
using ValleTra.YKUI;
using static ValleTra.LoginService;

public class RequestUserInfoCallback : IRequestCallback
{
    private Action<object> onSuccessAction;
    private Action<int, string> onFailAction;
    private Action onNetworkErrorAction;

    public RequestUserInfoCallback(Action<object> onSuccessAction = null, Action<int, string> onFailAction = null,
        Action onNetworkErrorAction = null)
    {
        this.onSuccessAction = onSuccessAction;
        this.onFailAction = onFailAction;
        this.onNetworkErrorAction = onNetworkErrorAction;
    }

    public void OnSuccess(object param)
    {
        if (onSuccessAction != null)
        {
            // The success delegate receives the param passed to OnSuccess.
            onSuccessAction(param);

        }
    }

    /// <summary>
    /// ret and msg reach onFailAction unchanged and in the same order.
    /// </summary>
    public void OnFailed(int ret, string msg)
    {
        if (onFailAction != null)
        {
            onFailAction(ret, msg);
        }
    }

    public void OnNetworkError()
    {
        if (onNetworkErrorAction != null)
        {
            onNetworkErrorAction();
        }
    }

}
