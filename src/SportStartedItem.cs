/*
 * Acts as one slide-view panel that shows a page of sport entries by spawning a pooled widget
 * module under itself and filling that module's card elements. InitData compares the incoming
 * module id with the page already held. A different module despawns the old prefab and spawns
 * another, while the same module only refreshes the cards. The collider state is remembered so a
 * newly spawned prefab gets it too, and Reset or destruction returns the prefab to the pool.
 */
using ValleTra;
using UnityEngine;
using ValleTra.YKUI;

public class SportStartedItem : MonoBehaviour, SlideView.SlidePanel
{
    private CanvasGroup _canvasGroup;
    private GameObject _gameobj;
    private SportPageData _pageData;
    private bool _changeView;
    private CardElement[] _elementAry;
    private SlideView _slideView;
    private RectTransform _rect;
    /// <summary>
    /// Last collider state requested; it is reapplied after each spawn.
    /// </summary>
    private bool _isEnable = true;

    public void SetSlideView(SlideView slide)
    {
        _slideView = slide;
    }
    #region 初始化及回收接口

    void Awake()
    {
        _rect = GetComponent<RectTransform>();
        _canvasGroup = GetComponent<CanvasGroup>();
    }
    #endregion

    public void SetAlpha(float alpha)
    {
        _canvasGroup.alpha = alpha;
    }

    public void SetColliderEnable(bool enable)
    {
        if (enable)
        {
            gameObject.EnableCollider(false);
        }
        else
        {
            gameObject.DisableCollider(false);
        }
        _isEnable = enable;
    }

    public void SetPos(Vector3 pos)
    {
        _rect.anchoredPosition = pos;
    }

    public void SetVisible(bool show)
    {
        gameObject.SetActive(show);
    }

    #region 界面内容切换接口

    /// <summary>
    /// The first call, or the first one after Reset, always spawns a module because no page is
    /// held.
    /// </summary>
    public void InitData(SportPageData data)
    {
        _changeView = true;
        //模块一样，不切换模块的情况下，只更新数据
        if (_pageData != null && _pageData.moduleId == data.moduleId)
        {
            _changeView = false;
        }

        //更新模块
        if (_changeView)
        {
            RemoveOldView();
            _pageData = data;
            AddNewView();
        }
        //更新数据
        else
        {
            _pageData = data;
            UpdateContent();
        }
    }


    /// <summary>
    /// Clears the held page so the next InitData spawns a module again.
    /// </summary>
    public void Reset()
    {
        RemoveOldView();
        _pageData = null;
    }


    /// <summary>
    /// Depends on an earlier spawn: the card elements are reset before the prefab goes back to the
    /// pool under its module's asset name.
    /// </summary>
    private void RemoveOldView()
    {
        if (_pageData == null)
        {
            return;
        }

        //框架组件
        var moduleInfo = WidgetModuleUtils.GetModuleInfo(_pageData.moduleId);
        SetEmpty();
        ScriptManager.GetInstance()._ykPool.DespawnGameObject(moduleInfo.assetName, _gameobj);
    }

    private void AddNewView()
    {
        var moduleInfo = WidgetModuleUtils.GetModuleInfo(_pageData.moduleId);
        var go = ScriptManager.GetInstance()._ykPool.SpawnGameObject(moduleInfo.assetName);
        OnGetPrefab(go);
    }

    /// <summary>
    /// Parents the spawned prefab with an identity local transform and collects its card elements
    /// in display order. Each element gets its image size type from the module's per-element list,
    /// matched by index.
    /// </summary>
    private void OnGetPrefab(GameObject uiObj)
    {
        var trans = uiObj.transform;
        trans.SetParent(transform);
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;
        trans.localRotation = Quaternion.identity;
        _gameobj = uiObj;
        _elementAry = WidgetModuleUtils.GetCardElementsByCorrectSort(_gameobj);
        if ((_elementAry != null) && (_elementAry.Length > 0))
        {
            for (var i = 0; i < _elementAry.Length; i++)
            {
                _elementAry[i].SetImageSizeType(WidgetModuleUtils.GetCardElementImageType(_pageData.moduleId)[i]);
            }
        }
        SetColliderEnable(_isEnable);
        UpdateContent();
    }

    #endregion

    #region 界面内容填充

    private void SetEmpty()
    {
        for (var i = 0; i < _elementAry.Length; i++)
        {
            _elementAry[i].Reset();
        }
    }

    /// <summary>
    /// Card i shows entry i only while i is below both contentNum and the entry count, and the rest
    /// are emptied; e.g. 4 entries on 6 cards leave cards 4 and 5 empty. Each filled card gets its
    /// global index startIndex + i and is reported to statistics.
    /// </summary>
    private void UpdateContent()
    {
        for (var i = 0; i < _elementAry.Length; i++)
        {
            var cardElement = _elementAry[i];

            if ((i < _pageData.contentNum) && (i < _pageData.albumInfoList.Count))
            {
                cardElement.CardTag = _pageData.cardTag;
                cardElement.SetEmpty(false);
                cardElement.UpdateContent(_pageData.albumInfoList[i], _pageData.startIndex + i, 0, "");
                cardElement.SetPageType(SecondPageType.NormalType);
                YKStatisticMgr.GetInstance().GetSportSecondaryStatistic()
                    .OnScrollContentShow(_pageData.startIndex + i, _pageData.albumInfoList[i].QipuId().ToString());
            }
            else
            {
                cardElement.SetEmpty(true);
            }
        }
    }

    #endregion

    /// <summary>
    /// Returns any spawned prefab to the pool when the panel is destroyed.
    /// </summary>
    void OnDestroy()
    {
        RemoveOldView();
    }

    public void PlayAnimation(bool is_Playing)
    {

    }

    public RectTransform getRectTransform
    {
        get
        {
            return _rect;
        }
    }
}
