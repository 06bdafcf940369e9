/*
 * Drives a card that shows a poster image and, while its detail is shown, plays a video into a
 * RawImage through a shared video player singleton, with a subtitle text that follows the card.
 * BindProperty finds the child graphics and the selection corner, takes the shared VideoPlayer and
 * forces the card into its not-playing state. ShowDetail(true) asks the shared machine to play the
 * card's URL with callbacks. The prepare and start callbacks route output into this card's
 * RenderTexture, then either swap the poster for the video or pause if detail was hidden
 * meanwhile. Hiding, deactivating or disabling pauses the URL and restores the poster.
 */
using DG.Tweening;
using galriLia;
using Newtonsoft.Json.Linq;
using ValleTra;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.SceneManagement;

/// <summary>
/// 类似2D Card Element，有视频，没有滚动字幕
/// </summary>
public class VideoCardElement : CardElement
{
    /// <summary>
    /// Set from the square data in SetChnIconAndText; while it is empty, ShowDetail returns before
    /// touching the video player.
    /// </summary>
    private string _playUrl = string.Empty;
    /// <summary>
    /// Shared player from the UnityVideoPlayerMachine singleton; ShowDetail and
    /// UpdateSubTitleAndIcon read its url and isPlaying to see what is currently loaded.
    /// </summary>
    protected VideoPlayer _videoPlayer;

    /// <summary>
    /// 备注以及推荐 理由 挑选
    /// </summary>
    [Header("子标题")]
    public Text _subTitleText;

    /// <summary>
    /// Write-only. It does nothing without a bound text. A null or empty value hides and clears the
    /// text, and any other value shows it and stores the string interned through UniqueString.
    /// </summary>
    private string subTitleTextText
    {
        set
        {
            if (_subTitleText == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(value))
            {
                _subTitleText.enabled = false;
                _subTitleText.text = string.Empty;
            }
            else
            {
                _subTitleText.enabled = true;
                _subTitleText.text = UniqueString.Intern(value, true);
            }
        }
    }

    /// <summary>
    /// 图片
    /// </summary>
    [Header("图片")]
    public RawImage _VideoImage;
    public GameObject _selectionCorner;
    private GameObject _ownGameObject;

    private RenderTexture _renderTexture;

    /// <summary>
    /// Whether the video image is shown instead of the poster; OnSetPlay returns early when asked
    /// for the state already held.
    /// </summary>
    private bool isPlaying = false;
    /// <summary>
    /// Colour given to the video image while not playing, parsed once in BindProperty.
    /// </summary>
    private Color _displaylColor;

    private Transform _subTitleTextTransform;

    /// <summary>
    /// Subtitle position in the card transform's local space, recorded by RecordUIInfo so
    /// UpdateSubTitleAndIcon can keep the text attached as the card moves.
    /// </summary>
    private Vector3 subTitleTextLocalPosOfPoster;

    /// <summary>
    /// Subtitle's own local position and scale, the values AddEffectToSequence tweens it back to.
    /// </summary>
    private Vector3 subTitleTextLocalPosOfParent;

    private Vector3 subTitleTextLocalScale;

    /// <summary>
    /// Last value ShowDetail stored after its URL check; the prepare and start callbacks read it to
    /// choose between showing the video and pausing.
    /// </summary>
    private bool isShow;

    public override void Reset()
    {
        base.Reset();
        subTitleTextText = string.Empty;
    }

    protected override void SetUIShow()
    {
        base.SetUIShow();
        _subTitleText.enabled = true;
    }

    protected override void BindProperty()
    {
        _displaylColor = ColorUtil.ParseColor("#FFFFFF00");
        _ownGameObject = gameObject;
        _VideoImage = GetElementComponent<RawImage>(string.Format("{0}CardVideo/{0}Video{1}", _cardStart, _cardIndex));
        _subTitleText = GetElementComponent<Text>(string.Format("{0}Text/{0}SubtitleText{1}", _cardStart, _cardIndex));

        // Searches two levels up for a child named "<cardStart>Selection"; if there is none,
        // _selectionCorner stays null and ShowSelection does nothing.
        Transform corner = transform.parent.parent.Find(string.Format("{0}Selection", _cardStart));
        if (corner != null)
        {
            _selectionCorner = corner.gameObject;
        }

        _videoPlayer = UnityVideoPlayerMachine.Ins.MVideoPlayer;
        ShowSelection = false;
        base.BindProperty();
        // Must run after _VideoImage and the base's _mainImage are bound because OnSetPlay writes
        // both.
        isPlaying = true;
        OnSetPlay(false);
    }

