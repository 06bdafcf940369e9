/*
 * Shows one page of the history list inside a slide view. Awake spawns a pooled card prefab as a
 * child, collects its card elements and binds each edit toggle button to OnSelect with its slot
 * index. InitData copies one slice of records, and UpdateContent fills the cards slot by slot. It
 * marks a slot's toggle as selected when the shared YKHistoryPageData selection contains that
 * record. The selection is held in that page data and not here, so ReFreshEdite re-reads it after
 * outside changes. OnDestroy returns the prefab to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using ValleTra.YKUI;
using UnityEngine.UI;

namespace ValleTra
{
    public class HistoryPageItem : MonoBehaviour, SlideView.SlidePanel
    {
        /// <summary>
        /// Spawn and despawn both look up the asset name with this id, so the prefab goes back to
        /// the pool under the same name it came from. The per-card image size types are also read
        /// with it.
        /// </summary>
        private const int HISTORY_MODULE_ID = 10002;
        private CanvasGroup _canvasGroup;
        private GameObject _gameobj;
        private CardElement[] _elementAry;
        [SerializeField]
        private SlideView _slideView;
        private List<PsHistorySquare> _pageData;
        private int _dataStartIndex;
        /// <summary>
        /// Keeps the last collider state so that OnGetPrefab can apply it to a freshly spawned
        /// prefab.
        /// </summary>
        private bool _isEnable = true;
        private RectTransform _rect;
        private YKHistoryPageData pageData {set; get;}
        /// <summary>
        /// Fetched from YkDataManager on first access and cached; HistoryCtrl gets its page data
        /// through the same lookup.
        /// </summary>
        public YKHistoryPageData PageData
        {
            get
            {
                if (pageData == null)
                {
                    pageData = YkDataManager.GetInstance().GetPageData(YKPageType.HistoryPage) as YKHistoryPageData; 
                }
                return pageData;
            }
        }

        public GameObject _Edit;
        public List<YKButton> _EditBtns; 
        public List<GameObject> _EditGameObject;
        /// <summary>
        /// Write-only; calls SetActive only when the state actually differs.
        /// </summary>
        bool _EditModel
        {
            set 
            { 
                if(_Edit.activeSelf != value)
                {
                   _Edit.SetActive(value); 
                }
            }
        }

        void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            // Must be created before AddNewView, because OnGetPrefab calls UpdateContent, which
            // reads _pageData.Count.
            _pageData = new List<PsHistorySquare>();
            _rect = GetComponent<RectTransform>();
            AddNewView();
            for (int i = 0; i < _EditBtns.Count; i++)
            {
                // Button i gets i as its payload, so a click on it maps to _pageData[i].
                _EditBtns[i].SetOnSelected(i, OnSelect);
            }
            
        }

        /// <summary>
        /// The click is logged before any checks. A null payload or an index past the loaded
        /// records is ignored. Otherwise the record's membership in the selection is toggled: an
        /// index of 1 whose record is already selected removes it.
        /// </summary>
        void OnSelect(object obj)
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("history_pg", "historyList", "select", string.Empty);
            if(obj == null)
                return;
            int index = (int)obj;
            if(index < _pageData.Count)
            {
                PsHistorySquare history = _pageData[index];
                if(PageData.Containkey(history))
                {
                   PageData.RemoveSingleHistorySquare(history);
                }else
                {
                    PageData.AddSingleHistorySquares(history);
                }
            }
        }

        public void SetAlpha(float alpha)
        {
            _canvasGroup.alpha = alpha;
        }

        public void SetColliderEnable(bool enable)
        {
            if (enable)
            {
                Util.EnableCollider(gameObject);
            }
            else
            {
                Util.DisableCollider(gameObject);
            }
            _isEnable = enable;
        }

        public void SetPos(Vector3 pos)
        {
            _rect.anchoredPosition = pos;
        }


        /// <summary>
        /// Hiding resets every card and hides all edit toggles; showing matches the edit container
        /// to PageData.isEditModel.
        /// </summary>
        public void SetVisible(bool show)
        {
            gameObject.SetActive(show);
            if (!show)
            {
               SetEmpty();
            }else
            {
                _EditModel = PageData.isEditModel;
            }
        }

        /// <summary>
        /// Null data leaves the list empty, so every card becomes empty. startIndex is the absolute
        /// position of the first record and is used for card numbering and the stat labels.
        /// </summary>
        public void InitData(List<PsHistorySquare> data, int startIndex)
        {
            _pageData.Clear();
            if (data != null)
            {
                _pageData.AddRange(data);
            }

            _dataStartIndex = startIndex;
            UpdateContent();
        }

        void RemoveOldView()
        {
            ModuleInfo info = WidgetModuleUtils.GetModuleInfo(HISTORY_MODULE_ID);
            SetEmpty();
            ScriptManager.GetInstance()._ykPool.DespawnGameObject(info.assetName, _gameobj);
        }

        void AddNewView()
        {
            ModuleInfo info = WidgetModuleUtils.GetModuleInfo(HISTORY_MODULE_ID);
            GameObject viewObj = ScriptManager.GetInstance()._ykPool.SpawnGameObject(info.assetName);
            OnGetPrefab(viewObj);
        }

        /// <summary>
        /// Zeroes the local transform so the prefab sits at the page origin. As first sibling it is
        /// drawn before the page's other children.
        /// </summary>
        void OnGetPrefab(GameObject uiObj)
        {
            Transform uiTf = uiObj.transform;
            uiTf.SetParent(transform);
            uiTf.SetAsFirstSibling();
            uiTf.localPosition = Vector3.zero;
            uiTf.localScale = Vector3.one;
            uiTf.localRotation = Quaternion.identity;
            _gameobj = uiObj;

            _elementAry = WidgetModuleUtils.GetCardElementsByCorrectSort(_gameobj);
            if (_elementAry != null && _elementAry.Length > 0)
            {
                for (int i = 0; i < _elementAry.Length; i++)
                {
                    // The image type array is indexed per card, so it must have at least as many
                    // entries as there are cards.
                    _elementAry[i].SetImageSizeType(WidgetModuleUtils.GetCardElementImageType(HISTORY_MODULE_ID)[i]);
                }
            }

            SetColliderEnable(_isEnable);
            UpdateContent();
        }

        void SetEmpty()
        {
            for (int i = 0; i < _elementAry.Length; i++)
            {
                _elementAry[i].Reset();
            }
            foreach (GameObject obj in _EditGameObject)
            {
                obj.SetActive(false);
            }

        }

        /// <summary>
        /// Slot i shows _pageData[i]; slots past the data count are emptied. With 3 records, 4
        /// cards and startIndex 8, cards 0 to 2 get indexes 8 to 10, card 3 is empty, and card 0
        /// logs "play9". Each filled slot indexes _EditBtns, so there must be a button for every
        /// card that can be filled.
        /// </summary>
        void UpdateContent()
        {
            for (int i = 0; i < _elementAry.Length; i++)
            {
                CardElement card = _elementAry[i];
                if (i < _pageData.Count)
                {
                    card.SetEmpty(false);
                    card.UpdateContent(_pageData[i], _dataStartIndex + i);
                    card.SetPageType(SecondPageType.NormalType);
                    SetEditVisible(i);
                    if(PageData.Containkey(_pageData[i]))
                    {
                        _EditBtns[i].IsSelect = true;
                    }else
                    {
                        _EditBtns[i].IsSelect = false;
                    }
                    YKStatisticMgr.GetInstance().GetStatisticBase().OnActionShowContent("history_pg", "historyList", string.Format("play{0}", _dataStartIndex + i + 1), -1, _pageData[i].QipuId().ToString(), string.Empty);
                }
                else
                {
                    card.SetEmpty(true);
                }
            }
        }

        /// <summary>
        /// Slots that have no record are always deselected, so buttons left over from a fuller page
        /// show as unselected.
        /// </summary>
        public void ReFreshEdite()
        {
            for (int i = 0; i < _EditBtns.Count; i++)
            {
                if(i < _pageData.Count)
                {
                    if(PageData.Containkey(_pageData[i]))
                    {
                        _EditBtns[i].IsSelect = true;
                    }else
                    {
                        _EditBtns[i].IsSelect = false;
                    }
                }else
                {
                  _EditBtns[i].IsSelect = false;
                }
            }
        }

        public void SetEditVisible(int i)
        {
            // Indexes beyond the toggle list are ignored.
            if(i < _EditGameObject.Count)
            {
                _EditGameObject[i].SetActive(true);
            }
        }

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
}
