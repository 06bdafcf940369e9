/*
 * Raises OnAnimationCompleted once, passing this GameObject, when every Animator on the object or
 * its children has layer 0 at a normalized time of 1 or more. After that, Update returns early
 * until OnDisable resets the flag.
 */
using System;
using UnityEngine;

public class AnimatorListener : MonoBehaviour
{
    public Action<System.Object> OnAnimationCompleted;
    Animator[] _Animators;
    bool _Completed;

    void Awake()
    {
        _Animators = gameObject.GetComponentsInChildren<Animator>();
    }

    void Update()
    {
        if (_Animators == null || _Completed)
        {
            return;
        }
            
        // Start by assuming everything is done; any animator still below 1 clears the flag for
        // this frame.
        _Completed = true;
        for (var i = 0; i < _Animators.Length; ++i)
        {
            var animator = _Animators[i];
            if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                _Completed = false;
            }
        }

        if (_Completed)
        {
            if (OnAnimationCompleted != null)
            {
                OnAnimationCompleted(gameObject);
            }
        }
    }

    void OnDisable()
    {
        _Completed = false;
    }
}
