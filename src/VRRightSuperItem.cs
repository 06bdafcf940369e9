/*
 * Copies a rights entry's corner label and description into two texts; ReleaseItem is empty
 * because nothing is loaded or held.
 */
using UnityEngine;
using UnityEngine.UI;


public class VRRightSuperItem : MonoBehaviour
{
    public GameObject _gameObject;
    public Transform _transform;
    [SerializeField]
    private Text _cornerText;
    [SerializeField]
    private Text _descText;

    public void SetItemData(ValleTra.DordatorVideo.Rights rights)
    {
        _cornerText.text = rights.corner;
        _descText.text = rights.desc;
    }

    public void ReleaseItem()
    {
    }
}
