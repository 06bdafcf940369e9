/*
 * Loads a role head picture from a URL into a RawImage via ImageMgrMono, using the URL's file name
 * as the cache key. SetRolePic releases the texture currently shown, marks loading, clears the
 * image and requests the texture under a fresh token. An empty URL only sets the status to Loaded.
 * The callback applies only the latest token's result and ignores None and LoadingTexutre flags,
 * with no retry.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI {
    public class SetRoleHeadRawImage : MonoBehaviour {
        private enum LoadStatus
        {
            None,
            Loading,
            Loaded,
            LoadFail
        }
        
        private RawImage _rawImage;
        private uint _token;
        /// <summary>
        /// Becomes Loaded after a successful load or an empty URL, and SetDefaultTexture leaves the
        /// image alone in that state.
        /// </summary>
        private LoadStatus _status;

        public void SetRolePic(RawImage rawImage, string textureURL)
        {
            _rawImage = rawImage;

            UnUnRef();
            _token++;
            _status = LoadStatus.Loading;
            // Status was just set to Loading, so this always clears the image here.
            SetDefaultTexture(_rawImage);
            if (string.IsNullOrEmpty(textureURL))
            {
                // No URL means the image stays empty but is treated as loaded, so later
                // SetDefaultTexture calls keep it.
                _status = LoadStatus.Loaded;
                return;
            }
            // The token comes from ImageMgrMono, so the callback check matches only this request.
            _token = ImageMgrMono.Inst.GetToken();
            ImageMgrMono.Inst.PrepareTexture(_token, ViewUtil.GetFileName(textureURL), textureURL,
                PosterTextureCallback, textureURL);
        }

        private void PosterTextureCallback(uint token, ImageRef imgRef, PosterImageFlag flag, System.Object qpid)
        {
            if (_token != token)
            {
                DordatorLog.LogWarning("CardElement, callback holds diffent Token. Ignore");
                return;
            }
            try
            {
                if (!_rawImage)
                {
                    return;
                }
                if (flag == PosterImageFlag.LoadingTexutre || flag == PosterImageFlag.None )
                {
                    // A failed load is not retried, and the image stays cleared.
                    return;
                }
                if (imgRef == null)
                {
                    return;
                }
                    _rawImage.texture = imgRef.Ref();
                    _rawImage.texture.wrapMode = TextureWrapMode.Repeat;
                    _status = LoadStatus.Loaded;
            }
            catch (System.NullReferenceException e)
            {
                DordatorLog.LogError("PosterTextureCallback exception ==========" + e.Message);
            }
        }

        public void SetDefaultTexture(RawImage rawImage)
        {
            // Once a picture is loaded, outside calls do not clear it.
            if (_status == LoadStatus.Loaded)
            {
                return;
            }
            rawImage.texture = null;
        }
        
        private void UnUnRef()
        {
            if (!_rawImage)
            {
                return;
            }
            if (!_rawImage.texture)
            {
                return;
            }
            if (!string.IsNullOrEmpty(_rawImage.texture.name))
            {
                // Releases the texture by name, the same key the manager counts references under.
                ImageMgrMono.Inst.UnRef(_rawImage.texture.name);
            }
        }
        
        private void OnDestroy()
        {
            UnUnRef();
        }

    }
}
