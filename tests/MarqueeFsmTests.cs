/*
 * Runs CirculateText through one cycle with a title wider than the 10-unit limit. After SetText
 * the title idles for 0.5 s, then scrolls left for 1 s with a second copy trailing one width plus
 * Distance behind. Then both copies return to the start.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("EngineLoop")]
public class MarqueeFsmTests
{
    [Fact]
    public void LongTitleIdlesThenScrollsLeftThenStartsOver()
    {
        EngineLoop.Reset();
        var go = new GameObject("marquee");
        // The object stays inactive until the texts and durations are set, so its activation code
        // runs with them in place.
        go.SetActive(false);
        var marquee = go.AddComponent<CirculateText>();
        marquee.Text0 = new GameObject("t0").AddComponent<Text>();
        marquee.Text1 = new GameObject("t1").AddComponent<Text>();
        marquee.Distance = 50;
        marquee.MoveDuration = 1f;
        marquee.IdleDuration = 0.5f;
        marquee._maxWidth = 10;
        go.SetActive(true);
        EngineLoop.Frame();

        marquee.SetText("a title far wider than the ten units the card shows");
        float width = marquee.Text0.rectTransform.sizeDelta.x;
        Assert.True(width > 10);
        // Text1 starts one text width plus the 50-unit Distance to the right, so the copies never
        // overlap.
        Assert.Equal(width + 50, marquee.Text1.rectTransform.anchoredPosition.x, 3);

        // At 0.3 s the title is still idle; at 1.0 s, halfway through the move, Text0 lies
        // strictly between 0 and -(width+50) and Text1 keeps the same gap.
        EngineLoop.Run(0.3f);
        Assert.Equal(0f, marquee.Text0.rectTransform.anchoredPosition.x, 3);

        EngineLoop.Run(0.7f);
        float x0 = marquee.Text0.rectTransform.anchoredPosition.x;
        Assert.InRange(x0, -(width + 50) + 1, -1);
        Assert.Equal(x0 + width + 50, marquee.Text1.rectTransform.anchoredPosition.x, 2);

        // At 1.8 s the 1.5 s idle-plus-move cycle has ended and both texts are back where they
        // started.
        EngineLoop.Run(0.8f);
        Assert.Equal(0f, marquee.Text0.rectTransform.anchoredPosition.x, 3);
        Assert.Equal(width + 50, marquee.Text1.rectTransform.anchoredPosition.x, 3);
    }
}
