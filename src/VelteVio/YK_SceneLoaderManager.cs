/*
 * Wraps Unity's SceneManager for two named scenes, mapping DORDATORSceneName values to scene names
 * and loading every scene additively. Awake hooks the scene-loaded, scene-unloaded and
 * active-scene-changed events and publishes the static instance. LoadAndActiveScene either
 * activates a scene that is already loaded or starts a load, recording it in m_curLoadedScene;
 * OnSceneLoaded activates Main once that load arrives. UnLoadScene activates the replacement
 * scene, queues the target in m_unloadQueueScenes and unloads it. For the theater it reports the
 * unload at once instead of unloading. Active-scene changes are broadcast through the message
 * service as home-box and show/hide-theater messages.
 */
using System.Collections.Generic;
using ValleTra;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System;
using brariVio;
using ValleTra.ClientAsset;
namespace VelteVio
{
    /// <summary>
    /// 管理场景 进出影院重载场景 管理AB 管理UnloadAB 释放内存等功能进行自己调用边界的管理
    /// </summary>
    public class YK_SceneLoaderManager : MonoBehaviour
    {

        /// <summary>
        /// Lists the only two managed scenes. There is no entry for None, so FindSceneName maps any
        /// other scene name to None, and indexing this map with None would throw.
        /// </summary>
        private System.Collections.Generic.Dictionary<DORDATORSceneName, string> m_dicScene = new Dictionary<DORDATORSceneName, string>()
        {
            { DORDATORSceneName.Main,"iVALLETRA"},
            {DORDATORSceneName.CinemaTheater,"iDORDATOR_MovieTheater"}
        };
        /// <summary>
        /// Holds scenes that have been asked to unload. If one of them finishes loading while
        /// listed here, OnSceneLoaded unloads it again at once. Entries are removed in
        /// OnSceneLoaded and OnSceneUnloaded.
        /// </summary>
        private List<DORDATORSceneName> m_unloadQueueScenes = new List<DORDATORSceneName>();
        ///设置一个特殊的事件如果用户之前在影院相关判断，那么暂停，其次对于余留的场景里面做相关判断，最好之前执行完该逻辑再去销毁机厅。所以需要定时器判断后面执行。
        ///aop现在不需要，因为后面加一个回调判断下是否unlaod就行操作，能保证唤起时机 。正常卸载操作就行，但后面进行回调判断unload调用执行条件。

        /// <summary>
        /// 静态实例对象
        /// </summary>
        private static YK_SceneLoaderManager instance;

        /// <summary>
        /// 场景加载状态回调
        /// </summary>
        private OnSceneLoadStatus callBackSceneLoaded;
        /// <summary>
        /// 场景释放状态回调
        /// </summary>
        private OnSceneLoadStatus callBackSceneUnLoaded;
        /// <summary>
        /// 激活场景发生变换时的回调
        /// </summary>
        private OnActiveSceneChangedStatus callBackActiveSceneChanged;


        /// <summary>
        /// 当前加载的场景
        /// </summary>
        private DORDATORSceneName m_curLoadedScene = DORDATORSceneName.None;

        /// <summary>
        /// 当前UnLoad场景
        /// </summary>
        private DORDATORSceneName curUnLoadScene;

