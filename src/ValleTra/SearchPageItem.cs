/*
 * Acts as one page of a SlideView that shows a pooled card prefab chosen by the page data's module
 * id. InitData either reuses the current prefab when the module id is unchanged, or returns it to
 * the pool and spawns the prefab for the new module, then fills its cards from the album list and
 * logs a show event per filled card. Collider state is kept in _isEnable so it carries over to
 * prefabs spawned later, and Reset or OnDestroy hand the prefab back to the pool.
 */
namespace ValleTra {
using UnityEngine;
using ValleTra.YKUI;

public class SearchPageItem : MonoBehaviour,SlideView.SlidePanel {
		
	private CanvasGroup _canvasGroup;
	private GameObject _gameobj;
	private SearchPageData _pageData;
	bool _changeView;
	CardElement[] _elementAry; 
    private SlideView _slideView;
    RectTransform _rect;
    /// <summary>
    /// Defaults to true; reapplied to every newly spawned prefab in OnGetPrefab.
    /// </summary>
    private bool _isEnable = true;
    public void SetSlideView(SlideView slide) {
		_slideView =  slide;
	}
    void Awake(){
        _rect = GetComponent<RectTransform>();
		_canvasGroup =GetComponent<CanvasGroup>();
	}

	public void SetAlpha(float alpha){
		_canvasGroup.alpha = alpha;
	}

    public void SetColliderEnable(bool enable) {
        if (enable) {
            gameObject.EnableCollider(false);
        } else {
            gameObject.DisableCollider(false);
        }
        _isEnable = enable;
    }

	public void SetPos(Vector3 pos){
        _rect.anchoredPosition = pos;
	}
	
	public void SetVisible(bool show){
        gameObject.SetActive(show);
		// Hiding clears the cards but keeps the prefab, so a later InitData with the same module
		// id can refill it.
		if(!show){
			SetEmpty();
		}
	}

	public void InitData(SearchPageData data){
        _changeView = true;
        // The previous data's module id decides reuse: ids 5 then 5 only refresh content, while 5
        // then 7 swap the prefab.
        if (null != _pageData && _pageData.moduleId == data.moduleId)
        {
            _changeView = false;
        }
        if (_changeView)
        {
            // RemoveOldView must run before _pageData is replaced, because it finds the asset name
            // to despawn from the old module id.
            RemoveOldView();
            _pageData = data;
            AddNewView();
		}else{
			_pageData = data;
            UpdateContent();
		}
	}
    
    public void Reset() {
        RemoveOldView();
        // Clearing the data makes the next InitData spawn a fresh prefab.
        _pageData = null;
    }

    private void RemoveOldView() {
        if (_pageData != null) {
            ModuleInfo info = WidgetModuleUtils.GetModuleInfo(_pageData.moduleId);
            SetEmpty();
            ScriptManager.GetInstance()._ykPool.DespawnGameObject(info.assetName
                , _gameobj);
            _elementAry = null;
            _gameobj = null;
        }
    }

    private void AddNewView()
    {
        ModuleInfo info = WidgetModuleUtils.GetModuleInfo(_pageData.moduleId);
        //请求资源
        GameObject uiObj = ScriptManager.GetInstance()._ykPool.SpawnGameObject(info.assetName);
        OnGetPrefab(uiObj);
    }

	void OnGetPrefab(GameObject uiObj){
        Transform trans = uiObj.transform;
        trans.SetParent(transform);//设置父节点,页面父节点
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;
        trans.localRotation = Quaternion.identity;
        _gameobj = uiObj;
        _elementAry = WidgetModuleUtils.GetCardElementsByCorrectSort(_gameobj);
        if (_elementAry != null && _elementAry.Length > 0)
        {
            for (int i = 0; i < _elementAry.Length; i++)
            {
                // Each card's image size type comes from the module's list at the same index, so
                // cards are matched in the order GetCardElementsByCorrectSort returns.
                _elementAry[i].SetImageSizeType(WidgetModuleUtils.GetCardElementImageType(_pageData.moduleId)[i]);
            }
        }
        SetColliderEnable(_isEnable);
        UpdateContent();
    }

	void SetEmpty(){
		for(int i=0;_elementAry != null && i<_elementAry.Length;++i){
			_elementAry[i].Reset();
		}
	}

    /**
	 * 把内容区域填充了
	 */
    void UpdateContent()
    {
        for (int i = 0; i < _elementAry.Length; ++i)
        {
            CardElement element = _elementAry[i];
            // A card is filled only when its index is below both contentNum and the list length;
            // e.g. contentNum 6, four albums and eight cards fill cards 0 to 3 and empty 4 to 7.
            // startIndex + i gives the item's overall position.
            if (i < _pageData.contentNum && i < _pageData.albumInfoList.Count)
            {
                //有数据的tiem
                element.SetEmpty(false);
                
                element.UpdateContent(_pageData.albumInfoList[i], _pageData.startIndex + i, 0, string.Empty);
                element.SetPageType(SecondPageType.NormalType);
            }
            else
            {
                element.SetEmpty(true);
            }
        }
        OnShowContentStatistic();
    }

    /**
     * 写访问内容加载埋点日志
     */
    public void OnShowContentStatistic()
    {
		if(_elementAry == null){
			return;
		}

        if(_pageData == null || _pageData.albumInfoList == null)
        {
            return;
        }
        for(int i=0;i<_elementAry.Length;++i){
            if(i < _pageData.contentNum && i < _pageData.albumInfoList.Count){
				// The logged position is one-based: startIndex 12 and i = 0 log play13.
				YKStatisticMgr.GetInstance().GetStatisticBase().OnActionShowContent("search_pg", "searchResult", string.Format("play{0}", _pageData.startIndex + i + 1),-1,_pageData.albumInfoList[i].QipuId().ToString(), "");
			}
		}
    }

	void OnDestroy(){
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
}
