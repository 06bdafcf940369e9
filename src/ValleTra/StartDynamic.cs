/*
 * Destroys its GameObject when the Animator's last clip finishes, then calls OnFinish. Awake adds
 * an animation event named OnDynamicFinish at the end of that clip, and Unity calls the matching
 * method when playback reaches it.
 */
using System;
using UnityEngine;

namespace ValleTra
{
    internal class StartDynamic : MonoBehaviour
    {
        public Action OnFinish;

        private void Awake()
        {
            Animator animator = GetComponent<Animator>();
            AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
            AnimationClip lastClip = clips[clips.Length - 1];
            // Clips are shared assets, so an earlier instance may already have added the event.
            // Adding it again would fire OnDynamicFinish twice.
            foreach (AnimationEvent existing in lastClip.events)
            {
                if (existing.functionName == "OnDynamicFinish")
                {
                    return;
                }
            }
            AnimationEvent finishEvent = new AnimationEvent();
            finishEvent.time = lastClip.length;
            finishEvent.functionName = "OnDynamicFinish";
            lastClip.AddEvent(finishEvent);
        }

        private void DisableSelf()
        {
            Destroy(gameObject);
        }

        private void OnDynamicFinish()
        {
            // Destroy takes effect at the end of the frame, so OnFinish still runs while the
            // object exists.
            DisableSelf();
            if (OnFinish != null)
            {
                OnFinish();
            }
        }
    }
}
