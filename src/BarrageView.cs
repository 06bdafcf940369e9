/*
 * Holds one in-game barrage node and finds its children under Layout by path on first use, caching
 * each lookup. Awake hides Left and Right at startup. The first read of OriginList collects the
 * three top texts and then the three bottom texts, sets each one's CanvasGroup alpha to zero, and
 * also fills mFrameImage. FrameImage therefore returns null until OriginList has been read at
 * least once.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

//游戏内弹幕节点
public class BarrageView : MonoBehaviour  {

    private GameObject mLeftGameObject;
    /// <summary>
    /// Unity's == null also reports a destroyed object as null, so the lookup runs again in that
    /// case. A missing path makes .gameObject throw.
    /// </summary>
    public GameObject Left
    {
        get
        {
            if (mLeftGameObject == null)
            {
                mLeftGameObject = this.transform.Find("Layout/Left").gameObject;
            }
            return mLeftGameObject;
        }
    }

    private GameObject mRightGameObject;
    public GameObject Right
    {
        get
        {
            if (mRightGameObject == null)
            {
                mRightGameObject = this.transform.Find("Layout/Right").gameObject;
            }
            return mRightGameObject;
        }
    }

    private GameObject mTopText0;
    private GameObject mTopText1;
    private GameObject mTopText2;

    private GameObject mBottomText0;
    private GameObject mBottomText1;
    private GameObject mBottomText2;

    private GameObject mFrameImage;

    private GameObject mLayout;
    public GameObject Layout
    {
        get
        {
            if (mLayout == null)
            {
                mLayout = this.transform.Find("Layout").gameObject;
            }
            return mLayout;
        }
    }

    private ArrayList mOriginList;
    public ArrayList OriginList
    {
        get
        {
            if (mOriginList == null)
            {
                // If any of these paths is missing, .gameObject throws before mOriginList is set,
                // so the next read repeats the whole lookup.
                mTopText0 = this.transform.Find("Layout/TopText0").gameObject;
                mTopText1 = this.transform.Find("Layout/TopText1").gameObject;
                mTopText2 = this.transform.Find("Layout/TopText2").gameObject;

                mBottomText0 = this.transform.Find("Layout/BottomText0").gameObject;
                mBottomText1 = this.transform.Find("Layout/BottomText1").gameObject;
                mBottomText2 = this.transform.Find("Layout/BottomText2").gameObject;

                mFrameImage = this.transform.Find("Layout/FrameImage").gameObject;

                mOriginList = new ArrayList();
                mOriginList.Add(mTopText0);
                mOriginList.Add(mTopText1);
                mOriginList.Add(mTopText2);

                mOriginList.Add(mBottomText0);
                mOriginList.Add(mBottomText1);
                mOriginList.Add(mBottomText2);

                // All six texts start fully transparent. Indices 0-2 are the top texts and 3-5 the
                // bottom texts, and each one must carry a CanvasGroup.
                for (int i = 0; i < mOriginList.Count; i++)
                {
                    ((GameObject)mOriginList[i]).GetComponent<CanvasGroup>().alpha = 0;
                }
            }
            return mOriginList;
        }
    }

    public GameObject FrameImage
    {
        get
        {
            return mFrameImage;
        }
    }

    void Awake()
    {
        this.Left.SetActive(false);
        this.Right.SetActive(false);
    }

    /// <summary>
    /// Clears every cached reference, including the list built by OriginList.
    /// </summary>
    void OnDestroy()
    {
        mLeftGameObject = null;
        mRightGameObject = null;

        mTopText0 =null;
        mTopText1 =null;
        mTopText2 =null;

        mBottomText0 = null;
        mBottomText1 = null;
        mBottomText2 = null;
        
        mLayout = null;
        mOriginList = null;
        mFrameImage = null;
    }
}
