/*
 * Drives APNGPlayer with a two-frame 4x4 APNG through the shared engine loop and counts OnComplete
 * calls to see when playback ends. The second test patches the frame delays in the same bytes
 * before loading.
 */
using System;
using UnityEngine;
using Xunit;

[Collection("EngineLoop")]
public class ApngPlayerTests
{
    // 4x4 APNG, two frames of 0.1 s: all red, then a blue 2x2 square drawn over its middle.
    const string RedThenBlueSquare = "iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAYAAACp8Z5+AAAACGFjVEwAAAACAAAAAPONk3AAAAAaZmNUTAAAAAAAAAAEAAAABAAAAAAAAAAAAAEACgAAV3ID4QAAABJJREFUeJxj+M/A8B8ZM5AuAAA8QB/h4IF3tAAAABpmY1RMAAAAAQAAAAIAAAACAAAAAQAAAAEAAQAKAAAU3uKgAAAAFGZkQVQAAAACeJxjYGD4/x+CoQwAP9IH+dYAwU0AAAAASUVORK5CYII=";

    [Fact]
    public void ApngShowsEachFrameForItsDelayThenCompletes()
    {
        EngineLoop.Reset();
        var player = new GameObject("apng").AddComponent<APNGPlayer>();
        int completed = 0;
        player.OnComplete = p => completed++;
        player.Load(Convert.FromBase64String(RedThenBlueSquare));
        Assert.Equal(4, player.RenderTexture.width);
        player.Play();

        // At 0.15 s the second frame (which starts at 0.1 s) is showing but unfinished; the next
        // 0.1 s brings the total to 0.25 s, past the 0.2 s end.
        EngineLoop.Run(0.15f);
        Assert.Equal(0, completed);

        EngineLoop.Run(0.1f);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void ApngFrameWithDelayDenominatorZeroLastsHundredths()
    {
        EngineLoop.Reset();
        byte[] bytes = Convert.FromBase64String(RedThenBlueSquare);
        // Each fcTL's delay_den set to 0, which the format reads as 100: 1/100 s a frame.
        for (int i = 0; i + 4 <= bytes.Length; i++)
            if (bytes[i] == 'f' && bytes[i + 1] == 'c' && bytes[i + 2] == 'T' && bytes[i + 3] == 'L')
                bytes[i + 4 + 22] = bytes[i + 4 + 23] = 0;
        var player = new GameObject("apng").AddComponent<APNGPlayer>();
        int completed = 0;
        player.OnComplete = p => completed++;
        player.Load(bytes);
        player.Play();

        // At 0.01 s per frame both frames end well within 0.1 s, so playback completes exactly
        // once.
        EngineLoop.Run(0.1f);
        Assert.Equal(1, completed);
    }
}
