/*
 * Hover zoom effect for a set of transforms, each keyed by its GameObject name. Awake registers
 * the component's own transform with its current local position and scale as defaults. On pointer
 * over, the optional callback runs, then every registered transform moves 0.04 units toward -z and
 * scales by ScaleFactor. On pointer out, each one tweens back to its recorded defaults. All tweens
 * are appended to one sequence, so the transforms animate one after another, and a sequence that
 * is still playing is killed and replaced before new tweens are added.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
namespace ValleTra
{
    /// <summary>
    /// 展示预览的动画控制脚本
    /// </summary>
    public class FollowAnimationEffect : MonoBehaviour
    {

        public delegate void OnButtonEffect();
        public OnButtonEffect _OnOverEvent;
        public OnButtonEffect _OnOutEvent;
        /// <summary>
        /// The three dictionaries share the same name keys and are always added to, removed from
        /// and cleared together.
        /// </summary>
        private Dictionary<string, Transform> myDictionary;

        private Dictionary<string, Vector3> myDictionarydefaultPos;
        private Dictionary<string, Vector3> myDictionarydefaultScale;
        protected Sequence _scrollSequence;
        /// <summary>
        /// Length in seconds of each single move or scale tween; it is not clamped.
        /// </summary>
        private float _effectTime = 0.3f;

        private bool _haveEffect = true;

        private float _scaleFactor = 1.05f;

        public float ScaleFactor
        {
            get
            {
                return _scaleFactor;
            }
            set
            {
                // Clamped to the range 0.01 to 2, so setting 3 gives 2 and setting 0 gives 0.01.
                _scaleFactor = Mathf.Clamp(value, 0.01f, 2.0f);
            }
        }

        public bool HaveEffect
        {
            get
            {
                return _haveEffect;
            }
            set
            {
                _haveEffect = value;
            }
        }

        public float EffectTime
        {
            get
            {
                return _effectTime;
            }
            set
            {
                _effectTime = value;
            }
        }

        void Awake()
        {
            myDictionary = new Dictionary<string, Transform>();
            myDictionarydefaultPos = new Dictionary<string, Vector3>();
            myDictionarydefaultScale = new Dictionary<string, Vector3>();
            ResetDefaultPosAndScale();

            // Created once here and replaced only when it is killed while playing.
            _scrollSequence = DOTween.Sequence();
        }

        /// <summary>
        /// 是否是自身
        /// </summary>
        /// <param name="is_self"></param>
        public void ResetDefaultPosAndScale(bool is_self = true)
        {
            // Clears everything, so the defaults are re-captured from the current pose; with
            // is_self false, only transforms added later take part in the effect.
            myDictionarydefaultPos.Clear();
            myDictionary.Clear();
            myDictionarydefaultScale.Clear();
            if (is_self == true)
            {
                myDictionary.Add(transform.name, transform);
                myDictionarydefaultPos.Add(transform.name, transform.localPosition);
                myDictionarydefaultScale.Add(transform.name, transform.localScale);
            }

        }

        /// <summary>
        /// 处理放大缩小量
        /// </summary>
        /// <param name="currentTransform"></param>
        private void CountTarget(Transform currentTransform, ref Vector3 _targetPos, ref Vector3 _targetScale)
        {
            // The targets come from the current pose, not the recorded defaults. Example: at z 0
            // and scale 1 with factor 1.05, the target is z -0.04 and scale 1.05. An unregistered
            // name leaves the ref values unchanged.
            if (myDictionary.ContainsKey(currentTransform.name))
            {
                Vector3 defaultpos = currentTransform.localPosition;
                Vector3 defaultscale = currentTransform.localScale;
                _targetPos = defaultpos - Vector3.forward * 0.04f;
                _targetScale = defaultscale * ScaleFactor;
            }
        }

        /// <summary>
        /// /添加影响动画的物体
        /// </summary>
        /// <param name="AddToTransform"></param>
        public void AddFollowAnimation(Transform AddToTransform)
        {
            string key = AddToTransform.name;
            // Defaults are captured at the moment of adding; a second transform with a name
            // already present is ignored.
            if (!myDictionary.ContainsKey(key))
            {
                myDictionary.Add(key, AddToTransform);
                myDictionarydefaultPos.Add(key, AddToTransform.localPosition);
                myDictionarydefaultScale.Add(key, AddToTransform.localScale);
            }
        }

        /// <summary>
        /// 减少影响动画的物体
        /// </summary>
        /// <param name="AddToTransform"></param>
        public void SubFollowAnimation(Transform AddToTransform)
        {
            string key = AddToTransform.name;
            if (myDictionary.ContainsKey(key))
            {
                // Removing a transform stops it from animating but does not restore its pose.
                myDictionary.Remove(key);
                myDictionarydefaultPos.Remove(key);
                myDictionarydefaultScale.Remove(key);
            }
        }

        /// <summary>
        /// 指针移入的事件
        /// </summary>
        public void OnOverButtonEvent()
        {
            if (_OnOverEvent != null)
            {
                // The callback runs even when HaveEffect is false, because that flag is checked
                // only inside the effect methods.
                _OnOverEvent();
            }
            OnOverEffect();
        }

        /// <summary>
        /// 指针移出的事件
        /// </summary>
        public void OnOutButtonEvent()
        {
            if (_OnOutEvent != null)
            {
                _OnOutEvent();
            }
            OnOutEffect();
        }

        private void OnOverEffect()
        {
            if (!_haveEffect)
            {
                return;
            }
            if (_scrollSequence != null && _scrollSequence.IsPlaying())
            {
                // Killing a running sequence stops it where it is, so the new tweens start from
                // that partial pose.
                _scrollSequence.Kill();
                _scrollSequence = DOTween.Sequence();
            }

            foreach (KeyValuePair<string, Transform> pair in myDictionary)
            {
                Vector3 _targetPos = new Vector3();
                Vector3 _targetScale = new Vector3();
                CountTarget(pair.Value, ref _targetPos, ref _targetScale);
                // Tweens are queued, not run in parallel: two transforms at 0.3 s give four tweens
                // and 1.2 s in total, with each move before its scale.
                _scrollSequence.Append(pair.Value.DOLocalMove(_targetPos, _effectTime).SetEase(Ease.InOutQuad));
                _scrollSequence.Append(pair.Value.DOScale(_targetScale, _effectTime).SetEase(Ease.InOutQuad));
            }

            _scrollSequence.Play();
        }

        private void OnOutEffect()
        {
            if (!_haveEffect)
            {
                return;
            }
            if (_scrollSequence != null && _scrollSequence.IsPlaying())
            {
                _scrollSequence.Kill();
                _scrollSequence = DOTween.Sequence();
            }

            foreach (KeyValuePair<string, Transform> pair in myDictionary)
            {
                Vector3 _targetPos;

                bool findPosFlag = myDictionarydefaultPos.TryGetValue(pair.Key, out _targetPos);

                Vector3 _targetScale;

                bool findScaleFlag = myDictionarydefaultScale.TryGetValue(pair.Key, out _targetScale);
                // A key missing from either default dictionary is skipped and stays at its current
                // pose.
                if (findPosFlag && findScaleFlag)
                {
                    _scrollSequence.Append(pair.Value.DOLocalMove(_targetPos, _effectTime).SetEase(Ease.InOutQuad));
                    _scrollSequence.Append(pair.Value.DOScale(_targetScale, _effectTime).SetEase(Ease.InOutQuad));
                }
            }

            _scrollSequence.Play();
        }

        void OnDestroy()
        {
            myDictionarydefaultPos.Clear();
            myDictionary.Clear();
            myDictionarydefaultScale.Clear();
        }
    }
}
