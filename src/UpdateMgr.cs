/*
 * Singleton component that calls every delegate added to UpdateCallBackAction once per frame from
 * Unity's Update.
 */
using UnityEngine;
using System;

/// <summary>
/// Update管理器
/// </summary>
public class UpdateMgr : SingletonMono<UpdateMgr>
{

    public System.Action UpdateCallBackAction;
    private void Update()
    {
        if (UpdateCallBackAction != null)
        {
            UpdateCallBackAction();
        }
    }
}
