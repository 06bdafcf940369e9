/*
 * Menu item used by SandBoxManager: a cloned model that swaps its own material texture between a
 * normal and a focus texture. When selected it shows a selection mesh and a particle effect, and
 * it reports gaze and clicks through a MenuButton. OnInitialized adds a base child once, after
 * which the manager sets menuIndex, pageId, onMenuSelect and enableClick. Components and textures
 * are fetched lazily on first use, the textures from the manager's shared instance once its loads
 * have finished. Selecting turns the item's collider off until it is unselected.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using VRStandardAssets.Menu;
using ValleTra;
using ValleTra.YKUI;

public class SandBoxMenuEx : MonoBehaviour
{
    private GameObject cachedGo;
    private Transform cachedTf;

    public GameObject _cachedGo
    {
        get
        {
            if (cachedGo == null)
            {
                cachedGo = gameObject;
            }

            return cachedGo;
        }
    }

    public Transform _cachedTf
    {
        get
        {
            if (cachedTf == null)
            {
                cachedTf = transform;
            }

            return cachedTf;
        }
    }

    // 选择圈
    protected MenuButton mSelectionMenuButton;

    private string _menuName;

    private MeshRenderer _selcetMeshRenderer;
    private ParticleSystem _selcetParticleSystem;
    private Material _ownMaterial;

    private VRInteractiveItem _interactiveItem;

    private BoxCollider _collider;

    public int menuIndex = 0;
    public int pageId = 0;
    public IntIntVoidCallBack onMenuSelect;

    private bool is_OnInitialized = false;

    private GameObject baseGameObject;

    /// <summary>
    /// Uses the MenuButton on this object and adds one when none exists; OnEnable, OnDisable and
    /// enableClick all go through it.
    /// </summary>
    protected MenuButton SelectionMenuButton
    {
        get
        {
            if (mSelectionMenuButton == null)
            {
                mSelectionMenuButton = GetComponent<MenuButton>();
            }

            if (mSelectionMenuButton == null)
            {
                mSelectionMenuButton = _cachedGo.AddComponent<MenuButton>();
            }

            return mSelectionMenuButton;
        }
    }

    public string menuName
    {
        get { return _menuName; }
        set { _menuName = value; }
    }

    /// <summary>
    /// The selection mesh is the first renderer, searching this object and its children, whose
    /// object name differs from this object's name, which skips this object's own renderer.
    /// </summary>
    private MeshRenderer _SelcetMeshRenderer
    {
        get
        {
            if (_selcetMeshRenderer == null)
            {
                _selcetMeshRenderer = GetMeshRenderer(_cachedTf);
            }

            return _selcetMeshRenderer;
        }
    }

    private ParticleSystem _SelcetParticleSystem
    {
        get
        {
            if (_selcetParticleSystem == null)
            {
                _selcetParticleSystem = GetComponentInChildren<ParticleSystem>();
            }

            return _selcetParticleSystem;
        }
    }

    /// <summary>
    /// Unity's renderer.material gives this renderer its own material instance, so texture swaps
    /// affect only this item. Requires a MeshRenderer on this object.
    /// </summary>
    private Material _OwnMaterial
    {
        get
        {
            if (_ownMaterial == null)
            {
                _ownMaterial = GetComponent<MeshRenderer>().material;
            }

            return _ownMaterial;
        }
    }

    private MeshRenderer GetMeshRenderer(Transform check)
    {
        MeshRenderer[] child = check.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer item in child)
        {
            if (item.name != check.name)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Each access also forces the collider's centre y to -1.02 and size y to 0.42, keeping x and
    /// z.
    /// </summary>
    public BoxCollider Collider
    {
        get
        {
            if (_collider == null)
            {
                _collider = GetComponent<BoxCollider>();
            }

            if (_collider == null)
            {
                _collider = _cachedGo.AddComponent<BoxCollider>();
            }

            _collider.center = new Vector3(_collider.center.x, -1.02f, _collider.center.z);
            _collider.size = new Vector3(_collider.size.x, 0.42f, _collider.size.z);
            return _collider;
        }
    }

    /// <summary>
    /// Each access looks the component up again and sets BlockRay to false.
    /// </summary>
    public VRInteractiveItem InteractiveItem
    {
        get
        {
            _interactiveItem = GetComponent<VRInteractiveItem>();
            if (_interactiveItem == null)
            {
                _interactiveItem = _cachedGo.AddComponent<VRInteractiveItem>();
            }

            _interactiveItem.BlockRay = false;
            return _interactiveItem;
        }
    }

    /// <summary>
    /// menuIndex stays -1 until the manager assigns the item's position.
    /// </summary>
    private void Awake()
    {
        menuIndex = -1;
        UnSelect();
        textureId = Shader.PropertyToID("_MainTex");
    }

    /// <summary>
    /// Runs once per instance; later calls, such as the manager makes for cached items, return at
    /// once. The base prefab is cloned as a child with zero local position and rotation, and a null
    /// prefab still marks the item initialized.
    /// </summary>
    public void OnInitialized(GameObject prfab)
    {
        if (is_OnInitialized)
        {
            return;
        }

        if (prfab != null)
        {
            baseGameObject = Instantiate(prfab, _cachedTf);
            baseGameObject.transform.localEulerAngles = Vector3.zero;
            baseGameObject.transform.localPosition = Vector3.zero;
        }

        is_OnInitialized = true;
    }

    /// <summary>
    /// Copied from the manager's shared instance and fetched again on each access while still null,
    /// because the manager sets it from an asynchronous load.
    /// </summary>
    public Texture FoucsTexture
    {
        get
        {
            if (foucsTexture == null)
            {
                foucsTexture = SandBoxManager.GetInstance.foucsTexture;
            }

            return foucsTexture;
        }
    }

    public Texture NormalTexture
    {
        get
        {
            if (normalTexture == null)
            {
                normalTexture = SandBoxManager.GetInstance.normalTexture;
            }

            return normalTexture;
        }
    }

    private Texture foucsTexture;
    private Texture normalTexture;

    /// <summary>
    /// The condition calls both getters, which add the components if they are missing and resize
    /// the collider. The MenuButton handlers are then attached and the saved selection state is
    /// reapplied.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (InteractiveItem && Collider)
        {
            SelectionMenuButton.SetOnSelected(null, OnClick);
            SelectionMenuButton.SetOnOver(null, OnOver);
            SelectionMenuButton.SetOnOut(null, OnOut);
        }

        if (_selected)
        {
            Select();
        }
        else
        {
            UnSelect();
        }
    }

    /// <summary>
    /// Pages with an id of zero or below report nothing.
    /// </summary>
    public void ShowContentStatistic()
    {
        if (pageId > 0)
        {
            YKStatisticMgr.GetInstance().GetSelectFilmStatistic().ShowSandTabelContent(menuIndex);
        }
    }

    /// <summary>
    /// Detaches all three MenuButton handlers.
    /// </summary>
    private void OnDisable()
    {
        SelectionMenuButton.SetOnSelected(null, null);
        SelectionMenuButton.SetOnOver(null, null);
        SelectionMenuButton.SetOnOut(null, null);
    }

    protected virtual void OnOver(object obj)
    {
        if (!string.IsNullOrEmpty(GetRpage))
        {
            YKStatisticMgr.GetInstance().GetStatisticBase()
                .OnRseatOver(GetRpage, "sandTable_navbar", GetRseatFocus);
        }

        // 聚焦态
        if (FoucsTexture != null)
        {
            _OwnMaterial.SetTexture(textureId, FoucsTexture);
        }
        AudioManager.Instance().PlayOnOver();
    }

    /// <summary>
    /// A selected item keeps the focus texture after gaze leaves; other items go back to the normal
    /// texture.
    /// </summary>
    protected virtual void OnOut(object obj)
    {
        // 默认态
        if (_selected)
        {
            if (FoucsTexture != null)
            {
                _OwnMaterial.SetTexture(textureId, FoucsTexture);
            }
        }
        else
        {
            if (NormalTexture != null)
            {
                _OwnMaterial.SetTexture(textureId, NormalTexture);
            }
        }
    }

    /// <summary>
    /// Reports the click, then passes menuIndex and pageId to the manager's callback.
    /// </summary>
    private void OnClick(object obj)
    {
        YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(GetRpage,
            "sandTable_navbar", GetRseat, string.Empty);
        if (onMenuSelect != null)
        {
            onMenuSelect(menuIndex, pageId);
        }
    }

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

    public virtual void Select()
    {
        if (_SelcetMeshRenderer != null)
        {
            _SelcetMeshRenderer.enabled = true;
        }

        if (_SelcetParticleSystem != null)
        {
            _SelcetParticleSystem.Play();
        }

        // 选中态
        if (FoucsTexture != null)
        {
            _OwnMaterial.SetTexture(textureId, FoucsTexture);
        }

        // Turning the collider off stops further raycast hits on the selected item; UnSelect turns
        // it back on.
        Collider.enabled = false;
        _selected = true;
    }

    public virtual void UnSelect()
    {
        if (_SelcetMeshRenderer != null)
        {
            _SelcetMeshRenderer.enabled = false;
        }

        if (_SelcetParticleSystem != null)
        {
            // StopEmittingAndClear also removes particles already emitted, not just new emission.
            _SelcetParticleSystem.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
        }
        // The texture follows the gaze state, so an item unselected while looked at keeps the
        // focus texture.
        if (InteractiveItem.IsOver)
        {
            // 聚焦态
            if (FoucsTexture != null)
            {
                _OwnMaterial.SetTexture(textureId, FoucsTexture);
            }
        }
        else
        {
            // 默认态
            if (NormalTexture != null)
            {
                _OwnMaterial.SetTexture(textureId, NormalTexture);
            }
        }

        Collider.enabled = true;
        _selected = false;
    }

    private bool _selected = false;
    private bool _enableClick = false;
    private int textureId = 0;

    /// <summary>
    /// Enabling reapplies Select or UnSelect from the saved flag; disabling only resets the texture
    /// through OnOut and leaves the collider as it was.
    /// </summary>
    public bool enableClick
    {
        set
        {
            SelectionMenuButton.enabled = value;
            _enableClick = value;
            if (value)
            {
                if (_selected)
                {
                    Select();
                }
                else
                {
                    UnSelect();
                }
            }
            else
            {
                OnOut(null);
            }
        }
    }
}
