/*
 * Shows queued barrage messages one at a time on a single barrage object. Update counts down a 1.4
 * second timer, and on each expiry BarrageCreatePlay pulls the next message from the source given
 * to Init and shows it unless its user and text are both empty. A hidden panel (alpha 0) gets the
 * content set and fades in at 0.7 times the fade value over 0.3 seconds. A visible panel first
 * fades out and hands doFadein the message, which sets the content and fades in the same way. Cg
 * and FadeEffect find or add their component on barrage and cache it.
 */
using UnityEngine;
using ValleTra.Lanlario;

namespace ValleTra.YKUI
{
    public class LanlarioComeBarrageCtrl : MonoBehaviour
    {
        public GameObject barrage;
        public GameObject mBarrageParent;
        /// <summary>
        /// Seconds between pulls from the message source.
        /// </summary>
        private float mDisplayTime = 1.4f;
        private float production_timer;
        private LanlarioComeBarrageMsg mLanlarioComeBarrageMsg;
        private FadeInAndFadeOut fadeEffect;
        private CanvasGroup cg;
        private LanlarioChatItemOneView m_ItemOneView;

        public void Init(LanlarioComeBarrageMsg lanlarioComeBarrageMsg)
        {
            mLanlarioComeBarrageMsg = lanlarioComeBarrageMsg;
        }


        public void ClearBarrageInComeScreen()
        {
            Cg.alpha = 0;
        }

        private void Start()
        {
            // The first message can appear only after one full interval, and starting at alpha 0
            // sends it down the fade-in branch.
            production_timer = mDisplayTime;
            Cg.alpha = 0;
        }
        private void Update()
        {
            production_timer -= Time.deltaTime;
            if (production_timer <= 0)
            {
                BarrageCreatePlay();
                // The timer is reset to the full interval, so any overshoot past zero is dropped,
                // and a tick with no message still waits another 1.4 seconds.
                production_timer = mDisplayTime;
            }
        }
        private void BarrageCreatePlay()
        {
            if (mLanlarioComeBarrageMsg == null)
            {
                return;
            }

            BarrageMsg tempBarrageMsg = mLanlarioComeBarrageMsg.GetNextComeMsg();

            if (tempBarrageMsg == null)
            {
                return;
            }

            // The joined string only decides whether to show anything; the whole BarrageMsg is
            // passed on.
            string tempMsg = string.Format("{0}{1}", tempBarrageMsg.user_identify, tempBarrageMsg.barrageMessage);
            if (!StringUtil.IsEmpty(tempMsg))
            {
                CreateDanMuEntity(tempBarrageMsg);
            }
        }

        private void CreateDanMuEntity(BarrageMsg barrageMsg)
        {
            // Alpha is exactly 0 after Start or ClearBarrageInComeScreen; any other value takes
            // the fade-out path.
            if (Cg.alpha == 0)
            {
                if (barrageMsg != null)
                {
                    SetMsgOnUI(barrageMsg);
                    FadeEffect.StartFadeInEffect((float alpha) =>
                    {
                        this.Cg.alpha = alpha * 0.7f;
                    }, 0.3f);
                }  
            }
            else
            {
                if (barrageMsg != null)
                {
                    FadeEffect.StartFadeOutEffect((float alpha) =>
                    {
                        this.Cg.alpha = alpha;
                    }, 0.7f, 0.3f, doFadein, barrageMsg);
                }                   
            }
        }

        void doFadein(object barrageMsg)
        {
            DordatorLog.LogInfo("UNITY", "LanlarioComeBarrageCtrl doFadein(object barrageMsg)");
            // An argument that is not a BarrageMsg becomes null here and is still passed to
            // SetContent.
            BarrageMsg tempbarrageMsg = barrageMsg as BarrageMsg;
            SetMsgOnUI(tempbarrageMsg);
            FadeEffect.StartFadeInEffect((float alpha) =>
            {
                this.Cg.alpha = alpha*0.7f;
            }, 0.3f);
        }

        /// <summary>
        /// Requires barrage to carry a LanlarioChatItemOneView, since mItemOneView never adds one.
        /// </summary>
        private void SetMsgOnUI(BarrageMsg barrageMsg) {
            mItemOneView.SetContent(barrageMsg);
            mItemOneView.AdaptView();
        }

        /// <summary>
        /// Lookup first, add second, cached in the field, so repeated reads return the same
        /// component.
        /// </summary>
        public FadeInAndFadeOut FadeEffect
        {
            get
            {
                if (fadeEffect == null)
                {
                    fadeEffect = barrage.GetComponent<FadeInAndFadeOut>();
                }
                if (fadeEffect == null)
                {
                    fadeEffect = barrage.AddComponent<FadeInAndFadeOut>();
                }
                return fadeEffect;
            }
        }

        public CanvasGroup Cg
        {
            get
            {
                if (cg == null)
                {
                    cg = barrage.GetComponent<CanvasGroup>();
                }
                if (cg == null)
                {
                    cg = barrage.AddComponent<CanvasGroup>();
                }
                return cg;
            }
        }

        /// <summary>
        /// Unlike the other accessors this one never adds a component, so it is null when the
        /// barrage object has no LanlarioChatItemOneView.
        /// </summary>
        public LanlarioChatItemOneView mItemOneView
        {
            get
            {
                if (m_ItemOneView == null)
                {
                    m_ItemOneView = barrage.GetComponent<LanlarioChatItemOneView>();
                }
                return m_ItemOneView;
            }
        }
    }
}
