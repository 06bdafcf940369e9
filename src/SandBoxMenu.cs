/*
 * Gaze-driven menu entry that shows focus objects while looked at, reports hover and click
 * statistics, and on click passes its menuIndex and pageId to onMenuSelect. Awake adds a
 * VRInteractiveItem and a BoxCollider when missing and hides all highlight objects. OnEnable and
 * OnDisable attach and detach the gaze handlers. Selection shows a marker and plays a particle
 * effect. enableClick toggles the collider while keeping the selected flag, so re-enabling
 * restores the selection look.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using ValleTra.YKUI;
using ValleTra;

public class SandBoxMenu : MonoBehaviour
{
    private GameObject _cachedGo;
    private Transform _cachedTf;

    public int menuIndex = 0;
    public int pageId = 0;
    public GameObject _focusGo;
    public GameObject _focusGo2;
    public GameObject _selectGo;
    public ParticleSystem _selectEffect;
    private GameObject _selectEffectGo;
    private string _menuName;

    private VRInteractiveItem _interactiveItem;
    private BoxCollider _collider;

    public IntIntVoidCallBack onMenuSelect;

    // 选择焦点
    protected SelectionRadial mSelectionRadial;

    public string menuName
    {
        get { return _menuName; }
    }

    /// <summary>
    /// _focusGo, _focusGo2, _selectGo and _selectEffect must be assigned before Awake, which
    /// dereferences them. menuIndex starts at -1 until the owner assigns it.
    /// </summary>
    private void Awake()
    {
        _cachedTf = transform;
        _cachedGo = gameObject;
        menuIndex = -1;
        _menuName = name;
        _interactiveItem = GetComponent<VRInteractiveItem>();
        if (_interactiveItem == null)
        {
            _interactiveItem = _cachedGo.AddComponent<VRInteractiveItem>();
        }

        _collider = GetComponent<BoxCollider>();
        if (_collider == null)
        {
            _collider = _cachedGo.AddComponent<BoxCollider>();
        }

        _focusGo.SetActive(false);
        _focusGo2.SetActive(false);
        _selectEffectGo = _selectEffect.gameObject;
        _selectEffectGo.SetActive(false);
        _selectGo.SetActive(false);
        _interactiveItem.BlockRay = true;
        UnSelect();
    }

    /// <summary>
    /// Fetched from ScriptManager and cached; while the manager has none, it stays null and is
    /// fetched again on the next access.
    /// </summary>
    protected SelectionRadial mProSelectionRadial
    {
        get
        {
            if (mSelectionRadial == null)
            {
                // 相机焦点点击圈
                mSelectionRadial = mScriptMgr.CameraSelectionRadial;
            }

            return mSelectionRadial;
        }
    }

    protected ScriptManager mScriptMgr
    {
        get { return ScriptManager.GetInstance(); }
    }

    /// <summary>
    /// On enable, the focus objects are shown exactly when the selection marker is active.
    /// </summary>
    private void OnEnable()
    {
        _interactiveItem.OnOver += OnOver;
        _interactiveItem.OnOut += OnOut;
        _interactiveItem.OnClick += OnClick;
        _focusGo.SetActive(_selectGo.activeSelf);
        _focusGo2.SetActive(_selectGo.activeSelf);
    }

    private void OnDisable()
    {
        _interactiveItem.OnOver -= OnOver;
        _interactiveItem.OnOut -= OnOut;
        _interactiveItem.OnClick -= OnClick;
    }

    private void OnOver()
    {
        if (!string.IsNullOrEmpty(GetRpage))
        {
            YKStatisticMgr.GetInstance().GetStatisticBase()
                .OnRseatOver(GetRpage, "sandTable_navbar", GetRseatFocus);
        }

        OnOverShow();
    }

    /// <summary>
    /// Starts the radial on this object if one exists, plays the hover sound and shows both focus
    /// objects.
    /// </summary>
    private void OnOverShow()
    {
        if (mProSelectionRadial != null)
            mProSelectionRadial.Enter(_cachedGo);
        AudioManager.Instance().PlayOnOver();
        _focusGo.SetActive(true);
        _focusGo2.SetActive(true);
    }

    private void OnOut()
    {
        if (mProSelectionRadial != null)
            mProSelectionRadial.Leave(_cachedGo);
        _focusGo.SetActive(false);
        _focusGo2.SetActive(false);
    }

    private void OnClick()
    {
        YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(GetRpage,
            "sandTable_navbar", GetRseat, string.Empty);
        if (onMenuSelect != null)
        {
            onMenuSelect(menuIndex, pageId);
        }
    }

    /// <summary>
    /// Statistics key numbered from one; for example, menuIndex 2 gives fromST_tab3.
    /// </summary>
    private string GetRseat => string.Format("fromST_tab{0}", menuIndex + 1);

    private string GetRseatFocus => string.Format("fromST_tab{0}_focus", menuIndex + 1);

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
    /// Clears the hover look first so that only the selection look shows.
    /// </summary>
    public void Select()
    {
        OnOut();
        _selected = true;
        _selectGo.SetActive(true);
        _selectEffectGo.SetActive(true);
        _selectEffect.Play();
    }

    public void UnSelect()
    {
        _selected = false;
        _selectGo.SetActive(false);
        _selectEffectGo.SetActive(false);
    }

    private bool _selected = false;
    private bool _enableClick = false;

    /// <summary>
    /// Disabling hides the selection visuals and the hover look but keeps _selected, so enabling
    /// again calls Select and restores them.
    /// </summary>
    public bool enableClick
    {
        set
        {
            _collider.enabled = value;
            _enableClick = value;
            if (!value)
            {
                _selectGo.SetActive(false);
                _selectEffectGo.SetActive(false);
                OnOut();
            }
            else
            {
                if (_selected)
                {
                    Select();
                }
            }
        }
    }
}
