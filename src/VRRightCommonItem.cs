/*
 * Shows one common VR rights entry the same way as the sport item. The description is set and the
 * icon loaded only when a pic URL exists. The callback swaps in the texture and keeps one
 * ImageRef, which ReleaseItem clears.
 */
using UnityEngine;
using UnityEngine.UI;

public class VRRightCommonItem : MonoBehaviour
{
    public GameObject _gameObject;
    public Transform _transform;
    [SerializeField]
    private RawImage _rightIcon;
    [SerializeField]
    private Text _rightDesc;

    private ImageRef iconRef;

    public void SetItemData(ValleTra.DordatorVideo.Rights rights)
    {
        var iconUrl = rights.pic;
        if (!string.IsNullOrEmpty(iconUrl))
        {
            var urlName = ImageUtils.GetImageUrlName(iconUrl);
            ImageMgrMono.Inst.PrepareTexture(ImageMgrMono.Inst.GetToken(), urlName,
                iconUrl, OnLoadImageDone);

            _rightDesc.text = rights.desc;
        }
    }


    private void OnLoadImageDone(uint token, ImageRef imageRef, ValleTra.PosterImageFlag flag, object obj)
    {
        // A failed or unfinished load clears the icon but keeps any ref already held until
        // ReleaseItem.
        if (flag == ValleTra.PosterImageFlag.LoadingTexutre || flag == ValleTra.PosterImageFlag.None || imageRef == null)
        {
            _rightIcon.texture = null;
            return;
        }

        if (iconRef != null)
        {
            iconRef.UnRef();
        }
        var texture = imageRef.Ref();
        iconRef = imageRef;

        if (texture != null)
        {
            _rightIcon.texture = texture;
        }
    }

    public void ReleaseItem()
    {
        // Clearing the texture first keeps the icon from showing a released texture.
        _rightIcon.texture = null;
        if (iconRef != null)
        {
            iconRef.UnRef();
        }
        iconRef = null;
    }
}
