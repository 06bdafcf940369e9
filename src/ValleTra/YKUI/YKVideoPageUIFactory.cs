/*
 * Keeps one registry of video page panels keyed by VideoUIType, reached through the lazily created
 * Ins instance. AddVideoUI registers a panel once and resets it, and GetVideoUI fetches it later.
 * ReturnVideoConsole shuts a console down and parks it, inactive, under the disabled layer.
 */
using System.Collections.Generic;
using UnityEngine;
using ValleTra.VideoModule;
namespace ValleTra.YKUI
{
    /*
    *重构播放UI 
    */
    public class YKVideoPageUIFactory
    {
        public enum VideoUIType
        {
            None = 0,
            Loading = 1,
            Tips = 2,
            /// <summary>
            /// Values from Dialog onward are implicit and continue from 2, so Dialog is 3 and
            /// PanoramaConsole is 6. Inserting a member shifts the int keys of every later member.
            /// </summary>
            Dialog,

            LanlarioConsole,
            NormalConsole,
            PanoramaConsole,
        }

        static YKVideoPageUIFactory instance;
        public static YKVideoPageUIFactory Ins
        {
            get
            {
                if (instance == null)
                {
                    // The constructor is public, so an instance made with new has its own empty
                    // registry, separate from the one behind Ins.
                    instance = new YKVideoPageUIFactory();
                }
                return instance;
            }
        }

        public YKVideoPageUIFactory()
        {
 
        }

        Dictionary<int, IVideoUIPanelBase> m_videoPlayUI = new Dictionary<int, IVideoUIPanelBase>();

        public IVideoUIPanelBase GetVideoUI(YKVideoPageUIFactory.VideoUIType type)
        {
            IVideoUIPanelBase getUI = null;
            // A type that was never added logs an error and returns null, so callers must handle a
            // null panel.
            if (m_videoPlayUI.ContainsKey((int)type))
            {
                getUI = m_videoPlayUI[(int)type];
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorUIFactory, "GetVideoUI success type=" + type.ToString());  
                return getUI;
            }
            DordatorLog.LogError(YKDebugLogPrefix.s_refactorUIFactory, "GetVideoUI fail type=" + type.ToString(),false);  
            return getUI;
        }

        public void AddVideoUI(VideoUIType uiType, IVideoUIPanelBase ui)
        {
            // A duplicate type or a null panel is rejected with an error log, so the first
            // registration for a type stays. A panel is reset only when it is actually stored.
            if (m_videoPlayUI.ContainsKey((int)uiType) || ui == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_refactorUIFactory, "Fatal Error Add Video Play UI fail type=" + uiType.ToString(),false);  
                return;
            }
            ui.Reset();//创建时重置
            m_videoPlayUI[(int)uiType] = ui;
        }

        /*
        *收回控制台
        */
        public void ReturnVideoConsole(YKBaseVideoConsole console)
        {
            if (console != null)
            {
                console.ShutDown();
                // Passing true keeps the console's world transform while it moves under the
                // disabled layer, before it is deactivated; a null console is ignored.
                console.gameObject.transform.SetParent(YKRootReference.Ins.disableLayer, true);
                YKViewHelper.SetActiveUseChangeLayer(console.gameObject, false);
            }
        }

    }
}
