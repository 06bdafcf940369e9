/*
 * Shows one page of a swiper slide view. It spawns a pooled module prefab chosen by module id,
 * parents it under itself, and fills that prefab's CardElement children from SwiperPageData.
 * InitData either rebuilds (the old prefab is despawned and a new one spawned) or refreshes the
 * existing elements in place. Both paths end in UpdateContent, which fires the one-shot finish
 * callback and sets GetDataFinish. The collider state and the detail flag are stored so that a
 * newly spawned prefab picks them up. ResetPageItem and OnDestroy return the prefab to the pool.
 */
namespace ValleTra.YKUI
{
    using System;
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using VRStandardAssets.Utils;
    using ValleTra;
    using ValleTra.YKUI.Module;
    using VRStandardAssets.Menu;
    public class SwiperPageItem : MonoBehaviour, SlideView.SlidePanel
    {

        public delegate void OnLoadFinish();

        CanvasGroup _canvasGroup;
        /// <summary>
        /// Remembered so OnGetPrefab can apply the last collider state to a newly spawned prefab.
        /// </summary>
        bool _isEnable = true;
        GameObject _gameobj;
        SwiperPageData _pageData;
        int _moduleId;
        bool _changeView = false;
        CardElement[] _elementAry = null;
        /// <summary>
        /// False from the start of InitData until UpdateContent completes.
        /// </summary>
        bool _isDataFinish = true;
        SlideView _slideView = null;
        RectTransform _rect;
        /// <summary>
        /// Kept so UpdateContent applies the latest ShowDetail value to each filled element.
        /// </summary>
        bool _showDetail = true;

        OnLoadFinish _loadFinish;

        public bool GetDataFinish
        {
            get
            {
                return _isDataFinish;
            }
        }

        public void SetSlideView(SlideView slide)
        {
            _slideView = slide;
        }

        /// <summary>
        /// The object must carry a CanvasGroup and a RectTransform; SetAlpha, SetPos and
        /// ShowFadeEffect rely on them.
        /// </summary>
        void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            _rect = GetComponent<RectTransform>();
        }

        public void SetAlpha(float alpha)
        {
            _canvasGroup.alpha = alpha;
        }

        public void SetColliderEnable(bool enable)
        {
            if (enable)
            {
                Util.EnableCollider(this.gameObject);
            }
            else
            {
                Util.DisableCollider(this.gameObject);
            }
            _isEnable = enable;
        }

        public void SetPos(Vector3 pos)
        {
            _rect.anchoredPosition = pos;
        }


        /// <summary>
        /// Hiding switches off each element's post effect, but showing does not switch it back on.
        /// </summary>
        public void SetVisible(bool show)
        {
            gameObject.SetActive(show);
            if (_elementAry != null && !show)
            {
                for (int i = 0; i < _elementAry.Length; i++)
                {
                    _elementAry[i]._postEffect.enabled = false;
                }
            }
        }
        /// <summary>
        /// 视频，详情隐藏
        /// </summary>
        public void SetLastHide()
        {
            if (_elementAry != null)
            {
                for (int i = 0; i < _elementAry.Length; i++)
                {
                    _elementAry[i].ResetActive();
                }
            }
        }

        /// <summary>
        /// 初始化每项内容
        /// </summary>
        public void InitData(SwiperPageData data, OnLoadFinish finishCall)
        {
            // Example: if the current module is 3 and the new data has moduleId 3 and contentNum
            // 5, the elements are refreshed in place. A first call (_pageData null), a different
            // moduleId, or a contentNum of 0 causes a rebuild.
            _isDataFinish = false;
            _loadFinish = finishCall;
            _changeView = true;

            if (_pageData != null && _moduleId == data.moduleId && data.contentNum != 0)
            {
                _changeView = false;
            }
            if (_changeView)
            {
                // Returns early when no prefab is spawned. Otherwise it despawns the prefab and
                // clears _pageData and _moduleId, which is why the new data is assigned only
                // afterwards.
                RemoveOldView();
                _pageData = data;
                _moduleId = _pageData.moduleId;

                AddNewView();
            }
            else
            {
                _pageData = data;
                _moduleId = _pageData.moduleId;
                UpdateContent();
            }

        }

        /// <summary>
        /// 每次移除或者添加item的时候都要重新初始化所有信息
        /// </summary>
        void RemoveOldView()
        {
            if (_gameobj == null)
            {
                return;
            }

            // The module info is read with the old id before that id is cleared, because
            // despawning needs the old asset name.
            var moduleInfo = WidgetModuleUtils.GetModuleInfo(_moduleId);
            SetEmpty();
            ScriptManager.GetInstance()._ykPool.DespawnGameObject(moduleInfo.assetName, _gameobj);
            _gameobj = null;
            _pageData = null;
            _moduleId = 0;
        }

        void AddNewView()
        {
            var moduleInfo = WidgetModuleUtils.GetModuleInfo(_moduleId);

            // Spawning returns the object directly, so the prefab is set up in the same call.
            GameObject uiObj = ScriptManager.GetInstance()._ykPool.SpawnGameObject(moduleInfo.assetName);
            OnGetPrefab(uiObj);
        }

