/*
 * Holds the references set in the inspector for the question panel: the title text, the submit
 * button and icon, the hover item, the fade group, templates for a question title and an option,
 * and the content, pool and layout nodes.
 */
using DG.Tweening;


using UnityEngine;
using UnityEngine.UI;

using VRStandardAssets.Menu;
using VRStandardAssets.Utils;

using Debug = UnityEngine.Debug;

public class InteractionProblemBehaviour : MonoBehaviour
{
    public Text _viewTitle;
    public MenuButton _submitBtn;
    public Image _submitIcon;

    public VRInteractiveItem _overItem;
    public CanvasGroup _canvasGroup;
    [Header("问题条目")]
    public InteractionProblemOptionTitle _questionTitle;
    [Header("选项")]
    public InteractionProblemOptionItem _optionItem;

    public Transform _contentNode;
    public RectTransform _contentRect;
    public Transform _poolNode;

    public VerticalLayoutGroup _LayoutGroup;
}
