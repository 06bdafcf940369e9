/*
 * Loads one picture for a SquareInterface item into a RawImage through ImageMgrMono. The URL is
 * built from data.Pic() by inserting the ImageUtils suffix for the image type before its last four
 * characters. SetTexture takes a fresh token, releases the shown texture, clears the image, runs
 * the default callback and requests the derived URL. The callback applies a result only for the
 * latest token and the matching id, then runs the success callback. OnDestroy releases the shown
 * texture.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI {
    public class SetTexturePicClass : MonoBehaviour {
        private enum LoadStatus
        {
            None,
            Loading,
            Loaded,
            LoadFail
        }
        
        private uint _token;
        private RawImage _rawImage;
        private int _loadIndex;
        private SquareInterface _data;
        private string _picUrl;
        private System.Action _setDefaultCallBack;
        private System.Action _setSuccessCallBack;
        private LoadStatus _status;
        

        public void SetTexture(RawImage rawImage, SquareInterface data, ImageUtils.ImageType imageType,
            System.Action setDefaultCallBack = null, System.Action setSuccessCallBack = null) {
            _rawImage = rawImage;
            _data = data;
            _setDefaultCallBack = setDefaultCallBack;
            _setSuccessCallBack = setSuccessCallBack;
            _loadIndex = 0;
            _token = ImageMgrMono.Inst.GetToken();
            // data must not be null, because it is dereferenced here.
            _picUrl = _data.Pic();
            // URLs shorter than four characters return before release or clearing, so the old
            // texture stays. The token has already been renewed, so any pending callback for it is
            // ignored.
            if (_picUrl.Length-4 < 0)
            {
                return;
            }
            // Example: "p/cover.jpg" becomes "p/cover" + suffix + ".jpg", which assumes a
            // four-character extension.
            _picUrl = _picUrl.Substring(0, _picUrl.Length-4) + ImageUtils.GetSuffix(imageType) + _picUrl.Substring(_picUrl.Length-4, 4);
            UnUnRef();
            _status = LoadStatus.Loading;
            _rawImage.texture = null;
            _setDefaultCallBack?.Invoke();
            // The file name of the derived URL is the cache key, and the item's id travels with
            // the request for the later match.
            ImageMgrMono.Inst.PrepareTexture(_token, ViewUtil.GetFileName(_picUrl), _picUrl, PosterTextureCallback, data.QipuId());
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
                // A failed load is not retried, and the image stays cleared.
                if (flag == PosterImageFlag.LoadingTexutre || flag == PosterImageFlag.None )
                {
                    return;
                }
                if (imgRef == null)
                {
                    return;
                }
                // Shows the texture only if it belongs to the item currently assigned.
                if ((long)qpid == _data.QipuId())
                {
                    _rawImage.texture = imgRef.Ref();
                    _rawImage.texture.wrapMode = TextureWrapMode.Repeat;
                    _status = LoadStatus.Loaded;
                    _setSuccessCallBack?.Invoke();
                }
            }
            catch (System.NullReferenceException e)
            {
                DordatorLog.LogError("PosterTextureCallback exception ==========" + e.Message);
            }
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
                // Releases by texture name. Unnamed textures are skipped.
                ImageMgrMono.Inst.UnRef(_rawImage.texture.name);
            }
        }

        private void OnDestroy()
        {
            UnUnRef();
        }
    }
}