    private bool ShowSelection
    {
        set
        {
            if (_selectionCorner != null)
            {
                // SetActive is only called when activeInHierarchy differs from the requested
                // state.
                if (value)
                {
                    if (!_selectionCorner.activeInHierarchy)
                    {
                        _selectionCorner.SetActive(true);
                    }
                }
                else
                {
                    if (_selectionCorner.activeInHierarchy)
                    {
                        _selectionCorner.SetActive(false);
                    }
                }
            }
        }
    }

    private RenderTexture RT
    {
        get
        {
            // Created on first use at the video image's sizeDelta truncated to int, with no depth
            // buffer; for example, 320.7 by 180.2 gives a 320 by 180 texture.
            if (_renderTexture == null)
            {
                _renderTexture = new RenderTexture((int)_VideoImage.rectTransform.sizeDelta.x, (int)_VideoImage.rectTransform.sizeDelta.y, 0);
                _renderTexture.name = "interactive";
                _renderTexture.antiAliasing = 4;
                _renderTexture.anisoLevel = 1;
                _renderTexture.useMipMap = false;
            }
            return _renderTexture;
        }
    }

    public GameObject OwnGameObject
    {
        get
        {
            if (_ownGameObject == null)
            {
                _ownGameObject = gameObject;
            }
            return _ownGameObject;
        }
    }

    /// <summary>
    /// 准备完成
    /// </summary>
    private void OnPrepareFinished()
    {
        // The shared player is pointed at this card's texture before the RawImage displays it.
        UnityVideoPlayerMachine.Ins.SetRenderTextureToPlayer(RT);
        _VideoImage.texture = RT;
        ShowSelection = false;

        // Detail may have been hidden while the video prepared; in that case playback is paused
        // and the poster kept.
        if (isShow)
        {
            OnSetPlay(true);
        }
        else
        {
            UnityVideoPlayerMachine.Ins.TryPlayPauseURL(_playUrl);
            OnSetPlay(false);
        }
    }

    /// <summary>
    /// 设置播放状态
    /// </summary>
    /// <param name="isPlaying"></param>
    private void OnSetPlay(bool isPlaying)
    {
        // Skips repeat calls, so the poster and colour only change on a real state change.
        if (this.isPlaying == isPlaying)
        {
            return;
        }

        this.isPlaying = isPlaying;
        // The poster is turned off while playing so the video image is what shows.
        _mainImage.enabled = !isPlaying;

        if (isPlaying)
        {
            _VideoImage.color = _normalColor;
        }
        else
        {
            _VideoImage.color = _displaylColor;
        }
    }

    /// <summary>
    /// Same decision as OnPrepareFinished, taken again when playback actually starts.
    /// </summary>
    private void OnVideoStarted()
    {
        DordatorLog.LogInfo("VideoCardElement", "OnVideoStarted");
        ShowSelection = false;

        if (isShow)
        {
            OnSetPlay(true);
        }
        else
        {
            UnityVideoPlayerMachine.Ins.TryPlayPauseURL(_playUrl);
            OnSetPlay(false);
        }
    }

    private void OnVideoError()
    {
        DordatorLog.LogInfo("VideoCardElement", "OnVideoError");
        OnSetPlay(false);
    }

    private void OnVideoSeekCompleted()
    {
        DordatorLog.LogInfo("VideoCardElement", "OnVideoSeekCompleted");
    }

    private void OnVideoCompleted()
    {
        OnSetPlay(false);
    }

    protected override void SetChnIconAndText()
    {
        base.SetChnIconAndText();

        //播放
        PsSquare squareItem = _squareData as PsSquare;
        if (squareItem != null)
        {
            // With cardId 0, the previous URL and subtitle are left unchanged.
            if (squareItem.cardId != 0)
            {
                //视频url;
                _playUrl = squareItem.VideoClip();

                //推荐理由的文字
                if (string.IsNullOrEmpty(squareItem.RecommendDesc()))
                {
                    subTitleTextText = string.Empty;
                }
                else
                {
                    // A non-empty recommendation is shown behind a fixed label, and an empty one
                    // hides the subtitle.
                    subTitleTextText = string.Format("推荐理由：{0}", squareItem.RecommendDesc());
                }
            }
        }
    }

