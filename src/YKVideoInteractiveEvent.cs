using System;
using System.Collections.Generic;
using IVG;
using IVG.Protocol;
using UnityEngine;

/// <summary>
/// 视频交互类委托和事件设置
/// </summary>
public class YkVideoInteractiveEvent
{
    /// <summary>
    /// 显示交互事件
    /// </summary>
    public static Action<IVGInteractExecuter, List<IXVAFENInteractButton>, List<IXVAFENProtocolBaseInteractCtrl>> ShowInteractive;
}
