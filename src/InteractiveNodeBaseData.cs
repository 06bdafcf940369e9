using IVG;
using IVG.Protocol;
using System.Collections.Generic;

/// <summary>
/// 交互视频相关的数据结构
/// </summary>
public class InterBaseData
{
    /// <summary>
    /// Decides which panel YkVideoInteractiveVideo shows or hides.
    /// </summary>
    public IVGUIStyle Style; //当前UI的样式
    public IVGInteractExecuter Executer; //交互执行器
    /// <summary>
    /// The multi-view panel treats Buttons[0] as its toggle image and removes it from this list.
    /// </summary>
    public List<IXVAFENInteractButton> Buttons; //按钮的数据
    public List<IXVAFENProtocolBaseInteractCtrl> Ctrls;//控制插件的数据

    public IXVAFENIndexInteractBlock CurInteractBlock; //当前播放的block
    public string mLocalpath; // 本地ROOT文件夹
}

/// <summary>
/// 剧情点击数据结构
/// </summary>
public class PlotNormalData : InterBaseData
{
    public string Title;
}

/// <summary>
/// 探索点击数据结构
/// </summary>
public class ExploreNormalData : InterBaseData {
    public string Title;
    public string Pic;
}