    protected override void UpdateSubTitleAndIcon()
    {
        // Converts the recorded card-local position, raised by TextMoveUpOnOver and shifted along
        // z by -_gayZ, back into world space, so the subtitle follows the card's movement and
        // rotation.
        _subTitleTextTransform.position = _transform.TransformPoint(subTitleTextLocalPosOfPoster.x, subTitleTextLocalPosOfPoster.y + TextMoveUpOnOver, subTitleTextLocalPosOfPoster.z - _gayZ);
        _subTitleTextTransform.rotation = _transform.rotation;
        base.UpdateSubTitleAndIcon();

        //播放
        if (isPlaying)
        {
            _VideoImage.rectTransform.localPosition = _mainImage.rectTransform.localPosition;
            _VideoImage.rectTransform.localEulerAngles = _mainImage.rectTransform.localEulerAngles;
            _VideoImage.transform.localScale = _mainImage.transform.localScale;
        }

        //设置视频URL
        if (string.IsNullOrEmpty(_videoPlayer.url))
        {
            UnityVideoPlayerMachine.Ins.TryPlayURL(_playUrl,null,null,null,null,null,true,false);
        }
    }

    protected override void RecordUIInfo()
    {
        base.RecordUIInfo();
        _subTitleTextTransform = _subTitleText.transform;
        // Stored relative to the card, so the later TransformPoint keeps the offset as the card
        // moves.
        subTitleTextLocalPosOfPoster = _transform.InverseTransformPoint(_subTitleTextTransform.position);
        subTitleTextLocalPosOfParent = _subTitleTextTransform.localPosition;
        subTitleTextLocalScale = _subTitleTextTransform.localScale;
    }

    protected override void AddEffectToSequence()
    {
        _subTitleTextTransform.rotation = _transform.rotation;
        // The tweens are appended, so the subtitle first scales back and then moves back, each
        // over Duration.
        _sequence.Append(_subTitleTextTransform.DOScale(subTitleTextLocalScale, Duration).SetEase(Ease.OutQuad));
        _sequence.Append(_subTitleTextTransform.DOLocalMove(subTitleTextLocalPosOfParent, Duration).SetEase(Ease.OutQuad));
    }

    protected override void OnOver(object param)
    {
        base.OnOver(param);
        // Enlarged by 10% on gaze; AddEffectToSequence scales it back to the recorded scale.
        _subTitleTextTransform.localScale = subTitleTextLocalScale * 1.1f;
    }

    protected override void SetSubTitleAndIconEmpty()
    {
        subTitleTextText = string.Empty;
    }

    private void OnDestroy()
    {
        // A RenderTexture is a native Unity object, so it is destroyed explicitly with the card.
        if (RT != null)
        {
            Destroy(RT);
        }
    }

    public override void ShowDetail(bool isShow)
    {
        // Enabled state follows isShow. On show, passing the current text back through the setter
        // hides the text again if it is empty.
        _subTitleText.enabled = isShow;

        if (isShow)
        {
            subTitleTextText = _subTitleText.text;
        }

        base.ShowDetail(isShow);

        //直接返回，避免实例对象在未设置UI时启动视频
        if (string.IsNullOrEmpty(_playUrl))
        {
            return;
        }

        // Stored only after the URL check, so cards without a URL never change the state the
        // callbacks read.
        this.isShow = isShow;

        if (isShow)
        {
            //产品要求先消失再出现
            bool hasChild = _videoPlayer.url.Equals(_playUrl);
            if (!hasChild || !_videoPlayer.isPlaying)
            {
                ShowSelection = true;
                UnityVideoPlayerMachine.Ins.TryPlayURL(_playUrl, OnPrepareFinished, OnVideoError, OnVideoStarted, OnVideoSeekCompleted, OnVideoCompleted, true, false);
            }
        }
        else
        {
            ShowSelection = false;
            // Pauses by URL through the shared machine, then restores the poster.
            UnityVideoPlayerMachine.Ins.TryPlayPauseURL(_playUrl);
            OnSetPlay(false);
        }
    }

    public override void ResetActive(bool active)
    {
        base.ResetActive(active);
        
        // Only deactivation pauses; reactivation waits for ShowDetail to start playback.
        if (!active)
        {
            UnityVideoPlayerMachine.Ins.TryPlayPauseURL(_playUrl);
            OnSetPlay(false);
        }
    }

    private void OnDisable()
    {
        // Disabling has the same effect as hiding: the URL is paused and the poster restored.
        UnityVideoPlayerMachine.Ins.TryPlayPauseURL(_playUrl);
        OnSetPlay(false);
    }
}
