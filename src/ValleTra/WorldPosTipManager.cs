/*
 * Loads the toast prefab, then shows one toast at a time in front of the eye camera: Show3DToast
 * sets text, size and style and starts OnOpenToast, which fades in, waits four seconds, fades out
 * and tells ToastManager the toast ended. The object registers itself as ToastManager's Toast3D
 * only after loading, and Close3DToast stops the coroutine, hiding the toast at once.
 */
using UnityEngine;
using System.Collections;

namespace ValleTra
{
    public class WorldPosTipManager : MonoBehaviour
    {
        private float mFadeinTime;
        private float mFadeoutTime = 0.5f;
        /// <summary>
        /// Seconds a toast stays fully shown before its fade-out starts.
        /// </summary>
        private float mAutoCloseTime = 4;
        private const float mMinValue = 0.01f;
        private bool mIsShowing = true;
        private Vector2 mOriginTextSize = Vector2.zero;
        /// <summary>
        /// Bounds for laid-out text width; the maximum is replaced by the prefab text's own width
        /// once loaded.
        /// </summary>
        private float mMaxTextWidth = 178;
        private float mMinTextWidth = 88;

        private ToastView mToast;

        private GameObject _cachedGo;
        private Transform _cachedTf;

        private ToastStyleEnum _currentToastStyle;

        private FollowEyeCamera m_followCamera;

        private void Awake()
        {
            _cachedGo = this.gameObject;
            _cachedTf = this.transform;
            StartLoadResource();
        }

        void StartLoadResource()
        {
            // Loading is asynchronous; the callback instantiates the prefab under this object and
            // finishes setup.
            ScriptManager.GetInstance().ResMgr.LoadPrefab(WorldPosTipsConfig.AssetBundleName, WorldPosTipsConfig.PrefabName,
            (objs) =>
            {
                GameObject obj = objs as GameObject;
                obj = GameObject.Instantiate(obj);

                mToast = obj.GetComponent<ToastView>();

                mToast.transform.SetParent(_cachedTf);
                mToast.name = "Toast3D";
                LoadResourceDone();
            });
        }

        private void LoadResourceDone()
        {
            if(mToast != null)
            {
                _cachedTf.localRotation = Quaternion.identity;
                _cachedTf.localPosition = Vector3.zero;

                mMaxTextWidth = mToast._textRectTransform.sizeDelta.x;
                mOriginTextSize = mToast._textRectTransform.sizeDelta;
                mToast._backgroundCanvasGroup.alpha = 0f;

                // Override sorting with order 10000 draws this canvas after canvases with lower
                // orders.
                Canvas mCanvas = mToast.GetComponent<Canvas>();
                if (mCanvas != null)
                {
                    mCanvas.overrideSorting = true;
                    mCanvas.sortingOrder = 10000;
                }

                // The object is detached from its parent and given a FollowEyeCamera aimed at the
                // UI camera transform; its update flag is switched on in Show3DToast and off in
                // Close3DToast.
                _cachedTf.parent = null;

                m_followCamera = _cachedTf.gameObject.AddComponent<FollowEyeCamera>();
                m_followCamera.needUpdatePostition = false;
                m_followCamera.target = ScriptManager.GetInstance().CameraController.CameraView.CameraUITf;

                // Registering last means ToastManager drops requests until setup is done.
                ToastManager.GetInstance().Toast3D = this;
            }
            else
            {
                DordatorLog.LogInfo("UNITY", "WorldPosTipManager.LoadResourceDone: mToast = null");
            }
        }

