/*
 * Drives the map and play bar of an interactive video: it creates the map object, keeps the bar's
 * time display and the map's timeline in step with playback, lets the viewer scrub by moving the
 * reticle over the slider, and asks for a plot switch when a map block is picked. OnCreate wires
 * the hover, click and message handlers, reads the current content blocks from the video-play page
 * data, and then builds the map and the bar in that order. Progress messages drive the map unless
 * the reticle is over the slider, where the hovered position takes over until OnOut restores the
 * real play time. A switch sets _isLoading and hides the view until the VideoSetNextSuc message
 * selects the new block and clears the flag.
 */
using System;
using DG.Tweening;

using Eppy;
using IVG;
using IVG.Protocol.Origin;
using ValleTra;
using ValleTra.YKUI;
using UnityEngine;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;

using VideoInfoStatus = brariVio.VideoInfoStatus;

public class InteractionMapPlayBarView : YKBaseView
{
    /// <summary>
    /// Seconds of continuous hovering, summed from Time.deltaTime in OnHoverMoving, before the map
    /// and title start following the hovered position.
    /// </summary>
    public static float delayTime = 0.2f;

    InteractionMapPlayBarBehaviour _view;
    InteractionMap _map;
    ValleTra.TimerService.Timer _timer;
    /// <summary>
    /// Slider fraction under the reticle, from GetFloatScrollValue; OnClick applies it to the
    /// slider and the player.
    /// </summary>
    float tarValue;
    YKVideoPlayPageData _pageData;
    CatPlayContent _contentData;
    CatPlayBlockData[] _blockDataAry;
    long _videoTotalTime;
    bool _isLoading;
    /// <summary>
    /// True between OnOver and OnOut; while it is set, progress messages leave the title time and
    /// the map timeline to the hover preview.
    /// </summary>
    bool _isOverSlider;
    IVGStatisticInterface _inter;
    IVGBlackCatResourceInterface _resManager;
    YKVideoPlayView playView;
    long _currentPlayTime;
    bool _isPlaying;
    /// <summary>
    /// Hover dwell time compared with delayTime; reset to zero in both OnOver and OnOut.
    /// </summary>
    float totalTime = 0f;

    public override void OnCreate()
    {
        _view = viewTransform.GetComponent<InteractionMapPlayBarBehaviour>();
        _view.Show = true;
        _view.MapBtn.SetOnSelected(null, OnMapSwitchClick);
        _view._BgInteractiveItem.OnOver += OnBgOver;
        _timer = new TimerInterval(OnCheckHandleConnected, 1000);
        VRServiceManager.GetTimerService().RegisterTimer(_timer);

        VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, OnVideoInfoChanged);
        _view._interactiveItem.OnOverMoving += OnHoverMoving;
        _view._interactiveItem.OnClick += OnClick;

