/*
 * This Text computes its preferred width and height from m_Text, as usual. Each size query also
 * starts a coroutine that resizes every direct child RectTransform from that measure. A child gets
 * five times the measured size plus a fixed pad on the queried axis, and its other axis is kept.
 * Every layout query starts a new coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextExhibition : Text
{
    /// <summary>
    /// Padding added to the child's width (widthSize) or height (heightSize) after scaling.
    /// </summary>
    public const float widthSize = 100;
    public const float heightSize = 25;

    public override float preferredHeight
    {
        get
        {
            TextGenerationSettings generationSettings = GetGenerationSettings(new Vector2(rectTransform.rect.size.x, 0.0f));
            float height = cachedTextGeneratorForLayout.GetPreferredHeight(m_Text, generationSettings) / pixelsPerUnit;
            StartCoroutine(StarExhibition(height, false));
            return height;
        }
    }

    public override float preferredWidth
    {
        get
        {
            var settings = GetGenerationSettings(Vector2.zero);
            float width = cachedTextGeneratorForLayout.GetPreferredWidth(m_Text, settings) / pixelsPerUnit;
            StartCoroutine(StarExhibition(width, true));
            return width;
        }
    }

    IEnumerator StarExhibition(float tempSize, bool is_width)
    {
        foreach (Transform item in transform)
        {
            RectTransform childRect = item.GetComponent<RectTransform>();

            if (childRect != null)
            {
                if (is_width)
                {
                    // For a preferred width of 20, each child becomes 20*5+100 = 200 wide.
                    childRect.sizeDelta = new Vector2(tempSize * 5 + widthSize, childRect.sizeDelta.y);
                }
                else
                {
                    childRect.sizeDelta = new Vector2(childRect.sizeDelta.x, tempSize * 5 + heightSize);
                }
            }
            // The first child is resized during StartCoroutine itself, and each later child one
            // frame after the one before it.
            yield return null;
        }
    }
}