        public void Show3DToast(string tipText, float fadeinTime, ToastStyleEnum style = ToastStyleEnum.Normal)
        {

            DordatorLog.LogInfo("UNITY", "WorldPosTipManager.Show3DToast: tipText = ", tipText);
            // A toast still showing is cut off by restarting, since the old coroutine
            // would otherwise also run and close the new one.
            bool isVisible = mToast._backgroundCanvasGroup != null && mToast._backgroundCanvasGroup.alpha >= 0.8f;
            if (mIsShowing)
            {
                // Stopping by name only stops coroutines started with the same string, which is
                // why StartCoroutine below passes the name.
                StopCoroutine("OnOpenToast");
                if (isVisible)
                    mToast._backgroundCanvasGroup.alpha = 0f;
            }

            if (null == this.gameObject)
            {
                DordatorLog.LogError("UNITY", "WorldPosTipManager.Show3DToast: gameObject = null");
                ToastManager.GetInstance().OnClosedToast();
                return;
            }

            mIsShowing = true;

            if (null == mToast._textRectTransform)
            {
                DordatorLog.LogError("UNITY", "WorldPosTipManager.Show3DToast: mToast._textRectTransform = null");
                ToastManager.GetInstance().OnClosedToast();
                return;
            }

            // The text box goes back to its original size before the new text is measured in
            // Layout, so earlier toasts do not affect the result.
            mToast._textRectTransform.sizeDelta = mOriginTextSize;
            mToast._toastText.text = tipText;
            mFadeinTime = fadeinTime;

            Layout();
            // The style is applied when OnOpenToast starts, not here.
            _currentToastStyle = style;
            m_followCamera.needUpdatePostition = true;
            this.StartCoroutine("OnOpenToast");
        }

        public void Close3DToast(float fadeoutTime = 0)
        {
            DordatorLog.LogInfo("UNITY", "WorldPosTipManager.Close3DToast()");
            // The stored fade-out time also serves later auto-closes, since nothing else sets it
            // after its initial 0.5; ToastManager always passes 0.
            mFadeoutTime = fadeoutTime;
            // A toast closed here never reaches the OnClosedToast call at the end of OnOpenToast,
            // so the caller reports the close itself.
            StopCoroutine("OnOpenToast");
            m_followCamera.needUpdatePostition = false;

            mToast._backgroundCanvasGroup.alpha = 0f;
            mIsShowing = false;
        }

        private IEnumerator OnOpenToast()
        {
            mToast._toastStyle.SetStyle(_currentToastStyle, mToast._bachground, mToast._gradient, mToast._toastText);
            DordatorLog.LogInfo("UNITY", "WorldPosTipManager.OnOpenToast()");
            float processTime = 0;

            AudioManager.Instance().PlayOnPop();
            // Fade-in times under 0.01 seconds show the toast at once.
            if (mFadeinTime < mMinValue)
            {
                mToast._backgroundCanvasGroup.alpha = 1.0f;
            }
            else
            {
                while (processTime < mFadeinTime)
                {
                    // Alpha rises linearly: with a 0.5 s fade-in, 0.25 s in it is 0.5.
                    mToast._backgroundCanvasGroup.alpha = processTime / mFadeinTime;
                    processTime += Time.deltaTime;
                    yield return null;
                }
                yield return null;

                mToast._backgroundCanvasGroup.alpha = 1.0f;
            }

            // With the 4 s auto-close the toast holds, then fades out the same way, or vanishes at
            // once if the fade-out time is under 0.01.
            if (mAutoCloseTime > mMinValue)
            {
                yield return new WaitForSeconds(mAutoCloseTime);
                if (mFadeoutTime < mMinValue)
                {
                    mToast._backgroundCanvasGroup.alpha = 0f;
                    mIsShowing = false;
                }
                else
                {
                    processTime = 0;
                    while (processTime < mFadeoutTime)
                    {
                        mToast._backgroundCanvasGroup.alpha = 1 - processTime / mFadeoutTime;
                        processTime += Time.deltaTime;
                        yield return null;
                    }
                    yield return null;

                    mToast._backgroundCanvasGroup.alpha = 0f;
                    mIsShowing = false;
                }
				// Lets ToastManager show the next queued toast.
				ToastManager.GetInstance().OnClosedToast();
			}
        }
        private void Layout()
        {
            float height = mToast._toastText.preferredHeight;
            float width = mToast._toastText.preferredWidth;

            float bgWidth = mToast._backgroundRect.sizeDelta.x;
            float bgHeight = 0;
            // Width is clamped and the background gets 20 of padding each way: with the default
            // bounds, a preferred width 50 and height 30 give text 88 by 30 and background 108 by
            // 50.
            width = Mathf.Clamp(width, mMinTextWidth, mMaxTextWidth);
            bgWidth = width + 20;
            bgHeight = height + 20;

            mToast._textRectTransform.sizeDelta = new Vector2(width, height);
            mToast._backgroundRect.sizeDelta = new Vector2(bgWidth, bgHeight);
        }
    }
}
