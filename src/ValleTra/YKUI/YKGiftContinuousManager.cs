/*
 * Runs one gift pop-up on the view. StartTimer loads the gift image, activates the view and fades
 * its canvas group in over 0.4 seconds, then starts the particle effect, the giving sound and the
 * caller's start action. Update notices when alpha first equals exactly 1 and starts a DOTween
 * countdown that drains the timer image over codeTime seconds. When the countdown ends, the view
 * fades out, is reset and deactivated, and the finish action runs. ResetTimer refills and restarts
 * the countdown while the pop-up is fully shown, so repeated gifts keep it open.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI
{
    public class YKGiftContinuousManager : MonoBehaviour
    {
        public YKGiftContinuousView tempView;

        private Tweener mTweener;
        /// <summary>
        /// True until a countdown has been started for the current showing, which keeps Update from
        /// starting a second one; SetUI and OnDestroy set it back.
        /// </summary>
        public bool mIsFirstShow = true;

        private System.Action startAction;
        private System.Action finshAction;
        public float codeTime = 2f;

        void Update()
        {
            if (tempView.GiftCanvasGroup.alpha == 1 && mIsFirstShow)
            {
                tempView.CountDawnImage.fillAmount = 1;
                mTweener = tempView.CountDawnImage.DOFillAmount(0, codeTime).OnComplete(StartFadeOutGo);
                mIsFirstShow = false;
            }
        }
        /// <summary>
        /// When the pop-up is fully visible, refills the image and restarts the existing tween, or
        /// creates one if none exists. The effect is stopped and cleared before it plays again, so
        /// it always starts fresh.
        /// </summary>
        public void ResetTimer()
        {
            if (tempView.GiftCanvasGroup.alpha == 1)
            {
                tempView.CountDawnImage.fillAmount = 1;
                if (mTweener != null)
                {
                    mTweener.Restart();
                }
                else
                {
                    mTweener = tempView.CountDawnImage.DOFillAmount(0, codeTime).OnComplete(StartFadeOutGo);
                }
                mIsFirstShow = false;
            }
            if (tempView.MgiftEffect.isPlaying)
            {
                tempView.MgiftEffect.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
            }
            tempView.MgiftEffect.Play();
            AudioManager.Instance().StopYKGiftGiving();
        }

        public void StartTimer(string url, System.Action startAction, System.Action finshAction)
        {
            this.startAction = startAction;
            this.finshAction = finshAction;
            InitTexture(url);
            tempView.GiftGivebg.SetActive(true);
            tempView.GiftGivebgFade.StartFadeInEffect(delegate (float alpha)
            {
                tempView.GiftCanvasGroup.alpha = alpha;
            }, 0.4f, SetOnListener);
        }

        private void InitTexture(string url)
        {
            var token = ImageMgrMono.Inst.GetToken();
            var name = ImageUtils.GetImageUrlName(url);
            ImageMgrMono.Inst.PrepareTexture(token, name, url,PrepareTextureCallback);
        }

        /// <summary>
        /// Returns early when the view or its image is gone, when the result is still loading or
        /// flagged None, or when it has no texture. Otherwise the previous image is released by
        /// name through UnRef, and the new one is placed on both the RawImage and the particle
        /// material.
        /// </summary>
        private void PrepareTextureCallback(uint token, ImageRef imgRef, PosterImageFlag flag, object param)
        {
            DordatorLog.LogInfo("UNITY", "SetContent-PrepareTextureCallback");
            Texture oldTexture = null;
            if (tempView == null || tempView.GiftTexture == null)return;
            if (flag == PosterImageFlag.LoadingTexutre || flag == PosterImageFlag.None)return;
            if (imgRef == null || imgRef.isNullTexture)return;
            oldTexture = tempView.GiftTexture.texture;
            if (oldTexture != null)
            {
                ImageMgrMono.Inst.UnRef(oldTexture.name);
            }
            tempView.GiftTexture.texture = imgRef.Ref();
            tempView.MgiftEffect.GetComponent<Renderer>().material.SetTexture("_MainTex", imgRef.Ref());
        }

        private void SetOnListener()
        {
            tempView.MgiftEffect.Play();
            AudioManager.Instance().PlayYKGiftGiving();
            if (startAction != null)
            {
                startAction();
            }
        }
        private void StartFadeOutGo()
        {
            tempView.GiftGivebgFade.StartFadeOutEffect(delegate (float alpha)
            {
                tempView.GiftCanvasGroup.alpha = alpha;
            }, 0.4f, SetUI);
        }

        /// <summary>
        /// Resetting mIsFirstShow lets Update start a new countdown for the next StartTimer
        /// showing.
        /// </summary>
        private void SetUI()
        {
            DordatorLog.LogDebug("UNITY", "YKGiftAnimationManager :setUI() ");
            mIsFirstShow = true;
            tempView.CountDawnImage.fillAmount = 1;
            tempView.GiftGivebg.SetActive(false);
            tempView.MgiftEffect.Stop(false);
            if (tempView.GiftTexture != null && tempView.GiftTexture.texture != null)
            {
                ImageMgrMono.Inst.UnRef(tempView.GiftTexture.texture.name);
            }
            if (finshAction != null)
            {
                finshAction();
            }
        }

        void OnDestroy()
        {
            if (mTweener != null)
            {
                // Kill(false) stops the tween without firing its completion, so no fade-out or
                // finish action runs during destruction.
                mTweener.Kill(false);
                mTweener = null;
                mIsFirstShow = true;
            }
        }

        public bool IsShow
        {
            get { return tempView.GiftCanvasGroup.alpha == 1; }
        }
    }
}
