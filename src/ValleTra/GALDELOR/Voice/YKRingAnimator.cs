/*
 * Ring animators driven by YKVocieRingAnimator. InitAnimator and EndAnimator swap the
 * UIGradientAdvantance gradient between initGradient and endGradient. ChangeAsrValue maps a 0 to 1
 * level: rings 1 and 2 change image alpha, and ring 3 tweens its scale. StartMotion hands tweens
 * to the driver to join into a sequence; rings 4 and 5 return scale-up and fade-out tweens, and
 * the others return null.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using ValleTra.YKUI.Voice;
namespace ValleTra.GALDELOR.Voice
{
    public class YKRingAbstractAnimator : MonoBehaviour,IRingAnimator
    {

        public Image mImage;
        public UIEffectTools_QY.UIGradientAdvantance uIGradientAdvantance;
        public Gradient initGradient,endGradient;
        public virtual void ChangeAsrValue(float asrValueRandom)
        {
        }

        /// <summary>
        /// The component is disabled, given the new gradient and re-enabled, so its OnDisable and
        /// OnEnable callbacks run around the change.
        /// </summary>
        public virtual void EndAnimator(int asrValue)
        {
           
            uIGradientAdvantance.enabled = false;
            uIGradientAdvantance._gradient = endGradient;
            uIGradientAdvantance.enabled = true;

        }

        public virtual void InitAnimator()
        {
            uIGradientAdvantance.enabled = false;
            uIGradientAdvantance._gradient = initGradient;
            uIGradientAdvantance.enabled = true;
        }



        public virtual List<Tweener> StartMotion()
        {
            return null;
        }

       
    }

    public class YKRing1Animator : YKRingAbstractAnimator
    {
        public float _ringAlphaStart = 0.2f;
        public float _ringAlphaEnd = 1;
        /// <summary>
        /// Alpha follows the level linearly: 0 gives 0.2, 1 gives 1 and 0.5 gives 0.6.
        /// </summary>
        public override void ChangeAsrValue(float asrValueRandom)
        {
            Color color = mImage.color;
            color.a = Mathf.Lerp(_ringAlphaStart, _ringAlphaEnd, asrValueRandom);
            mImage.color = color;
        }

        public override List<Tweener> StartMotion()
        {
            return null ;
        }

    }

    public class YKRing2Animator : YKRingAbstractAnimator
    {
        public float _ringAlphaStart = 0.4f;
        public float _ringAlphaEnd = 0.6f;
        /// <summary>
        /// Uses a narrower band than ring 1: 0.4 to 0.6, so a level of 0.5 gives 0.5.
        /// </summary>
        public override void ChangeAsrValue(float asrValueRandom)
        {
            Color color = mImage.color;
            color.a = Mathf.Lerp(_ringAlphaStart, _ringAlphaEnd, asrValueRandom);
            mImage.color = color;
        }

        public override List<Tweener> StartMotion()
        {
            return null;
        }


    }

    public class YKRing3Animator : YKRingAbstractAnimator
    {

        [SerializeField]
        float _ringAlphaStart = 1;
        [SerializeField]
        float _ringAlphaEnd = 0.5f;
        Tweener tweener1;
        /// <summary>
        /// Here the two bounds act as scale factors. Level 0 gives scale 1 and level 1 gives 0.5,
        /// so louder input shrinks the ring. Each call starts a new 0.1 second tween, and tweener1
        /// keeps only the latest.
        /// </summary>
        public override void ChangeAsrValue(float asrValueRandom)
        {
            Vector3 v3 = transform.localScale;
            v3 = Vector3.one * Mathf.Lerp(_ringAlphaStart, _ringAlphaEnd, asrValueRandom);
            tweener1 = transform.DOScale(v3, 0.1f);
        }
        /// <summary>
        /// Kills the latest scale tween before the gradient swap, then hides the image;
        /// InitAnimator shows it again.
        /// </summary>
        public override void EndAnimator(int asrValue)
        {
            tweener1.Kill();
            base.EndAnimator(asrValue);
            mImage.enabled = false;

        }

        public override void InitAnimator()
        {
            base.InitAnimator();
            mImage.enabled = true;
        }

        public override List<Tweener> StartMotion()
        {
            return null;
        }

       

        
    }

    public class YKRing4Animator : YKRingAbstractAnimator
    {
        Tweener tweener1,tweener2;
        public override void ChangeAsrValue(float asrValueRandom)
        {
            
        }

        /// <summary>
        /// Resets scale and alpha to 1 immediately, using a zero-duration fade. It then returns two
        /// one-second InQuart tweens that grow the ring to 1.3 and fade it to 0.
        /// </summary>
        public override List<Tweener> StartMotion()
        {
            transform.localScale = Vector3.one;
            mImage.DOFade(1, 0);
            List<Tweener> list = new List<Tweener>();

            tweener1 = transform.DOScale(Vector3.one * 1.3f,1).SetEase(Ease.InQuart);
            list.Add(tweener1);

            tweener2 =mImage.DOFade(0, 1).SetEase(Ease.InQuart);
            list.Add(tweener2);

            return list;
        }
        public override void EndAnimator(int asrValue)
        {
            tweener1.Kill();
            tweener2.Kill();
            base.EndAnimator(asrValue);
        }


    }
    public class YKRing5Animator : YKRingAbstractAnimator
    {


        Tweener tweener1, tweener2;
        public override void ChangeAsrValue(float asrValueRandom)
        {

        }

        /// <summary>
        /// Same as ring 4, except both tweens start after 0.5 seconds, so this ring finishes 1.5
        /// seconds after StartMotion.
        /// </summary>
        public override List<Tweener> StartMotion()
        {
            transform.localScale = Vector3.one;
            mImage.DOFade(1, 0);
            List<Tweener> list = new List<Tweener>();

            tweener1 = transform.DOScale(Vector3.one * 1.3f,1).SetDelay(0.5f).SetEase(Ease.InQuart);
            list.Add(tweener1);

            tweener2 = mImage.DOFade(0, 1).SetDelay(0.5f).SetEase(Ease.InQuart);
            list.Add(tweener2);

            return list;

        }
        public override void EndAnimator(int asrValue)
        {
            tweener1.Kill();
            tweener2.Kill();
            base.EndAnimator(asrValue);
        }
    }
}
