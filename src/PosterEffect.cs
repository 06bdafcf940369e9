/*
 * Raises a UI poster toward the viewer when a VR pointer ray rests on it, tilts it a few degrees
 * toward the hit point while it is raised, and lowers it when the ray leaves. Awake makes sure the
 * object has a BoxCollider, a VRInteractiveItem and a MenuButton. OnEnable wires the item's over,
 * out and ray-casting events to handlers that call DoPopoutEffect, DoPopBackEffect and
 * DoInteractiveAnim. The movement itself is delegated to a PopOutEffect component created on first
 * use. Three flags (popping, popped, popping back) record its phase so that repeated ray events
 * don't restart it. OnDisable unhooks the events, resets the PopOutEffect and clears the flags.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;
using ValleTra;
/// <summary>
/// 实现海报上浮的功能
/// 横屏/竖屏适配说明：
/// UI高度全满横屏或者竖屏，右侧或顶部会空出pc端毛玻璃效果，后续可能会填充信息。（比如登陆后的信息）
/// 【使用说明】
/// 1下层图需要添加一个RectTransform
/// 2上层图需要随中心点放大
/// 3阴影层比上两层更大且在两层之下，为了弹起时显示阴影
/// 4haibao的pivot为任意，非（0,5,0.5）,需要0.5,0.5
/// 
/// </summary>
/// 
[DisallowMultipleComponent]
[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class PosterEffect : MonoBehaviour
{
    /// <summary>
    /// Holds the latest ray hit as world x and y only; the z of the hit point is dropped.
    /// </summary>
    private Vector2 mRaycastPoint = Vector2.zero;
    private VRInteractiveItem mInteractiveItem = null;
    private PopOutEffect mPopOutNode;
    private RectTransform mBackGround;

    //记录播放bounce的时候的交互旋转角度
    private Vector2 mDeltaRotate = Vector2.zero;
    /// <summary>
    /// Holds the local Euler rotation captured when the pop-out finishes. DoInteractiveAnim adds
    /// its tilt to this base on every ray event, so tilts don't accumulate.
    /// </summary>
    private Vector3 mPopedRotation = Vector3.zero;
    private Vector3 mCurrentRotation = Vector3.zero;
    private bool mEnablePopout = true;
    private bool mEnableInteractiveRotation = true;

    /// <summary>
    /// Popping is set when a pop-out starts and is swapped for popped in OnPopedOut. Both are
    /// cleared as soon as a pop-back starts, and popping back is cleared by the pop-back callback.
    /// </summary>
    private bool mIsPoped = false;
    private bool mIsPoping = false;
    private bool mIsPopingBack = false;
    public bool IsPopingBack
    {
        get
        {
            return mIsPopingBack;
        }
    }

    /// <summary>
    /// True when neither pop-out nor pop-back is running, so a fully raised poster also counts as
    /// stopped.
    /// </summary>
    public bool IsStopAnim
    {
        get
        {
            return !mIsPoping && !mIsPopingBack;
        }
    }

    public bool EnablePopout
    {
        get { return mEnablePopout; }
        set { mEnablePopout = value; }
    }

    public bool EnableInteractiveRotation
    {
        get { return mEnableInteractiveRotation; }
        set { mEnableInteractiveRotation = value; }
    }

    private const float DURATION = 0.3f;
    /// <summary>
    /// Sets the tilt in degrees that DoInteractiveAnim applies when the hit point is at the rect's
    /// edge.
    /// </summary>
    private const float MAXDELTAANGLE = 3.0f;

    private BoxCollider mCollider;
    private Vector2 mOriginColliderSize = Vector2.zero;
    private Vector3 mOriginColliderPos = Vector3.zero;

    private GameObject _gameObject;
    private MenuButton _menuButton;
    private void Awake()
    {
        _gameObject = gameObject;
        mCollider = _gameObject.GetComponent<BoxCollider>();

        // Only a newly added collider is sized, to the rect's sizeDelta plus 5%. The Vector2
        // converts to a Vector3 with z of 0. An existing collider keeps its size.
        if (mCollider == null)
        {
            mCollider = _gameObject.AddComponent<BoxCollider>();
            RectTransform rect = _gameObject.GetComponent<RectTransform>();
            mCollider.size = rect.sizeDelta * 1.05f;
        }

        // The starting size and center are kept so that ResetColliderSize can undo the widening
        // applied during pop-out.
        mOriginColliderSize = mCollider.size;
        mOriginColliderPos = mCollider.center;
        mInteractiveItem = _gameObject.GetComponent<VRInteractiveItem>();

        if (mInteractiveItem == null)
        {
            mInteractiveItem = _gameObject.AddComponent<VRInteractiveItem>();
        }

        //按钮触发Enter
        _menuButton = _gameObject.GetComponent<MenuButton>();

        if (_menuButton == null)
        {
            _menuButton = _gameObject.AddComponent<MenuButton>();
        }
        mInteractiveItem.BlockRay = true;
    }

    private void OnEnable()
    {
        // Handlers are added here and removed in OnDisable, so disabling and re-enabling never
        // leaves duplicate subscriptions.
        mInteractiveItem.OnOverEvent += OnOverEvent;
        mInteractiveItem.OnOut += OnOutEvent;
        mInteractiveItem.OnRayCasting += OnRayCasting;
        _menuButton.enabled = true;
        mCollider.enabled = true;
    }

    private void OnDisable()
    {
        mInteractiveItem.OnOverEvent -= OnOverEvent;
        mInteractiveItem.OnOut -= OnOutEvent;
        mInteractiveItem.OnRayCasting -= OnRayCasting;
        _menuButton.enabled = false;

        // Clearing state here means a poster disabled mid-animation starts again from the lowered
        // phase when it is re-enabled.
        if (mPopOutNode != null)
        {
            mPopOutNode.Reset();
        }
        mIsPoped = false;
        mIsPoping = false;
        mIsPopingBack = false;
    }

    public void SetBackgroundNode(RectTransform bgNode)
    {
        if (null == bgNode)
        {
            DordatorLog.LogError("UNITY", "-------SetBackgroundNode-----node is null!!!");
            return;
        }
        mBackGround = bgNode;
        // Centering the pivot puts transform.position at the rect's center, which is the origin
        // the normalization in CalcLocalPosNormalized and AddOverridedMaterial measures from.
        mBackGround.pivot = new Vector2(0.5f, 0.5f);

    }
    /// <summary>
    /// Creates the PopOutEffect if needed and sets its scale, rotation and duration. DoPopoutEffect
    /// overwrites TargetRotation with (0, CalcYRotationDelta(), 0) at every pop-out, so the
    /// rotation given here is replaced.
    /// </summary>
    public void SetPopOutParams(Vector3 deltaPos, Vector3 rotate, Vector3 scale, float duration)
    {
        if (mPopOutNode == null)
        {
            mPopOutNode = this.gameObject.AddComponent<PopOutEffect>();
        }
        mPopOutNode.Scale = scale;
        mPopOutNode.TargetRotation = rotate;
        mPopOutNode.Duration = duration;
    }

    private static Vector3 NORMALSCALE = new Vector3(1.03f, 1.03f, 1.03f);
    private static Vector3 NORMALDELTAPOS = new Vector3(0, 0, -0.1f);

    /// <summary>
    /// 增加浮起动画组件
    /// </summary>
    private void AddPopoutEffect()
    {
        // Default pop-out uses a 0.3 second duration and a 3% larger scale.
        mPopOutNode = this.gameObject.AddComponent<PopOutEffect>();
        mPopOutNode.Duration = DURATION;
        mPopOutNode.Scale = NORMALSCALE;
        mPopOutNode.TargetRotation = new Vector3(0, CalcYRotationDelta(), 0);
    }

    /// <summary>
    /// Widens the collider by 10% in x only, e.g. a width of 200 becomes 220. Like
    /// ResetColliderSize, it does nothing when pop-out is disabled.
    /// </summary>
    private void UpdateColliderSize()
    {
        if (!EnablePopout)
        {
            return;
        }
        Vector3 updateSize = mOriginColliderSize;
        Vector3 updateOffset = mOriginColliderPos;

        updateSize.x *= 1.1f;
        mCollider.size = updateSize;
        mCollider.center = updateOffset;

    }


    private void ResetColliderSize()
    {
        if (!EnablePopout)
        {
            return;
        }
        mCollider.size = mOriginColliderSize;
        mCollider.center = mOriginColliderPos;
    }

    private void DoEffect()
    {
        DoPopoutEffect();
    }

    private void DoBack()
    {
        DoPopBackEffect();
    }

    public void Reset()
    {
        DoBack();
    }

    /// <summary>
    /// A pop-out starts only from the fully lowered phase. OnRayCasting calls this on every ray
    /// event, and the guard turns those repeats into no-ops, including while a pop-back is still
    /// running.
    /// </summary>
    private void DoPopoutEffect()
    {
        if (mEnablePopout)
        {
            //防止策划在感应同时快速滑动找不到状态bug
            if (mIsPoping || mIsPoped || mIsPopingBack)
            {
                return;
            }
            UpdateColliderSize();
            mIsPoping = true;
            // Moving the poster to the last sibling draws it above its sibling UI elements while
            // it is raised.
            SetAsLastSibling();
            if (mPopOutNode == null)
            {
                AddPopoutEffect();
            }
            //每次动画刷新旋转角度delta
            mPopOutNode.TargetRotation = new Vector3(0, CalcYRotationDelta(), 0);
            mPopOutNode.DoPopOut(OnPopedOut);
        }
    }

    /// <summary>
    /// A pop-back starts from any phase except a running pop-back, so a ray leaving mid pop-out
    /// reverses it. Clearing popped at once also stops DoInteractiveAnim from tilting.
    /// </summary>
    private void DoPopBackEffect()
    {
        if (mEnablePopout)
        {
            if (mIsPopingBack)
            {
                return;
            }

            ResetColliderSize();
            mIsPopingBack = true;
            mIsPoping = false;
            mIsPoped = false;

            // With no pop-out component yet, no callback will run, so mIsPopingBack is cleared here.
            if (mPopOutNode != null)
            {
                //需要bounce
                mPopOutNode.DoPopBack(() =>
                {
                    mIsPopingBack = false;
                });
            }
            else
            {
                mIsPopingBack = false;
            }
        }
    }

    private void OnPopedOut()
    {
        // Called by PopOutEffect when the pop-out completes. It marks the poster raised and
        // records the base rotation for tilting.
        mIsPoped = true;
        mPopedRotation = transform.localRotation.eulerAngles;
        mIsPoping = false;
    }

    private void DoInteractiveAnim(Vector2 vec)
    {
        if (!EnableInteractiveRotation)
        {
            return;
        }
        if (!mIsPoped)
        {
            return;
        }
        // The hit is offset from the pivot position and divided by half the rect size in world
        // units, giving about -1 to 1 across the rect. With width 200 and lossyScale.x 0.01,
        // half-width is 1, so a hit 0.5 right of center gives x = 0.5 and a yaw of +1.5 degrees.
        // Values aren't clamped, so hits on the widened collider beyond the rect tilt slightly
        // past 3 degrees.
        RectTransform rect = gameObject.GetComponent<RectTransform>();

        Vector2 localPos = vec - new Vector2(rect.transform.position.x, rect.transform.position.y);
        localPos.x = localPos.x / (rect.rect.width / 2 * rect.transform.lossyScale.x);
        localPos.y = localPos.y / (rect.rect.height / 2 * rect.transform.lossyScale.y);
        //局部坐标，映射并且规范化x,y到角度
        //A pos 0 Angle x = -Ypos * MAXANGLE Angle y = Xpos * MAXANGLE
        mDeltaRotate.x = -localPos.y * MAXDELTAANGLE;
        mDeltaRotate.y = localPos.x * MAXDELTAANGLE;
        mCurrentRotation = mPopedRotation;
        mCurrentRotation.x += mDeltaRotate.x;
        mCurrentRotation.y += mDeltaRotate.y;
        // The rotation is rebuilt from mPopedRotation each time instead of being added to the
        // current rotation.
        transform.localRotation = Quaternion.Euler(mCurrentRotation);
    }

    //事件收发Event
    private void OnOverEvent(Vector3 point)
    {
        mRaycastPoint.x = point.x;
        mRaycastPoint.y = point.y;
        DoEffect();
    }

    private void OnOutEvent()
    {
        DoBack();
    }

    /// <summary>
    /// Runs repeatedly while the ray stays on the poster. It tilts first, which only has effect
    /// once the poster is raised, then requests the pop-out, which is ignored unless the poster is
    /// lowered.
    /// </summary>
    private void OnRayCasting(Vector3 point)
    {
        mRaycastPoint.x = point.x;
        mRaycastPoint.y = point.y;
        DoInteractiveAnim(mRaycastPoint);
        DoEffect();
    }

    /// <summary>
    /// 计算Y轴旋转的Delta
    /// </summary>
    /// <returns></returns>
    private float CalcYRotationDelta()
    {
        // Returns 0, so every pop-out's target rotation is (0, 0, 0).
        return 0f;
    }

    private void SetAsLastSibling()
    {
        transform.SetAsLastSibling();
    }

    /// <summary>
    /// Maps a world point into the background rect as -1 to 1 on each axis, clamped; a point two
    /// half-widths right of center gives x = 1. It needs SetBackgroundNode to have been called
    /// first.
    /// </summary>
    private Vector2 CalcLocalPosNormalized(Vector2 worldPos)
    {
        Vector2 result = worldPos - new Vector2(mBackGround.transform.position.x, mBackGround.transform.position.y);
        result.x = result.x / (mBackGround.rect.width / 2 * mBackGround.transform.lossyScale.x);
        result.y = result.y / (mBackGround.rect.height / 2 * mBackGround.transform.lossyScale.y);
        result.x = Mathf.Clamp(result.x, -1f, 1f);
        result.y = Mathf.Clamp(result.y, -1f, 1f);
        return result;
    }

    //上层视差动画
    private void DoBgInteractiveAnim(Vector2 vec)
    {
        Vector2 localPos = CalcLocalPosNormalized(vec);
    }

    private void AddOverridedMaterial(Vector2 vec)
    {
        if (mBackGround == null)
        {
            return;
        }
        Vector2 localPos = vec - new Vector2(mBackGround.transform.position.x, mBackGround.transform.position.y);
        localPos.x = localPos.x / (mBackGround.rect.width / 2 * mBackGround.transform.lossyScale.x);
        localPos.y = localPos.y / (mBackGround.rect.height / 2 * mBackGround.transform.lossyScale.y);
        localPos.x = Mathf.Clamp(localPos.x, -1f, 1f);
        localPos.y = Mathf.Clamp(localPos.y, -1f, 1f);
    }

    private void RemoveOverridedMaterial()
    {
        if (mBackGround == null)
        {
            return;
        }
    }
}
