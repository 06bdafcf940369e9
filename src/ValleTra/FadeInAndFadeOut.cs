using System;
using System.Collections;
using UnityEngine;

namespace ValleTra
{
    /// <summary>
    /// Runs an alpha fade over time and hands each alpha to a callback; starting a fade stops the
    /// one running.
    /// </summary>
    public class FadeInAndFadeOut : MonoBehaviour
    {
        private Coroutine mFade;

        /// <summary>
        /// Fades from 0 to 1 over duration, then calls onDone.
        /// </summary>
        public void StartFadeInEffect(Action<float> onAlpha, float duration, Action onDone = null)
        {
            Run(Fade(onAlpha, 0f, 1f, duration, onDone));
        }

        /// <summary>
        /// Fades from 1 to 0 over duration, then calls onDone.
        /// </summary>
        public void StartFadeOutEffect(Action<float> onAlpha, float duration, Action onDone = null)
        {
            Run(Fade(onAlpha, 1f, 0f, duration, onDone));
        }

        /// <summary>
        /// Fades from startAlpha to 0 over duration, then calls onDone with param.
        /// </summary>
        public void StartFadeOutEffect(Action<float> onAlpha, float startAlpha, float duration, Action<object> onDone, object param)
        {
            Run(Fade(onAlpha, startAlpha, 0f, duration, () =>
            {
                if (onDone != null)
                {
                    onDone(param);
                }
            }));
        }

        /// <summary>
        /// Fades in from minAlpha to maxAlpha, holds for delay seconds, fades back out, then calls
        /// onDone; with loop it starts over instead of ending.
        /// </summary>
        public void StartEffect(Action<float> onAlpha, float fadeInTime, float fadeOutTime, Action onDone,
            float minAlpha, float maxAlpha, bool loop, float delay)
        {
            Run(InAndOut(onAlpha, fadeInTime, fadeOutTime, onDone, minAlpha, maxAlpha, loop, delay));
        }

        private void Run(IEnumerator routine)
        {
            if (mFade != null)
            {
                StopCoroutine(mFade);
            }
            mFade = StartCoroutine(routine);
        }

        private IEnumerator InAndOut(Action<float> onAlpha, float fadeInTime, float fadeOutTime, Action onDone,
            float minAlpha, float maxAlpha, bool loop, float delay)
        {
            do
            {
                yield return Fade(onAlpha, minAlpha, maxAlpha, fadeInTime, null);
                yield return new WaitForSeconds(delay);
                yield return Fade(onAlpha, maxAlpha, minAlpha, fadeOutTime, null);
            } while (loop);
            if (onDone != null)
            {
                onDone();
            }
        }

        private IEnumerator Fade(Action<float> onAlpha, float from, float to, float duration, Action onDone)
        {
            float time = 0f;
            while (time < duration)
            {
                onAlpha(Mathf.Lerp(from, to, time / duration));
                yield return null;
                time += Time.deltaTime;
            }
            onAlpha(to);
            if (onDone != null)
            {
                onDone();
            }
        }
    }
}
