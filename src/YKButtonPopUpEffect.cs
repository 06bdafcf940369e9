/*
 * Moves a VR button toward the viewer and enlarges it while it is gazed at, and returns it when
 * gaze leaves, using DOTween sequences. It also toggles registered objects and behaviours and pops
 * extra transforms along with the button. InitPopUpEffect runs once, from Awake or
 * ResetDefaultPosAndScale, to find the VRInteractiveItem and create the lists. OnEnable subscribes
 * to the item's over and out events and recomputes the rest and target poses, while OnDisable
 * first runs the out path and then unsubscribes. Each over or out kills a running sequence and
 * builds a new one whose tweens are all appended, so they play one after another.
 */
using UnityEngine;
using DG.Tweening;
using VRStandardAssets.Utils;
using System.Collections.Generic;


public class YKButtonPopUpEffect : MonoBehaviour {

    /// <summary>
    /// Signature of the optional callbacks that run before the built-in over and out effects.
    /// </summary>
    public delegate void OnButtonEffect();
    VRInteractiveItem _activeItem;


    public OnButtonEffect _OnOverEvent;
    public OnButtonEffect _OnOutEvent;

    private Vector3 _defaultPos;
    private Vector3 _defaultScale;
    private Vector3 _targetPos;
    private Vector3 _targetScale;

    /// <summary>
    /// Length of each single tween; one sequence with n extra transforms lasts (2 + 2n) times this,
    /// for example 1.2 s at 0.3 s with one extra.
    /// </summary>
    float _effectTime = 0.3f;
    bool _haveEffect = true;

    /// <summary>
    /// When false, gaze skips the move and scale, but leaving still tweens back to the default
    /// pose.
    /// </summary>
    public bool isPopUp = true;

    const float MINSCALE = 0.01f;
    const float MAXSCALE = 2f;
    /// <summary>
    /// Local z distance of the pop. For example, with default z 0 and PopRadio 1, the target z is
    /// -9.
    /// </summary>
    const int POPUPVALUE = 9;

    /// <summary>
    /// The initial 1.05 is set directly and does not pass through the setter's clamp.
    /// </summary>
    private float _scaleFactor = 1.05f;

    public float PopRadio = 1f;

    List<GameObject> _gameShowList;
    List<Behaviour> _gameEnableList;


    List<Transform> _gamePopUpTargetList;
    Dictionary<Transform, Vector3> _gamePopUpPosDict;

    protected Sequence _scrollSequence;

    bool mInit;
    public float ScaleFactor 
    {
        get
        {
            return _scaleFactor;
        }
        set
        {
            // Clamped to 0.01 to 2 and the target scale recomputed; for example, setting 3 gives
            // 2, and a default scale of 1 then targets 2.
            _scaleFactor = Mathf.Clamp(value, MINSCALE, MAXSCALE);
            _targetScale = _defaultScale * ScaleFactor;
        }
    }

    private void InitPopUpEffect(){
        // Guard that lets both Awake and ResetDefaultPosAndScale call this first without
        // rebuilding the lists.
        if (mInit)
        {
            return;
        }
        mInit = true;
        _activeItem = transform.GetComponent<VRInteractiveItem>();

        _gameShowList = new List<GameObject>();
        _gameEnableList = new List<Behaviour>();

        _gamePopUpTargetList = new List<Transform>();
        _gamePopUpPosDict = new Dictionary<Transform, Vector3>();

        ResetDefaultPosAndScale();

        _scrollSequence = DOTween.Sequence();
    }

    void Awake()
    {
        InitPopUpEffect();
    }

