/*
 * Scrolls chat barrage items upward. Every mDisplayTime seconds, Update pulls the next message
 * from the source set by Init. It spawns an item, reusing a cached one or instantiating the
 * prefab. Each item is filled and sized by LanlarioChatItemOneView, whose callback starts DoMove.
 * DoMove places the new item below the last on-screen one, then tweens every on-screen item up by
 * the same amount with DOTween. mBarrageList holds on-screen items oldest first; mCacheList holds
 * items waiting for reuse.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI
{
    public class LanlarioBarrageCtrl : MonoBehaviour
    {
        public GameObject mBarrageParent;
        public GameObject mBarragePrefab;
        /// <summary>
        /// Holds the item most recently set up by CreateDanMuEntity.
        /// </summary>
        private GameObject barrage;
        private float production_timer;
        private List<RectTransform> mBarrageList = new List<RectTransform>();
        private List<RectTransform> mCacheList = new List<RectTransform>();
        private LanlarioBarrageMsg mLanlarioBarrageMsg;
        /// <summary>
        /// Seconds between attempts to spawn an item; Start seeds the timer with it.
        /// </summary>
        private float mDisplayTime = 0.5f;
        /// <summary>
        /// Units per second, used to turn the move distance into a tween duration.
        /// </summary>
        private float mMoveSpeed = 320f;

        public void Init(LanlarioBarrageMsg lanlarioBarrageMsg)
        {
            mLanlarioBarrageMsg = lanlarioBarrageMsg;
        }
        public void ClearBarrageInScreen()
        {
            // Hides each on-screen item and moves it to the cache in order, so later spawns reuse
            // them oldest first.
            for (int i = 0; i < mBarrageList.Count; i++)
            {
                mBarrageList[i].gameObject.SetActive(false);
                mCacheList.Add(mBarrageList[i]);
            }
            mBarrageList.Clear();
        }

        void Start()
        {
            production_timer = mDisplayTime;
        }
        void Update()
        {
            production_timer -= Time.deltaTime;
            // The timer is reset after every attempt, even when there is no message, so at most
            // one item is spawned per interval.
            if (production_timer <= 0)
            {
                BarrageCreatePlay();
                production_timer = mDisplayTime;
            }
        }
        private void BarrageCreatePlay()
        {
            // Nothing is spawned until Init has supplied a source.
            if (mLanlarioBarrageMsg == null)
                return;
            BarrageMsg barrageMsg = mLanlarioBarrageMsg.GetNextMsg();
            if (barrageMsg == null)
                return;
            // Concatenating two nulls gives an empty string, so a message is skipped only when
            // both fields are null or empty.
            string tmpMsg = barrageMsg.barrageMessage + barrageMsg.user_identify;
            if (tmpMsg != null && tmpMsg.Length > 0)
                CreateDanMuEntity(barrageMsg);
        }

        public void CreateDanMuEntity(BarrageMsg barrageMsg)
        {
            ValleTra.Lanlario.LanlarioChatItemOneView cotroller;
            // Takes the first cached item before falling back to a new instance.
            if (mCacheList.Count > 0)
            {
                barrage = mCacheList[0].GetComponent<RectTransform>().gameObject;
                mCacheList.RemoveAt(0);
            }
            else
            {
                barrage = GameObject.Instantiate(mBarragePrefab);
            }
            cotroller = barrage.GetComponent<ValleTra.Lanlario.LanlarioChatItemOneView>();
            RectTransform rectTrans = barrage.GetComponent<RectTransform>();
            barrage.gameObject.SetActive(true);
            barrage.transform.parent = mBarrageParent.transform;
            // Parks the item 1000 units above the prefab position while it is sized; DoMove later
            // sets its real position.
            barrage.transform.localPosition = mBarragePrefab.transform.localPosition + new Vector3(0, 1000, 0);
            barrage.transform.localScale = mBarragePrefab.transform.localScale;
            barrage.transform.rotation = mBarragePrefab.transform.rotation;
            cotroller.SetContent(barrageMsg);
            // The RectTransform travels as the callback parameter, and AdaptCall casts it back.
            cotroller.AdaptView(AdaptCall, rectTrans);
        }
        private void AdaptCall(object param)
        {
            RectTransform rectTrans = (RectTransform)param;
            StartCoroutine(DoMove(rectTrans));
        }
        IEnumerator DoMove(RectTransform rectTrans)
        {
            // Waits one more frame after the resize before reading sizes.
            yield return null;
            float delta = 0.03f;
            RectTransform parentTrans = rectTrans.transform.parent as RectTransform;
            // Positions use the parent's height. With a parent 300 high and an item 80 high, the
            // target is -300 + 0.03 + 80 = -219.97, and an empty list starts the item at -300.
            // That gives moveY 80.03 and a duration of 80.03 / 320, about 0.25 s.
            float targetAnchoredY = -parentTrans.sizeDelta.y + delta + rectTrans.sizeDelta.y;
            float currentAnchoredY = -parentTrans.sizeDelta.y;
            if (mBarrageList.Count > 0)
            {
                RectTransform preTrans = mBarrageList[mBarrageList.Count - 1];
                // Otherwise the new item starts delta below the previous item's current position,
                // which may still be mid-tween.
                currentAnchoredY = preTrans.anchoredPosition.y - preTrans.sizeDelta.y - delta;
            }

            rectTrans.anchoredPosition = new Vector2(0f, currentAnchoredY);
            mBarrageList.Add(rectTrans);

            RectTransform firstBarrage = mBarrageList[0];
            // Items at the front whose y is above their own height are moved to the cache. The
            // loop breaks once the list is empty.
            while (firstBarrage.anchoredPosition.y > firstBarrage.sizeDelta.y)
            {
                mCacheList.Add(firstBarrage);
                mBarrageList.RemoveAt(0);
                if (mBarrageList.Count > 0)
                {
                    firstBarrage = mBarrageList[0];
                }
                else
                {
                    break;
                }
            }
            // Every remaining item shifts by the distance that brings the new item to the target,
            // so the spacing between items is kept.
            float moveY = targetAnchoredY - rectTrans.anchoredPosition.y;
            float duration = Mathf.Abs(moveY) / mMoveSpeed;
            for (int i = 0; i < mBarrageList.Count; i++)
            {
                RectTransform rect = mBarrageList[i];
                // Each tween goes to the item's current y plus moveY.
                rect.DOAnchorPosY((rect.anchoredPosition.y + moveY), duration);
            }
        }
    }
}
