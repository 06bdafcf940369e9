/*
 * Drives a pulsing ring indicator whose look follows _asrValue. A DOTween sequence grows and fades
 * rings 4 and 5. Its TimerOut starts OnEnd, which calls PlayLoop again, so the pulse repeats while
 * the object is enabled; OnDisable kills the sequence and unregisters the timer. Separately,
 * Update runs on every sixth call. It maps _asrValue to a random blend factor, then uses that
 * factor to tint each two-key gradient, set the alpha of rings 1 and 2, tween the scale of ring 3
 * and turn _dummy.
 */
using DG.Tweening;
using ValleTra;
using System.Collections;
using UIEffectTools_QY;
using UnityEngine;
using UnityEngine.UI;

public class YKRingAnimator : MonoBehaviour
{
    /// <summary>
    /// Level read by Update: 0 gives blend 0, 1 gives 0–0.2, 2 and 3 give 0.3–0.4, anything higher
    /// gives 0.5–1.
    /// </summary>
    [Range(0, 10)]
    public int _asrValue;

    public Image _ring1;
    public Image _ring2;
    public Image _ring3;
    public Image _ring4;
    public Image _ring5;

    public Transform _ring1Ts;
    public Transform _ring2Ts;
    public Transform _ring3Ts;
    public Transform _ring4Ts;
    public Transform _ring5Ts;

    //渐变图片用于旋转效果
    public Transform _dummy;

    public UIGradientAdvantance[] _gradientAry;
    /// <summary>
    /// Blend 0 gives the Start values and blend 1 the End values, so ring 3 shrinks from full size
    /// to half as the level rises.
    /// </summary>
    private float _ring1AlphaStart = 0.2f;
    private float _ring1AlphaEnd = 1.0f;
    private float _ring2AlphaStart = 0.4f;
    private float _ring2AlphaEnd = 0.6f;
    private float _ring3ScaleStart = 1.0f;
    private float _ring3ScaleEnd = 0.5f;

    //渐变颜色列表
    private Color _startColorLeft;
    private Color _startColorRight;
    private Color _endColorLeft;
    private Color _endColorRight;

    private int startRotate = 0;
    private int endRoatate = 360;
    private float _lerpValue = 0.0f;

    private GradientColorKey[] colorKey;
    private GradientAlphaKey[] alphaKey;

    protected Sequence _scrollSequence;
    private TimerOut timerOut;

    private int _cd = 0;//主线程循环节流


    private void Awake()
    {
        _startColorLeft = ColorUtil.ParseColor("#6D34FE");
        _startColorRight = ColorUtil.ParseColor("#05C2FF");
        _endColorLeft = ColorUtil.ParseColor("#C0A7FF");
        _endColorRight = ColorUtil.ParseColor("#853DFF");
        _scrollSequence = DOTween.Sequence();
        timerOut = new TimerOut(() => { StartCoroutine(OnEnd()); }, 1500);
        // The inspector-assigned transforms are replaced by those of the ring images, so after
        // Awake they match _ring1 to _ring5.
        _ring1Ts = _ring1.transform;
        _ring2Ts = _ring2.transform;
        _ring3Ts = _ring3.transform;
        _ring4Ts = _ring4.transform;
        _ring5Ts = _ring5.transform;
    }

    private void OnEnable()
    {
        PlayLoop();
    }

    /// <summary>
    /// Stops the pulse, puts rings 4 and 5 back to full scale and zeroes _asrValue. It then
    /// reapplies the gradients, alphas and ring-3 scale from the current _lerpValue and takes the
    /// loop timer off the manager.
    /// </summary>
    private void OnDisable()
    {
        if (_scrollSequence != null && _scrollSequence.IsPlaying())
        {
            _scrollSequence.Kill();
        }
        _ring4Ts.localScale = Vector3.one;
        _ring5Ts.localScale = Vector3.one;
        _asrValue = 0;

        for (int i = 0; i < _gradientAry.Length; i++)
        {
            _gradientAry[i].enabled = false;
            if (_gradientAry[i]._gradient.colorKeys != null && _gradientAry[i]._gradient.colorKeys.Length == 2)
            {
                Gradient g = _gradientAry[i]._gradient;
                colorKey = g.colorKeys;
                alphaKey = g.alphaKeys;

                Color c = Color.Lerp(_startColorLeft, _endColorLeft, _lerpValue);
                Color n = Color.Lerp(_startColorRight, _endColorRight, _lerpValue);
                colorKey[0].color = c;
                colorKey[1].color = n;
                g.SetKeys(colorKey, alphaKey);
                _gradientAry[i]._gradient = g;
            }
            _gradientAry[i].enabled = true;
        }
        var color = _ring1.color;
        color.a = Mathf.Lerp(_ring1AlphaStart, _ring1AlphaEnd, _lerpValue);
        _ring1.color = color;

        color = _ring2.color;
        color.a = Mathf.Lerp(_ring2AlphaStart, _ring2AlphaEnd, _lerpValue);
        _ring2.color = color;

        Vector3 scale = _ring3Ts.localScale;
        scale = Vector3.one * Mathf.Lerp(_ring3ScaleStart, _ring3ScaleEnd, _lerpValue);

        _ring3Ts.DOScale(scale, 0.1f);
        ScriptManager.GetInstance().TimerMgr.UnregisterTimer(timerOut);
    }


