/*
 * Awake records the starting pose. DoPopOut and DoPopBack both go through Play, which stops any
 * running coroutine and starts Animate from the object's current pose, so popping back halfway
 * through a pop-out continues from where it stopped. Reset jumps straight to the recorded pose and
 * does not call any pending onDone.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Pops an object out (to Scale and TargetRotation over Duration seconds) and back to the scale
/// and rotation it had when the component was added.
/// </summary>
public class PopOutEffect : MonoBehaviour
{
    public Vector3 Scale = Vector3.one;
    public Vector3 TargetRotation = Vector3.zero;
    public float Duration = 0.2f;

    private Vector3 mOriginalScale;
    private Quaternion mOriginalRotation;
    private Coroutine mAnimation;

    private void Awake()
    {
        mOriginalScale = transform.localScale;
        mOriginalRotation = transform.localRotation;
    }

    public void DoPopOut(Action onDone)
    {
        // TargetRotation is applied as Euler angles on top of the original rotation, so (0, 0, 10)
        // tilts 10 degrees from the start pose. Scale is absolute, not a multiple of the original
        // scale.
        Play(Scale, mOriginalRotation * Quaternion.Euler(TargetRotation), onDone);
    }

    public void DoPopBack(Action onDone)
    {
        Play(mOriginalScale, mOriginalRotation, onDone);
    }

    /// <summary>
    /// Stops any animation and puts the object back at once.
    /// </summary>
    public void Reset()
    {
        if (mAnimation != null)
        {
            StopCoroutine(mAnimation);
            mAnimation = null;
        }
        transform.localScale = mOriginalScale;
        transform.localRotation = mOriginalRotation;
    }

    private void Play(Vector3 scale, Quaternion rotation, Action onDone)
    {
        if (mAnimation != null)
        {
            // An animation stopped here never reaches its onDone.
            StopCoroutine(mAnimation);
        }
        mAnimation = StartCoroutine(Animate(scale, rotation, onDone));
    }

    private IEnumerator Animate(Vector3 scale, Quaternion rotation, Action onDone)
    {
        Vector3 fromScale = transform.localScale;
        Quaternion fromRotation = transform.localRotation;
        // With Duration 0.2 at 60 frames per second this takes about 12 frames, and t stays below
        // 1. A Duration of 0 or less skips the loop and snaps straight to the target.
        for (float time = 0f; time < Duration; time += Time.deltaTime)
        {
            float t = time / Duration;
            transform.localScale = fromScale + (scale - fromScale) * t;
            transform.localRotation = Quaternion.Lerp(fromRotation, rotation, t);
            yield return null;
        }
        transform.localScale = scale;
        transform.localRotation = rotation;
        mAnimation = null;
        if (onDone != null)
        {
            onDone();
        }
    }
}
