/*
 * Drives a VR play bar that shows a title, a remaining-time readout, a progress slider and colored
 * segments for time ranges on a bar 300 units wide. Init sets the start, total and target times,
 * after which the time and TitleTime setters update the slider and the readout. Show switches the
 * expanded parts and the icons, and hovering over the map button temporarily inverts the icons.
 * Segments are drawn between StartCreateFragment and EndCreateFragment, reusing pooled copies of a
 * template by index.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using VRStandardAssets.Menu;

public class InteractionMapPlayBarBehaviour : MonoBehaviour
{
    public RectTransform _bgRect;

    public MenuButton MapBtn;

    public Image _offIcon;

    public Image _onIcon;

    public Text _offText;

    public Text _onText;

    [Header("位置描述:书房|案发前")]
    public Text _postionTitle;

    public Text _hourText;
    public Text _minuteText;
    public Image _timeFragment;
    public GameObject _timeFragmentGameObject;
    public RectTransform _timeFragmentGameRect;

    public Slider _timeSlider;

    public Transform _mapNode;
    public VRInteractiveItem _interactiveItem;

    public RectTransform _sliderRect;

    public FollowEyeCamera _followCamera;

    public RectTransform _rectArea;

    public Transform _fragmentParent;

    [SerializeField]
    GameObject _timeGameObject;
    [SerializeField]
    GameObject _speedGameObject;

    public Transform _sliderReticle;

    public Image _sliderReticleIcon;

    bool _show;

    [HideInInspector]
    public float _scrollBarTotalWitdh = 0.0f;


    private float tarValue;

    private float _areaWitdh = 0.0f;


    public BoxCollider _boxCollider;
    public BoxCollider _eyeCollider;
    public CanvasGroup _canvasGroup;

    public BoxCollider _bgCollider;
    public VRInteractiveItem _BgInteractiveItem;

    bool _isMapBtnOver = false;




    void Awake()
    {
        // The usable slider width is the rect width less 20. The fragment area width is fixed at
        // 300 below.
        _scrollBarTotalWitdh = _sliderRect.rect.width - 20;

        _followCamera.needUpdatePostition = false;
        _followCamera.target = ValleTra.ScriptManager.GetInstance().CameraController.CameraView.CameraUITf;
        _followCamera.followType = FollowEyeCamera.FollowType.OnlyX;


        _areaWitdh = 300f;


        var popEffect = YKViewHelper.AddYKButtonPopUpEffect(MapBtn.gameObject);
        popEffect.AddShowHideObj(_offText.gameObject);
        popEffect.AddShowHideObj(_onText.gameObject);
        _offText.gameObject.SetActive(false);
        _onText.gameObject.SetActive(false);
        // Both text objects start inactive and are registered with the pop-up effect, and its
        // hover callbacks go to the icon handlers.
        popEffect._OnOverEvent = OnMapBtnOver;
        popEffect._OnOutEvent = OnMapBtnOut;
    }
    void OnMapBtnOver()
    {
        _isMapBtnOver = true;
        // While the button is hovered, the icons show the opposite of the current Show state.
        // OnMapBtnOut restores the normal pairing.
        _offIcon.enabled = _show;
        _onIcon.enabled = !_show;
    }
    void OnMapBtnOut()
    {
        _isMapBtnOver = false;
        _offIcon.enabled = !_show;
        _onIcon.enabled = _show;
    }

    public bool Show
    {
        get { return _show; }
        set
        {
            _offIcon.enabled = !value;
            _onIcon.enabled = value;
            _offText.enabled = value;
            _onText.enabled = !value;
            _show = value;

            _timeGameObject.SetActive(value);
            _speedGameObject.SetActive(value);
            _bgCollider.enabled = _show;

            // The setter's own icon assignment would undo the hover inversion, so the inversion is
            // reapplied while the pointer is still over the button.
            if (_isMapBtnOver)
                OnMapBtnOver();
        }
    }

    string _roomName;
    public string RoomName
    {
        set
        {
            _roomName = value;
            // Only setting RoomName rebuilds the title, so CountDownDes must be set first for it
            // to appear.
            RefreshTitle();
        }
    }

    string _countDownDes;
    public string CountDownDes
    {
        set { _countDownDes = value; }
    }

    void RefreshTitle()
    {
        _postionTitle.text = $"{_roomName} | {_countDownDes}";

        float px = 98.0f;
        float pHeight = 33.8f;
        // The background is sized to the text's preferred width plus 98 of padding, at a fixed
        // height of 33.8.
        _bgRect.sizeDelta = new Vector2(_postionTitle.preferredWidth + px, pHeight);
    }

    public long time
    {
        set
        {
            // A value past the total raises the total, which keeps the slider at or below 1. With
            // a total of 1000, a value of 250 gives 0.25, and 1500 raises the total to 1500 and
            // gives 1.
            if (_totalTime < value)
            {
                _totalTime = value;
            }
            _timeSlider.value = value / (float)_totalTime;
        }
    }

    public long TitleTime
    {
        set
        {
            long time = _targetTime - value;
            // Remaining time is the target minus the given value, clamped at zero once the target
            // is passed.
            if (time < 0)
                time = 0;
            RefreshTimeShow(time);
        }
    }

    bool _isPreview = false;
    public void SetPreview(bool open)
    {
        _isPreview = open;
    }

    void RefreshTimeShow(long time)
    {
        // Times are in milliseconds. The first field shows whole minutes, uncapped, and the second
        // shows the leftover seconds, so 125000 gives "02" and "05".
        _hourText.text = (time / 60 / 1000).ToString("00");
        _minuteText.text = (time % (60 * 1000) / 1000).ToString("00");
    }




    long _startTime;
    /// <summary>
    /// Starts at 1 so the divisions in the time setter and in TimeToPosX have a nonzero divisor
    /// before Init runs.
    /// </summary>
    long _totalTime = 1;
    long _targetTime;

    public void Init(long startTime, long totaltime, long targetTime)
    {
        _startTime = startTime;
        _totalTime = totaltime;
        _targetTime = targetTime;
    }

    public void StartCreateFragment()
    {
        // The template stays active while fragments are created, and a _startIndex of -1 marks
        // that no fragment has been placed yet in this pass.
        _timeFragmentGameObject.SetActive(true);
        _startIndex = -1;

    }

    List<RectTransform> _fragmentList = new List<RectTransform>();
    int _startIndex = 0;
    public void CreateTimeFragment(long startTime, long endTime, int index)
    {
        _startIndex = index;

        RectTransform rect = null;
        // Fragments are pooled by index. An existing one is reused and shown; otherwise the
        // template is cloned and the clone appended.
        if (index < _fragmentList.Count)
        {
            rect = _fragmentList[index];
            rect.gameObject.SetActive(true);
        }
        else
        {
            GameObject fragmentObj = GameObject.Instantiate(_timeFragmentGameObject);
            rect = fragmentObj.GetComponent<RectTransform>();

            _fragmentList.Add(rect);
        }

        Vector2 size = rect.sizeDelta;

        float endPos = TimeToPosX(endTime);
        float startPos = TimeToPosX(startTime);

        size.x = (endPos - startPos);
        rect.parent = _fragmentParent;
        rect.sizeDelta = size;
        rect.localScale = Vector3.one;

        float temPos = endPos - startPos;
        // Positions are centered in the 300-wide area. With a total of 10000, a start of 2000 and
        // an end of 5000: startPos is 60, endPos is 150, the width is 90, and x = 60 - 150 + 45 =
        // -45.
        float pos = startPos - _areaWitdh / 2 + temPos / 2;
        rect.localPosition = new Vector3(pos, 0.538f, 0);
        rect.localRotation = Quaternion.identity;

        // Moves the fragment to the sibling index the template currently has, which sets where it
        // falls in drawing order among those siblings.
        rect.SetSiblingIndex(_timeFragmentGameRect.GetSiblingIndex());
    }



    public void EndCreateFragment()
    {
        _timeFragmentGameObject.SetActive(false);

        // This steps past the last index used and hides any leftover fragments from an earlier,
        // longer pass. If no fragment was created in this pass, every fragment from index 0 is
        // hidden.
        _startIndex++;

        while (_startIndex < _fragmentList.Count)
        {
            _fragmentList[_startIndex].gameObject.SetActive(false);
            _startIndex++;
        }

        _startIndex = -1;
    }

    private float TimeToPosX(long time)
    {
        // Maps time linearly onto the range 0 to 300, the area width.
        return time / (float)_totalTime * _areaWitdh;
    }
}
