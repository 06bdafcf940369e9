/*
 * Launches pooled UI images with a physics push and takes each one back once it drifts far from
 * where it started. Awake seeds the pool with the first child's Image. StartAnimation moves an
 * image from mObjPool to mAnimatingList, resets its transform and pushes it through a Rigidbody.
 * Update returns images more than 40 units out to the pool and strips their Rigidbody, so images
 * move between the two lists instead of being destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValleTra.LiveChatDefs;

namespace ValleTra.FaceBarrage
{
    public class FaceBarrageAnimationManager : MonoBehaviour
    {

        private Image tt;
        private List<Image> mObjPool = new List<Image>();
        private List<Image> mAnimatingList = new List<Image>();

        void Awake()
        {
            mObjPool.Add(transform.GetChild(0).GetComponent<Image>());
            tt = mObjPool[0];
        }

        private IEnumerator Test()
        {
            int i = 0;
            // i is never changed, so this launches the first image's sprite every 0.6 seconds for
            // as long as the coroutine runs.
            while (i < 1)
            {
                yield return new WaitForSeconds(0.6f);
                StartAnimation(tt.sprite, new Vector3(0f,60f,120f));
            }
        }

        public void StartAnimation(Sprite sp,Vector3 force)
        {
            Image img = null;
            if (mObjPool.Count>0)
            {
                img = mObjPool[0];
                mObjPool.Remove(img);
            }
            else if (mAnimatingList.Count >0)
            {
                // With the pool empty, a running image is cloned; the clone copies its components,
                // which is why a Rigidbody may already exist below.
                img = GameObject.Instantiate(mAnimatingList[0].gameObject).GetComponent<Image>();
                img.transform.SetParent(transform);
            }
            if(img==null)
            {
                return;
            }


            mAnimatingList.Add(img);
            img.sprite = sp;
            img.gameObject.SetActive(true);

            RectTransform rt = img.GetComponent<RectTransform>();
            // Starting at zero offset makes Update's 40-unit test measure distance from the launch
            // point.
            rt.anchoredPosition3D = Vector3.zero;
            rt.localScale = Vector3.one;
            rt.transform.localPosition = Vector3.zero;

            Rigidbody rigidbody = img.GetComponent<Rigidbody>();
            if(rigidbody==null)
            {
                rigidbody = img.gameObject.AddComponent<Rigidbody>();
            }
            // The force is applied once in the default force mode; gravity and later motion come
            // from the Rigidbody.
            rigidbody.AddForce(force);
        }

        void Update()
        {

            // Walking backwards keeps a removal from shifting the next element under the loop.
            for (var i = mAnimatingList.Count - 1; i>=0;i--)
            {
                var img = mAnimatingList[i];
                RectTransform rt = img.GetComponent<RectTransform>();
                if(rt.anchoredPosition3D.magnitude>40)
                {
                    mAnimatingList.Remove(img);
                    img.sprite = null;
                    // Removing the Rigidbody drops any leftover motion, so the next launch adds a
                    // fresh one at rest.
                    DestroyImmediate(img.GetComponent<Rigidbody>());
                    img.gameObject.SetActive(false);
                    mObjPool.Add(img);
                }
            }
        }
    }
}