        void OnGetPrefab(GameObject uiObj)
        {
            var uiObjTransform = uiObj.transform;
            uiObjTransform.SetParent(transform);
            uiObjTransform.localPosition = Vector3.zero;
            uiObjTransform.localScale = Vector3.one;
            uiObjTransform.localRotation = Quaternion.identity;
            // When the layers differ, the whole spawned hierarchy is moved to this page's layer.
            int thisLayer = gameObject.layer;
            int objLayer = uiObjTransform.gameObject.layer;
            if (thisLayer != objLayer)
            {
                YKViewHelper.SetLayerRecursively(uiObjTransform.gameObject, LayerMask.LayerToName(thisLayer));
            }
            _gameobj = uiObj;

            // The image size types are indexed in step with the elements, so the list from
            // GetCardElementImageType needs at least as many entries as there are elements.
            _elementAry = WidgetModuleUtils.GetCardElementsByCorrectSort(_gameobj);
            if (_elementAry != null && _elementAry.Length > 0)
            {
                for (int i = 0; i < _elementAry.Length; i++)
                {
                    _elementAry[i].SetImageSizeType(WidgetModuleUtils.GetCardElementImageType(_moduleId)[i]);
                }
            }
            // Reapplies the stored collider state, because a spawned prefab comes with its own.
            SetColliderEnable(_isEnable);
            UpdateContent();
        }

        /// <summary>
        /// Assumes _elementAry is set; both callers only reach this point while a prefab is
        /// spawned.
        /// </summary>
        void SetEmpty()
        {
            for (int i = 0; i < _elementAry.Length; i++)
            {
                _elementAry[i].Reset();
            }
        }

        /// <summary>
        /// Example: with 6 elements and 4 entries, elements 0 to 3 get entries 0 to 3 with indices
        /// startIndex to startIndex+3, and elements 4 and 5 are marked empty. A dataLayout of 4
        /// selects EntranceType and any other value selects NormalType. An empty list marks every
        /// element empty and shows a toast.
        /// </summary>
        void UpdateContent()
        {
            if (_pageData.squareInfoList.Count > 0)
            {
                for (int i = 0; i < _elementAry.Length; i++)
                {
                    var element = _elementAry[i];
                    if (i < _pageData.squareInfoList.Count)
                    {
                        element.SetEmpty(false);
                    }
                    else
                    {
                        element.SetEmpty(true);
                        continue;
                    }
                    if (_pageData.cardInfo.dataLayout == 4)
                    {
                        element.UpdateContent(_pageData.squareInfoList[i], _pageData.startIndex + i, 0, string.Empty);
                        element.ShowDetail(_showDetail);
                        element.SetPageType(SecondPageType.EntranceType);
                    }
                    else //为了适应仅显示图标 房间内也会复用的情况
                    {
                        element.UpdateContent(_pageData.squareInfoList[i], _pageData.startIndex + i, 0, string.Empty);
                        element.ShowDetail(_showDetail);
                        element.SetPageType(SecondPageType.NormalType);
                    }
                }
            }
            else
            {
                for (int i = 0; i < _elementAry.Length; i++)
                {
                    CardElement element = _elementAry[i];
                    element.SetEmpty(true);
                }
                new Toast(YKPageType.None).Show("页面内容已下线，换个选择吧", false);
            }
            // Cleared after the call, so each InitData fires its callback at most once, including
            // when the list is empty.
            if (_loadFinish != null)
            {
                _loadFinish();
                _loadFinish = null;
            }
            _isDataFinish = true;
        }

        /// <summary>
        /// Unlike RemoveOldView, this also clears _elementAry, so SetLastHide, SetVisible and
        /// ShowDetail do nothing until new data arrives.
        /// </summary>
        public void ResetPageItem()
        {
            if (_pageData != null && _gameobj != null)
            {
                var moduleInfo = WidgetModuleUtils.GetModuleInfo(_moduleId);
                SetEmpty();
                ScriptManager.GetInstance()._ykPool.DespawnGameObject(moduleInfo.assetName, _gameobj);
                _gameobj = null;
            }
            _pageData = null;
            _moduleId = 0;
            _elementAry = null;
        }
        /// <summary>
        /// The flag is stored even when no elements exist, so it still takes effect on the next
        /// UpdateContent.
        /// </summary>
        public void ShowDetail(bool isShow)
        {
            _showDetail = isShow;
            if (_elementAry == null)
            {
                return;
            }
            for (int i = 0; i < _elementAry.Length; i++)
            {
                _elementAry[i].ShowDetail(isShow);
            }
        }

        /// <summary>
        /// Snaps the page to transparent, then fades it to opaque over 0.5 seconds.
        /// </summary>
        public void ShowFadeEffect()
		{
			_canvasGroup.alpha = 0f;
			_canvasGroup.DOFade(1f, 0.5f).SetLoops(1);
		}

        public RectTransform getRectTransform
        {
            get { return _rect; }
        }

        /// <summary>
        /// Returns any spawned prefab to the pool.
        /// </summary>
        void OnDestroy()
        {
            _loadFinish = null;
            RemoveOldView();
        }

        /// <summary>
        /// Does nothing when no prefab is spawned or the pool finds no controller for it.
        /// </summary>
        public void PlayAnimation(bool is_Playing)
        {
            if (_gameobj != null)
            {
                var commonCtrl = ScriptManager.GetInstance()._ykPool.GetCommonModuleCtrl(_gameobj);
                if (commonCtrl != null)
                    commonCtrl.OnPlayAnimation(is_Playing);
            }
        }
    }
}
