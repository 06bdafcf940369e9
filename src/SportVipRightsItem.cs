/*
 * Shows one sport VIP rights entry. SetItemData sets the description and starts an asynchronous
 * icon load, the load callback puts the texture on the icon while holding one ImageRef, and
 * ReleaseItem clears the icon and releases that ref.
 */
using UnityEngine;
using UnityEngine.UI;

public class SportVipRightsItem : MonoBehaviour
{
    public GameObject _gameObject;
    public Transform _transform;
    [SerializeField]
    private Image _rightItemBg;
    [SerializeField]
    private RawImage _rightIcon;
    [SerializeField]
    private UIEffectTools_QY.UIGradientAdvantance _gradient;
    [SerializeField]
    private Text _sportVipRightsText;

    private ImageRef iconRef;

    public void SetItemData(ValleTra.DordatorVideo.Rights rights)
    {
        var iconUrl = rights.pic;
        // With an empty pic neither the icon nor the text is updated, so a reused item keeps its
        // previous description.
        if (!string.IsNullOrEmpty(iconUrl))
        {
            var urlName = ImageUtils.GetImageUrlName(iconUrl);
            ImageMgrMono.Inst.PrepareTexture(ImageMgrMono.Inst.GetToken(), urlName,
                iconUrl, OnLoadImageDone);

            _sportVipRightsText.text = rights.desc;
        }
    }


    private void OnLoadImageDone(uint token, ImageRef imageRef, ValleTra.PosterImageFlag flag, object obj)
    {
        if (flag == ValleTra.PosterImageFlag.LoadingTexutre || flag == ValleTra.PosterImageFlag.None || imageRef == null)
        {
            _rightIcon.texture = null;
            return;
        }

        // The old ref is released before the new one is taken, keeping one ref per item.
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
        _rightIcon.texture = null;
        if (iconRef != null)
        {
            iconRef.UnRef();
        }
        iconRef = null;
    }
}
