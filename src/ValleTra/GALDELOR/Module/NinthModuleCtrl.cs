/*
 * Drives a list of NinthCommonInterface children, an optional particle system and an optional
 * animator from the lifecycle callbacks it inherits from CommonModuleCtrl. The Canvas found in
 * Awake is switched on and off with the component itself. While an animation plays, the child
 * images are hidden and the particles stop. Switching the center state moves each child and starts
 * or stops the particles.
 */
using System.Collections.Generic;
using UnityEngine;
using ValleTra.YKUI.Module;

namespace ValleTra.GALDELOR.Module
{
    public class NinthModuleCtrl : CommonModuleCtrl
    {
        public List<NinthCommonInterface> mNinthCommonInterface;
        public ParticleSystem mParticleSystem;
        public Animator mAnimator;

        private Canvas _canvas;

        private void Awake()
        {
            // Awake runs before OnEnable, so the cached Canvas is ready when OnEnable first uses
            // it.
            _canvas = GetComponent<Canvas>();
        }

        private void OnEnable()
        {
            _canvas.enabled = true;
        }

        private void OnDisable()
        {
            _canvas.enabled = false;
        }

        public override void OnEnd()
        {
            // The animator is switched off before the base end logic runs, and OnInit switches it
            // back on before the base init logic runs.
            if (mAnimator != null) mAnimator.enabled = false;
            base.OnEnd();
        }

        /// <summary>
        /// 重写父类的 初始化方法
        /// </summary>
        public override void OnInit()
        {
            if (mAnimator != null) mAnimator.enabled = true;
            base.OnInit();
        }

        public override void OnPlayAnimation(bool is_Playing)
        {
            base.OnPlayAnimation(is_Playing);
            if (mNinthCommonInterface != null)
            {
                foreach (NinthCommonInterface item in mNinthCommonInterface)
                {
                    // Images are shown only when no animation is playing.
                    item.IsShow(!is_Playing);
                }
            }
            // For example, is_Playing true gives IsShow(false) on each child and
            // ControlParticle(false), which stops the particles.
            ControlParticle(!is_Playing);
        }

        public override void SetCenter(bool IsCenter)
        {
            if (mNinthCommonInterface != null)
            {
                foreach (NinthCommonInterface item in mNinthCommonInterface)
                {
                    item.SetCenter(IsCenter);
                }
            }
            ControlParticle(IsCenter);
        }

        private void ControlParticle(bool IsCenter)
        {
            if (mParticleSystem != null)
            {
                if (IsCenter)
                {
                    mParticleSystem.Play();
                }
                else
                {
                    mParticleSystem.Stop();
                }
                // base.SetCenter is reached only when a particle system is assigned. Without one,
                // neither OnPlayAnimation nor SetCenter reaches the base center logic.
                base.SetCenter(IsCenter);
            }
        }
    }
}
