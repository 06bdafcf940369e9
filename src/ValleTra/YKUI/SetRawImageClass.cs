/*
 * Loads a texture for a SquareInterface item into a RawImage through ImageMgrMono, trying
 * candidate URLs in order until one succeeds. SetTexture takes a fresh token, releases the texture
 * currently shown, clears the image and runs the default callback. It then gets parallel URL and
 * key lists from ImageUtils.GetYKImageUrl and requests the first candidate. The callback ignores
 * results whose token is stale, moves to the next candidate on a None or LoadingTexutre flag, and
 * logs every candidate once all fail. A result is applied only if its id still matches the current
 * data. OnDestroy releases the shown texture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI {
    public class SetRawImageClass : MonoBehaviour {
        /// <summary>
        /// Holds the latest request's token, so callbacks from superseded requests are dropped.
        /// </summary>
        private uint _token;
        private RawImage _rawImage;
        /// <summary>
        /// Indexes _urlList and _imgKeyList at the same position.
        /// </summary>
        private int _loadIndex;
        private SquareInterface _data;

        private System.Action _setDefaultCallBack;
        private System.Action _setSuccessCallBack;

        private List<string> _urlList = new List<string>();

        private List<string> _imgKeyList = new List<string>();

        public void SetTexture(RawImage rawImage, SquareInterface data, ImageUtils.ImageType imageType,System.Action setDefaultCallBack = null, System.Action setSuccessCallBack = null) {
            _rawImage = rawImage;
            _data = data;
            _setDefaultCallBack = setDefaultCallBack;
            _setSuccessCallBack = setSuccessCallBack;
            _loadIndex = 0;
            _urlList.Clear();
            _imgKeyList.Clear();
            _token = ImageMgrMono.Inst.GetToken();
            // With no data the image is cleared and no request is made.
            if (data == null) {
                UnUnRef();
                _rawImage.texture = null;
                _setDefaultCallBack?.Invoke();
                return;
            }
            ImageUtils.GetYKImageUrl(data, imageType, ref _urlList, ref _imgKeyList);
            UnUnRef();
            _rawImage.texture = null;
            _setDefaultCallBack?.Invoke();
            // Requires GetYKImageUrl to have added at least one key and URL.
            ImageMgrMono.Inst.PrepareTexture(_token, _imgKeyList[_loadIndex], _urlList[_loadIndex],
                    PosterTextureCallback, data.QipuId());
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
                // These flags mean the current candidate failed. For example, with three URLs
                // where the first two fail, the third is requested, and if it also fails
                // _loadIndex reaches 3 and every candidate is logged.
                if (flag == PosterImageFlag.LoadingTexutre || flag == PosterImageFlag.None)
                {
                    _loadIndex++;
                    if (_loadIndex < _urlList.Count)
                    {
                        LoadPostImg((long)qpid);
                    }
                    else
                    {
                        if (!DORDATORReleaseMode.Ins.IsRelease)
                        {
                            // Outside release mode, a red tint marks the failed load on screen.
                            _rawImage.color = Color.red;
                        }
                        for (int i = 0; i < _urlList.Count; i++)
                        {
                            DordatorLog.LogError(_data.QipuId() + " | load yk fail url = " + _urlList[i] + "  | key = " +
                                             _imgKeyList[i]);
                        }
                        return;
                    }
                }
                if (imgRef == null)
                {
                    return;
                }
                // The id was sent with the request as data.QipuId(). A mismatch means the result
                // belongs to another item and is not shown.
                if ((long)qpid == _data.QipuId())
                {
                    // White undoes any earlier red failure tint.
                    _rawImage.color = Color.white;
                    _rawImage.texture = imgRef.Ref();
                    _rawImage.texture.wrapMode = TextureWrapMode.Repeat;
                    _setSuccessCallBack?.Invoke();
                }
            }
            catch (System.NullReferenceException e)
            {
                DordatorLog.LogError("PosterTextureCallback exception ==========" + e.Message);
            }
        }
        
        private void LoadPostImg(long qpid)
        {
            // Skips the retry if the data changed since the original request.
            if (qpid != _data.QipuId())
            {
                return;
            }
            // Each retry gets its own token, so only that retry's callback is honored.
            _token = ImageMgrMono.Inst.GetToken();
            ImageMgrMono.Inst.PrepareTexture(_token, _imgKeyList[_loadIndex], _urlList[_loadIndex],
                PosterTextureCallback, _data.QipuId());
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
            // Textures are released by name, so unnamed textures are not passed to UnRef.
            if (!string.IsNullOrEmpty(_rawImage.texture.name))
            {
                ImageMgrMono.Inst.UnRef(_rawImage.texture.name);
            }
        }

        private void OnDestroy()
        {
            UnUnRef();
        }
    }
}
