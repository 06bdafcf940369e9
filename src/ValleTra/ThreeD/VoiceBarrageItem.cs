/*
 * Shows one pooled text item that fades in, holds, fades out and then gives itself back, either to
 * a GameObjectPool found on a parent or by deactivating itself. When SetInital has supplied a
 * CountRandom, the end of the item also hands its grid area back to it, so SetInital has to run
 * before the fade completes.
 */
using UnityEngine;
using UnityEngine.UI;
using ValleTra.YKUI.Barrage;

namespace ValleTra.ThreeD
{
    public class VoiceBarrageItem : MonoBehaviour
    {
        protected Text _text;
        private FadeInAndFadeOut _fadeEffect;
        protected GameObjectPool ItemPool;
        private const float DelayTime = 4f;
        private const float FadeTime = 0.5f;
        /// <summary>
        /// Stays -1 until SetInital runs, and is passed to AddRandom unchanged.
        /// </summary>
        private int saveRemove = -1;

        CountRandom countRandom;

        public void SetInital(int setSave, CountRandom setCountRandom)
        {
            saveRemove = setSave;
            countRandom = setCountRandom;
        }
        private void Awake()
        {
            _text = GetComponent<Text>();
            ItemPool = GetComponentInParent<GameObjectPool>();
        }

        public virtual void Reset(string text,Color color)
        {
            if (_text != null)
            {
                _text.text = text;
            }
            _text.color = color;
            StartEffect();
        }

        private void StartEffect()
        {
            // The fade component is added once and reused on every later Reset; a CanvasGroup is
            // likewise created only when the object lacks one.
            if (_fadeEffect == null)
            {
                _fadeEffect = this.gameObject.AddComponent<FadeInAndFadeOut>();
            }
            var cg = this.gameObject.GetComponent<CanvasGroup>();
            if (cg == null)
            {
                cg = this.gameObject.AddComponent<CanvasGroup>();
            }
            // Each alpha the effect reports is written to the CanvasGroup; OnFadeOut is passed
            // along with the 0.5 second fade and 4 second delay constants.
            _fadeEffect.StartEffect(
                (alpha) =>
                {
                    cg.alpha = alpha;
                },
                FadeTime, FadeTime, OnFadeOut, 0f, 1f, false, DelayTime);
        }

        /// <summary>
        /// The item is released first, then its area is handed back so new items can be placed
        /// there.
        /// </summary>
        private void OnFadeOut()
        {
            if (ItemPool != null)
            { 
                ItemPool.ReleaseItem(this.gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
            if (countRandom != null)
            {
                countRandom.AddRandom(saveRemove);
            }
        }
       

    }
}
