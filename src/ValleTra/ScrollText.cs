/*
 * Scrolls a TextMesh sideways inside a stencil mask when the text is wider than the mask.
 * Initialize finds the mask and text children and gives both materials one stencil reference.
 * OnSetText compares widths and, when scrolling is needed, clones the text once and places the
 * copy a small gap after it. While focused, Update moves both copies each frame, and
 * UpdatePosition moves whichever copy leads past the mask to behind the other, swapping mFirstText
 * and mSecondText so they leapfrog; Reset restores start positions.
 */
using System;
using UnityEngine;

namespace ValleTra
{
    public class ScrollText : MonoBehaviour
    {
        /// <summary>
        /// Shared by every instance, so masks set up one after another get different stencil
        /// references; it starts at 5 and Initialize advances it.
        /// </summary>
        private static int StencilIndex = 5;
        public bool IncreaseSctecilIndex = true;
        public int FixdStencilIndex = -1;
        public string TextObjName = string.Empty;
        public float MoveSpeed = 0.2f;
        private GameObject mMask;
        private TextMesh mMesh;
        private GameObject mMeshObj;
        private TextMesh mAddtionalMesh;
        private GameObject mAddtionalMeshObj;
        private bool mIsAnimating;
        private Vector3 mStartPos;
        private Vector3 mStartAddObjPos;
        private bool mOnFocus;
        private MeshRenderer mMeshrenderer;
        /// <summary>
        /// Applied to the text material only when its alpha is nonzero, so leaving it at the
        /// default transparent black keeps the material's own color.
        /// </summary>
        public Color TextColor;

        /// <summary>
        /// Which copy currently leads and which trails; UpdatePosition only recycles the leading
        /// one and then swaps them.
        /// </summary>
        private GameObject mFirstText;
        private GameObject mSecondText;

        // Use this for initialization
        private void Start()
        {
            Initialize();
        }