    /// <summary>
    /// 重置popup 位置和scale, 注意父物体不可动
    /// </summary>
    public void ResetDefaultPosAndScale()
    {
        InitPopUpEffect();
        _defaultPos = transform.localPosition;
        _defaultScale = transform.localScale;
        _targetPos = _defaultPos - Vector3.forward * POPUPVALUE * PopRadio;
        _targetScale = _defaultScale * ScaleFactor;
        // Refreshes rest positions only for targets already in the dictionary.
        for (int i = 0; i < _gamePopUpTargetList.Count; i++)
        {
            if (_gamePopUpPosDict.ContainsKey(_gamePopUpTargetList[i]))
            {
                _gamePopUpPosDict[_gamePopUpTargetList[i]] = _gamePopUpTargetList[i].localPosition;
            }
        }
    }

    void OnOverButtonEvent()
    {
        if (_OnOverEvent != null)
        {
           
            _OnOverEvent.Invoke();
        }
        OnOverEffect();
        OnShowObj();
        EnableObjs();
    }

    void OnOutButtonEvent()
    {
        if (_OnOutEvent != null)
        {
            _OnOutEvent.Invoke();
        }
        OnOutEffect();
        OnHideObj();
        DisableObjs();
    }

    public void OnOverEffect()
    {
        if (!_haveEffect)
        {
            return;
        }

       
        if (!isPopUp)
        {
            return;
        }
        // A running sequence is killed, so the new sequence starts from the current, partly
        // animated pose.
        if (_scrollSequence != null && _scrollSequence.IsPlaying())
        {
            _scrollSequence.Kill();
        }
        _scrollSequence = DOTween.Sequence();
        _scrollSequence.Append(_activeItem.transform.DOLocalMove(_targetPos, _effectTime).SetEase(Ease.InOutQuad));
        _scrollSequence.Append(_activeItem.transform.DOScale(_targetScale, _effectTime).SetEase(Ease.InOutQuad));

        // Extra targets are appended after the button's own two tweens, so they start moving once
        // the button has finished.
        PopUpTargets();

        _scrollSequence.Play();
    }

    public void OnOutEffect()
    {

        if (!_haveEffect)
        {
            return;
        }
        if (_scrollSequence != null && _scrollSequence.IsPlaying())
        {
            _scrollSequence.Kill();
        }
        _scrollSequence = DOTween.Sequence();
        _scrollSequence.Append(_activeItem.transform.DOLocalMove(_defaultPos, _effectTime).SetEase(Ease.InOutQuad));
        _scrollSequence.Append(_activeItem.transform.DOScale(_defaultScale, _effectTime).SetEase(Ease.InOutQuad));

        // Extra targets return to their recorded positions and to unit scale.
        PopBackTargets();

        _scrollSequence.Play();
    }

    void OnEnable()
    {
        // Without an item, no events are hooked and the poses are not recomputed.
        if (_activeItem == null)
        {
            return;
        }
        _activeItem.OnOver += OnOverButtonEvent;
        _activeItem.OnOut += OnOutButtonEvent;

        // Re-reads the rest pose on enable, overwriting what ResetDefaultPosAndScale recorded;
        // the pop target position and scale are recomputed from it.
        _defaultPos = _activeItem.transform.localPosition;
        _defaultScale = _activeItem.transform.localScale;
        _targetPos = _defaultPos - Vector3.forward * POPUPVALUE * PopRadio;
        _targetScale = _defaultScale * ScaleFactor;
    }

    void OnDisable()
    {
        if (_activeItem == null)
        {
            return;
        }
        // The out path runs before unsubscribing, so the button returns and shown objects are
        // hidden before it stops receiving events.
        OnOutButtonEvent();
        _activeItem.OnOver -= OnOverButtonEvent;
        _activeItem.OnOut -= OnOutButtonEvent;

      
    }

    public void SetTargetVRinteractive(VRInteractiveItem item)
    {
        // Moves the subscriptions from the old item to the new one and re-reads the rest pose from
        // the new item.
        OnDisable();
        _activeItem = item;
        OnEnable();
    }

    public bool EnableEffect
    {
        set
        {
            _haveEffect = value;

        }
        get
        {
            return _haveEffect;
        }
    }

