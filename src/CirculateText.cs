/*
 * Scrolls a single line of text sideways when it is wider than _maxWidth. SetText measures the
 * text; if it overflows, a copy goes into Text1 just behind Text0, and a small state machine
 * alternates an idle pause with a leftward move of both labels. After each move the pair snaps
 * back to start positions that look the same as the end positions, so the loop appears continuous.
 * Update must keep ticking the machine. Text that fits stops the machine and parks Text1 past
 * _maxWidth.
 */
using ValleTra.SimpleFSM;
using UnityEngine;
using UnityEngine.UI;

public class CirculateText : MonoBehaviour
{
    public Text Text0;
    public Text Text1;
    public float Distance;
    public float MoveDuration;
    public float IdleDuration;

    private float _endX0;
    private float _endX1;

    private NullState nullState;
    private IdleState idleState;
    private LeftMoveState leftMoveState;
    public  float _maxWidth;
    private Vector2 _contentSettingSize;
    private SimpleFSMSystem _simpleFsm = new SimpleFSMSystem();
    void Awake()
    {
        nullState = new NullState();
        idleState = new IdleState();
        leftMoveState = new LeftMoveState();
        _simpleFsm.AddState(nullState);
        _simpleFsm.AddState(leftMoveState);
        _simpleFsm.AddState(idleState);
        _contentSettingSize.Set(0, Text0.rectTransform.sizeDelta.x);
    }

    void UpdateLayout()
    {
        if (Text0.rectTransform.sizeDelta.x > _maxWidth)
        {
            Text1.text = Text0.text;
            float contentHeight = GetLableHeight(Text1);

            float nPosX0 = 0;
            // Text1 starts one text width plus Distance to the right and ends at 0, where Text0
            // began, while Text0 moves the same span left. For example, a width of 300 and
            // Distance 50 put Text1 at 350 and end Text0 at -350.
            float nPosX1 = Text0.rectTransform.sizeDelta.x + Distance;
            _endX0 = -(Text0.rectTransform.sizeDelta.x + Distance);
            _endX1 = 0;
            Text0.rectTransform.anchoredPosition = new Vector2(nPosX0, Text0.rectTransform.anchoredPosition.y);
            Text1.rectTransform.anchoredPosition = new Vector2(nPosX1, Text1.rectTransform.anchoredPosition.y);
            // Positions are set first because LeftMoveState.SetData records them as the places to
            // return to after each move.
            InitStateData();
            StartFsm();
        }
        else
        {
            StopFsm();
            float nPosX0 = 0;
            float nPosX1 = _maxWidth + Distance;
            Text0.rectTransform.anchoredPosition = new Vector2(nPosX0, Text0.rectTransform.anchoredPosition.y);
            Text1.rectTransform.anchoredPosition = new Vector2(nPosX1, Text1.rectTransform.anchoredPosition.y);
        }
    }

    public void SetText(string str)
    {
        StopFsm();
        // Spaces become non-breaking spaces so the text stays one unbroken run when it is
        // measured.
        Text0.text = str.Replace(" ", "\u00A0");
        GetLableHeight(Text0);
        UpdateLayout();
    }

    float GetLableHeight(Text text)
    {
        var generationSettings = text.GetGenerationSettings(_contentSettingSize);
        var scalingFactor = text.pixelsPerUnit;
        TextGenerator textGen = new TextGenerator();
        float height = textGen.GetPreferredWidth(text.text, generationSettings) / scalingFactor;
        text.rectTransform.sizeDelta = new Vector2(height, text.rectTransform.sizeDelta.y);
        return height;
    }
    
    public void StartFsm()
    {
        _simpleFsm.StartFsmSystem(SimpleStateID.Idle);
    }

    public void StopFsm()
    {
        _simpleFsm.Stop();
    }

    public void InitStateData()
    {
        idleState.SetData(Text0.rectTransform, Text1.rectTransform, IdleDuration);
        leftMoveState.SetData(Text0.rectTransform, Text1.rectTransform, _endX0, _endX1, MoveDuration);
    }

    void Update()
    {
        _simpleFsm.Update();
    }

}
