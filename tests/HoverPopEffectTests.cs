/*
 * Checks FollowAnimationEffect: hovering scales the key up over time and moves it 0.04 toward
 * lower z, and leaving returns both to their start.
 */
using UnityEngine;
using ValleTra;
using Xunit;

[Collection("EngineLoop")]
public class HoverPopEffectTests
{
    [Fact]
    public void HoverPopsTheKeyOutOverFramesAndLeavingPutsItBack()
    {
        EngineLoop.Reset();
        var key = new GameObject("key");
        key.transform.localPosition = new Vector3(1, 2, 3);
        var effect = key.AddComponent<FollowAnimationEffect>();
        EngineLoop.Frame();

        effect.OnOverButtonEvent();
        EngineLoop.Run(0.15f);
        // A value strictly between 1 and 1.05 at 0.15 s shows the pop is animated, not jumped; by
        // 0.65 s it rests at 1.05.
        float halfway = key.transform.localScale.x;
        Assert.InRange(halfway, 1.001f, 1.049f);
        EngineLoop.Run(0.5f);
        Assert.Equal(1.05f, key.transform.localScale.x, 3);
        Assert.Equal(3f - 0.04f, key.transform.localPosition.z, 3);

        effect.OnOutButtonEvent();
        EngineLoop.Run(0.5f);
        Assert.Equal(1f, key.transform.localScale.x, 3);
        Assert.Equal(3f, key.transform.localPosition.z, 3);
    }
}
