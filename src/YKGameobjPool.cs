/*
 * Keeps a per-name pool of module instances under this object and hides the idle ones by moving
 * them to UnVisibleLayer, not by deactivating them. PreLoadModule asks the resource manager for
 * every module prefab in an asset bundle. Each load callback stores its prefab, and the callback
 * that brings the loaded count up to the module count fills each list with instantiateNum copies
 * and then fires _loadFinish. SpawnGameObject takes an instance out and switches it to the UI
 * layer. DespawnGameObject reparents it, resets it and hides it again. Instances of module10009
 * also get their CommonModuleCtrl OnInit on spawn and OnEnd on despawn, with the controller cached
 * in _ManagePoolDict.
 */
using System.Collections.Generic;
using ValleTra;
using UnityEngine;
using DG.Tweening;
using ValleTra.YKUI;
using ValleTra.YKUI.Module;
public class YKGameobjPool : MonoBehaviour {

    /// <summary>
    /// 字典模拟列表,k是gameobjec的name，t是gameobjec
    /// </summary>
    private Dictionary<string, List<GameObject>> _GameObjectPoolDict = null;
    /// <summary>
    /// Holds the loaded prefab for each module name. GetObject instantiates from it when that
    /// name's instance list is empty.
    /// </summary>
    private Dictionary<string, Object> _ObjectPoolDict = null;
    /// <summary>
    /// Caches each object's CommonModuleCtrl so GetComponent runs only the first time
    /// InitManagePool or EndManagePool sees that object. Entries are never removed here.
    /// </summary>
    private Dictionary<GameObject, CommonModuleCtrl> _ManagePoolDict = null;

    private bool hasInit = false;
    public OnPreLoadFinish _loadFinish;
    /// <summary>
    /// Set by PreLoadModule to the number of module names. CheckGameObjectPoolInitOver compares the
    /// loaded prefab count against it to detect the last load.
    /// </summary>
    private int moduleCount;
    public delegate void OnPreLoadFinish();
    /// <summary>
    /// Awake and PreLoadModule both call this, and hasInit makes only the first call create the
    /// dictionaries. That way PreLoadModule still works if it runs before Awake.
    /// </summary>
    private void InitNow()
    {
        if (hasInit)
        {
            return;
        }
        hasInit = true;
        _GameObjectPoolDict = new Dictionary<string, List<GameObject>>();
        _ObjectPoolDict = new Dictionary<string, Object>();
        _ManagePoolDict = new Dictionary<GameObject, CommonModuleCtrl>();

    }
    void Awake()
    {
        InitNow();
    }

    /// <summary>
    /// Called after every prefab load, but it does work only when the last prefab arrives. For
    /// example, with 3 modules and instantiateNum 2, the first two callbacks do nothing and the
    /// third creates 6 instances, 2 per prefab, before firing _loadFinish.
    /// </summary>
    private void CheckGameObjectPoolInitOver(int instantiateNum)
    {
        if (_ObjectPoolDict.Count == moduleCount)
        {
            //做初始化GameObject的操作
            foreach (KeyValuePair<string, Object> kvp in _ObjectPoolDict)
            {
                for (int j = 0; j < instantiateNum; j++)
                {
                    GameObject instance = Instantiate(kvp.Value) as GameObject;
                    var trans = instance.transform;
                    // Pooled copies sit at this object's local origin with unit scale. Moving the
                    // whole hierarchy to UnVisibleLayer is how the pool hides them, and GetObject
                    // moves them back to UI.
                    trans.SetParent(transform);
                    trans.localPosition = Vector3.zero;
                    trans.localScale = Vector3.one;
                    trans.localRotation = Quaternion.identity;
                    YKViewHelper.SetLayerRecursively(instance, "UnVisibleLayer");
                    _GameObjectPoolDict[kvp.Key].Add(instance);
                }
            }
            if (_loadFinish != null)
            {
                _loadFinish();
            }
            
        }

    }

    /// <summary>
    /// 加载好所有的预制物，用于一开始缓冲预制物，用于程序加载场景  abName:我们要加载的ab的名字，instantiateNum:每种类型我们实例化的个数
    /// </summary>
    public void PreLoadModule(string abName, int instantiateNum = 1)
    {
        InitNow();

        // Loads are issued per name, so callbacks may complete in any order. Each lambda captures
        // its own loop-local name, so each prefab is stored under the name it was requested with.
        string[] modulePrefabNames = WidgetModuleUtils.GetModuleAry();
        moduleCount = modulePrefabNames.Length;
        for (int i = 0; i < moduleCount; i++)
        {
            string name = modulePrefabNames[i];
            ScriptManager.GetInstance().ResMgr.LoadPrefab(abName,name, (objs) =>
            {
                _ObjectPoolDict.Add(name, objs);
                // An instance list is created only when none exists yet for this name.
                if (!_GameObjectPoolDict.ContainsKey(name))
                {
                    _GameObjectPoolDict.Add(name, new List<GameObject>());
                }
                CheckGameObjectPoolInitOver(instantiateNum);
            });
        }
    }

    /// <summary>
    /// 出池一个gameobj
    /// </summary>
    /// <param name="asset"></param>
    /// <returns></returns>
    public GameObject SpawnGameObject(string asset)
    {
        // Returns null for a name with no pool entry.
        GameObject tempGameObject = GetObject(asset);
        // Only module10009 instances go through the controller cache. OnInit runs on every spawn,
        // not just the first one.
        if (tempGameObject != null && asset.Equals("module10009"))
        {
            this.InitManagePool(tempGameObject);
        }

        return tempGameObject;
    }

