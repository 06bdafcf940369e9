/*
 * Drives a list of voice rings. On enable, a coroutine initializes every ring and then repeatedly
 * plays their StartMotion tweens together in one DOTween sequence, about every 1.5 seconds. Every
 * sixth frame, UpdateColor turns _asrValue into a random level passed to each ring's
 * ChangeAsrValue. On disable, it stops the loop, kills the sequence, resets the level to 0 and
 * ends every ring.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
namespace ValleTra.GALDELOR.Voice
{
    public class YKVocieRingAnimator : MonoBehaviour
    {

        /// <summary>
        /// Input level from 0 to 10; UpdateColor maps it to a random factor between 0 and 1.
        /// </summary>
        [Range(0,10)]
        public int _asrValue;
        public List<YKRingAbstractAnimator> ringAnimators;

        public Transform _dummy;

        protected Sequence _scrollSequence;
        Coroutine mCoroutine;
        protected virtual void OnEnable()
        {
            wait = new WaitForSeconds(1.5f);
            _scrollSequence = DOTween.Sequence();
            mCoroutine = StartCoroutine(StartLoop());

        }

        void OnDisable()
        {
            if (mCoroutine != null)
                StopCoroutine(mCoroutine);
            if (_scrollSequence != null && _scrollSequence.IsPlaying())
                _scrollSequence.Kill();
            _asrValue = 0;
            foreach (var a in ringAnimators)
            {
                a.EndAnimator(_asrValue);
            }

        }

        int _cd;
        void Update()
        {
            // For five frames the counter only goes from 0 to 5. On the sixth it resets and
            // UpdateColor runs.
            if (_cd < 5)
            {
                _cd++;
                return;
            }
            else
            {
                _cd = 0;
            }

            UpdateColor();
        }
        protected virtual void PlayLoop()
        {
            // Kill(true) completes a still-playing sequence before the next one is built.
            if (_scrollSequence != null && _scrollSequence.IsPlaying())
                _scrollSequence.Kill(true);
            _scrollSequence = DOTween.Sequence();
            List<Tweener> tweeners = new List<Tweener>();
            foreach (var item in ringAnimators)
            {
                var list = item.StartMotion();
                if (list != null)
                    tweeners.AddRange(list);
            }

            // The sequence joins every tween, so they play in parallel, not one after another.
            foreach (Tweener item in tweeners)
                _scrollSequence.Join(item);

            _scrollSequence.Play();
        }


        WaitForSeconds wait;
        /// <summary>
        /// The first loop plays one frame after enable, then every 1.5 seconds plus a frame. That
        /// covers the longest ring motion, which takes 1.5 seconds.
        /// </summary>
        IEnumerator StartLoop()
        {
            foreach (var item in ringAnimators)
            {
                item.InitAnimator();
            }
            while (true)
            {
                yield return null;
                PlayLoop();

                //wait for next loop
                yield return wait;

            }
        }

        protected virtual void UpdateColor()
        {

            // Turns the dummy 1 degree about z per call, about once every six frames.
            _dummy.Rotate(Vector3.forward);

            float _asrValueRandom;
            // Level 0 gives 0, level 1 gives 0 to 0.2, levels 2 and 3 give 0.3 to 0.4, and
            // anything higher gives 0.5 to 1.
            if (_asrValue == 0)
                _asrValueRandom = 0;
            else if (_asrValue == 1)
                _asrValueRandom = Random.Range(0, 0.2f);
            else if (_asrValue <= 3)
                _asrValueRandom = Random.Range(0.3f, 0.4f);
            else
                _asrValueRandom = Random.Range(0.5f, 1);

            foreach (var item in ringAnimators)
            {
                item.ChangeAsrValue(_asrValueRandom);
            }
        }

    }
}
