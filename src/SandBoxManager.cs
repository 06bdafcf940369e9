/*
 * Builds and drives a curved sandbox menu in which each page of a page list gets a 3D item cloned
 * from a model template whose name equals the page's ModelId. SetSandBoxGameobj supplies the view
 * and SetModelGameobj supplies the templates, in either order. InitMenus builds the items only
 * once the view, the templates and the page list all exist. Items are laid out by yaw at fixed
 * steps and shown only within ±43 degrees of forward. On the next rebuild they are parked in a
 * name-keyed cache for reuse. Selecting highlights one item and passes a corrective angle to the
 * view, while item clicks are forwarded through _onMenuSelect.
 */
using System.Collections.Generic;
using DG.Tweening;
using ValleTra;
using ValleTra.YKUI;
using UnityEngine;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;

public class SandBoxManager
{
    /// <summary>
    /// Lazily created shared instance returned by GetInstance; items also read their textures from
    /// it.
    /// </summary>
    private static SandBoxManager _sandboxInstances;
    /// <summary>
    /// Cache of parked items keyed by menuName, which equals the template name and so the page's
    /// ModelId; InitSandMenus takes items back from here before cloning a new one.
    /// </summary>
    private Dictionary<string, SandBoxMenuEx> disableprefabDict = new Dictionary<string, SandBoxMenuEx>();

    /// <summary>
    /// Templates to clone; filled once, without duplicates, by the first SetModelGameobj call.
    /// </summary>
    public List<GameObject> _menuList;
    /// <summary>
    /// A list of the live items in layout order; each item's menuIndex equals its position here.
    /// </summary>
    private List<SandBoxMenuEx> prefabDict;
    /// <summary>
    /// Page count at the last build, counted before unmatched pages are removed; bounds the index
    /// accepted by OnSandBoxMenuSelected.
    /// </summary>
    private int _maxIndex = 0;
    private GameObject _sandboxPrefab;
    public IntIntVoidCallBack _onMenuSelect;
    /// <summary>
    /// -1 means nothing is selected, and SetSelctIndex then does nothing.
    /// </summary>
    private int _selectIndex = -1;
    /// <summary>
    /// Remembered so items built later get the clickable state that SetBoxEnable last set.
    /// </summary>
    private bool setBoxEnable = true;
    private DiMianView mView;
    public Texture foucsTexture;
    public Texture normalTexture;
    public List<PsPage> _pageList;
    /// <summary>
    /// True while InitSandMenus lays out items, so SetSelctIndex does not act on a half-built list.
    /// </summary>
    private bool is_InitSandMenus = false;
    /// <summary>
    /// First and last live items; Rotation and CanRotation use them as the two ends of the row.
    /// </summary>
    private Transform rightRotation;
    private Transform leftRotation;

    public SandBoxManager()
    {
        prefabDict = new List<SandBoxMenuEx>();
        disableprefabDict.Clear();
    }

    public static SandBoxManager GetInstance
    {
        get
        {
            if (_sandboxInstances == null)
            {
                _sandboxInstances = new SandBoxManager();
            }

            return _sandboxInstances;
        }
    }

    /// <summary>
    /// Keeps the first DiMianView found; later calls with another object still use that cached view
    /// even though _sandboxPrefab changes.
    /// </summary>
    public void SetSandBoxGameobj(GameObject go)
    {
        DordatorLog.LogInfo("SandBoxManager", "SetSandBoxGameobj");
        _sandboxPrefab = go;
        if (mView == null)
        {
            mView = _sandboxPrefab.GetComponent<DiMianView>();
        }

        mView.Init();
        InitMenus();
    }

    /// <summary>
    /// Only the first call fills _menuList; later calls just reload the two textures and rebuild.
    /// The loads report through callbacks, and items pick the textures up lazily once they are set.
    /// </summary>
    public void SetModelGameobj(List<UnityEngine.Object> obj)
    {
        DordatorLog.LogInfo("SandBoxManager", "SetModelGameobj");
        if (_menuList == null)
        {
            _menuList = new List<GameObject>();
            foreach (UnityEngine.Object it in obj)
            {
                GameObject go = it as GameObject;
                if (!_menuList.Contains(go))
                {
                    _menuList.Add(go);
                }
            }
        }

        ScriptManager.GetInstance().ResMgr
            .LoadHallModelLogo("foucus1", delegate(UnityEngine.Object param)
            {
                Texture tex = (param as Texture);
                if (tex != null)
                {
                    normalTexture = tex;
                }
            });
        ScriptManager.GetInstance().ResMgr
            .LoadHallModelLogo("foucus2", delegate(UnityEngine.Object param)
            {
                Texture tex = (param as Texture);
                if (tex != null)
                {
                    foucsTexture = tex;
                }
            });
        InitMenus();
    }

