/*
 * Drives the gift messages and the star particle effect of the view owned by a ShowDetailsCtrl.
 * Init must run before the other methods, because it fetches the view that every coroutine and
 * message item call goes through. OnShow starts a per-frame loop that moves messages from the
 * controller's LanlarioModel into whichever of the top or bottom message items is free, and it
 * subscribes PlayEffect to special-effect messages. OnHide stops that loop and unsubscribes. The
 * star prefab is loaded once, kept in tempParticleSystem, replayed on later requests and destroyed
 * in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections;

namespace ValleTra.YKUI
{
    public class NewGift
    {
        private ShowDetailsCtrl mShowDetailsCtrl;

        private ShowDetailsView mShowDetailsView;

        /// <summary>
        /// Non-null while DoShowGiftMessage runs. This lets OnShow skip a second start and lets
        /// OnHide and OnDestroy stop the loop.
        /// </summary>
        private Coroutine _WidgetCoroutine;

        /// <summary>
        /// Room the queued messages belonged to at the last show. It starts at 0, so the first
        /// OnShow clears the model unless the request's RoomId is also 0.
        /// </summary>
        private long roomId;

        public NewGift(ShowDetailsCtrl mShowDetailsCtrl)
        {
            this.mShowDetailsCtrl = mShowDetailsCtrl;
        }

        public void Init()
        {
            // If Init is skipped, this field stays null and OnShow fails on its first use of the
            // view.
            if (mShowDetailsView == null)
            {
                mShowDetailsView = mShowDetailsCtrl.MShowDetailsView;
            }
            mShowDetailsView.MessageItemTop.StopPlayEffect();
            mShowDetailsView.MessageItemBottom.StopPlayEffect();
        }

        public void OnDestroy()
        {
            mShowDetailsCtrl.LanlarioModel.Clear();
            if (_WidgetCoroutine != null)
            {
                mShowDetailsView.StopCoroutine(_WidgetCoroutine);
                _WidgetCoroutine = null;
            }
            // true destroys the instantiated star object and clears the field, so a later
            // LoadOtherStarEffect loads the prefab again.
            StopOtherStarEffect(true);
        }

        public void OnShow()
        {
            StopOtherStarEffect(false);
            IsPlayEffect();
            // Example: shown for room 12, hidden, then shown for room 15. roomId is still 12, so
            // the queue is cleared and both items stop. Showing room 12 again would keep the
            // queue.
            if (roomId != mShowDetailsCtrl.MLanlarioRequest.RoomId)
            {
                mShowDetailsCtrl.LanlarioModel.Clear();
                mShowDetailsView.MessageItemTop.StopPlayEffect();
                mShowDetailsView.MessageItemBottom.StopPlayEffect();
            }
            // Keeps a single loop when OnShow is called twice with no OnHide between.
            if (_WidgetCoroutine == null)
            {
                _WidgetCoroutine = mShowDetailsView.StartCoroutine(DoShowGiftMessage());
            }
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.MessageKey_SpecialEffects, PlayEffect);
            // Stored after the comparison, so the next OnShow compares against this show's room.
            roomId = mShowDetailsCtrl.MLanlarioRequest.RoomId;
        }

        public void OnHide()
        {
            if (_WidgetCoroutine != null)
            {
                mShowDetailsView.StopCoroutine(_WidgetCoroutine);
                _WidgetCoroutine = null;
            }
            StopOtherStarEffect(false);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.MessageKey_SpecialEffects, PlayEffect);
        }

        IEnumerator DoShowGiftMessage()
        {
            // Each pass fills at most one free item, top before bottom, then waits for the end of
            // the frame. With two messages queued and both items free, the top item gets one this
            // frame and the bottom item gets the other on the next frame.
            while (true)
            {               
                if (mShowDetailsCtrl.LanlarioModel != null && mShowDetailsCtrl.LanlarioModel.GetMessageQueueCount() > 0)
                {
                    if (!mShowDetailsView.MessageItemTop.IsShow)
                    {
                        GiftMessageData tempGiftMessageData = mShowDetailsCtrl.LanlarioModel.GetMessageQueue();
                        if (tempGiftMessageData != null)
                        {
                            mShowDetailsView.MessageItemTop.UpdateItem(tempGiftMessageData);
                        }
                    }
                    else if (!mShowDetailsView.MessageItemBottom.IsShow)
                    {
                        GiftMessageData tempGiftMessageData = mShowDetailsCtrl.LanlarioModel.GetMessageQueue();
                        if (tempGiftMessageData != null)
                        {
                            mShowDetailsView.MessageItemBottom.UpdateItem(tempGiftMessageData);
                        }
                    }
                }
                yield return new WaitForEndOfFrame();
            }
        }

        #region 星光特效

        const string StarlightEffect = "showStarling";

        Coroutine starCoroutine;
        ParticleSystem tempParticleSystem;
        bool is_Load = false;

        private void IsPlayEffect()
        {
            if (YKLanlarioModel.Instance.GetIsFirstLogin())
            {
                PlayFirstLoginStarEffect();
            }
        }

        private void PlayEffect(object param)
        {
            // Only boxed int payloads above 0 trigger the effect. The level is both emission bound
            // and particle cap, so 5 gives a rate of 5 and at most 5 particles.
            if (param is int)
            {
                int level = (int)param;
                if (level > 0)
                {
                    LoadOtherStarEffect(level, level);
                }
            }
        }

        //首次登录
        private void PlayFirstLoginStarEffect()
        {
            // After 2 seconds the effect is requested with a rate between 30 and 50 and a cap of
            // 50, and then SetIsFirstLogin is called. If StopOtherStarEffect stops starCoroutine
            // first, neither happens and the next OnShow checks GetIsFirstLogin again.
            starCoroutine = mShowDetailsView.StartCoroutine(DelayRun(2f, () =>
            {
                int min = 30;
                int max = 50;
                LoadOtherStarEffect(min, max);
                YKLanlarioModel.Instance.SetIsFirstLogin();
            }));
        }

        private IEnumerator DelayRun(float time, Action action)
        {
            yield return new WaitForSeconds(time);
            action();
        }


        //加载星光特效
        private void LoadOtherStarEffect(int min, int max)
        {
            // While a load is pending, requests are dropped, not queued, so a level message that
            // arrives during the load plays nothing extra.
            if (is_Load)
            {
                return;
            }
            // min and max are applied only to a newly instantiated system. Once tempParticleSystem
            // exists, later calls replay it with the settings from that first load.
            if (tempParticleSystem == null)
            {
                is_Load = true;
                ScriptManager.GetInstance().ResMgr.LoadPrefab("yk_showStarling", StarlightEffect, (obj) =>
                {
                    GameObject go = UnityEngine.Object.Instantiate(obj, YKRootReference.Ins.mUIWidgetLayer) as GameObject;
                    go.name = StarlightEffect;
                    tempParticleSystem = go.GetComponent<ParticleSystem>();
                    tempParticleSystem.loop = false;
                    tempParticleSystem.maxParticles = max;
                    ParticleSystem.EmissionModule tempEmissionModule = tempParticleSystem.emission;
                    tempEmissionModule.rateOverTime = new ParticleSystem.MinMaxCurve(min, max);
                    ParticleSystemRenderer tempParticleSystemRenderer = go.GetComponent<ParticleSystemRenderer>();
                    tempParticleSystemRenderer.material.renderQueue = 4998;
                    // The first play runs once, on the next Update after the load finishes, not by
                    // calling Play directly here; the one-shot action is dropped after it runs.
                    VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, (param) =>
                    {
                        PlayOtherStarEffect(tempParticleSystem);
                    }, null, false);
                    // Cleared inside the load callback, so is_Load stays true for the whole load.
                    is_Load = false;
                });
            }
            else
            {
                PlayOtherStarEffect(tempParticleSystem);               
            }
        }

        private void PlayOtherStarEffect(ParticleSystem tempParticleSystem)
        {
            // Play(true) also plays child systems. The timer's lambda uses the parameter, and
            // because of Unity's ==, a system destroyed before the timer fires compares null, so
            // Stop is skipped.
            tempParticleSystem.Play(true);
            ScriptManager.GetInstance().TimerMgr.RegisterTimer(new TimerOut(() =>
            {
                if (tempParticleSystem != null)
                {
                    tempParticleSystem.Stop(true);
                }
            }, 2000));
        }

        private void StopOtherStarEffect(bool is_Destroy = false)
        {
            if (starCoroutine != null)
            {
                // Cancels a pending first-login delay, so its action never runs.
                mShowDetailsView.StopCoroutine(starCoroutine);
                starCoroutine = null;
            }
            if (tempParticleSystem != null)
            {
                //当销毁房间时关闭星光特效
                if (is_Destroy)
                {
                    // Destroying the GameObject also removes its renderer, and nulling the field
                    // forces a fresh load next time.
                    UnityEngine.Object.Destroy(tempParticleSystem.gameObject);
                    tempParticleSystem = null;
                }
                else if (tempParticleSystem.isPlaying)
                {
                    // A hide only stops emitting and clears the visible particles, and it keeps
                    // the object for reuse on the next show.
                    tempParticleSystem.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                }
            }
        }

        #endregion
    }

}
