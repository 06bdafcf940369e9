/*
 * Builds a question heading such as "1. description（type）" from a zero-based index, ending it with
 * one of two fixed labels for multiple or single choice, and records the text's preferred height;
 * TitleHeight adds 10 to that height for layout.
 */
using System;

using DG.Tweening;

using IVG.Protocol.Origin;

using UnityEngine;
using UnityEngine.UI;

public class InteractionProblemOptionTitle : MonoBehaviour
{
    [SerializeField]
    private Text _title;
    public GameObject CacheGameObject;
    public Transform CacheTransform;
    public Transform GroupTransform;

    private AnswerSheetsInfo _info;
    private bool _isMul;
    private int _index;
    private float _height;

    const string MUL_SELECT = "多选";
    const string SINGLE_SELECT = "单选";

    private void Awake()
    {
        CacheGameObject = gameObject;
        CacheTransform = transform;
    }

    public string Text
    {
        set
        {
            _title.text = value;
        }
    }

    public void InitProblem(AnswerSheetsInfo info, bool isMul, int index)
    {
        _info = info;
        _isMul = isMul;
        _index = index;

        RefreshView();
    }

    private void RefreshView()
    {
        var content = string.Format("{0}. {1}（{2}）",
            _index + 1, _info.des, _isMul ? MUL_SELECT : SINGLE_SELECT);
        // Spaces become non-breaking U+00A0 so the text never wraps at them; the height is read
        // only after the text is set.
        _title.text = content.Replace(" ", "\u00A0"); //把空格替换为特定字符串
        _height = _title.preferredHeight;
    }

    public float TitleHeight
    {
        get { return _height + 10; }
    }
}
