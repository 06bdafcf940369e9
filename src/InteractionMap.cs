/*
 * Builds a clickable map from child objects whose names start with "btn_". It also keeps a
 * playable timeline paused at its start and tracks which map button is selected. Awake scans the
 * hierarchy into two lists, sets fonts and prepares the timeline, then wires hover and select
 * events only on buttons whose names end in "_play". A click passes the button's PlayId to
 * OnSwitchMapCall, while the selected look is set separately through TriggerSelectMap. Each
 * MapButton holds its child visuals and swaps them when its state changes, and LateUpdate turns
 * the selected button's view-angle marker to follow the camera's yaw.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;
using ValleTra;

public class InteractionMap : MonoBehaviour
{
    /// <summary>
    /// Receives the PlayId of a play button that is clicked while it is not already selected.
    /// </summary>
    public StringVoidCallBack OnSwitchMapCall;

    public PlayableDirector TimeLine;

    public GameObject CacheGameObject;

    public Transform CacheTransform;

    /// <summary>
    /// Root playable of the director's graph. Pause and Play change its speed, so OnEnable fetches
    /// it again after playing the director.
    /// </summary>
    Playable _playable;

    [SerializeField]
    List<MapButton> _btnList = new List<MapButton>();
    [SerializeField]
    List<MapButton> _playBtnList = new List<MapButton>();

    private void Awake()
    {
        // Both lists are cleared so that any serialized entries are replaced by the scan below.
        _btnList.Clear();
        _playBtnList.Clear();

        GetNodeStartWithBtn(transform);

        TextSetting();

        CacheGameObject = gameObject;
        CacheTransform = transform;

        TimeLine = CacheGameObject.GetComponentInChildren<PlayableDirector>();
        if (TimeLine == null)
        {
            DordatorLog.LogError(YKDebugLogPrefix.s_ivgMapModule, "InteractionMap have no Timeline");
        }
        else
        {
            TimeLine.playOnAwake = false;
            // Playing then pausing builds the playable graph, so GetRootPlayable(0) has a root to
            // return, and it leaves the timeline held at time 0.
            TimeLine.Play();
            TimeLine.Pause();
            TimeLine.time = 0;
            _playable = TimeLine.playableGraph.GetRootPlayable(0);
        }

        AddEvent();
    }
    private void OnEnable()
    {
        TimeLine.Play();
        TimeLine.Pause();
        _playable = TimeLine.playableGraph.GetRootPlayable(0);
    }
    public void Pause()
    {
        if (!CacheGameObject.activeInHierarchy)
            return;
        // Speed 0 halts the root playable without stopping the director, so Play can resume from
        // the same time. Both calls do nothing while the object is inactive in the hierarchy.
        _playable.SetSpeed(0);
    }

    public void Play()
    {
        if (!CacheGameObject.activeInHierarchy)
            return;
        _playable.SetSpeed(1);
        TimeLine.Play();
    }

    private void TextSetting()
    {
        ScriptManager.GetInstance().ResMgr.LoadAsset<Font>("yk_common", "NotoSansHans-Medium.otf", (target) =>
        {
            var font = target as Font;
            // Passing true includes inactive Text components, so hidden labels also get the loaded
            // font.
            Text[] texts = CacheGameObject.GetComponentsInChildren<Text>(true);
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].font = font;
            }
        });
    }

    private void AddEvent()
    {
        for (int i = 0; i < _playBtnList.Count; i++)
        {
            MapButton btn = _playBtnList[i];
            if (btn != null)
            {
                if (btn.CacheButton != null)
                {
                    btn.CacheButton.SetOnSelected(btn, OnSelectMap);
                    btn.CacheButton.SetOnOver(btn, OnOver);
                    btn.CacheButton.SetOnOut(btn, OnOut);
                }
                // A new MapButton starts in None, so this assignment passes the setter's equality
                // check. It shows the normal child and hides the selected and focus children.
                btn.ButtonState = MapButton.MapButtonState.Normal;
            }
        }
    }
    void OnSelectMap(object obj)
    {
        MapButton btn = obj as MapButton;

        // A click on the button that is already selected is ignored. Otherwise only the callback
        // fires, and the state is left for TriggerSelectMap to change.
        for (int i = 0; i < _playBtnList.Count; i++)
        {
            MapButton curButton = _playBtnList[i];
            if (curButton == btn)
            {
                if (curButton.ButtonState == MapButton.MapButtonState.Select)
                    return;
                else
                {
                    if (OnSwitchMapCall != null)
                    {
                        OnSwitchMapCall(curButton.PlayId);
                    }
                }
            }
        }


    }
    public void TriggerSelectMap(string blockId)
    {

        // Buttons whose PlayId equals blockId become Select and all others become Normal, so a
        // blockId that matches none clears the selection. For example, with PlayIds "a" and "b",
        // passing "b" selects b and resets a.
        for (int i = 0; i < _playBtnList.Count; i++)
        {
            MapButton btn = _playBtnList[i];
            if (btn.PlayId.Equals(blockId))
            {
                btn.ButtonState = MapButton.MapButtonState.Select;
            }
            else
            {
                btn.ButtonState = MapButton.MapButtonState.Normal;
            }
        }

    }

    void OnOver(object obj)
    {
        MapButton btn = obj as MapButton;
        // Hover and leave never change a selected button, so its selected look stays while the
        // pointer moves across it.
        if (btn.ButtonState == MapButton.MapButtonState.Select)
            return;
        btn.ButtonState = MapButton.MapButtonState.Focus;
    }

    void OnOut(object obj)
    {
        MapButton btn = obj as MapButton;
        if (btn.ButtonState == MapButton.MapButtonState.Select)
            return;
        btn.ButtonState = MapButton.MapButtonState.Normal;
    }

    /// <summary>
    /// Walks the hierarchy depth first. A "btn_" node becomes a button and its own children are not
    /// searched, while any other node is descended into. Missing selected or focus children are
    /// only logged, and the button is kept.
    /// </summary>
    void GetNodeStartWithBtn(Transform trs)
    {
        for (int i = 0; i < trs.childCount; i++)
        {
            Transform child = trs.GetChild(i);
            string name = child.name;
            if (name.StartsWith("btn_"))
            {
                MapButton mapButton = new MapButton();
                mapButton.CacheTransform = child;
                mapButton.CacheGameObject = child.gameObject;

                _btnList.Add(mapButton);

                if (name.EndsWith("_play"))
                {
                    _playBtnList.Add(mapButton);
                    // Only play buttons get a PlayId, taken from the middle part of the name.
                    mapButton.PlayId = GetPlayId(name);
                }

                Transform selected = mapButton.CacheTransform.Find("selected");
                if (selected != null)
                {
                    mapButton.SelectGameObject = selected.gameObject;
                    mapButton.ViewAngleTransform = selected.Find("viewAngle");
                    if (mapButton.ViewAngleTransform != null)
                    {
                        Log("Find ViewAngle Transform...");
                        mapButton.ViewAngleTransform.gameObject.SetActive(false);
                        mapButton.ViewAngleTransform.gameObject.SetActive(true);
                    }
                    else
                    {
                        LogError($"[{selected.name}]中不存在节点[viewAngle]");
                    }

                }
                else
                {
                    LogError($"[{mapButton.CacheTransform.name}]中不存在节点[selected]");
                }


                Transform normal = mapButton.CacheTransform.Find("normal");
                if (normal != null)
                {
                    mapButton.NormalGameObject = normal.gameObject;
                }

                Transform focus = mapButton.CacheTransform.Find("focus");
                if (focus != null)
                {
                    mapButton.FoucsGameObject = focus.gameObject;
                }
                else
                {
                    LogError($"[{mapButton.CacheTransform.name}]中不存在节点[focus]");
                }

                Transform collider = mapButton.CacheTransform.Find("collider");
                if (collider != null)
                {

                    Collider col = collider.GetComponent<Collider>();
                    if (col == null)
                    {
                        ValleTra.DordatorLog.LogError(YKDebugLogPrefix.s_ivgMapModule, $"map node = ({name}) with no Collider");
                        // A button whose collider child has no Collider is still kept in both
                        // lists, but it gets no MenuButton. AddEvent skips wiring events for a
                        // button without one.
                        continue;
                    }
                    mapButton.CacheCollider = col.gameObject;

                    // The interaction components go on the object that holds the Collider, so the
                    // button reacts through that collider. A button without a "collider" child
                    // gets no MenuButton.
                    mapButton.CacheCollider.AddComponent<VRInteractiveItem>();
                    mapButton.CacheButton = mapButton.CacheCollider.AddComponent<MenuButton>();
                }
            }
            else
            {
                GetNodeStartWithBtn(child);
            }
        }

    }

    /// <summary>
    /// Returns the middle segment only when the name splits on '_' into exactly three parts.
    /// "btn_kitchen_play" gives "kitchen", while "btn_play" or "btn_a_b_play" give an empty string.
    /// </summary>
    string GetPlayId(string sourceStr)
    {
        string[] parts = sourceStr.Split('_');
        if (parts.Length == 3)
        {
            return parts[1];
        }

        return string.Empty;
    }

    void Log(string content)
    {
        ValleTra.DordatorLog.LogDebug(YKDebugLogPrefix.s_ivgMapModule, content);
    }

    void LogError(string content)
    {
        ValleTra.DordatorLog.LogError(YKDebugLogPrefix.s_ivgMapModule, content);
    }


    /// <summary>
    /// Runs after every Update in the frame, so each selected play button reads the camera yaw for
    /// the current frame.
    /// </summary>
    private void LateUpdate()
    {
        for (int i = 0; i < _playBtnList.Count; i++)
        {
            MapButton btn = _playBtnList[i];
            btn.UpdateRotation();
        }
    }

}

/// <summary>
/// Plain data holder for one map button's nodes and state. It is not a component, so the scan
/// creates it with new.
/// </summary>
class MapButton
{
    public Transform CacheTransform;
    public GameObject CacheGameObject;
    public MenuButton CacheButton;
    public string PlayId;

    public GameObject SelectGameObject;
    public GameObject NormalGameObject;
    public GameObject FoucsGameObject;

    public GameObject CacheCollider;

    public Transform ViewAngleTransform;

    public enum MapButtonState
    {
        None = 0,
        Normal,
        Select,
        Focus,
    }
    MapButtonState _state;
    public MapButtonState ButtonState
    {
        get { return _state; }
        set
        {
            // Setting the current state again does nothing. A new state shows only the child that
            // matches it, so None hides all three, and the collider object is turned on in every
            // case.
            if (_state == value)
                return;
            _state = value;

            if (SelectGameObject != null)
                SelectGameObject.SetActive(_state == MapButtonState.Select);

            if (NormalGameObject != null)
                NormalGameObject.SetActive(_state == MapButtonState.Normal);

            if (FoucsGameObject != null)
                FoucsGameObject.SetActive(_state == MapButtonState.Focus);

            if (CacheCollider != null)
                CacheCollider.SetActive(true);
        }
    }

    public void UpdateRotation()
    {
        if (_state != MapButtonState.Select)
            return;

        if (ViewAngleTransform == null)
            return;

        var cameraTransform = ScriptManager.GetInstance().CameraController.CameraView.CameraUITf;
        Vector3 localEulerAngle = ViewAngleTransform.localEulerAngles;
        // The marker's local z angle becomes the negative of the camera's world yaw. A camera yaw
        // of 90 gives z = -90, so the marker turns on the map as the viewer turns. Buttons that
        // are not selected or have no marker are left alone.
        localEulerAngle.z = -cameraTransform.eulerAngles.y;
        ViewAngleTransform.localEulerAngles = localEulerAngle;
    }


}