    /// <summary>
    /// Returns null for objects that InitManagePool or EndManagePool never cached, including those
    /// without a CommonModuleCtrl.
    /// </summary>
    public CommonModuleCtrl GetCommonModuleCtrl(GameObject tempGameObject)
    {
        CommonModuleCtrl commonModuleCtrl = null;
          _ManagePoolDict.TryGetValue(tempGameObject, out commonModuleCtrl);
          return commonModuleCtrl;
    }

    private void InitManagePool(GameObject tempGameObject)
    {
        CommonModuleCtrl commonModuleCtrl = null;
        // Uses the cached controller if there is one. Otherwise it looks the controller up once
        // and caches it. Objects without a CommonModuleCtrl are not cached, so they are looked up
        // again on each spawn.
        bool val = _ManagePoolDict.TryGetValue(tempGameObject, out commonModuleCtrl);
        if (val)
        {
            commonModuleCtrl.OnInit();
        }
        else
        {
            commonModuleCtrl = tempGameObject.GetComponent<CommonModuleCtrl>();
            if (commonModuleCtrl != null)
            {
                commonModuleCtrl.OnInit();
                _ManagePoolDict.Add(tempGameObject, commonModuleCtrl);
            }
        }
    }

    private void EndManagePool(GameObject tempGameObject)
    {
        CommonModuleCtrl commonModuleCtrl = null;
        // Works like InitManagePool but calls OnEnd. A controller first seen here is cached too.
        bool val = _ManagePoolDict.TryGetValue(tempGameObject,out commonModuleCtrl);
        if (val)
        {
            commonModuleCtrl.OnEnd();
        }
        else
        {
            commonModuleCtrl = tempGameObject.GetComponent<CommonModuleCtrl>();
            if (commonModuleCtrl != null)
            {
                commonModuleCtrl.OnEnd();
                _ManagePoolDict.Add(tempGameObject, commonModuleCtrl);
            }
        }
    }
    /// <summary>
    /// 入池一个gameobj
    /// </summary>
    /// <param name="asset"></param>
    /// <param name="gameobj"></param>
    public void DespawnGameObject(string asset, GameObject gameobj)
    {
        // Only the list whose key equals asset is touched. If no key matches, gameobj is left
        // where it is and not pooled. The duplicate check returns early, so a second despawn of
        // the same object skips the OnEnd step as well.
        foreach (KeyValuePair<string, List<GameObject>> kvp in _GameObjectPoolDict)
        {
            if (kvp.Key.Equals(asset))
            {
                List<GameObject> listGameObj = kvp.Value;
                if (listGameObj.Contains(gameobj))
                {

                    DordatorLog.LogError("Add same gameobj (" + gameobj + ") to (" + asset + ")");
                    return;
                }

                var trans = gameobj.transform;
                trans.SetParent(transform);
                trans.localPosition = Vector3.zero;
                trans.localScale = Vector3.one;
                trans.localRotation = Quaternion.identity;
                YKViewHelper.SetLayerRecursively(gameobj, "UnVisibleLayer");
                kvp.Value.Add(gameobj);
            }

        }


        // Runs after the object is pooled, and also when asset had no pool list.
        if (asset.Equals("module10009"))
        {
            this.EndManagePool(gameobj);
        }
    }

    /// <summary>
    ///  通过模块的名字来出资源池取出相应的模块
    /// </summary>
    /// <param name="asset">模块的名字</param>
    /// <returns></returns>
    private GameObject GetObject(string asset)
    {
        GameObject instance = null;

        // Takes the first pooled instance at index 0. When the list is empty it instantiates a new
        // copy from the stored prefab; that copy is not parented here. Either way the instance
        // comes back on the UI layer.
        foreach (KeyValuePair<string, List<GameObject>> kvp in _GameObjectPoolDict)
        {
            if (kvp.Key.Equals(asset))
            {
                //如果池中有这个物体让对象池出这个物体
                if (kvp.Value.Count > 0)
                {
                    instance = kvp.Value[0];
                    kvp.Value.RemoveAt(0);
                    YKViewHelper.SetLayerRecursively(instance, "UI");
                    return instance;
                }
                else
                {
                    //如果池中没有这个物体，也就是对象池的个数不够用
                    Object prefab = _ObjectPoolDict[kvp.Key];
                    instance = Instantiate(prefab) as GameObject;
                    YKViewHelper.SetLayerRecursively(instance, "UI");
                    return instance;
                }

            }
        }
        return null;

    }

    /// <summary>
    /// 释放摧毁池中的资源
    /// </summary>
    void OnDestroy()
    {
        // Destroys only the instances currently sitting in the pool. Spawned ones still in use,
        // the prefabs in _ObjectPoolDict and the controller cache are not touched.
        foreach (KeyValuePair<string, List<GameObject>> kvp in _GameObjectPoolDict)
        {

            if (kvp.Value.Count > 0)
            {

                for (int i = 0; i < kvp.Value.Count; i++)
                {
                    Destroy(kvp.Value[i]);
                }

                kvp.Value.Clear();
            }

        }
        _GameObjectPoolDict.Clear();
    }
}