        _view._interactiveItem.OnOver += OnOver;
        _view._interactiveItem.OnOut += OnOut;
        VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.MessageKeyConsoleStatusChange, OnConsoleStatusChange);

        // Page data, blocks and interfaces must be read before LoadMapRes, because the map setup
        // selects the default block from _blockDataAry and the page's current media id.
        _pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
        _contentData = _pageData.CurVideoDataProvider.InteractCenter.GetCurCatBaseFileData.mOriginCatBaseFileData.ivrPlayContent;
        _blockDataAry = _contentData.ivrPlayblockData;
        _inter = _pageData.GetStatisticInterface;
        _resManager = _pageData.GetBlackCatResourceInterface;
        LoadMapRes();

        playView = YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoPlay) as YKVideoPlayView;
        // The duration comes from the live player when there is one; otherwise the fixed fallback
        // below is used so InitView still gets a length.
        if (playView != null && playView.CurVideoPlayManagerAsNormal != null)
        {
            _videoTotalTime = playView.CurVideoPlayManagerAsNormal.GetVideoDuration();
            Log("video TotalTime : " + _videoTotalTime);
        }
        else
        {
            LogError("playView or playView.CurVideoPlayManagerAsNormal is null , set _videoTotalTime = 949000");
            _videoTotalTime = 949000;
        }

        // InitView runs only after the duration is known, because the bar's Init takes
        // _videoTotalTime.
        InitView();

        SetBarSelect(GetDefaultCatPlayBlockData());
        _isLoading = false;
    }

    void OnVideoInfoChanged(object obj)
    {

        // The payload pairs a status with a status-specific value: a long play time for
        // ProgressChange and a file name string for VideoSetNextSuc.
        var data = obj as EppyTuple<VideoInfoStatus, object>;

        YKVideoPlayPage curYKPage = YKPageManager.GetInstance().GetCurrentPage() as YKVideoPlayPage;
        // Messages are ignored unless the current page is the video-play page.
        if (curYKPage == null)
        {
            return;
        }

        switch (data.Item1)
        {
            case VideoInfoStatus.ProgressChange:
                {
                    _currentPlayTime = (long)data.Item2;
                    _view.time = _currentPlayTime;
                    if (!_isOverSlider)
                    {
                        _view.TitleTime = _currentPlayTime;
                    }

                    _isPlaying = !playView.CurVideoPlayManagerAsNormal.GetCurPausedStatus();
                    if (_map != null && !_isOverSlider)
                    {
                        Log("video time = " + _currentPlayTime);
                        // The play time is scaled by 0.001 before it goes to the map timeline, so
                        // 12500 becomes 12.5; Play followed by Pause while the video is paused
                        // moves the map to that time but leaves it still.
                        _map.TimeLine.time = _currentPlayTime * 0.001f;
                        _map.Play();
                        if (!_isPlaying)
                        {
                            _map.Pause();
                        }
                    }

                    break;
                }

            case VideoInfoStatus.VideoSetNextSuc: //切换剧情成功
                {
                    var fileName = (string)data.Item2;
                    // Maps the new file name back to its block so the bar fragments and the map
                    // highlight follow the switch, then ends the loading state set in
                    // OnSwitchMapCall.
                    var catPlayBlockData = GetCatPlayBlockDataByIdFileName(fileName);
                    SetBarSelect(catPlayBlockData);
                    SetMapSelected(catPlayBlockData);
                    _isLoading = false;
                    break;
                }
            case VideoInfoStatus.Pause:
                {
                    _isPlaying = false;
                    if (_map != null && !_isOverSlider)
                    {
                        _map.Pause();
                    }
                    break;
                }

        }
    }

    void OnConsoleStatusChange(object obj)
    {
        // obj carries the console's shown state as a bool.
        bool isConsoleShown = (bool)obj;
        bool hasPopView = YKPageManager.GetInstance().GetCurrentBasePage().HasViewPop();
        // With the console or a popup up, the bar is turned to the console plane; if the bar is
        // shown it fades to 0.3 alpha and only the box collider stays on, otherwise both colliders
        // are off. With neither up, the bar is at full alpha and only the eye collider is on.
        if (isConsoleShown || hasPopView)
        {
            RefreshPosition();
            if (_view.Show)
            {
                _view._canvasGroup.alpha = 0.3f;
                _view._boxCollider.enabled = true;
                _view._eyeCollider.enabled = false;
            }
            else
            {
                _view._canvasGroup.alpha = 1f;
                _view._boxCollider.enabled = false;
                _view._eyeCollider.enabled = false;
            }
        }
        else
        {
            _view._canvasGroup.alpha = 1f;
            _view._boxCollider.enabled = false;
            _view._eyeCollider.enabled = true;
        }
    }

    public override void OnKill()
    {
        // Removes the timer, both message receivers and the background hover handler that OnCreate
        // set up.
        VRServiceManager.GetTimerService().UnregisterTimer(_timer);
        VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, OnVideoInfoChanged);
        VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.MessageKeyConsoleStatusChange, OnConsoleStatusChange);

        _view._BgInteractiveItem.OnOver -= OnBgOver;
    }

    private void OnClick()
    {
        // Commits the last hovered fraction: the slider moves to it, and the player is handed the
        // same 0 to 1 value through OnSelectProgress.
        _view._timeSlider.value = tarValue;
        if (playView != null && playView.CurVideoPlayManagerAsNormal != null)
        {
            _map.Pause();
            playView.CurVideoPlayManagerAsNormal.OnSelectProgress(tarValue);
        }
    }

    private void OnHoverMoving(Vector2 tex01, Vector2 tex02)
    {
        totalTime += Time.deltaTime;

        // Example: a fraction of 0.5 with _videoTotalTime 949000 sets the map timeline to 474.5
        // and the title to 474500, but only once totalTime exceeds delayTime.
        tarValue = GetFloatScrollValue(_view._interactiveItem.CurrentHit);
        if (_map != null)
        {
            Log("OnHoverMoving time = " + _videoTotalTime * tarValue * 0.001f);
            if (totalTime > delayTime)
            {
                _map.TimeLine.time = _videoTotalTime * tarValue * 0.001f;
                _map.Play();
                _view.TitleTime = (long)(_videoTotalTime * tarValue);
            }

            // The global reticle stays hidden while the reticle moves over the slider, and the
            // slider's own reticle follows the local x of the hit point instead.
            var curView = ScriptManager.GetInstance().CameraController.CameraView;
            if (curView.UIActiveReticle.activeSelf)
            {
                curView.UIActiveReticle.SetActive(false);
            }
            Vector3 sliderReticlePos = _view._sliderReticle.localPosition;
            sliderReticlePos.x = _view._interactiveItem.transform.InverseTransformPoint(_view._interactiveItem.CurrentHit).x;
            _view._sliderReticle.localPosition = sliderReticlePos;
        }
    }

    private void OnOver()
    {
        // Entering resets the dwell timer, hides the global reticle and shows the slider reticle
        // at the hit point.
        _isOverSlider = true;
        totalTime = 0f;
        var curView = ScriptManager.GetInstance().CameraController.CameraView;
        curView.UIActiveReticle.SetActive(false);
        Vector3 sliderReticlePos = _view._sliderReticle.localPosition;
        sliderReticlePos.x = _view._interactiveItem.transform.InverseTransformPoint(_view._interactiveItem.CurrentHit).x;
        _view._sliderReticle.localPosition = sliderReticlePos;
        _view._sliderReticleIcon.enabled = true;
    }

    private void OnOut()
    {
        // Leaving brings back the global reticle and returns the map timeline to the real play
        // time, playing or pausing it to match the player; the title is reset only when paused,
        // since progress messages refresh it while playing.
        totalTime = 0f;
        _isOverSlider = false;
        var curView = ScriptManager.GetInstance().CameraController.CameraView;
        curView.UIActiveReticle.SetActive(true);
        _view._sliderReticleIcon.enabled = false;
        Log("OnOut time = " + _currentPlayTime * 0.001f);
        _map.TimeLine.time = _currentPlayTime * 0.001f;
        if (_isPlaying)
        {
            _map.Play();
        }
        else
        {
            _map.Pause();
            _view.TitleTime = _currentPlayTime;
        }
    }

    private void OnBgOver()
    {
        // Hovering the background only broadcasts OnControllerTransformChange with no payload.
        VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnControllerTransformChange, null);
    }

    private float GetFloatScrollValue(Vector3 pos)
    {
        // The hit point is taken into the slider's local space, and x is divided by
        // _scrollBarTotalWitdh and shifted by 0.5 so the centre reads 0.5. Example: with a width
        // of 400, x = -200 gives 0 and x = 100 gives 0.75. The result is not clamped.
        pos = _view._interactiveItem.transform.InverseTransformPoint(pos);

        float value = pos.x / (_view._scrollBarTotalWitdh) + 0.5f;

        return value;
    }

    private void OnCheckHandleConnected()
    {
        // Runs on the timer set up in OnCreate with an interval of 1000; the follow-camera
        // component is on only while a connected 3DoF controller is present.
        _view._followCamera.enabled = VRInputBase<UniformVRInput>.Inst.IsConnected() && VRInputBase<UniformVRInput>.Inst.Is3Dof();
    }

    private void OnSwitchMapCall(string playId)
    {
        // Map picks are ignored while an earlier switch is still loading.
        if (_isLoading)
        {
            return;
        }

        CatPlayBlockData data = GetCatPlayBlockDataById(playId);
        // An unknown block id does nothing. A match hides this view, pauses the map, logs the
        // click and asks the cached video-play view to switch to the block's file name;
        // SetMapSelected shows the view again once VideoSetNextSuc arrives.
        if (data != null)
        {
            _isLoading = true;
            viewGameobject.SetActive(false);
            var fileName = data.filename;

            _map.Pause();

            YKStatisticMgr.GetInstance().GetStatisticBase().OnIVGRseatClick(RPAGE.Current_RPAGE, "map_view", "view_qpid",
                _inter.getAid(), fileName, _inter.getSqpid(),
                _inter.getIamvid(), _inter.getHd_type());

            UIMessageData messageData = new UIMessageData(MessageKey.InteractiveSwitchTvId, fileName);
            YKPageManager.GetInstance().GetYKPage<YKVideoPlayPage>(YKPageType.YKVideoPlayPage).SendMessageToCacheView(messageData);
        }
    }

    public override void OnShow(ViewData data)
    {
        // Logs the block show, reads the play view again and then applies the same alpha and
        // collider rules as OnConsoleStatusChange, using the player's console status; with no
        // player, both colliders are off.
        YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlockWithBlackCat("map_view", _inter.getAid(), _inter.getSqpid(), _inter.getIamvid(), _inter.getHd_type());
        playView = YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoPlay) as YKVideoPlayView;
        if (playView != null && playView.CurVideoPlayManagerAsNormal != null)
        {
            bool isConsoleShown = playView.CurVideoPlayManagerAsNormal.GetConsoleStatus;
            bool hasPopView = YKPageManager.GetInstance().GetCurrentBasePage().HasViewPop();
            if (isConsoleShown || hasPopView)
            {
                if (_view.Show)
                {
                    _view._canvasGroup.alpha = 0.3f;
                    _view._boxCollider.enabled = true;
                    _view._eyeCollider.enabled = false;
                }
                else
                {
                    _view._canvasGroup.alpha = 1f;
                    _view._boxCollider.enabled = false;
                    _view._eyeCollider.enabled = false;
                }
            }
            else
            {
                _view._canvasGroup.alpha = 1f;
                _view._boxCollider.enabled = false;
                _view._eyeCollider.enabled = true;
            }
        }
        else
        {
            _view._canvasGroup.alpha = 1f;
            _view._boxCollider.enabled = false;
            _view._eyeCollider.enabled = false;
        }

        viewGameobject.SetActive(true);
    }

    public void RefreshPosition()
    {
        if (_pageData == null)
        {
            Log("_pageData is null");
            return;
        }

        // A connected 3DoF controller, the same condition that turns on the follow camera in
        // OnCheckHandleConnected, leaves the rotation unchanged; otherwise the bar takes the
        // console plane's rotation.
        if (VRInputBase<UniformVRInput>.Inst.IsConnected() && VRInputBase<UniformVRInput>.Inst.Is3Dof())
        {
            return;
        }

        Log(string.Format("_pageData.CurConsolePlaneRotation:{0}", _pageData.CurConsolePlaneRotation));
        viewTransform.rotation = _pageData.CurConsolePlaneRotation;
    }

    void InitView()
    {
        _view.CountDownDes = _contentData.ivrTrigger.triggerDes;

        // The trigger time is multiplied by 1000, the same scale that SetBarSelect applies to the
        // suggested range bounds.
        _view.Init(_contentData.ivrStoryStartTime, _videoTotalTime, _contentData.ivrTrigger.triggerTime * 1000);
    }

    public override string AbName
    {
        get
        {
            return "yk_interaction";
        }
    }

    public override string AssetName
    {
        get
        {
            return "interactionMapPlayBar";
        }
    }

    public override void OnHide()
    {
        // Returns to full alpha with both colliders off, and checks that the view and its game
        // object exist first.
        if (_view != null)
        {
            _view._canvasGroup.alpha = 1f;
            _view._boxCollider.enabled = false;
            _view._eyeCollider.enabled = false;
        }
        if (viewGameobject != null)
        {
            viewGameobject.SetActive(false);
        }
    }

    void LoadMapRes()
    {
        // The map prefab is taken directly from the resource interface and set up at once; without
        // the interface, only an error is logged and _map stays null.
        if (_resManager != null)
        {
            Log("LoadMapRes() Now...");
            LoadMapResDone(_resManager.MapGameObject);
        }
        else
        {
            LogError("LoadMapRes() Fail _resManager is Null...");
        }
    }

    void LoadMapResDone(UnityEngine.Object obj)
    {
        var mapObj = obj as UnityEngine.GameObject;
        // Makes a fresh instance, attaches InteractionMap, parents it under _mapNode at unit scale
        // with no offset, routes block picks to OnSwitchMapCall and highlights the current block.
        GameObject go = UnityEngine.GameObject.Instantiate(mapObj);
        go.SetActive(true);
        _map = go.AddComponent<InteractionMap>();

        _map.CacheTransform.SetParent(_view._mapNode);
        _map.CacheTransform.localScale = Vector3.one;
        _map.CacheTransform.localPosition = Vector3.zero;

        _map.OnSwitchMapCall = OnSwitchMapCall;
        SetMapSelected(GetDefaultCatPlayBlockData());
    }

    void OnMapSwitchClick(object obj)
    {
        // The logged label names the action being taken, so it reads "hide" while the map is
        // shown; visibility then flips and the map object follows it.
        YKStatisticMgr.GetInstance().GetStatisticBase().OnIVGRseatClickWithoutIVGR(RPAGE.Current_RPAGE, "map_view", _view.Show ? "hide" : "display", _inter.getAid(), _inter.getSqpid(), _inter.getIamvid(), _inter.getHd_type());

        _view.Show = !_view.Show;
        if (_map != null)
        {
            _map.CacheGameObject.SetActive(_view.Show);
        }
    }

    void SetBarSelect(CatPlayBlockData data)
    {
        _view.RoomName = data.des;

        // Fragments are rebuilt only when the block has suggested ranges, so with none the earlier
        // fragments are left as they are; each range's bounds are scaled by 1000 and passed with
        // its index.
        if (data.sugTimeRange.Length > 0)
        {
            _view.StartCreateFragment();
            for (int i = 0; i < data.sugTimeRange.Length; i++)
            {
                _view.CreateTimeFragment(data.sugTimeRange[i].startTime * 1000, data.sugTimeRange[i].endTime * 1000, i);
            }

            _view.EndCreateFragment();
        }
    }

    void SetMapSelected(CatPlayBlockData data)
    {
        // Turns the view back on after OnSwitchMapCall hid it, then highlights the block on the
        // map.
        if (!viewGameobject.activeSelf)
        {
            viewGameobject.SetActive(true);
        }
        if (_map != null)
        {
            _map.TriggerSelectMap(data.blockid);
        }
    }

    CatPlayBlockData GetDefaultCatPlayBlockData()
    {
        // The default block is the first whose filename equals the current media tv id as a
        // string; the result is null if none matches.
        for (int i = 0; i < _blockDataAry.Length; i++)
        {
            if (_blockDataAry[i].filename.Equals(_pageData.CurVideoDataProvider.GetMediaTvId.ToString()))
            {
                return _blockDataAry[i];
            }
        }

        return null;
    }

    CatPlayBlockData GetCatPlayBlockDataById(string blockId)
    {
        // A linear search where the first match wins and a missing id gives null; the file-name
        // lookup below works the same way.
        for (int i = 0; i < _blockDataAry.Length; i++)
        {
            if (_blockDataAry[i].blockid.Equals(blockId))
            {
                return _blockDataAry[i];
            }
        }

        return null;
    }

    CatPlayBlockData GetCatPlayBlockDataByIdFileName(string fileName)
    {
        for (int i = 0; i < _blockDataAry.Length; i++)
        {
            if (_blockDataAry[i].filename.Equals(fileName))
            {
                return _blockDataAry[i];
            }
        }

        return null;
    }

    void Log(string content)
    {
        DordatorLog.LogDebug(YKDebugLogPrefix.s_ivgMapModule, content);
    }

    void LogError(string content)
    {
        DordatorLog.LogError(YKDebugLogPrefix.s_ivgMapModule, content, false);
    }
}
