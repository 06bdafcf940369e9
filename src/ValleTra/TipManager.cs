/*
 * Shows a debug tip panel and, outside release mode, records thrown exceptions from any thread so
 * they can be paged through five at a time. Init and InitLog must run before the show and hide
 * methods, which use the references they store.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using VRStandardAssets.Menu;
using ValleTra.YKUI;

namespace ValleTra
{
    public class TipManager : MonoBehaviour
    {
        //顶底层
        private RectTransform mBgRectTrans;
        private RectTransform mTipTextRectTrans;
        private Text mTipText;
        private CanvasGroup mCanvasGroup;

        private const float mSpeed = 0.06f;

        private bool mIsShowing = true;
        private float mFadeinTime;
        private float mFadeoutTime;
        private float mAutoCloseTime;
        private const float mMinValue = 0.01f;
        //Action callback
        private Action mCloseCallback;

        private Vector2 mOriginTextSize = Vector2.zero;
        private float mMaxTextWidth;

        public void Init(RectTransform bgRectTrans, Text tipText)
        {
            // Each call triples the text's font size, and the text's current width and size are
            // kept as its maximum width and original size.
            mBgRectTrans = bgRectTrans;
            mTipText = tipText;
			//设置fontsize
			mTipText.fontSize = 3 * mTipText.fontSize;
			mTipTextRectTrans = tipText.GetComponent<RectTransform>();
            mMaxTextWidth = mTipTextRectTrans.sizeDelta.x;
            mOriginTextSize = mTipTextRectTrans.sizeDelta;
            // The CanvasGroup comes from the background's parent, and its GameObject is what
            // ShowTip, HideTip and TipsVisiable act on.
            mCanvasGroup = mBgRectTrans.parent.GetComponent<CanvasGroup>();
            mCanvasGroup.alpha = 1f;
            mCanvasGroup.gameObject.SetActive(false);
            HideTip();
        }

        public void ShowTip()
        {
            // In release mode the tip never becomes visible.
            if (!DORDATORReleaseMode.Ins.IsRelease)
            {
                mCanvasGroup.gameObject.SetActive(true);
            }
        }

        public void HideTip()
        {
            mCanvasGroup.gameObject.SetActive(false);
        }

        public bool TipsVisiable
        {
            get { return mCanvasGroup.gameObject.activeSelf; }
        }

        public void TipInfo(string text)
        {
            // Null or empty text leaves the previous tip in place.
            if (mTipText != null && !string.IsNullOrEmpty(text))
            {
                mTipText.text = text;
            }
        }
        
        #region 日志查看
       
        private GameObject _logBg;
        private Text _logText;
        private MenuButton _preButton;
        private MenuButton _nextButton;
        private List<string> _threadLogs = new List<string>();
        /// <summary>
        /// Zero-based page number; each page holds logCount entries.
        /// </summary>
        private int index;
        private int logCount = 5;
        public void InitLog(GameObject logBg,Text logText, MenuButton pre, MenuButton next)
        {
            _logBg = logBg;
            _logBg.SetActive(false);
            _logText = logText;
            _preButton = pre;
            _nextButton = next;
            HideLog();

            _preButton.SetOnSelected(_preButton, OnPre);
            _nextButton.SetOnSelected(_preButton, OnNext);
        }

        public void ShowLog()
        {
            _logText.text = string.Empty;
            _logBg.gameObject.SetActive(true);
            // Page index covers entries index*5 to index*5+4, for example page 2 shows entries 10
            // to 14, stopping at the list's end.
            for (int i = index * logCount; i <  (index+1) * logCount; i++)
            {
                if (i<_threadLogs.Count)
                {
                    _logText.text += _threadLogs[i];
                }
            }
        }
        void OnPre(object obj)
        {
            // Stays at page 0 at most and always redraws.
            if (index>0)
            {
                index--;
            }
            ShowLog();
        }
        void OnNext(object obj)
        {
            // Advances only if the next page would start inside the list: with 10 entries on page
            // 1, 10 < 10 fails and nothing changes.
            if ((index + 1) * logCount < _threadLogs.Count)
            {
                index++;
                ShowLog();
            }
        }

        public void HideLog()
        {
            _logBg.gameObject.SetActive(false);
            _logText.text = string.Empty;
        }

        public bool LogVisiable
        {
            get { return _logBg.activeSelf; }
        }

        private void OnEnable()
        {
            // The handler is added and removed under the same release check.
            if (!DORDATORReleaseMode.Ins.IsRelease)
            {
                Application.logMessageReceivedThreaded += HandleLog;
            }
        }

        private void OnDisable()
        {
            if (!DORDATORReleaseMode.Ins.IsRelease)
            {
                Application.logMessageReceivedThreaded -= HandleLog;
            }
        }

        private void HandleLog(string logString, string stackTrace, LogType type)
        {
            // Unity may call this from threads other than the main one, so additions to the list
            // are made under its lock.
            lock (_threadLogs)
            {
                string logType = null;
                // Only exceptions are stored; the re-logged copy is an Error message, so it fails
                // this check and is not stored again.
                if (type == LogType.Exception)
                {
                    logType = string.Format("[{0}] {1}\n===[\n{2}===]\n", type, logString, stackTrace);
                    _threadLogs.Add(logType);
                    Debug.LogError("Unity Exception : " + logType);
                }
            }
        }

        #endregion
    }
}
