/*
 * Plays an animated GIF on the Image or RawImage of the same GameObject. SetSourceFile or
 * SetSourceBytes passes the data to Gif2Textures, which decodes it asynchronously into a single
 * atlas texture. Update polls the loading state each frame, and once loading is done it steps
 * through the frames by counting down the delay each frame reports. A RawImage shows a frame by
 * moving a UV window across the atlas; an Image gets a new Sprite for each frame, and the previous
 * Sprite is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using ValleTra;

namespace UnityEngine.UI
{
    public class GifImage : MonoBehaviour
    {
        bool mLoadEnd = false;
        bool mIsRawImg = false;
        Image mImg = null;
        RawImage mRimg = null;
        Gif2Textures.GifFrames mGifFrames = null;
        /// <summary>
        /// Time left before the next frame. GetNextFrame writes it through an out parameter, and
        /// Update lowers it by Time.deltaTime.
        /// </summary>
        float mCurrentDelay = 0;
        /// <summary>
        /// The last Sprite this component created, kept so it can be destroyed when the next one
        /// replaces it.
        /// </summary>
        Sprite mSprite = null;

        [Obsolete("废弃，使用SetSource")]
        public void SetUrl(string gifUrl, bool isRawImg = false)
        {
        }

        public void SetSourceFile(string fileFullPath, bool isRawImg)
        {
            SetSource(fileFullPath, null, isRawImg);
        }

        public void SetSourceBytes(byte[] bytes, bool isRawImg)
        {
            SetSource(null, bytes, isRawImg);
        }

        /// <summary>
        /// First disposes any earlier decoder and clears mLoadEnd, so Update never shows frames of
        /// the old GIF. A file path wins over bytes. With neither, no decoder is created and Update
        /// does nothing. The component is looked up here, so it must already be on the GameObject;
        /// without it the frames load but nothing is shown.
        /// </summary>
        void SetSource(string fileFullPath, byte[] bytes, bool isRawImg = false)
        {
            if (mGifFrames != null)
            {
                mGifFrames.Dispose();
                mGifFrames = null;
            }
            mLoadEnd = false;
            mIsRawImg = isRawImg;
            if (mIsRawImg)
            {
                mRimg = GetComponent<RawImage>();
            }
            else
            {
                mImg = GetComponent<Image>();
            }
            if (!string.IsNullOrEmpty(fileFullPath)) //文件
            {
                SetGifFromFile(fileFullPath);
            }
            else if (bytes != null)//字节
            {
                SetGifFromBytes(bytes);
            }
        }


        /// <summary>
        /// Reads the whole file into memory and decodes from a MemoryStream, so the file handle is
        /// released before the async load starts. A missing file throws FileNotFoundException out
        /// of SetSource.
        /// </summary>
        void SetGifFromFile(string fileFullPath)
        {

            FileStream fs = new FileStream(fileFullPath, FileMode.Open, FileAccess.Read);
            //将Stream读进Bytes数组
            fs.Seek(0, SeekOrigin.Begin);
            byte[] bytes = new byte[fs.Length];
            fs.Read(bytes, 0, (int)fs.Length);
            //释放资源
            fs.Close();
            fs.Dispose();
            fs = null;
            //从Bytes构造Stream
            Stream msm = new MemoryStream(bytes);
            CreateGifFrames(msm);
        }

        void SetGifFromBytes(byte[] bytes)
        {
            Stream msm = new MemoryStream(bytes);
            CreateGifFrames(msm);
        }

        void CreateGifFrames(Stream glfStream)
        {
            if (mGifFrames != null)
            {
                mGifFrames.Dispose();
                mGifFrames = null;
            }
            mGifFrames = new Gif2Textures.GifFrames();
            Gif2Textures.GifFrames.Config config = new Gif2Textures.GifFrames.Config();
            config.EnableAtlas = true;
            config.ShrinkFrameToFitTexture = false;
            // All frames go into one atlas of at most 2048 pixels per side, and frames are not
            // shrunk to fit it.
            config.MaxTextureCount = 1;
            config.MaxTextureSize = 2048;
            mGifFrames.LoadAsync(glfStream, config);
        }

        void Update()
        {
            if (mGifFrames == null)
            {
                return;
            }
            // Until loading ends, only the state is polled. SUCCEED shows the first frame and
            // starts the timer. FAILED drops the decoder, so from then on Update returns at once.
            if (!mLoadEnd)
            {
                Gif2Textures.GifFrames.LoadingState state = mGifFrames.getCurrentLoadingState();
                switch (state)
                {
                    case Gif2Textures.GifFrames.LoadingState.IDLE:
                        break;
                    case Gif2Textures.GifFrames.LoadingState.SUCCEED:
                        mLoadEnd = true;
                        SetNextFrame();
                        break;
                    case Gif2Textures.GifFrames.LoadingState.FAILED:
                        mGifFrames = null;
                        break;
                }
            }
            else
            {
                int frames = mGifFrames.GetFrameCount();
                // A GIF with one frame stays on the frame already shown.
                if (frames <= 1)
                {
                    return;
                }
                mCurrentDelay -= Time.deltaTime;
                if (mCurrentDelay > 0)
                {
                    return;
                }
                SetNextFrame();
            }
        }

        void SetNextFrame()
        {
            Texture2D tex2d = null;
            int frameX = 0, frameY = 0;
            int width = 0, height = 0;
            mGifFrames.GetNextFrame(out tex2d, out frameX, out frameY, out width, out height, out mCurrentDelay);
            if (mIsRawImg)
            {
                if (mRimg != null)
                {
                    int max = tex2d.width;
                    int maxh = tex2d.height;
                    // The UVs are the frame rectangle divided by the atlas size: a 200-wide frame
                    // at x=100 in a 400-wide atlas gives x 0.25 and width 0.5.
                    float rectx = frameX * 1.0f / max;
                    float rectwidth = width * 1.0f / max;
                    float recty = frameY * 1.0f / maxh;
                    float rectheight = height * 1.0f / maxh;
                    mRimg.texture = tex2d;
                    mRimg.uvRect = new Rect(rectx, recty, rectwidth, rectheight);
                }
            }
            else
            {
                if (mImg != null)
                {
                    Sprite sp = Sprite.Create(tex2d, new Rect(frameX, frameY, width, height), new Vector2(0, 0));
                    mImg.sprite = sp;
                    if (mSprite != null)
                    {
                        // The old sprite is destroyed only after the Image already points to the
                        // new one.
                        Destroy(mSprite);
                    }
                    mSprite = sp;
                }
            }
        }

    }

}