        public static YK_SceneLoaderManager GetInstance
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// 加载状态回调函数
        /// </summary>
        /// <param name="sceneName">加载的场景</param>
        private delegate void OnSceneLoadStatus(DORDATORSceneName sceneName);
        /// <summary>
        /// 激活场景变化回调函数
        /// </summary>
        /// <param name="preScene">之前的场景</param>
        /// <param name="curScene">现在的场景</param>
        private delegate void OnActiveSceneChangedStatus(DORDATORSceneName preScene, DORDATORSceneName curScene);
        public enum DORDATORSceneName
        {
            None = 0,
            Main = 1,//主界面
            CinemaTheater = 2,//影院模式
        }
        /// <summary>
        /// The SceneManager events are hooked before the instance is published, so the handlers are
        /// in place for any load the instance starts.
        /// </summary>
        public void Awake()
        {
            UnityEngine.SceneManagement.SceneManager.activeSceneChanged += OnActiveSceneChanged;
            UnityEngine.SceneManagement.SceneManager.sceneUnloaded += OnSceneUnloaded;
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
            instance = this;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_sceneManager, "Awake() called.");
        }
        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_sceneManager, string.Format("OnSceneLoaded scene={0},Mode={1},Loaded End SceneTime={2}", scene.name, mode, Time.realtimeSinceStartup));
            // When the loaded scene is queued for unload, it is unloaded straight away with Main
            // activated, the pending load is cleared, and neither the loaded callback nor the
            // activation below runs.
            DORDATORSceneName dordator_sceneName = this.FindSceneName(scene.name);
            //加载完了才卸载的
            if (m_unloadQueueScenes.Contains(dordator_sceneName))
            {
                //释放场景前重置状态，getCurrentScene直接返回sceneName None字符串。触发数据回调
                this.UnLoadScene(dordator_sceneName, DORDATORSceneName.Main);
                // UnLoadScene only adds the name when it is missing, so one Remove here is enough
                // to clear it.
                this.m_unloadQueueScenes.Remove(dordator_sceneName);
                DordatorLog.LogError(YKDebugLogPrefix.s_sceneManager, "Need to unload scene when load over. UnloadQueueScenesCount=" + this.m_unloadQueueScenes.Count);
                // Clearing the pending load here keeps InLoadingScene from staying true for a
                // scene that was thrown away.
                if (this.m_curLoadedScene == dordator_sceneName)
                {
                    this.m_curLoadedScene = YK_SceneLoaderManager.DORDATORSceneName.None;
                }
                return;
            }
            // Runs for every load the queue did not intercept, including scenes outside the map,
            // which are reported as None.
            if (callBackSceneLoaded != null)
            {
                callBackSceneLoaded(dordator_sceneName);
            }
            // Only the pending scene completes the request, and only Main is made active. Example:
            // LoadAndActiveScene(CinemaTheater, true) sets m_curLoadedScene to CinemaTheater; on
            // arrival the callback runs, the field resets to None, and no SetActiveScene call is
            // made.
            if (this.m_curLoadedScene != YK_SceneLoaderManager.DORDATORSceneName.None && dordator_sceneName == this.m_curLoadedScene)
            {
                if (this.m_curLoadedScene == YK_SceneLoaderManager.DORDATORSceneName.Main)
                {
                    UnityEngine.SceneManagement.SceneManager.SetActiveScene(scene);
                }
                this.m_curLoadedScene = YK_SceneLoaderManager.DORDATORSceneName.None;
                DordatorLog.LogInfo(YKDebugLogPrefix.s_sceneManager, "Load over need to Active scene.");
            }
        }
        /// <summary>
        /// 当场景从内存里释放的时候被调用
        /// </summary>
        /// <param name="scene">场景</param>
        private void OnSceneUnloaded(Scene scene)
        {
            //取消卸载的前置可取消权利 优先级高于卸载操作
            if (m_unloadQueueScenes.Contains(curUnLoadScene))
            {
                // Uses curUnLoadScene rather than the unloaded scene's own name to pick the queue
                // entry to drop.
                m_unloadQueueScenes.Remove(curUnLoadScene);
            }

            // Passes the real scene name, so the unload callback receives None for scenes outside
            // the map.
            OnSceneUnloadedOver(scene.name);
        }

        /// <summary>
        /// This also runs straight from UnLoadScene for the theater, so it must not rely on a real
        /// unload having happened. It reports through callBackSceneUnLoaded.
        /// </summary>
        private void OnSceneUnloadedOver(string unloadsceneName)
        {
            // The reset happens before the callback, so the callback already sees no pending
            // unload and LoadAndActiveScene can load that scene again.
            curUnLoadScene = DORDATORSceneName.None;
            DORDATORSceneName dordator_sceneName = this.FindSceneName(unloadsceneName);
            if (callBackSceneUnLoaded != null)
            {
                callBackSceneUnLoaded(dordator_sceneName);
            }

        }

        /// <summary>
        /// Reverse lookup over the map using an exact, case-sensitive name comparison; it returns
        /// None when nothing matches.
        /// </summary>
        private DORDATORSceneName FindSceneName(string name)
        {
            DORDATORSceneName dordator_sceneName = DORDATORSceneName.None;
            foreach (KeyValuePair<DORDATORSceneName, string> keyValuePair in this.m_dicScene)
            {
                if (keyValuePair.Value.Equals(name))
                {
                    dordator_sceneName = keyValuePair.Key;
                    break;
                }
            }
            return dordator_sceneName;
        }

        /// <summary>
        /// 当前激活主场景变化的时候被调用
        /// </summary>
        /// <param name="preScene">更改前的激活场景信息</param>
        /// <param name="curScene">更改后的激活场景信息</param>
        private void OnActiveSceneChanged(Scene preScene, Scene curScene)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_sceneManager, string.Format("OnActiveSceneChanged preScene={0},curScene={1}", preScene.name, curScene.name));
            DORDATORSceneName dordator_preSceneName = this.FindSceneName(preScene.name);
            DORDATORSceneName dordator_curSceneName = this.FindSceneName(curScene.name);
            // Entering Main asks for the home box to be shown.
            if (dordator_curSceneName == DORDATORSceneName.Main)
            {

                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnShowHomeBox, true);
            }
            // Entering the theater sends the show-theater and video-info messages. Any other
            // active scene, None included, sends HideTheater instead.
            if (dordator_curSceneName == DORDATORSceneName.CinemaTheater)
            {
                //进入影院后的逻辑 如果展开了要收缩homeBox
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.ShowTheater, null);
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.DORDATORVideoInfoChanged, new Eppy.EppyTuple<VideoInfoStatus, object>(VideoInfoStatus._2dTheaterEnter, null));
                DordatorLog.LogInfo(YKDebugLogPrefix.s_sceneManager, "OnActiveSceneChanged Theater");//视觉隐藏了 会viswchange会回调的

            }
            else
            {
                VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.HideTheater, null);
            }
            // The callback receives the mapped enum names, so scenes outside the map arrive as
            // None.
            if (callBackActiveSceneChanged != null)
            {
                callBackActiveSceneChanged(dordator_preSceneName, dordator_curSceneName);
            }
        }


        /// <summary>
        /// 获取当前的激活场景
        /// </summary>
        public Scene GetCurrentActiveScene()
        {
            return UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        }

        /// <summary>
        /// 获取当前已加载的场景
        /// </summary>
        public Scene[] GetCurrentScenes()
        {
            int sceneCount = UnityEngine.SceneManagement.SceneManager.sceneCount;
            Scene[] res = new Scene[sceneCount];
            for (int i = 0; i < sceneCount; i++)
            {
                res[i] = UnityEngine.SceneManagement.SceneManager.GetSceneAt(i);
            }
            return res;
        }
        /// <summary>
        /// 检测场景是否已经被加载
        /// </summary>
        public bool CheckSceneLoaded(DORDATORSceneName sceneName)
        {
            // This guard is needed because m_dicScene has no None key and its indexer would throw.
            if (sceneName == DORDATORSceneName.None)
            {
                return false;
            }
            // Scenes are matched by name only, so any loaded scene that has this name counts.
            string innerSceneName = m_dicScene[sceneName];
            Scene[] currentScenes = GetCurrentScenes();
            foreach (var scene in currentScenes)
            {
                if (innerSceneName.Equals(scene.name))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 请求加载的场景
        /// </summary>
        public DORDATORSceneName CurLoadedScene
        {
            get
            {
                return this.m_curLoadedScene;
            }
        }

        /// <summary>
        /// 是否正在加在场景
        /// </summary>
        public bool InLoadingScene
        {
            get
            {
                return this.m_curLoadedScene != YK_SceneLoaderManager.DORDATORSceneName.None;
            }
        }

        /// <summary>
        /// 加载场景并激活场景
        /// </summary>
        /// <param name="newScene">新加载场景的位置信息</param>
        /// <param name="async">是否异步加载</param>
        public bool LoadAndActiveScene(DORDATORSceneName newScene, bool async)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_sceneManager, string.Format("LoadAndActiveScene() Load Scene={0},Start Time={1}", newScene.ToString(), Time.realtimeSinceStartup));
            // A scene whose unload is still pending is refused, and the method returns false.
            if (this.curUnLoadScene == newScene)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_sceneManager, "CurUnLoadScene == newScene can't load current unload scene:" + newScene);
                return false;
            }
            if (this.m_dicScene.ContainsKey(newScene))
            {
                string sceneName = this.m_dicScene[newScene];
                bool sceneLoaded = this.CheckSceneLoaded(newScene);
                // When the scene is already loaded, m_curLoadedScene is left alone, so
                // InLoadingScene does not change.
                if (sceneLoaded)
                {
                    //已经被激活了
                    if (this.GetCurrentActiveScene().name.Equals(sceneName))
                    {
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_sceneManager, "Has loaded scene just active scene=" + sceneName);
                        if (callBackActiveSceneChanged != null)
                        {
                            // No real switch happens, so the callback gets the same scene as both
                            // the previous and the current one.
                            callBackActiveSceneChanged(newScene, newScene);
                        }
                    }
                    else
                    {
                        int sceneCount = UnityEngine.SceneManagement.SceneManager.sceneCount;
                        for (int i = 0; i < sceneCount; i++)
                        {
                            //激活
                            Scene scene = UnityEngine.SceneManagement.SceneManager.GetSceneAt(i);
                            if (scene.name.Equals(sceneName))
                            {
                                // SetActiveScene raises activeSceneChanged, which leads to
                                // OnActiveSceneChanged and its messages.
                                UnityEngine.SceneManagement.SceneManager.SetActiveScene(scene);
                                break;
                            }

                        }
                    }
                    return true;
                }
                else
                {
                    // Recorded before the load starts so that OnSceneLoaded can recognise this
                    // scene as the requested one.
                    this.m_curLoadedScene = newScene;
                    //竟然还有同步
                    if (async)
                    {
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_sceneManager, "Start To Load Scene Async Time=" + Time.realtimeSinceStartup);
                        // The async operation is not kept; completion is seen only through the
                        // sceneLoaded event.
                        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
                    }
                    else
                    {
                        // Even the non-async LoadScene finishes on a later frame, so activation
                        // still happens in OnSceneLoaded and not here.
                        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
                    }
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_sceneManager, "Loaded scene and active scene:" + newScene);
                    //需要一步加载场景这个逻辑
                    return true;
                }
            }
            // Reached only for names missing from the map, such as None.
            DordatorLog.LogInfo(YKDebugLogPrefix.s_sceneManager, "LoadAndActiveScene() can't find scene:" + newScene);
            return false;
        }

        /// <summary>
        /// 释放指定场景资源(卸载)不销毁
        /// </summary>
        /// <param name="name">卸载场景的名称</param>
        /// <param name="activeScene">卸载后激活的场景名称</param>
        public void UnLoadScene(DORDATORSceneName name, DORDATORSceneName activeScene)
        {
            // The replacement scene is activated first, so the scene being unloaded is not the
            // active one. If the replacement is not loaded, nothing is activated.
            if (this.m_dicScene.ContainsKey(activeScene))
            {
                string sceneName = this.m_dicScene[activeScene];
                Scene[] currentScenes = this.GetCurrentScenes();
                for (int i = 0; i < currentScenes.Length; i++)
                {
                    if (currentScenes[i].name.Equals(sceneName))
                    {
                        UnityEngine.SceneManagement.SceneManager.SetActiveScene(currentScenes[i]);
                        break;
                    }
                }
            }
            if (this.m_dicScene.ContainsKey(name))
            {
                string sceneName = this.m_dicScene[name];
                bool sceneLoaded = this.CheckSceneLoaded(name);
                if (sceneLoaded)
                {
                    // Keeps the queue free of duplicates, so the single Remove calls elsewhere are
                    // enough.
                    if (!this.m_unloadQueueScenes.Contains(name))
                    {
                        this.m_unloadQueueScenes.Add(name);
                    }
                    this.curUnLoadScene = name;
                    // No unload is issued for the theater. The scene stays loaded, so
                    // CheckSceneLoaded still reports it and a later LoadAndActiveScene only
                    // reactivates it. curUnLoadScene is reset synchronously, and the queue entry
                    // stays in place.
                    if (curUnLoadScene == DORDATORSceneName.CinemaTheater)
                    {
                        OnSceneUnloadedOver(sceneName);
                        //还原输出。
                        VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.HideTheater, null);
                    }
                    else
                    {
                        // Other scenes are unloaded asynchronously. Completion arrives through
                        // OnSceneUnloaded, which clears the queue entry and curUnLoadScene.
                        UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(sceneName);
                    }
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_sceneManager, "UnLoad scene:" + name);
                }
                else
                {
                    // A scene that is not loaded is neither queued nor recorded in curUnLoadScene.
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_sceneManager, "Scene not loaded:" + name);
                }
            }
        }
    }
}
