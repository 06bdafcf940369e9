/*
 * While Is_Open is true, this UI Text appends a cycling dot suffix to its text. A coroutine sets
 * the suffix to one, two and then three dots, waiting `time` before each step. It then removes the
 * dots from the left with shorter `disappertime` waits, and the cycle repeats. The text getter
 * joins the stored text with that suffix, so both drawing and the preferred-size overrides measure
 * the animated string. Turning Is_Open off stops the coroutine and redraws the text without the
 * suffix.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextAnimation : Text
{
    [SerializeField]
    bool is_Open = false;

    [SerializeField]
    public float time = 0.4f;

    public float disappertime = 0.08f;
    Coroutine textCoroutine;
    string tempText = null;

    public override string text
    {
        get
        {
            if (Is_Open)
            {
                // For example, m_Text "Loading" with tempText ".." gives "Loading..". Before the
                // first step tempText is null, which string.Format renders as nothing.
                return string.Format("{0}{1}", m_Text, tempText);
            }
            else
            {
                return m_Text;
            }
        }
        set
        {
            // A null or empty value clears the stored text and rebuilds vertices only. If the text
            // is already empty, it returns early and skips the rebuild.
            if (string.IsNullOrEmpty(value))
            {
                if (string.IsNullOrEmpty(m_Text))
                    return;
                m_Text = string.Empty;
                SetVerticesDirty();
            }
            else if (m_Text != value)
            {
                // Only a changed value marks vertices and layout dirty.
                m_Text = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }
    }
    public bool Is_Open
    {
        get 
        {
            return is_Open;
        }
        set
        {
            // Closing while already closed is a no-op, and so is opening while a coroutine handle
            // exists. Opening when is_Open is already true but the handle is null (set in the
            // inspector, or cleared by OnDisable) still starts the animation.
            if (is_Open == value && (!value || textCoroutine != null))
                return;

            is_Open = value;
            if (is_Open)
            {
                // The coroutine loops while is_Open stays true.
                textCoroutine = StartCoroutine(BarrageAnimation(time));
            }
            else if(textCoroutine != null)
            {
                StopCoroutine(textCoroutine);
                // Redraws so the getter's suffix-free text replaces the last dots.
                OnReset();
            }     
        }
    }

    #region 动画
    IEnumerator BarrageAnimation(float time)
    {
        while (is_Open)
        {
            // Each step waits, sets the suffix and calls OnReset so vertices and layout pick up
            // the new length.
            yield return new WaitForSeconds(time);
            tempText = ".";
            OnReset();
            yield return new WaitForSeconds(time);
            tempText = "..";
            OnReset();
            yield return new WaitForSeconds(time);
            tempText = "...";
            OnReset();
            yield return new WaitForSeconds(disappertime);
            // Leading spaces replace the vanished dots, which keeps the suffix three characters
            // wide while it fades.
            tempText = " ..";
            OnReset();
            yield return new WaitForSeconds(disappertime);
            tempText = "  .";
            OnReset();
            yield return new WaitForSeconds(disappertime);
            tempText = string.Empty;
            OnReset();
        }
    }
    #endregion
    /// <summary>
    /// Reads the combined text through the getter. An empty result normalises m_Text to empty and
    /// rebuilds vertices only; otherwise layout is rebuilt too, because the suffix changes the
    /// preferred size.
    /// </summary>
    void OnReset()
    {
        if (string.IsNullOrEmpty(text))
        {
            m_Text = string.Empty;
            SetVerticesDirty();
        }
        else
        {
            SetVerticesDirty();
            SetLayoutDirty();
        }
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        // Clearing the handle lets a later Is_Open = true pass the setter's guard and start a new
        // coroutine.
        textCoroutine = null;
    }
    protected override void OnDestroy()
    {
        if (textCoroutine != null)
        {
            StopCoroutine(textCoroutine);
            OnReset();
        }
    }

    public override float preferredHeight
    {
        get
        {
            // Measured at the current rect width with unconstrained height, using the getter so
            // the dot suffix counts.
            var settings = GetGenerationSettings(new Vector2(rectTransform.rect.size.x, 0.0f));
            return cachedTextGeneratorForLayout.GetPreferredHeight(text, settings) / pixelsPerUnit;
        }
    }

    public override float preferredWidth
    {
        get
        {
            var settings = GetGenerationSettings(Vector2.zero);
            return cachedTextGeneratorForLayout.GetPreferredWidth(text, settings) / pixelsPerUnit;
        }
    }
}