    /// <summary>
    /// Forces a rebuild with the current page list when all inputs exist, then reapplies the
    /// selection either way.
    /// </summary>
    public void InitMenus()
    {
        if (_menuList != null && mView != null && _pageList != null)
        {
            InitSandMenus(_pageList, true);
        }

        SetSelctIndex();
    }

    /// <summary>
    /// Setting does nothing when there is no sandbox object or it is already in the requested
    /// state.
    /// </summary>
    public bool sandBoxVisible
    {
        set
        {
            if (_sandboxPrefab != null)
            {
                if (_sandboxPrefab.activeSelf == value) return;
                _sandboxPrefab.SetActive(value);
            }
        }
        get
        {
            if (_sandboxPrefab == null)
            {
                return false;
            }

            return _sandboxPrefab.activeSelf;
        }
    }

    /// <summary>
    /// Page name for statistics: on the main page it comes from the selected film, on the sports
    /// page it is a fixed name, and otherwise it comes from the second page.
    /// </summary>
    private string GetRpage
    {
        get
        {
            if (YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.MainPage)
            {
                return YKStatisticMgr.GetInstance().GetSelectFilmStatistic().GetRpage();
            }
            
            if (YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.SportPage)
            {
                return "sports_pg";
            }
            return YKStatisticMgr.GetInstance().GetSecondPageStatistic().GetRpage();
        }
    }

    /// <summary>
    /// Without refresh, passing the same list instance again is a no-op. The previous items are
    /// parked first, even when the build then stops because the view, the templates or the page
    /// list is missing. pageList is modified in place.
    /// </summary>
    public void InitSandMenus(List<PsPage> pageList, bool refresh = false)
    {
        DordatorLog.LogInfo("SandBoxManager", "InitSandMenus");
        if (!refresh && _pageList == pageList) return;
        is_InitSandMenus = true;
        _pageList = pageList;
        DisableAllIndex();
        if (_menuList == null || mView == null || _pageList == null) return;
        _maxIndex = pageList.Count;
        List<PsPage> removeList = new List<PsPage>();
        for (int i = 0; i < pageList.Count; i++)
        {
            if (pageList[i] == null)
            {
                removeList.Add(pageList[i]);
                continue;
            }

            SandBoxMenuEx item = null;
            // A cached item is already initialized, so passing null only reaches OnInitialized's
            // early return.
            if (disableprefabDict.TryGetValue(pageList[i].ModelId(), out item))
            {
                item.OnInitialized(null);
            }
            else
            {
                // The template is the one whose object name equals the page's ModelId; null
                // entries in _menuList compare against the empty string.
                GameObject go =
                    _menuList.Find(it => pageList[i].ModelId().Equals(it != null ? it.name : string.Empty));
                if (go != null)
                {
                    GameObject childGo = UnityEngine.Object.Instantiate(go, mView.m_Transparent.transform);
                    item = childGo.GetComponent<SandBoxMenuEx>();
                    if (item == null)
                    {
                        item = childGo.AddComponent<SandBoxMenuEx>();
                    }

                    // menuName is set from the template name, so DisableAllIndex files the item
                    // under the same key that is looked up above.
                    item.OnInitialized(mView.m_basePrefab);
                    item.menuName = go.name;
                }
            }

            if (item != null)
            {
                // Resets local rotation to zero, so the Rotate in SetRotation below sets the yaw
                // from scratch rather than adding to an old one.
                DisableIndex(item);
                item.pageId = pageList[i].Id();
                item.enableClick = setBoxEnable;
                // Removing and then adding moves the item to the end. When two pages share a
                // ModelId and the item came from the cache, both get the same item, which ends up
                // once in the list with the later page's id.
                if (prefabDict.Contains(item))
                {
                    prefabDict.Remove(item);
                }

                prefabDict.Add(item);
            }
            else
            {
                removeList.Add(pageList[i]);
            }
        }

        // Pages that were null or had no matching template are dropped from the caller's list
        // unless the debug key is set.
        if (!YKDebugerConfig.GetInstance().GetDebugKey("debug_test_live"))
        {
            //删除菜单用/
            pageList.RemoveAll(it => removeList.Contains(it));
        }

        float mAngle = mView.mOriginRotation.y;
        if (prefabDict.Count > 0)
        {
            leftRotation = prefabDict[0]._cachedTf;
            rightRotation = prefabDict[prefabDict.Count - 1]._cachedTf;
        }

        // Example: with an origin yaw of -40 and a step of 10, items 0 to 4 get -40, -30, -20, -10
        // and 0 degrees.
        for (int i = 0; i < prefabDict.Count; i++)
        {
            prefabDict[i].menuIndex = i;
            mAngle = i * mView.mItemOffsetRotation + mView.mOriginRotation.y;
            prefabDict[i].onMenuSelect = OnSandBoxMenuSelected;
            SetRotation(prefabDict[i], mAngle);
        }

        if (mView != null)
        {
            // The first argument grows by 10 per item past six: 5 items give max(60-70, 0) = 0,
            // and 10 items give 40. DisOnshow is passed along as a callback.
            mView.InitPostion(Mathf.Max((prefabDict.Count + 1) * 10 - 70f, 0f), DisOnshow);

            // The menu button reports a click and opens the hall select page with the current page
            // list.
            mView.mMenuButton.SetOnSelected(null, (obj) =>
            {
                YKStatisticMgr.GetInstance().GetStatisticBase()
                    .OnRseatClick(GetRpage, "sandTable_navbar", "channel_all", string.Empty);
                ViewData viewData = new ViewData(pageList, YKPageType.None, YKViewType.None);
                YKPageManager.GetInstance().SwitchToPage(YKPageType.HallSelectPage, viewData);
            });
        }

        is_InitSandMenus = false;
        SetSelctIndex();
    }

