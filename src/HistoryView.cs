/*
 * Holds the history panel's UI references and turns them on and off as groups through three
 * write-only properties. editVisiable swaps the edit-mode colliders and graphics with the normal
 * graphics. editNum shows the selection count and enables the delete button only when the count is
 * positive. emptyVisiable swaps the empty-state widgets with the close button and page bar. A
 * controller that owns this component sets these properties when the mode, selection or record
 * count changes.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using System.Collections.Generic;

public class HistoryView : MonoBehaviour
{

    public ValleTra.SlideView _slideView;
    //观看历史空态界面
    public GameObject _emptyGo;
    public Text _emptyText;
    public YkTurnPageBar _scrollBar;
    public MenuButton _closeBtn;
    public GameObject _closeBtnGameobj;
    public MenuButton _closeEmptyBtn;
    public GameObject _closeEmptyGameObject;
    //观看历史管理功能按钮
    public MenuButton _historyViewEditBtn;
    public YKButton _historyViewEditSelectAllBtn;
    public MenuButton _historyViewEditDeleteBtn;
    //观看历史空界面的关闭按钮的Y轴
    private const float _emptyPosY = -216.0f;
    //观看历史非空界面的关闭按钮的Y轴
    private const float _unemptyPosY = -275.4f;

    //观看历史管理功能按钮组件
    public List<BoxCollider> _historyViewEditBoxCollider;

    public List<Graphic> _historyViewEditGraphic; 

    //观看历史管理功能按钮背景和文字控制组件
    public List<Graphic> _historyViewNoEditGraphic;
    //观看历史管理功能按钮数字控件
    public Text _historyViewEditTextNum;
    //观看历史管理功能按钮文字控件
    public Text _historyViewEditText;
    //观看历史管理功能按钮文字控件颜色
    public List<Color> _historyViewEditTextColor;

    /// <summary>
    /// True enables every collider and graphic in the two edit lists and disables every graphic in
    /// the no-edit list; false does the reverse, so the two groups alternate.
    /// </summary>
    public bool editVisiable
    {
        set
        {
            foreach(var bc in _historyViewEditBoxCollider)
            {
                bc.enabled = value;
            }

            foreach(var bc in _historyViewEditGraphic)
            {
                bc.enabled = value;
            }

            foreach(var bc in _historyViewNoEditGraphic)
            {
                bc.enabled = !value;
            }
        }
    }

    /// <summary>
    /// Color index 0 is used when the count is positive and index 1 otherwise, so the color list
    /// needs two entries. For example, 3 enables delete and shows "3", while 0 disables delete.
    /// </summary>
    public int editNum
    {
        set
        {
            if(value>0)
            {
                _historyViewEditDeleteBtn.enabled = true;
                _historyViewEditText.color = _historyViewEditTextColor[0];
            }
            else
            {
                _historyViewEditDeleteBtn.enabled = false;
                _historyViewEditText.color = _historyViewEditTextColor[1];
            }
            _historyViewEditTextNum.text = value.ToString();
        }
    }

    /// <summary>
    /// True shows the empty panel, its text and its close button, and hides the normal close button
    /// and the page bar; false does the opposite.
    /// </summary>
    public bool emptyVisiable
    {
        set
        {
            _emptyGo.SetActive(value);
            _emptyText.enabled = value;
            _closeEmptyGameObject.SetActive(value);
            _closeBtnGameobj.SetActive(!value);
            _scrollBar.pageBarVisiable = !value;
        }
    }
}