    public float EffectTime
    {
        set
        {
            _effectTime = value;
        }
        get
        {
            return _effectTime;
        }
    }

    #region ShowHide Obj

    void OnShowObj()
    {
        for (int i = 0; i < _gameShowList.Count; i++)
        {
            _gameShowList[i].SetActive(true);

        }
    }

    void OnHideObj()
    {
        for (int i = 0; i < _gameShowList.Count; i++)
        {
            _gameShowList[i].SetActive(false);

        }
    }


    public void AddShowHideObj(GameObject go)
    {
        // Null and already registered objects are ignored.
        if (go != null && !_gameShowList.Contains(go))
        {
            _gameShowList.Add(go);

        }
    }

    public void RemoveShowHideObj(GameObject go)
    {
        if (go != null && _gameShowList.Contains(go))
        {
            _gameShowList.Remove(go);

        }
    }

    public void ClearAllShowHideObjs()
    {
        _gameShowList.Clear();
    }


    #endregion


    #region Enable Obj

    void EnableObjs()
    {
        for (int i = 0; i < _gameEnableList.Count; i++)
        {
            _gameEnableList[i].enabled = true;

        }
    }

    void DisableObjs()
    {
        for (int i = 0; i < _gameEnableList.Count; i++)
        {
            _gameEnableList[i].enabled = false;

        }
    }


    public void AddEnableObj(Behaviour go)
    {
        if (go != null && !_gameEnableList.Contains(go))
        {
            _gameEnableList.Add(go);
        }
    }

    public void RemoveEnableObj(Behaviour go)
    {
        if (go != null && _gameEnableList.Contains(go))
        {
            _gameEnableList.Remove(go);
        }
    }

    public void ClearAllEnable()
    {
        _gameEnableList.Clear();
    }


    #endregion


    void PopUpTargets()
    {
        for (int i = 0; i < _gamePopUpTargetList.Count; i++)
        {
            // The move omits PopRadio, and the scale is an absolute ScaleFactor on every axis, not
            // relative to the target's own scale.
            _scrollSequence.Append(_gamePopUpTargetList[i].DOLocalMove(_gamePopUpPosDict[_gamePopUpTargetList[i]] - Vector3.forward * POPUPVALUE, _effectTime).SetEase(Ease.InOutQuad));
            _scrollSequence.Append(_gamePopUpTargetList[i].DOScale(ScaleFactor * Vector3.one, _effectTime).SetEase(Ease.InOutQuad));
        }
    }

    void PopBackTargets()
    {
        for (int i = 0; i < _gamePopUpTargetList.Count; i++)
        {
            _scrollSequence.Append(_gamePopUpTargetList[i].transform.DOLocalMove(_gamePopUpPosDict[_gamePopUpTargetList[i]], _effectTime).SetEase(Ease.InOutQuad));
            _scrollSequence.Append(_gamePopUpTargetList[i].transform.DOScale(Vector3.one, _effectTime).SetEase(Ease.InOutQuad));
        }
    }

    /// <summary>
    /// Keeps the list and the dictionary in step and re-records the rest position even for a target
    /// already registered.
    /// </summary>
    public void AddPopUpTransform(Transform ts)
    {
        if (!_gamePopUpTargetList.Contains(ts))
        {
            _gamePopUpTargetList.Add(ts);
        }
        if (_gamePopUpPosDict.ContainsKey(ts))
        {
            _gamePopUpPosDict[ts] = ts.localPosition;
        }
        else
        {
            _gamePopUpPosDict.Add(ts, ts.localPosition);
        }

    }

    public void RemovePopUpTransform(Transform ts)
    {
        // Removes the transform from both collections, so PopUpTargets never looks up a missing
        // key.
        if (_gamePopUpTargetList.Contains(ts))
        {
            _gamePopUpTargetList.Remove(ts);
        }
        if (_gamePopUpPosDict.ContainsKey(ts)) 
        {
            _gamePopUpPosDict.Remove(ts);
        }
    }
}
