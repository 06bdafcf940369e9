/*
 * Scrolls a label whose text is longer than a character limit. OnSetText stores the full string
 * and returns a trimmed version for display. OnFocus starts a coroutine that, every half second,
 * passes an offset one larger than before to StringUtil.GetLoopedSubString and shows the result.
 * OnOutFocus stops it and puts the trimmed text back. Initialize must run first, with either a 3D
 * TextMesh or a UI Text; if both are set, the TextMesh is used.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra
{
    public class LoopedText : MonoBehaviour
    {
        /// <summary>
        /// Milliseconds. Divided by 1000 it gives the 0.5 s wait before the first scroll step and
        /// between steps.
        /// </summary>
        private const int LOOP_DELAY = 500;                                // 循环显示前的等待时间

        private TextMesh mText = null;
        private Text m2DText = null;
        private int mMaxTextLength;                                // 字符上限

        private bool mIsAnimating = false;
        private string mOrdinaryStr;
        /// <summary>
        /// Result of the last non-null OnSetText. Reset writes it back only when it is not null,
        /// while OnOutFocus writes it as is.
        /// </summary>
        private string mTruncatedStr;
        private bool mOnFocus;

        private int mOffset;                                       // 当前字符串在字符数组中的偏移量
        private bool mIsInitialized = false;                // 是否已经被初始化
        private Coroutine mLoopCoroutine;

        public void Initialize(TextMesh text, int maxTextLength)
        {
            mText = text;
            MeshRenderer SceneTime_mr3 = mText.gameObject.GetComponent<MeshRenderer>();
            // Renderer.material gives this renderer its own material instance, so the shader swap
            // leaves other text that shares the material unchanged.
            SceneTime_mr3.material.shader = Shader.Find("ValleTra/3D Text No Stencil Shader");

            mMaxTextLength = maxTextLength;
            mOffset = 0;
            // 标记自己已经被初始化
            mIsInitialized = true;
        }
        public void Initialize(Text text, int maxTextLength)
        {
            m2DText = text;
            mMaxTextLength = maxTextLength;
            mOffset = 0;
            // 标记自己已经被初始化
            mIsInitialized = true;
        }

        public string OnSetText(string ordinaryStr)
        {
            mOrdinaryStr = ordinaryStr;
            // A null string is still stored, which keeps the coroutine from scrolling. The
            // returned text is empty, and mTruncatedStr keeps its previous value.
            if (ordinaryStr == null)
            {
                return string.Empty;
            }
            mTruncatedStr = StringUtil.TrimString(ordinaryStr, mMaxTextLength, true);
            return mTruncatedStr;
        }

        /// <summary>
        /// 重置动画效果
        /// </summary>
        public void Reset()
        {
            mOffset = 0;
            if (mTruncatedStr != null)
            {
                if (mText)
                {
                    mText.text = mTruncatedStr;
                } else if (m2DText)
                {
                    m2DText.text = mTruncatedStr;
                }

            }
            mIsAnimating = false;
        }

        public void OnFocus(object param)
        {
            mIsAnimating = true;
            // The handle lets OnOutFocus stop this coroutine later.
            mLoopCoroutine = StartCoroutine(LoopDisplayText());
        }

        public void OnOutFocus(object param)
        {
            mIsAnimating = false;
            if (mLoopCoroutine != null)
            {
                StopCoroutine(mLoopCoroutine);
                mLoopCoroutine = null;
            }
            // Resetting the offset makes the next focus scroll from the start again.
            mOffset = 0;
            if (mText)
            {
                mText.text = mTruncatedStr;
            } else if (m2DText)
            {
                m2DText.text = mTruncatedStr;
            }
        }

        IEnumerator LoopDisplayText()
        {
            // 初始等待一段时间 
            yield return new WaitForSeconds(((float)LOOP_DELAY) / 1000);
            // Checked once per step, so clearing mIsAnimating through Reset or OnOutFocus ends the
            // loop after the current wait.
            while (mIsAnimating && mIsInitialized)
            {
                // Strings within the limit are left unchanged; the loop just keeps waiting.
                if (mOrdinaryStr != null && StringUtil.IsOutOfBound(mOrdinaryStr, mMaxTextLength))
                {
                    if (mText)
                    {
                        // mOffset increments after being passed, so the calls use offsets 0, 1, 2
                        // and so on, one per 0.5 s step.
                        mText.text = StringUtil.GetLoopedSubString(mOrdinaryStr, mOffset++, mMaxTextLength);
                    }
                    else if (m2DText)
                    {
                        m2DText.text = StringUtil.GetLoopedSubString(mOrdinaryStr, mOffset++, mMaxTextLength);
                    }
                }
                yield return new WaitForSeconds(((float)LOOP_DELAY) / 1000);
            }
        }
    }
}
