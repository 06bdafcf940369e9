/*
 * Feeds a two-frame GIF to GifImage and steps the engine loop to check that the sibling RawImage
 * cycles through the frames. The texture appears only after some frames, so the test sleeps
 * between frames until it does.
 */
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("EngineLoop")]
public class GifImageTests
{
    // 2x2 GIF with two frames of 0.1 s: all red, then all blue.
    const string RedThenBlue = "R0lGODlhAgACAIEAAP8AAAAA/wD/AAAAACH/C05FVFNDQVBFMi4wAwEAAAAh+QQACgAAACwAAAAAAgACAAACAwQIFAAh+QQACgAAACwAAAAAAgACAAACA0yYFAA7";

    /// <summary>
    /// The uvRect picks the visible part of the texture, so the pixel at its corner tells which
    /// frame is shown.
    /// </summary>
    static Color Shown(RawImage image)
    {
        var texture = (Texture2D)image.texture;
        return texture.GetPixel((int)(image.uvRect.x * texture.width), (int)(image.uvRect.y * texture.height));
    }

    [Fact]
    public void AnimatedGifShowsItsFramesInTurn()
    {
        EngineLoop.Reset();
        var go = new GameObject("gif");
        var image = go.AddComponent<RawImage>();
        var gif = go.AddComponent<GifImage>();
        gif.SetSourceBytes(Convert.FromBase64String(RedThenBlue), true);
        for (int i = 0; i < 400 && image.texture == null; i++)
        {
            EngineLoop.Frame();
            Thread.Sleep(5);
        }
        Assert.NotNull(image.texture);
        Assert.Equal(new Color(1, 0, 0, 1), Shown(image));
        // Both frames share one texture, each taking half its width.
        Assert.Equal(0.5f, image.uvRect.width, 3);

        // 0.12 s passes the first frame's 0.1 s delay; another 0.1 s passes the second and wraps
        // back to red.
        EngineLoop.Run(0.12f);
        Assert.Equal(new Color(0, 0, 1, 1), Shown(image));
        EngineLoop.Run(0.1f);
        Assert.Equal(new Color(1, 0, 0, 1), Shown(image));
    }
}
