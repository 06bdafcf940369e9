/*
 * Shows one right's picture, description and corner label on a list item created by MypageScroll.
 * The picture loads asynchronously through ImageMgrMono, and the image's texture reference is
 * released by name when the item is destroyed.
 */
using DG.Tweening;
using UnityEngine;
using UI = UnityEngine.UI;

namespace ValleTra.YKUI
{
    public class MyPageVipEquity : MonoBehaviour
    {
        public UI.RawImage _cornerImage;
        public UI.Text _titleText;
        public UI.Text _cornerText;
        public void SetDate(MypageScroll.MyPageRight myPageRight)
        {
            // A null right is logged and nothing below runs on it.
            if (myPageRight == null)
            {
                DordatorLog.LogError("MyPageVipEquity", "myPageRight null");
                return;
            }

            if (_cornerImage != null)
            {
                // The picture is only requested when there is an image component to show it in.
                LoadImage(myPageRight.pic);
            }
            if (_titleText != null)
            {
                _titleText.text = myPageRight.desc;
            }

            if (_cornerText != null)
            {
                _cornerText.text = myPageRight.corner;
            }
        }

        private void LoadImage(string pic)
        {
            string imageName = ImageUtils.GetImageUrlName(pic);
            ImageMgrMono.Inst.PrepareTexture(ImageMgrMono.Inst.GetToken(), imageName,
                pic, (token, imageRef, flag, obj) =>
                {
                    if (_cornerImage == null)
                    {
                        return;
                    }
                    // The corner image stays hidden until a real texture arrives rather than
                    // showing a default.
                    if (flag == PosterImageFlag.LoadingTexutre || flag == PosterImageFlag.None || imageRef == null)
                    {
                        _cornerImage.SetEnable(false);
                        return;
                    }
                    Texture _headIcon = imageRef.Ref();
                    if (_headIcon != null)
                    {
                        _cornerImage.texture = _headIcon;
                        _cornerImage.SetEnable(true);
                    }
                }
                );
        }

        private void OnDestroy()
        {
            // Releases whatever texture the image holds at destruction, matched by its name.
            if(_cornerImage != null && _cornerImage.texture != null)
            {
                ImageMgrMono.Inst.UnRef(_cornerImage.texture.name);
            }
        }
    }
}
