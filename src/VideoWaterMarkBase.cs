/*
 * Base for video overlays. Start subscribes to screen scale events and video info messages and
 * then calls Clear, and OnDestroy removes both subscriptions. Subclasses fill in the empty
 * SetData, Show, Hide and Clear hooks.
 */
using ValleTra;
using UnityEngine;

public class VideoWaterMarkBase : MonoBehaviour
{
    protected virtual void Start()
    {
        EventMgr.ScreenScaleCallback += ScreenScaleCallback;
        VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, OnVideoInfoChanged);

        Clear();
    }
    protected virtual void OnDestroy()
    {
        EventMgr.ScreenScaleCallback -= ScreenScaleCallback;
        VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, OnVideoInfoChanged);
    }

    /// <summary>
    /// Uniform scale by the larger factor: (0.5, 0.8) gives 0.8.
    /// </summary>
    protected virtual void ScreenScaleCallback(Vector2 obj)
    {
        float scale = Mathf.Max(obj.x, obj.y);
        transform.localScale = new Vector3(scale, scale, scale);
    }

    protected virtual void OnVideoInfoChanged(object obj)
    {
    }
    public virtual void SetData() { }
    public virtual void Show() { }
    public virtual void Hide() { }
    public virtual void Clear() { }
}