    /// <summary>
    /// Reapplies the ±43 degree window from each item's current world yaw. Only an item that
    /// switches on reports its content statistic, so an item that is already visible does not
    /// report again.
    /// </summary>
    private void DisOnshow()
    {
        foreach (SandBoxMenuEx item in prefabDict)
        {
            if (Mathf.Abs(CheckAngle(item._cachedTf.eulerAngles.y)) <= 43f)
            {
                if (!item._cachedGo.activeSelf)
                {
                    item._cachedGo.SetActive(true);
                    item.ShowContentStatistic();
                }
            }
            else
            {
                item._cachedGo.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Acts only on live items. The visibility test uses the requested angle after CheckAngle: for
    /// example 320 becomes -40 and is shown, while 50 is hidden.
    /// </summary>
    private void SetRotation(SandBoxMenuEx item, float eulerAngles)
    {
        if (prefabDict.Contains(item))
        {
            item._cachedTf.Rotate(new Vector3(0f, eulerAngles, 0f));
            if (Mathf.Abs(CheckAngle(eulerAngles)) <= 43f)
            {
                item._cachedGo.SetActive(true);
            }
            else
            {
                item._cachedGo.SetActive(false);
            }
        }
    }

    private void SetRotation(float eulerAngles, float duration = 0f)
    {
        if (mView != null)
        {
            mView.SetPostion(eulerAngles, duration);
            float tempEulerAngles = mView.mtransform.localEulerAngles.y + eulerAngles;
        }
    }

    /// <summary>
    /// Says whether the full offset keeps the row's end past ±30 degrees. For a positive offset, a
    /// left end at -60 plus 20 gives -40 &lt; -30, so true. For a negative offset the right end's
    /// raw yaw is used: 70 plus -20 gives 50 &gt; 30, so true.
    /// </summary>
    private bool CanRotation(float eulerAngles)
    {
        if (eulerAngles > 0)
        {
            if (leftRotation != null)
            {
                if (CheckAngle(leftRotation.eulerAngles.y) + eulerAngles < -30)
                {
                    return true;
                }
            }
        }
        else
        {
            if (rightRotation != null)
            {
                if ((rightRotation.eulerAngles.y + eulerAngles) > 30)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// An item whose menuName is already a key is not added again, so the first item filed keeps
    /// that key.
    /// </summary>
    public void DisableAllIndex()
    {
        foreach (SandBoxMenuEx item in prefabDict)
        {
            if (!disableprefabDict.ContainsKey(item.menuName))
            {
                disableprefabDict.Add(item.menuName, item);
            }

            DisableIndex(item);
        }

        prefabDict.Clear();
    }

    private void DisableIndex(SandBoxMenuEx item)
    {
        item.enableClick = false;
        Transform ItemTK = item._cachedTf;
        ItemTK.localEulerAngles = Vector3.zero;
        ItemTK.gameObject.SetActive(false);
    }

    public void SelectMenu(int index)
    {
        _selectIndex = index;
        SetSelctIndex();
    }

    /// <summary>
    /// Maps a yaw in [0,360) to a signed angle: values above 180 have 360 subtracted, and others
    /// come back unchanged. For example, 350 gives -10, 90 gives 90 and 180 gives 180.
    /// </summary>
    public float CheckAngle(float value)
    {
        float angle = value - 180;
        if (angle > 0)
        {
            return angle - 180;
        }

        if (value == 0)
        {
            return 0;
        }

        return angle + 180;
    }


    /// <summary>
    /// Selects the item whose menuIndex matches and unselects the rest, then passes the negated
    /// signed yaw of the selected item to Rotation; an item at 20 degrees yields -20.
    /// </summary>
    private void SetSelctIndex()
    {
        if (!is_InitSandMenus && _selectIndex != -1)
        {
            for (int i = 0; i < prefabDict.Count; i++)
            {
                if (prefabDict[i].menuIndex == _selectIndex)
                {
                    prefabDict[i].Select();
                    Rotation(-CheckAngle(prefabDict[i]._cachedTf.eulerAngles.y));
                }
                else
                {
                    prefabDict[i].UnSelect();
                }
            }
        }
    }

    /// <summary>
    /// A zero angle is ignored. If CanRotation allows the full angle, it is used with a 0.3 s
    /// duration; otherwise a smaller offset is computed from the end items and the item count.
    /// </summary>
    private void Rotation(float angle)
    {
        if (angle == 0 || mView == null)
        {
            return;
        }

        if (CanRotation(angle))
        {
            SetRotation(angle, 0.3f);
        }
        else
        {
            if (angle > 0)
            {
                // Integer division means 8 or more items use the -30 limit. For example, 10 items
                // with the left end at -50 give -30 - (-50) = 20, and 6 items with it at -20 give
                // -20 + 3*10 = 10.
                if (prefabDict.Count / 2 > 3)
                {
                    SetRotation(-30 - CheckAngle(leftRotation.eulerAngles.y), 0.3f);
                }
                else
                {
                    SetRotation(CheckAngle(leftRotation.eulerAngles.y) + (prefabDict.Count / 2) * 10, 0.3f);
                }
            }
            else
            {
                // 9 or more items use the 30 limit with the right end's raw yaw; for example, 5
                // items with it at 40 give 2*10 - 40 = -20.
                if ((prefabDict.Count - 1) / 2 > 3)
                {
                    SetRotation(30 - rightRotation.eulerAngles.y, 0.3f);
                }
                else
                {
                    SetRotation(((prefabDict.Count - 1) / 2) * 10 - rightRotation.eulerAngles.y, 0.3f);
                }
            }
        }
    }

    /// <summary>
    /// Forwards only indices from 0 to _maxIndex-1, and only when a listener is set.
    /// </summary>
    public void OnSandBoxMenuSelected(int index, int pageId)
    {
        if (index < _maxIndex && index >= 0 && _onMenuSelect != null)
        {
            _onMenuSelect(index, pageId);
        }
    }

    /// <summary>
    /// Disabling always moves the view's display objects to UnVisibleLayer; enabling is honored
    /// only on the main page and moves them back to Default.
    /// </summary>
    public void SetMenuEnable(bool enable)
    {
        if (mView != null && mView.displayGameObject != null)
        {
            //主画廊的时候才可以设置
            if (enable && YKPageManager.GetInstance().GetCurrentPageType() != YKPageType.MainPage)
            {
                return;
            }

            foreach (GameObject item in mView.displayGameObject)
            {
                if (enable)
                {
                    YKViewHelper.SetLayerRecursively(item, "Default");
                }
                else
                {
                    YKViewHelper.SetLayerRecursively(item, "UnVisibleLayer");
                }
            }
        }
    }

    /// <summary>
    /// Stores the flag for items built later, then applies it to each live item, the view's
    /// collider and the menu button.
    /// </summary>
    public void SetBoxEnable(bool enable)
    {
        setBoxEnable = enable;
        if (mView != null)
        {
            foreach (SandBoxMenuEx item in prefabDict)
            {
                item.enableClick = enable;
            }

            mView.m_VRBoxCollider.enabled = enable;
            mView.mMenuButton.enabled = enable;
        }
    }

    /// <summary>
    /// Reports content statistics only for items that are currently active.
    /// </summary>
    public void ShowSandboxContentStatistic()
    {
        foreach (SandBoxMenuEx item in prefabDict)
        {
            if (item._cachedGo.activeSelf)
            {
                item.ShowContentStatistic();
            }
        }
    }
}