        // Update is called once per frame
        private void Update()
        {
            if (mOnFocus && mIsAnimating && mMeshObj && mMeshrenderer.enabled)
            {
                OnAnimation();
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        {
            // The child search runs only while neither a mask nor a text has been found, so
            // repeated calls keep the first result.
            if (mMask == null && mMesh == null)
            {
                //先找找这个gameobject下有没有符合要求的textMesh和mask
                foreach (Transform child in this.gameObject.transform)
                {
                    //先找mask
                    if (child.gameObject.GetComponent<TextMesh>() == null)
                    {
                        // With more than two children only a child whose name contains Mask is
                        // taken as the mask; with two or fewer, any child without a TextMesh is.
                        if (this.gameObject.transform.childCount > 2 && !child.gameObject.name.Contains("Mask"))
                        {
                            continue;
                        }

                        mMask = child.gameObject;

                        Material childMaterial = child.GetComponent<MeshRenderer>().material;
                        if (childMaterial.shader.name == "Custom/SeparableAlpha")
                        {
                            childMaterial.shader = Shader.Find("ValleTra/SeparableAlphaStencil");
                        }
                        else if (childMaterial.shader.name.Contains("Alpha Blended"))
                        {
                            childMaterial.shader = Shader.Find("ValleTra/Alpha Blended");
                        }
                        else
                        {
                            childMaterial.shader = Shader.Find("ValleTra/Transparent-Stencil-Mask");
                        }

                        childMaterial.SetInt("_StencilRef", (FixdStencilIndex > 0) ? FixdStencilIndex : StencilIndex);
                        continue;
                    }

                    // When TextObjName is set, only TextMesh children whose name contains it are
                    // used; later matches replace earlier ones.
                    if (TextObjName != string.Empty && !child.gameObject.name.Contains(TextObjName))
                    {
                        continue;
                    }

                    mMeshObj = child.gameObject;

                    mFirstText = mMeshObj;

                    mStartPos = mMeshObj.transform.localPosition;
                    mMesh = mMeshObj.GetComponent<TextMesh>();

                    Material material = mMeshObj.GetComponent<MeshRenderer>().material;
                    material.shader = Shader.Find("ValleTra/3D Text Shader");
                    if (TextColor.a != 0)
                    {
                        material.color = TextColor;
                    }

                    material.SetInt("_StencilRef", (FixdStencilIndex > 0) ? FixdStencilIndex : StencilIndex);
                }

                // The counter moves on once per search, wrapping from 255 back to 5 so it stays
                // within 5 to 254.
                if (IncreaseSctecilIndex)
                {
                    StencilIndex++;
                    if (StencilIndex > 254)
                    {
                        StencilIndex = 5;
                    }
                }

            }

            // Runs on every call, so Initialize expects a text child to have been found at some
            // point.
            mMeshrenderer = mMeshObj.GetComponent<MeshRenderer>();
        }

        /// <summary>
        /// 设置了Text后调用来检查是否需要采用循环显示
        /// 调用之前要验证Object都是找到的，如果遇上NullexceptionException继续跳出执行
        /// </summary>
        public void OnSetText()
        {
            try
            {
                // Scrolling is needed only when the mask's horizontal size is smaller than the
                // text's; the copy is created on the first such call and reused afterwards.
                if (mMask && mMesh && GetObjectExtentsX(mMask) < GetObjectExtentsX(mMeshObj))
                {
                    if (mAddtionalMeshObj == null)
                    {
                        mAddtionalMeshObj = Instantiate(mMeshObj, mMeshObj.transform.position, mMeshObj.transform.rotation);
                        mAddtionalMeshObj.transform.SetParent(this.gameObject.transform);
                        mAddtionalMesh = mAddtionalMeshObj.GetComponent<TextMesh>();
                        // The copy starts one text width plus a 0.1 gap further along its own
                        // rotated x axis.
                        mAddtionalMeshObj.transform.localPosition += mAddtionalMeshObj.transform.localRotation * new Vector3(GetObjectExtentsX(mMeshObj) + 0.1f, 0f, 0f);

                        mSecondText = mAddtionalMeshObj;

                        mStartAddObjPos = mAddtionalMeshObj.transform.localPosition;
                    }
                    mAddtionalMesh.text = mMesh.text;
                    // The copy's start is recomputed from the text's start position on each call,
                    // since the copied text and therefore its width may differ from last time.
                    mStartAddObjPos = mStartPos + mAddtionalMeshObj.transform.localRotation * new Vector3(GetObjectExtentsX(mMeshObj) + 0.1f, 0f, 0f);
                    mAddtionalMeshObj.transform.localPosition = mStartAddObjPos;
                    mAddtionalMeshObj.Show(false);
                    StartAnimation();
                }
                else
                {
                    if (mAddtionalMeshObj)
                    {
                        mAddtionalMeshObj.Hide(false);
                    }
                    StopAnimation();
                }
            }
            catch (NullReferenceException ex)
            {
                // A missing component surfaces here as a NullReferenceException and is logged
                // instead of propagating.
                DordatorLog.LogError("UNITY", ex);
            }
        }

        /// <summary>
        /// 获取objt x轴方向的bound
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private float GetObjectExtentsX(GameObject obj)
        {
            //获取mask的宽度
            if (obj)
            {
                MeshRenderer mr = obj.GetComponent<MeshRenderer>();
                if (mr)
                {
                    // Length of the bounds' x and z sizes together, so text turned about the
                    // vertical axis still measures its full width; sizes 3 and 4 give 5. Returns 0
                    // without an object or renderer.
                    return Mathf.Sqrt(Mathf.Pow(mr.bounds.size.x, 2) + Mathf.Pow(mr.bounds.size.z, 2));
                }
            }
            return 0;
        }

        /// <summary>
        /// 获取objt x轴方向的bound
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private float GetObjectBoundsX(GameObject obj)
        {
            //获取mask的宽度
            if (obj)
            {
                MeshRenderer mr = obj.GetComponent<MeshRenderer>();
                if (mr)
                {
                    return mr.bounds.size.x;
                }
            }
            return 0;
        }

        private void OnAnimation()
        {
            // Speed is in units per second; at 0.2 and a 0.016 s frame both copies move 0.0032.
            float changedOffsetX = CalcAnimSpeed() * Time.deltaTime;
            MoveItem(changedOffsetX);
        }

        private float CalcAnimSpeed()
        {
            return MoveSpeed;
        }

        private void StartAnimation()
        {
            mIsAnimating = true;
        }

        private void StopAnimation()
        {
            mIsAnimating = false;
            if (mAddtionalMeshObj)
            {
                mAddtionalMeshObj.Hide(false);
            }
        }

        private void MoveItem(float deltaPos)
        {
            // mIsAnimating is set only by OnSetText after the copy exists, so both copies can be
            // moved here.
            UpdatePosition(mMeshObj, deltaPos);
            UpdatePosition(mAddtionalMeshObj, deltaPos);

        }

        private Vector3 GetMaskLeftPos(GameObject obj)
        {
            // Subtracts the full bounds size on all three axes from the mask's world position,
            // giving the reference point for the world-space test in UpdatePosition.
            return obj.transform.position - obj.GetComponent<MeshRenderer>().bounds.size;
        }

        private float GetMaskLeftPosX(GameObject obj)
        {
            // Adds the mask's half width to its local x; UpdatePosition compares a copy's far edge
            // against this.
            return obj.transform.localPosition.x + obj.GetComponent<MeshRenderer>().bounds.extents.x;
        }

        /// <summary>
        /// 移动物体
        /// </summary>
        /// <param name="item"></param>
        /// <param name="offset"></param>
        private void UpdatePosition(GameObject item, float offset)
        {
            // The offset is turned by the item's local rotation and subtracted, so the item moves
            // against its own x axis.
            Vector3 changeMovePos = item.transform.localRotation * new Vector3(offset, 0, 0);
            item.transform.localPosition -= changeMovePos;

            // A negative x in the rotated offset takes the local-space test; otherwise both edges
            // are checked in world space.
            if (changeMovePos.x < 0)
            {
                float objWidth = GetObjectExtentsX(item);
                Vector3 changeObjMovePos = item.transform.localRotation * new Vector3(objWidth, 0, 0);

                float objPos = (item.transform.localPosition + changeObjMovePos).x;
                // 前 => 后
                if (objPos > GetMaskLeftPosX(mMask) && item == mFirstText)
                {
                    // The leading copy is placed one width plus 0.1 after the trailing copy, and
                    // the roles swap.
                    item.transform.localPosition = mSecondText.transform.localPosition + item.transform.localRotation * new Vector3(objWidth * 1f + 0.1f, 0, 0);
                    mFirstText = mSecondText;
                    mSecondText = item;
                }
            }
            else
            {
                float objWidth = GetObjectBoundsX(item);
                Vector3 MaskLeftPos = GetMaskLeftPos(mMask);
                changeMovePos = item.transform.rotation * new Vector3(offset, 0, 0);
                Vector3 ItemRightPos = item.transform.position + (item.transform.rotation * new Vector3(objWidth, 0, 0));
                // A negative dot product means the point lies past the reference point on the side
                // opposite changeMovePos, the way the item is moving; both the item's position and
                // its far edge must be past it.
                float DirLeft = Vector3.Dot(item.transform.position - MaskLeftPos, changeMovePos);
                float DirRight = Vector3.Dot(ItemRightPos - MaskLeftPos, changeMovePos);
                //前 => 后
                if (DirLeft < 0 && DirRight < 0 && item == mFirstText)
                {
                    item.transform.localPosition = mSecondText.transform.localPosition + item.transform.localRotation * new Vector3(GetObjectExtentsX(item) * 1f + 0.1f, 0, 0);
                    mFirstText = mSecondText;
                    mSecondText = item;
                }
            }
        }

        public void OnFocus(object param)
        {
            Reset();
            OnSetText();
            mOnFocus = true;
            if (mAddtionalMeshObj)
            {
                mAddtionalMeshObj.Show(false);
            }
        }

        public void OnOutFocus(object param)
        {
            mOnFocus = false;
            // Leaving focus stops per-frame movement and puts both copies back at their starting
            // places.
            Reset();
        }

        public void Reset()
        {
            // Needs mMeshObj found by Initialize; the copy, if any, goes back to the start
            // OnSetText computed.
            mMeshObj.transform.localPosition = mStartPos;
            mFirstText = mMeshObj;
            mSecondText = mAddtionalMeshObj;
            if (mAddtionalMeshObj)
            {
                mAddtionalMeshObj.Hide(false);
                mAddtionalMeshObj.transform.localPosition = mStartAddObjPos;
            }
        }

        private bool ContainSpace(string str)
        {
            // True at the first space character; other whitespace is not counted.
            foreach (var s in str)
            {
                if (s == ' ')
                {
                    return true;
                }
            }
            return false;
        }
    }

}
