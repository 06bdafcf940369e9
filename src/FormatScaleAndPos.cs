/*
 * An edit-mode tool that rewrites the layout of the UI below its object once each time it is
 * switched on. OnEnable gathers every RectTransform below it, including inactive ones. It can
 * first push each node's scale down into positions, sizes and font sizes and reset the scale to 1.
 * It then divides positions and non-Text sizes by _scaleValue and disables itself so the change is
 * not applied twice.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
/// <summary>
/// 把节点的缩放都统一设置为1  注意!
/// 现在只改了节点的setcale和位置信息  而且当前要求这个界面后续制作都在1024分辨率下制作
/// rectTransform的位置应该还和ui的分辨率有关 当前只在一个分辨率下调用此脚本没有问题
/// </summary>
public class FormatScaleAndPos:MonoBehaviour
{
    [SerializeField]
    [Header("子节点缩放是否设置为1")]
    bool _isSetChildScaleOne;
    RectTransform[] _allRectTs;

    /// <summary>
    /// 调节ui的缩放值
    /// </summary>
    [SerializeField]
    [Header("设置统一缩放值")]
    float _scaleValue = 1f;

	void Awake(){
		// Disabling here keeps the tool from rewriting the layout when it loads, so it acts only
		// when switched on later.
		this.enabled = false;
	}

    void FormatAllTransform()
    {
        for (int i = 0; i < _allRectTs.Length; i++)
        {
            var pos = _allRectTs[i].localPosition;
            // With _scaleValue 2, a localPosition of (100, 40, 0) becomes (50, 20, 0); Text nodes
            // get this too but keep their sizeDelta.
            pos.x = pos.x/_scaleValue;
            pos.y = pos.y/_scaleValue;
            pos.z = pos.z/_scaleValue;
            var text = _allRectTs[i].GetComponent<Text>();
            if(text == null)
            {
                var size = _allRectTs[i].sizeDelta;
                size.x = size.x/_scaleValue;
                size.y = size.y/_scaleValue;
                _allRectTs[i].sizeDelta = size;
            }
            _allRectTs[i].localPosition = pos;
        }
    }

    // Use this for initialization
    void OnEnable()
    {
        _allRectTs = this.transform.GetComponentsInChildren<RectTransform>(true);
        if(_isSetChildScaleOne)
        {
            DoScaleOne(this.transform, 1);
        }
        FormatAllTransform();
        this.enabled = false;
    }

    //子节点缩放只支持等比，向下累乘
    //但transform组件又不能获取到，相对缩放，因此利用transform的localscale的x做处理
    //根节点会被特殊处理
    float GetRelativeScale(Transform trs)
    {
        // Returns the localScale.x of this object once the walk up the parents reaches it, or 1 if
        // the top of the hierarchy comes first; the scales in between are not multiplied in.
        var parent = trs.parent;
        if(parent == null) return 1;
    
        float tp = parent.localScale.x;
        if(parent != this.transform)
        {
            tp = GetRelativeScale(parent);
        }
        return tp;
    }
    

    private void DoScaleOne(Transform trs,float scale)
    {
    
        // The incoming factor is the parents' accumulated scale and applies to this node's
        // position. The node's own x scale is multiplied in for its size, font and children. With
        // factor 2 and own scale 1.5, position (10, 0, 0) becomes (20, 0, 0), sizeDelta 100 by 50
        // becomes 300 by 150, and children receive 3.
        float relativeScale = trs.localScale.x * scale;
        float testFore = trs.localScale.x;
        var pos = trs.localPosition;
        pos.x = pos.x * scale;
        pos.y = pos.y * scale;
        pos.z = pos.z * scale;
        trs.localPosition = pos;
        trs.localScale = Vector3.one;
        var text = trs.GetComponent<Text>();
        var rectTs = trs.GetComponent<RectTransform>();

        
        if(rectTs != null)
        {
             Vector2 sizeDelta = rectTs.sizeDelta;
             sizeDelta.x = sizeDelta.x * relativeScale;
             sizeDelta.y = sizeDelta.y*relativeScale;
             rectTs.sizeDelta = sizeDelta;
        }

        if (text != null)
        {
            // The cast truncates and the result is at least 1: size 14 at factor 0.5 gives 7, and
            // size 1 at factor 0.4 gives 1.
            text.fontSize = Mathf.Max((int)(text.fontSize * relativeScale),1);
        }

        int childCount = trs.childCount;
        for (int i = 0; i < childCount; i++)
        {
            var c = trs.GetChild(i);
            DoScaleOne(c, relativeScale);
        }
    }
}
