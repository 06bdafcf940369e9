/*
 * Sizes and colors one tab label in a tab menu. SetTextAndIndex sets the label text, fits the tab,
 * select background and box collider widths to that text, and hooks hover handlers on the
 * MenuButton. SetOver and SetSelect then share _selected to choose the label color, with hover
 * taking priority.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

public class TabNavMenu : MonoBehaviour
{

    [SerializeField] private RectTransform _tabMenu;
    [SerializeField] private MenuButton _menuButton;
    [SerializeField] private Text _menuLabel;
    [SerializeField] private RectTransform _selectBg;
    [SerializeField] private BoxCollider _boxCollider;

    private float _targetWidth;
    private bool _selected;
    private Transform _transform;
    /// <summary>
    /// Color32 takes red, green, blue and alpha, so the normal label is white with partial alpha,
    /// while the focused and selected labels are opaque white.
    /// </summary>
    private Color32 mNormalTextColor = new Color32(0xff, 0xff, 0xff, 0x66);
    private Color32 mFocusedTextColor = new Color32(0xff, 0xff, 0xff, 0xff);
    private Color32 mSelectedTextColor = new Color32(0xff, 0xff, 0xff, 0xff);

    public float realWidth
    {
        get { return _targetWidth; }
    }

    public MenuButton menuButton
    {
        get { return _menuButton; }
    }

    public Text text
    {
        get { return _menuLabel; }
    }

    public void SetTextAndIndex(string title, int index)
    {
        SetTitle(title);
        CalculateWidth();
        // SetOver casts its argument to bool, so the true and false registered here choose the
        // hover and leave states.
        _menuButton.SetOnOver(true, SetOver);
        _menuButton.SetOnOut(false, SetOver);
        SetOver(false);
    }

    private void SetOver(object over)
    {
        bool setOver = (bool) over;
        _selectBg.gameObject.SetActive(setOver);
        // Priority is hover, then selected, then normal, so on leave a selected tab falls back to
        // its selected color.
        _menuLabel.color = setOver ? mFocusedTextColor : _selected ? mSelectedTextColor : mNormalTextColor;
    }

    public void SetSelect(bool select)
    {
        // Only the label color changes here; the select background follows hover alone.
        _menuLabel.color = select ? mSelectedTextColor : mNormalTextColor;
        _selected = select;
    }

    private void SetTitle(string title)
    {
        _menuLabel.text = title;
    }

    private void CalculateWidth()
    {
        var _width = YKViewHelper.GetStringWidthOnText(_menuLabel.text, _menuLabel);
        Vector2 size = _tabMenu.sizeDelta;
        // Width is the measured text width plus 23 and height is fixed at 36. For text measuring
        // 77, the tab, the background and the collider x size all become 100.
        _targetWidth = _width + 23;
        size.x = _targetWidth;
        size.y = 36;
        _tabMenu.sizeDelta = size;
        _selectBg.sizeDelta = size;
        Vector3 s = _boxCollider.size;
        s.x = size.x;
        _boxCollider.size = s;
    }

    public void SetEnable(bool enable)
    {
        _boxCollider.enabled = enable;
    }

    private void OnEnable()
    {
        // Clears any hover state left over from before the object was disabled.
        SetOver(false);
    }

    public Transform menuTransform
    {
        get
        {
            if (_transform == null)
            {
                _transform = transform;
            }
            return _transform;
        }
    }
}
