/*
 * Decodes APNG data with LibAPNG's APNG class and plays it in a coroutine timed by the frame
 * delays. Each frame is composited into a temporary RenderTexture using its offset, dispose and
 * blend operations. Load must run before Play, because it creates that canvas and a same-size
 * Texture2D snapshot used to restore it. Pause and Resume flip a flag that the coroutine checks
 * between frames, and Stop or the end of playback releases both textures. The transparent texture
 * and the material are static, so every player shares them.
 */
using System;
using System.Collections;
using UnityEngine;
using LibAPNG;
using ValleTra;

public class APNGPlayer : MonoBehaviour
{
    private APNG apng;
    private RenderTexture renderTexture;
    public RenderTexture RenderTexture { get { return renderTexture; } }
    private Texture2D prevRenderTexture;
    private static Texture2D transparentTexture;
    /// <summary>
    /// A lazily built 2x2 texture whose pixels all have alpha 0; the background dispose step
    /// stretches it over the previous frame's rectangle.
    /// </summary>
    private static Texture2D TransparentTexture
    {
        get
        {
            if (transparentTexture == null)
            {
                transparentTexture = new Texture2D(2, 2, TextureFormat.RGBA32, false, false);
                transparentTexture.name = "apng";
                Color color = new Color(0, 0, 0, 0);
                for(int i = 0; i < transparentTexture.width; i++)
                {
                    for(int j = 0; j < transparentTexture.height; j++)
                    {
                        transparentTexture.SetPixel(i, j, color);
                    }
                }
                transparentTexture.Apply();
            }
            return transparentTexture;
        }
    }

    private static Material material;
    /// <summary>
    /// Finds the shader by name, falls back to Resources, and creates the material only once.
    /// </summary>
    private static Material Material
    {
        get {
            if (material == null)
            {
                Shader shader = Shader.Find("Custom/apng");
                DordatorLog.LogInfo("UNITY", "Shader");
                if(shader == null)
                {
                    shader = Resources.Load<Shader>("Shader/apng");
                }
                material = new Material(shader);
            }             
            return material;
        }
    }

    private bool pause;
    private bool loop;
    private IEnumerator playCoroutine;

    public Action<APNGPlayer> OnComplete { get; set; }

    public void Load(byte[] data)
    {
        try {
            apng = new APNG(data);
            renderTexture = RenderTexture.GetTemporary((int)apng.DefaultImage.fcTLChunk.Width, (int)apng.DefaultImage.fcTLChunk.Height);
            renderTexture.name = "apng";

            // Graphics.CopyTexture between this texture and renderTexture needs matching
            // dimensions, so it takes renderTexture's width and height.
            prevRenderTexture = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.ARGB32, false, false);
            prevRenderTexture.name = "apng";

            pause = false;
        }
        catch(Exception ex)
        {
            Debug.LogException(ex, gameObject);
        }
    }

    public void Play()
    {
        if (apng == null)
        {
            Debug.LogWarning("apng not load, cannot play", gameObject);
            return;
        }

        if(playCoroutine == null)
        {
            StartCoroutine(playCoroutine = PlayAnimation());
        }
    }

    public void Pause()
    {
        pause = true;
    }

    public void Resume()
    {
        pause = false;
    }

    /// <summary>
    /// After Stop the textures are released, so Load must run again before the next Play.
    /// </summary>
    public void Stop()
    {
        if(playCoroutine != null)
        {
            StopCoroutine(playCoroutine);
            playCoroutine = null;
            DestroyTextures();
        }
    }

    private IEnumerator PlayAnimation()
    {
        Frame[] frames = apng.Frames;

        do
        {
            for (int i = 0; i < frames.Length; i++)
            {
                Frame curFrame = frames[i];
                Frame prevFrame = (i > 0) ? frames[i - 1] : null;

                RenderFrame(curFrame, prevFrame, Material);

                // The delay is DelayNum/DelayDen seconds, with a zero denominator read as 100: num
                // 1 and den 10 give 0.1 s, while num 5 and den 0 give 0.05 s.
                float delay = (float)curFrame.fcTLChunk.DelayNum / (curFrame.fcTLChunk.DelayDen == 0 ? 100f : curFrame.fcTLChunk.DelayDen);
                yield return new WaitForSeconds(delay);

                // The flag is checked only after the current frame's delay has elapsed, so a frame
                // already shown still waits out its delay.
                while (pause)
                    yield return null;
            }
        }
        while (loop);

        DestroyTextures();
        playCoroutine = null;

        if (OnComplete != null)
        {
            OnComplete(this);
        }
    }

    private void RenderFrame(Frame curFrame, Frame prevFrame, Material mat)
    {
        RenderTexture saveRT = RenderTexture.active;
        RenderTexture.active = RenderTexture;
        GL.PushMatrix();
        // Sets pixel coordinates with y running down from the top-left, so fcTL offsets serve
        // directly as rectangle positions.
        GL.LoadPixelMatrix(0, renderTexture.width, renderTexture.height, 0);

        // The previous frame's dispose operation is applied before the current frame is drawn; the
        // first frame of a pass has no previous frame, so nothing is disposed.
        if(prevFrame != null) {
            switch(prevFrame.fcTLChunk.DisposeOp)
            {
                case DisposeOps.APNGDisposeOpNone:
                    //nothing to do
                    break;
                case DisposeOps.APNGDisposeOpPrevious:
                    Graphics.CopyTexture(prevRenderTexture, renderTexture);
                    break;
                case DisposeOps.APNGDisposeOpBackground:
                    Rect rect = new Rect(prevFrame.fcTLChunk.XOffset, prevFrame.fcTLChunk.YOffset, prevFrame.fcTLChunk.Width, prevFrame.fcTLChunk.Height);
                    Graphics.DrawTexture(rect, TransparentTexture, mat);
                    break;
            }
        }

        // Takes a snapshot of the canvas before this frame is drawn; the next call restores it
        // when this frame's dispose operation is Previous.
        Graphics.CopyTexture(renderTexture, prevRenderTexture);

        Texture2D texture = new Texture2D(0, 0);
        texture.name = "apng";
        byte[] buf = curFrame.GetStream().ToArray();
        // LoadImage decodes the frame's PNG bytes and resizes the 0x0 texture to fit; the texture
        // is destroyed after drawing, so each frame's copy is freed.
        texture.LoadImage(buf);

        Rect drawRect = new Rect(curFrame.fcTLChunk.XOffset, curFrame.fcTLChunk.YOffset, curFrame.fcTLChunk.Width, curFrame.fcTLChunk.Height);
        switch (curFrame.fcTLChunk.BlendOp)
        {
            case BlendOps.APNGBlendOpOver:
                Graphics.DrawTexture(drawRect, texture);
                break;
            case BlendOps.APNGBlendOpSource:
                //clear region
                Graphics.DrawTexture(drawRect, texture, mat);
                break;
        }

        Destroy(texture);

        GL.PopMatrix();
        RenderTexture.active = saveRT;
    }

    private void DestroyTextures()
    {
        // The null checks let Stop, the end of playback and OnDestroy each call this without
        // releasing a texture twice.
        if(renderTexture != null)
        {
            RenderTexture.ReleaseTemporary(renderTexture);
            renderTexture = null;
        }

        if(prevRenderTexture != null)
        {
            Destroy(prevRenderTexture);
            prevRenderTexture = null;
        }
    }

    private void OnDestroy()
    {
        DestroyTextures();
    }
}