    private void PlayLoop()
    {
        // Kill(true) completes the running tweens before killing them. Rings 4 and 5 are then
        // reset to full scale and, through zero-length fades, full opacity, so each pass starts
        // from the same state.
        if (_scrollSequence != null && _scrollSequence.IsPlaying())
        {
            _scrollSequence.Kill(true);
        }
        _ring4Ts.localScale = Vector3.one;
        _ring4.DOFade(1, 0);
        _ring5Ts.localScale = Vector3.one;
        _ring5.DOFade(1, 0);

        // The tweens play one after another: ring 4 grows to 1.3 times over one second, then fades
        // out over one second. Ring 5 then does the same, with a 0.5 second delay before each of
        // its steps.
        _scrollSequence.Append(_ring4Ts.DOScale(Vector3.one * 1.3f, 1f).SetEase(Ease.InOutQuart));
        _scrollSequence.Append(_ring4.DOFade(0, 1f).SetEase(Ease.InOutQuart));
        _scrollSequence.Append(_ring5Ts.DOScale(Vector3.one * 1.3f, 1f).SetEase(Ease.InOutQuart).SetDelay(0.5f));
        _scrollSequence.Append(_ring5.DOFade(0, 1f).SetEase(Ease.InOutQuart).SetDelay(0.5f));
        _scrollSequence.Play();
        // The timer's callback starts OnEnd, which calls PlayLoop again, so this registration is
        // what keeps the pulse repeating.
        ScriptManager.GetInstance().TimerMgr.UnregisterTimer(timerOut);
        ScriptManager.GetInstance().TimerMgr.RegisterTimer(timerOut);
    }

    private IEnumerator OnEnd()
    {
        // Waits one frame so PlayLoop runs from the coroutine on the next frame, not inside the
        // timer callback.
        yield return null;
        PlayLoop();
    }



    private void Update()
    {
        // Calls with _cd below 5 only count up, so the rest of Update runs on every sixth call and
        // _cd goes back to 0.
        if(_cd < 5){
            _cd++;
            return;
        }
        _cd = 0;
        //中心图片持续旋转
        if (_asrValue == 0)
        {
            _lerpValue = 0;
        }
        else if (_asrValue == 1)
        {
            _lerpValue = UnityEngine.Random.Range(0f, 0.2f);
        }
        else if (_asrValue <= 3)
        {
            _lerpValue = UnityEngine.Random.Range(0.3f, 0.4f);
        }
        else
        {
            _lerpValue = UnityEngine.Random.Range(0.5f, 1);
        }
        _dummy.Rotate(Vector3.forward);

        //持续更新渐变颜色
        for (int i = 0; i < _gradientAry.Length; i++)
        {
            // Only gradients with exactly two color keys are edited: key 0 gets the left color and
            // key 1 the right, each lerped from start to end. The component is kept disabled while
            // its gradient is rewritten.
            _gradientAry[i].enabled = false;
            if (_gradientAry[i]._gradient.colorKeys != null && _gradientAry[i]._gradient.colorKeys.Length == 2)
            {
                Gradient g = _gradientAry[i]._gradient;
                colorKey = g.colorKeys;
                alphaKey = g.alphaKeys;

                Color c = Color.Lerp(_startColorLeft, _endColorLeft, _lerpValue);
                Color n = Color.Lerp(_startColorRight, _endColorRight, _lerpValue);
                colorKey[0].color = c;
                colorKey[1].color = n;
                g.SetKeys(colorKey, alphaKey);
                _gradientAry[i]._gradient = g;
            }
            _gradientAry[i].enabled = true;
        }

        //持续更新三环的透明度和比例
        var color = _ring1.color;
        // Example: with _asrValue 2 and a blend of 0.35, ring 1 alpha is 0.2 + 0.8 × 0.35 = 0.48
        // and ring 2 alpha is 0.4 + 0.2 × 0.35 = 0.47. Ring 3 tweens toward scale 1 − 0.5 × 0.35 =
        // 0.825 over 0.1 seconds.
        color.a = Mathf.Lerp(_ring1AlphaStart, _ring1AlphaEnd, _lerpValue);
        _ring1.color = color;

        color = _ring2.color;
        color.a = Mathf.Lerp(_ring2AlphaStart, _ring2AlphaEnd, _lerpValue);
        _ring2.color = color;

        Vector3 scale = _ring3Ts.localScale;
        scale = Vector3.one * Mathf.Lerp(_ring3ScaleStart, _ring3ScaleEnd, _lerpValue);
        _ring3Ts.DOScale(scale, 0.1f);
    }
}
