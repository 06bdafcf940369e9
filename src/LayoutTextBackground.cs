/*
 * Sizes a background RectTransform to the horizontal width of a UI Text and keeps an optional
 * BoxCollider matched to that size. On enable it lays out once, then subscribes to the Text's
 * layout-dirty callback to re-run UpdateLayout and to its vertices-dirty callback to run
 * CheckTextNull, which shrinks the background to MinWidth when the text is empty. The width is the
 * text's preferred width times its local X scale plus Padding on each side, and never less than
 * MinWidth. The image keeps its existing height.
 */
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;

//此脚本的作用是根据Text的长度自动调整Image进行背景适配
//需要注意的是
//1.此脚本需要和ContentSizeFitter组合使用
//2.此脚本体系适于Text文本水平扩展，垂直扩展未进行适配
public class LayoutTextBackground : MonoBehaviour
{
    public RectTransform CurrentImage;
    public UnityEngine.UI.Text CurrentText;
    /// <summary>
    /// x and y are added to the collider size. w and z become the collider center's x and y
    /// offsets, in that order.
    /// </summary>
    public Vector4 ColliderOffSet = Vector4.zero;
    public int MinWidth;
    public int Padding;
    public BoxCollider mCollider;
   
    //过期方法改为再次刷新方法ForceRefresh
    [System.Obsolete("Refresh is Obsolete")]
    public void Refresh()
    {}
    //提供给编辑器模式强制刷新宽度
    [ContextMenu("Force Refresh Layout")]
    private void ForceRefresh()
    {
        UpdateLayout();
    }

    /// <summary>
    /// Padding is applied on both the left and the right, so Padding 10 widens the background by
    /// 20.
    /// </summary>
    private int WidthPadding
    {
        get { return Padding * 2; }
    }
    
    private Vector2 _v1000 = new Vector2(0, 1000);
    private Vector2 _size = Vector2.zero;
    private float _width;
    /// <summary>
    /// Width is 0 and height is the text's original height, so the generator measures an
    /// unconstrained single-height width. Only GetTextWidth reads it.
    /// </summary>
    private Vector2 _contentSettingSize; //普通的获取预制的宽度用_v1000，即1000,这样会产生计算问题，此处用渲染对象的大小去计算
    private Vector2 _oriTextHeight;
    private static TextGenerator textGenerator = null;
    
    void Awake()
    {
        // Captured once in Awake, before any layout changes the text rect.
        _oriTextHeight = CurrentText.rectTransform.sizeDelta;
        _contentSettingSize.Set(0, _oriTextHeight.y); //获取指定高度下的文本宽度，所以宽度为0即可
        // Forcing MiddleCenter keeps the glyphs centered in the text rect whatever alignment the
        // prefab set.
        CurrentText.alignment = TextAnchor.MiddleCenter;
    }
    
    //当可能改变text的时候，监听VerticesDirty
    void OnEnable()
    {

        // The callbacks only fire on later changes, so the current text is laid out here first.
        UpdateLayout();
        CurrentText.RegisterDirtyLayoutCallback(UpdateLayout);
        //显示图体的时候刷新
        CurrentText.RegisterDirtyVerticesCallback(CheckTextNull);
    }
    //当可能改变text的时候，监听VerticesDirty，需要注销
    void OnDisable()
    {
        // Must mirror the registrations in OnEnable, or every re-enable would add another copy of
        // each handler to the Text.
        CurrentText.UnregisterDirtyLayoutCallback(UpdateLayout);
        //显示图体的时候刷新
        CurrentText.UnregisterDirtyVerticesCallback(CheckTextNull);
    }

    //文本为空归位
    private void CheckTextNull()
    {
        if (CurrentText == null || CurrentImage == null) return;
        string content = CurrentText.text;
        // Non-empty text is left to UpdateLayout; this handler only resets the empty case.
        if (!string.IsNullOrEmpty(content)) return;
        _size.Set(MinWidth, CurrentImage.sizeDelta.y); 
        CurrentImage.sizeDelta = _size;
        if (mCollider == null) return;
        // Collider depth is fixed at 0.01 because the background is flat.
        mCollider.size = new Vector3(_size.x + ColliderOffSet.x, _size.y + ColliderOffSet.y, 0.01f);
        var center = CurrentImage.pivot;
        // Shifts the center from the pivot to the rect's middle. For example, width 200 with pivot
        // x 0 gives center x = 100 + ColliderOffSet.w, and pivot 0.5 gives just w.
        mCollider.center = new Vector3(ColliderOffSet.w, ColliderOffSet.z) + new Vector3(
            _size.x * (0.5f - center.x), _size.y * (0.5f - center.y));
    }
    
    private void UpdateLayout()
    {
        
       if (CurrentText == null || CurrentImage == null) return;
       // Example: preferredWidth 150 at scale 1 with Padding 10 gives 170. With MinWidth 200 the
       // next line uses 200.
       _width = CurrentText.preferredWidth * CurrentText.rectTransform.localScale.x;
       _size.Set(_width + WidthPadding < MinWidth ? MinWidth : _width +WidthPadding, CurrentImage.sizeDelta.y); 
       CurrentImage.sizeDelta = _size;
       if (mCollider != null)
       {
           mCollider.size = new Vector3(_size.x + ColliderOffSet.x, _size.y + ColliderOffSet.y, 0.01f);
           var center = CurrentImage.pivot;
           mCollider.center = new Vector3(ColliderOffSet.w, ColliderOffSet.z) + new Vector3(
               _size.x * (0.5f - center.x),_size.y * (0.5f - center.y));
       }
    }
    
    //自行获取宽度 保留备用
    private float GetTextRealWidth()
    {
        var scale = CurrentText.transform.localScale.x;
        var width = GetTextWidth(CurrentText, CurrentText.text);
        var rightWidth = scale * width;
        return rightWidth;
    }

    //自行获取宽度方法 保留备用
    public float GetTextWidth(Text text, string content)
    {
        // Uses the zero-width, original-height size captured in Awake, so Awake must have run
        // first.
        var setting = text.GetGenerationSettings(_contentSettingSize);
        float pixelsPerUnit = text.pixelsPerUnit;
        using (TextGenerator gen = new TextGenerator())
        {
            // The generator works in pixels, so dividing by pixelsPerUnit converts the result to
            // UI units.
            float width = gen.GetPreferredWidth(content, setting) / pixelsPerUnit;
            return width;
        }
    }
}
