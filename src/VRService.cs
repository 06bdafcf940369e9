/*
 * Abstract base for services that are set up through Initialize and torn down through
 * Uninitialize, both returning an int. Subclasses set mIsInitialized, which IsInitialized reports.
 */
using UnityEngine;

public abstract class VRService
{
    #region public_define
    public class Status
    {
        public const int Succeeded = 0;
        public const int Failed = 1;
        public const int Processing = 2;
    }
    #endregion

    #region public_interface
    /// <summary>
    /// param:服务的初始化参数。
    /// 如果为null则使用默认参数，否则将其转换为各自服务中定义的实际类型进行相应初始化
    /// </summary>
    public abstract int Initialize(object param);

    /// <summary>
    /// 服务的反初始化方法
    /// </summary>
    /// <returns></returns>
    public abstract int Uninitialize();

    public bool IsInitialized { get { return mIsInitialized; } }
    #endregion

    #region private_member
    protected bool mIsInitialized = false;
    #endregion
}
