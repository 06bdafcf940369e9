/*
 * Shows live-chat messages as short-lived text items over a layout supplied by a BarrageView. The
 * Add coroutine drains the shared message list. For each message it picks an origin row, sizes and
 * scales the text, and retries until IsLineVisiable and IsHavePlaceToShow accept it. It then
 * copies the placed origin into a text object taken from mBarrageCacheList, adds a frame image
 * when the sender's uid matches mUid, and hands the pair to StartAnimation, which fades them in
 * and out and then recycles or destroys them. In 360-video mode StartTrackingCamera turns the
 * layout toward the camera, and mUid is fetched on a worker thread pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using ValleTra;
using ValleTra.LiveChatDefs;
using UnityEngine;
using UnityEngine.UI;
using ValleTra.GALDELOR;

namespace ValleTra.YKUI
{
    public class BarrageWidget : YKBaseView
    {
        /// <summary>
        /// Supplies OriginList, Layout, Left, Right and FrameImage, and runs every coroutine here,
        /// so StopAllCoroutines on it in HideBarrage ends all of them.
        /// </summary>
        private BarrageView mViewer;

        private float mLeftPosition = 0f;
        private float mRightPosition = 8.31f;
        private float mFadeinTime = 0.5f;

        /// <summary>
        /// One local y per origin row, indexed by origin position in StartTrackingCamera. Its three
        /// entries match OriginList after DoShowBarrage trims six origins to three.
        /// </summary>
        private float[] mLocationY = new float[]
        {
            -1.621f,
            -2.059f,
            -2.507927f
        };

        /// <summary>
        /// Serves both as the number of pooled text objects and as the character count above which
        /// SetScale picks the smaller scale.
        /// </summary>
        private const int MAX_SIZE = 10;

        private const float MIN_SCALE = 0.0125f;
        private const float MAX_SCALE = 0.01469f;

        private ArrayList mBarrageObjList;
        private ArrayList mMsgList;
        private Coroutine mShowBarrages;
        private string mUid;

        /// <summary>
        /// When mUid is null this starts an asynchronous fetch but still returns null; the value
        /// arrives later through GetUidCallback.
        /// </summary>
        public string Uid { get
            {
                if(mUid == null)
                {
                    GetUidByThread();
                }
                return mUid;
            }
            set
            {
                mUid = value;
            }
        }

        public override string AbName
        {
            get
            {
                return "yk_barrageUFO";
            }
        }

        public override string AssetName
        {
            get { return "YKUFOBarrage"; }
        }

        /// <summary>
        /// mViewer must be assigned before InitBarrageCache, which clones from its OriginList into
        /// its Layout.
        /// </summary>
        public override void OnCreate()
        {
            viewTransform.SetParent(YKRootReference.Ins.UFOCanvasRoot);
            viewTransform.localScale = Vector3.one;

            DordatorLog.LogDebug("UNITY", "BarrageWidget.OnCreate()");

            mViewer = viewGameobject.GetComponent<BarrageView>();
            mBarrageObjList = new ArrayList();

            InitBarrageCache();
           
            mRightPosition = mViewer.Layout.GetComponent<RectTransform>().rect.width;

            GetUidByThread();
        }

    

        public override void OnShow(ViewData data)
        {
            base.OnShow(data);

            DordatorLog.LogDebug("UNITY", "BarrageWidget.OnShow()");
            
            // Missing data, or content of another type, yields null; that leaves the previous
            // message list and 360 mode in place.
            ShowBarrageParams param = data == null ? null : data.content as ShowBarrageParams;
           
            DoShowBarrage(param);
        }

        private const float IMAGE_FRAME_WIDTH = 7f;

        private ArrayList mBarrageCacheList;

        private void DoShowBarrage(ShowBarrageParams sp)
        {
            if (viewGameobject == null)
            {
                return;
            }

            viewGameobject.SetActive(true);
            
            if (sp != null)
            {
                var target = sp;
                if (target.List != null)
                {
                    // ArrayList.Synchronized wraps the caller's list rather than copying it, so
                    // messages removed in Add disappear from that list too, and each single call
                    // through the wrapper is synchronized.
                    mMsgList = ArrayList.Synchronized(target.List);
                }
                mIs360Video = target.Is360Video;
            }
            
            // Only one Add coroutine runs at a time; HideBarrage clears this handle so the next
            // show starts a new one.
            if (mShowBarrages == null)
            {
                mShowBarrages = mViewer.StartCoroutine(Add());
            }

            // In 360 mode the first three origins are destroyed once. After that the count is
            // three, so this block does not run again.
            if (mIs360Video && mViewer.OriginList.Count == 6)
            {
                for (var i = 0; i < 3; i++)
                {
                    UnityEngine.Object.Destroy((GameObject)mViewer.OriginList[i]);
                }

                mViewer.OriginList.RemoveRange(0, 3);
            }

            // Camera tracking runs only in 360 mode, and a later call with 360 mode off stops it.
            if (mTrackingCamera == null && mIs360Video)
            {
                mTrackingCamera = mViewer.StartCoroutine(StartTrackingCamera());
            }
            else if (!mIs360Video && mTrackingCamera != null)
            {
                mViewer.StopCoroutine(mTrackingCamera);
                mTrackingCamera = null;
            }
        }

        /// <summary>
        /// A Uid message sets the uid directly; YKHideUFOBarrage is accepted but does nothing.
        /// </summary>
        public override void OnMessage(UIMessageData msg)
        {
            if(msg.messageKey == MessageKey.Uid)
            {
                mUid = (string)(msg.messageContent);
                DordatorLog.LogDebug(YKDebugLogPrefix.s_UFO, "Barrage Udpate Uid=" + mUid);
            }
            else if (msg.messageKey == MessageKey.YKShowUFOBarrage)
            {
                var data = msg.messageContent as ShowBarrageParams;
                DoShowBarrage(data);
                DordatorLog.LogDebug(YKDebugLogPrefix.s_UFO, "Barrage Dow Show=" + mUid);
            }
            else if (msg.messageKey == MessageKey.YKHideUFOBarrage)
            {
            }
        }

        public override void OnKill()
        {
            DordatorLog.LogDebug("UNITY", "BarrageWidget.OnDestroy()");

            // HideBarrage still needs mViewer and both lists, so it has to run before they are
            // nulled.
            HideBarrage();
            mBarrageCacheList = null;
            mBarrageObjList = null;
            mViewer = null;

            base.OnKill();
        }

        public override void OnHide()
        {
            DordatorLog.LogDebug("UNITY", "BarrageWidget.OnHide()");

            HideBarrage();
            // Rebuilds the pool, because HideBarrage destroyed the old text objects, so the next
            // OnShow starts with fresh ones.
            InitBarrageCache();
            viewGameobject.SetActive(false);
        }

        private void HideBarrage()
        {
            // Stopping every coroutine also halts running StartAnimation calls, whose items would
            // otherwise have returned to the cache or left mBarrageObjList. That is why the live
            // items are destroyed and the list is cleared below.
            mViewer.StopAllCoroutines();
            if (mShowBarrages != null)
            {
                mShowBarrages = null;
            }
            if (mTrackingCamera != null)
            {
                mTrackingCamera = null;
            }
            if (mBarrageCacheList != null)
            {
                for (int i = mBarrageCacheList.Count - 1; i >= 0; i--)
                {
                    if (mBarrageCacheList[i] != null)
                    {
                        var text = (GameObject)mBarrageCacheList[i];
                        if (text != null)
                        {
                            UnityEngine.Object.DestroyImmediate(text);
                        }
                    }
                    mBarrageCacheList.Remove(i);
                }
            }

            if (mBarrageObjList != null)
            {
                DordatorLog.LogDebug("UNITY", "BarrageWidget.hideBarrage:mBarrageObjList.Count = " + mBarrageObjList.Count);
                for (int i = mBarrageObjList.Count - 1; i >= 0; i--)
                {
                    if (mBarrageObjList[i] != null)
                    {
                        var obj = (BarrageObj)mBarrageObjList[i];
                        if (obj.Text != null)
                        {
                            obj.Text.SetActive(false);
                            UnityEngine.Object.DestroyImmediate(obj.Text);
                        }
                        if (obj.Image != null)
                        {
                            obj.Image.SetActive(false);
                            UnityEngine.Object.DestroyImmediate(obj.Image);
                        }
                    }
                }
                mBarrageObjList.Clear();
            }
        }

        /// <summary>
        /// Clones OriginList[0] MAX_SIZE times under Layout. With no origins the pool stays empty,
        /// and Add then waits at its empty-cache loop.
        /// </summary>
        private void InitBarrageCache()
        {
            if (mBarrageCacheList == null)
            {
                mBarrageCacheList = new ArrayList();
            }
            else
            {
                mBarrageCacheList.Clear();
            }

            for (int i = 0; i < MAX_SIZE; i++)
            {
                if (mViewer.OriginList != null && mViewer.OriginList.Count > 0)
                {
                    var origin = (GameObject)mViewer.OriginList[0];
                    GameObject text = (GameObject)UnityEngine.Object.Instantiate(origin,
                        origin.transform.position, origin.transform.rotation);
                    text.transform.SetParent(mViewer.Layout.transform);
                    mBarrageCacheList.Add(text);
                }
            }
        }


        /// <summary>
        /// Runs for the widget's lifetime on mViewer. A single message can take several frames
        /// because of the yields for layout and for placement retries.
        /// </summary>
        private IEnumerator Add()
        {
            while (true)
            {
                while (mMsgList == null || mMsgList.Count == 0)
                {
                    yield return null;
                }

                DordatorLog.LogDebug("UNITY", "BarrageWidget.Add:mMsgList.Count = " + mMsgList.Count);

                // Each pass reads and removes the head of the list rather than element i; messages
                // still queued when this loop ends are taken on the next outer pass.
                for (int i = 0; i < mMsgList.Count; i++)
                {
                    GameObject imageObject = null;

                    var msg = (LiveChatReceievedMessage)mMsgList[0];
                    DordatorLog.LogDebug("UNITY", "BarrageWidget.Add:mMsgList[" + i + "] = " + JsonUtility.ToJson(msg));
                    if (msg == null)
                    {
                        mMsgList.RemoveAt(0);
                        continue;
                    }
                    var danmuText = msg.paopaoContent;
                    mMsgList.RemoveAt(0);

                    // Waits until StartAnimation returns a text object to the cache.
                    while (mBarrageCacheList.Count <= 0)
                    {
                        DordatorLog.LogDebug("UNITY", "BarrageWidget.Add:mBarrageCacheList.Count = 0");
                        yield return null;
                    }

                    GameObject originTextObject = null;

                    while (true)
                    {
                        int index = 0;
                        int minLine = 0;
                        if (!mIs360Video)
                        {
                            // Outside 360 mode, the user's own messages go only to origins 3 and
                            // above, and only when more than three origins exist. Random.Range
                            // with int bounds excludes the upper bound, so the loop body runs
                            // once.
                            if (StringUtil.IsValid(mUid) && msg.uid.ToString() == mUid && mViewer.OriginList.Count > 3)
                            {
                                minLine = 3;
                            }
                        }
                        do
                        {
                            index = UnityEngine.Random.Range(minLine, mViewer.OriginList.Count);
                        } while (index == mViewer.OriginList.Count);

                        originTextObject = (GameObject)mViewer.OriginList[index];
                        originTextObject.GetComponent<EmojiText>().text = danmuText;

                        // The text is measured a frame after it is set, and the surrounding loop
                        // tries again each frame until a row is accepted.
                        yield return null;

                        //set const height
                        float width = originTextObject.GetComponent<EmojiText>().GetEmojiTextLength();
                        float height = originTextObject.GetComponent<RectTransform>().rect.height;
                        originTextObject.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
                        // Scale must be set before the checks, since both multiply rect sizes by
                        // localScale.
                        SetScale(originTextObject, danmuText);
                       
                        //check if is can be show on screen.
                        if (IsLineVisiable(originTextObject) && IsHavePlaceToShow(originTextObject))
                        {
                            break; //find success
                        }
                        else
                        {
                            yield return null;
                        }
                    }

                    // The head of the cache is used here but removed only after the object is
                    // recorded, a few frames later.
                    GameObject textObject = (GameObject)mBarrageCacheList[0];
                    textObject.transform.SetParent(mViewer.Layout.transform);

                    yield return null;

                    textObject.transform.rotation = originTextObject.transform.rotation;
                    textObject.transform.localPosition = new Vector3(originTextObject.transform.localPosition.x, originTextObject.transform.localPosition.y, 0);
                    // The world position is assigned last, so it decides where the copy sits.
                    textObject.transform.position = new Vector3(originTextObject.transform.position.x, originTextObject.transform.position.y, originTextObject.transform.position.z);
                    textObject.GetComponent<EmojiText>().text = originTextObject.GetComponent<EmojiText>().text;

                    yield return null;

                    float width_ = textObject.GetComponent<EmojiText>().GetEmojiTextLength();
                    // The height is that of a single text line, not the origin's rect height.
                    float height_ = UiTextUtil.GetSingleLineHeight(textObject.GetComponent<EmojiText>());
                    textObject.GetComponent<RectTransform>().sizeDelta = new Vector2(width_, height_);
                    SetScale(textObject, danmuText);

                    textObject.SetActive(true);

                    if(StringUtil.IsValid(mUid))
                    {
                        if (msg.uid.ToString() == mUid)
                        {
                            imageObject = (GameObject)UnityEngine.Object.Instantiate(mViewer.FrameImage, mViewer.FrameImage.transform.position, mViewer.FrameImage.transform.rotation);
                            imageObject.transform.SetParent(mViewer.Layout.transform);

                            // The frame is sized in the text's scaled units and padded by
                            // IMAGE_FRAME_WIDTH above and below. Width gains half the padded
                            // height: width_ 200, height_ 40 and scale 0.01469 give 200*0.01469 +
                            // 54*0.01469*0.5 ≈ 3.33 wide and 54*0.01469 ≈ 0.79 high.
                            imageObject.GetComponent<RectTransform>().sizeDelta = new Vector2(width_ *
                                textObject.transform.localScale.x + (height_ + IMAGE_FRAME_WIDTH * 2)
                                * textObject.transform.localScale.y * 0.5f,
                                (height_ + 2 * IMAGE_FRAME_WIDTH) *
                                textObject.transform.localScale.y);
                            // The frame is shifted left by a quarter of the scaled padded height,
                            // about 0.20 in that example.
                            float posX = textObject.GetComponent<RectTransform>().localPosition.x -
                                (height_ + IMAGE_FRAME_WIDTH * 2) *
                                textObject.transform.localScale.y * 0.25f;
                            float posY = textObject.GetComponent<RectTransform>().localPosition.y;
                            float posZ = textObject.GetComponent<RectTransform>().localPosition.z;

                            imageObject.GetComponent<RectTransform>().localPosition = new Vector3(posX, posY, posZ);
                            // Scale is 1 because the size above is already in scaled units.
                            imageObject.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                            imageObject.SetActive(true);
                        }
                    } else
                    {
                        // With no uid yet, the fetch is started again and this message gets no
                        // frame.
                        GetUidByThread();
                    }

                    //Saved currently displayed barrage
                    BarrageObj obj = new BarrageObj();
                    obj.Text = textObject;
                    obj.Image = imageObject;

                    mBarrageObjList.Add(obj);
                    DordatorLog.LogDebug("UNITY", "BarrageWidget.Add:mBarrageObjList.Count = " + mBarrageObjList.Count);
                    // The object leaves the pool only now, after it is recorded as live.
                    mBarrageCacheList.RemoveAt(0);
                    ShowBarrage(obj);
                }
          
                yield return null;
            }
        }

        /// <summary>
        /// Texts longer than MAX_SIZE characters get MIN_SCALE: "hello" gets 0.01469, an
        /// 11-character text gets 0.0125, and null text gets the larger scale.
        /// </summary>
        private void SetScale(GameObject gameObject, string barrageText)
        {
            
            if (barrageText != null && barrageText.Length > MAX_SIZE)
            {
                gameObject.transform.localScale = new Vector3(MIN_SCALE, MIN_SCALE, MIN_SCALE);
            }
            else
            {
                gameObject.transform.localScale = new Vector3(MAX_SCALE, MAX_SCALE, MAX_SCALE);
            }
        }

        /// <summary>
        /// Returns false when any checked item is vertically closer to the candidate than twice its
        /// own scaled height. For example, a 40-high item at scale 0.0125 blocks candidates whose
        /// world y is within 1.0 of it. Only items reparented to the layout's grandparent are
        /// checked, and only StartTrackingCamera reparents them, so outside 360 mode the result is
        /// true.
        /// </summary>
        private bool IsLineVisiable(GameObject originObject)
        {
           
            DordatorLog.LogDebug("UNITY", "BarrageWidget.IsLineVisiable");

            bool result = true;

            for (int i = 0; i < mBarrageObjList.Count; i++)
            {
                GameObject textObject = ((BarrageObj)mBarrageObjList[i]).Text;
                if (textObject.transform.parent == mViewer.Layout.transform.parent.parent)
                {
                    float distanceY = originObject.transform.position.y - textObject.transform.position.y;

                    float originHeight = originObject.transform.GetComponent<RectTransform>().rect.height *
                        originObject.transform.localScale.y * 2;

                    float height = textObject.transform.GetComponent<RectTransform>().rect.height *
                                   textObject.transform.localScale.y * 2;

                    if ((distanceY < 0 && -distanceY < height) || (distanceY >= 0 && distanceY < height))
                    {
                        result = false;
                        break;
                    }
                }
            }
            DordatorLog.LogDebug("UNITY", "BarrageWidget.IsLineVisiable:result = " + result);
            return result;
        }

        /// <summary>
        /// Finds a horizontal gap on the candidate's row and, on success, moves the candidate into
        /// it. Row members are the Left and Right markers plus live items within 0.01 of its local
        /// y, sorted by x.
        /// </summary>
        private bool IsHavePlaceToShow(GameObject originObject)
        {
            DordatorLog.LogDebug("UNITY", "BarrageWidget.IsHavePlaceToShow");
            bool result = false;

            ArrayList list = new ArrayList();
            list.Add(mViewer.Left);
            list.Add(mViewer.Right);

            for (int i = 0; i < mBarrageObjList.Count; i++)
            {
                GameObject textObject = ((BarrageObj)mBarrageObjList[i]).Text;

                if (Mathf.Abs(originObject.transform.localPosition.y - textObject.transform.localPosition.y) < 0.01)
                {
                    list.Add(textObject);
                }
            }

            SortPositionX sortPositionX = new SortPositionX();
            list.Sort(sortPositionX);

            ArrayList spaceList = new ArrayList();

            for (int i = 0; i < list.Count - 1; i++)
            {
                float space = 0;
                GameObject lastObject = (GameObject)list[i];
                GameObject nextObject = (GameObject)list[i + 1];

                // An object ends at its x plus its scaled width plus 0.1, and a gap counts only if
                // the candidate fits with more than 0.1 to spare. For example, an item at 1 with
                // scaled width 2 ends at 3.1; a next object at 6 leaves 2.9; a candidate 2 wide
                // leaves 0.9, so x is drawn from [3.1, 3.9].
                float lastPosition = lastObject.transform.localPosition.x + lastObject.GetComponent<RectTransform>().rect.width * lastObject.GetComponent<RectTransform>().localScale.x+0.1f;
                space = nextObject.transform.localPosition.x - lastPosition;

                float width = originObject.GetComponent<RectTransform>().rect.width * originObject.GetComponent<RectTransform>().localScale.x;
                float containSpace = space - width;

                if (containSpace > 0.1f)
                {
                    ShowSpaceParam param = new ShowSpaceParam();
                    param.StartPositionX = lastPosition;
                    param.SpaceLength = containSpace;
                    spaceList.Add(param);
                }
            }

            if (spaceList.Count > 0)
            {
                int showIndex = 0;
                do
                {
                    showIndex = UnityEngine.Random.Range(0, spaceList.Count);
                } while (showIndex == spaceList.Count);

                ShowSpaceParam param = (ShowSpaceParam)spaceList[showIndex];
                // Ending the range 0.1 early keeps the candidate's right edge at least 0.1 before
                // the next object.
                float randomX = UnityEngine.Random.Range(param.StartPositionX, param.StartPositionX + param.SpaceLength - 0.1f);

                float y = originObject.transform.localPosition.y;
                float z = originObject.transform.localPosition.z;
                originObject.transform.localPosition = new Vector3(randomX, y, z);
                result = true;
            }
            DordatorLog.LogDebug("UNITY", "BarrageWidget.IsLineVisiable:result = " + result); 
            return result;

        }

        private void ShowBarrage(BarrageObj obj)
        {
            DordatorLog.LogDebug("UNITY", "BarrageWidget.ShowBarrage");
            mViewer.StartCoroutine(StartAnimation(obj));
        }

        /// <summary>
        /// Fades text and frame in over mFadeinTime, holds for two seconds, fades out, then frees
        /// them; both objects need a CanvasGroup.
        /// </summary>
        private IEnumerator StartAnimation(BarrageObj obj)
        {
            float processTime = 0;

            while (processTime < mFadeinTime)
            {
                obj.Text.GetComponent<CanvasGroup>().alpha = processTime / mFadeinTime;
                if (obj.Image != null) { 
                    obj.Image.GetComponent<CanvasGroup>().alpha = processTime / mFadeinTime;
                }
                
                processTime += Time.deltaTime;

                yield return null;
            }

            yield return null;
            // Alpha is set to exactly 1 here because the fade loop stops when time reaches the
            // limit, before alpha gets there.
            obj.Text.GetComponent<CanvasGroup>().alpha = 1;
            if (obj.Image != null)
            {
                obj.Image.GetComponent<CanvasGroup>().alpha = 1;
            }

            yield return new WaitForSeconds(2.0f);

            processTime = 0;

            while (processTime < mFadeinTime)
            {
                obj.Text.GetComponent<CanvasGroup>().alpha = 1 - (processTime / mFadeinTime);
                if (obj.Image != null)
                {
                    obj.Image.GetComponent<CanvasGroup>().alpha = 1 - (processTime / mFadeinTime);
                }

                processTime += Time.deltaTime;

                yield return null;
            }

            obj.Text.GetComponent<CanvasGroup>().alpha = 0;
            if (obj.Image != null)
            {
                obj.Image.GetComponent<CanvasGroup>().alpha = 0;
            }

            if (obj.Image != null)
            {
                UnityEngine.Object.Destroy(obj.Image);
            }

            // Items detached by camera tracking are destroyed; the rest return to the pool, which
            // StartTrackingCamera tops up to make up the loss.
            if (obj.Text.transform.parent == mViewer.Layout.transform.parent.parent)
            {
                UnityEngine.Object.Destroy(obj.Text);
            } else
            {
                mBarrageCacheList.Add(obj.Text);
            }

            DordatorLog.LogDebug("UNITY", "BarrageWidget.StartAnimation:mBarrageObjList.Count = " + mBarrageObjList.Count);
            // BarrageObj is a struct, so Remove matches by field equality: it drops the entry with
            // the same Text and Image.
            mBarrageObjList.Remove(obj);
        }

        private Coroutine mTrackingCamera;
        private bool mIs360Video;

        private float mLastAnglesX;
        private float mLastAnglesY;
        private float mLastAnglesZ;

        /// <summary>
        /// Runs each frame in 360 mode. When the camera's yaw changes, live items move to the
        /// layout's grandparent so they keep their world placement, and the pool is refilled to
        /// MAX_SIZE. The layout's parent then takes the camera's pitch and yaw with the layout's
        /// own z angle, and the origin rows are reset to mLocationY. The loop ends if the camera
        /// transform is null.
        /// </summary>
        private IEnumerator StartTrackingCamera()
        {
            while (true)
            {
                Transform cameraTransform = ScriptManager.GetInstance().CameraController.CameraView.MainCameraTf;
                if (cameraTransform == null)
                {
                    DordatorLog.LogError("UNITY", "StartTrackingCamera:can't find camera!");
                    break;
                }
                float anglesY = cameraTransform.eulerAngles.y;
                float anglesX = cameraTransform.eulerAngles.x;
                float anglesZ = mViewer.Layout.transform.eulerAngles.z;
                Quaternion qua = Quaternion.identity;
                qua.eulerAngles = new Vector3(anglesX, anglesY, anglesZ);
                // Only a yaw change triggers this; a pitch change alone leaves the layout as it
                // is.
                if (mLastAnglesY != anglesY)
                {
                    mLastAnglesY = anglesY;

                    for (int i = 0; i < mBarrageObjList.Count; i++)
                    {
                        BarrageObj obj = (BarrageObj)mBarrageObjList[i];
                        if (obj.Image != null)
                        {
                            obj.Image.transform.SetParent(mViewer.Layout.transform.parent.parent);
                        }
                        if (obj.Text != null)
                        {
                            obj.Text.transform.SetParent(mViewer.Layout.transform.parent.parent);
                        }
                        DordatorLog.LogDebug("UNITY", "BarrageWidget.StartTrackingCamera:mBarrageObjList.Count = " + mBarrageObjList.Count);
                    }
                    for (int i = mBarrageCacheList.Count; i < MAX_SIZE; i++)
                    {
                        if (mViewer.OriginList != null && mViewer.OriginList.Count > 0)
                        {
                            var origin = (GameObject)mViewer.OriginList[0];
                            GameObject text = (GameObject)UnityEngine.Object.Instantiate(origin,
                                origin.transform.position, origin.transform.rotation);
                            text.transform.SetParent(mViewer.Layout.transform);
                            mBarrageCacheList.Add(text);
                        }
                    }

                    mViewer.Layout.transform.parent.rotation = qua;

                    for (int i = 0; i < mViewer.OriginList.Count; i++)
                    {
                        GameObject origin = (GameObject)mViewer.OriginList[i];
                        // Keeps x, restores the row's y and zeroes z; i has to stay within the
                        // three entries of mLocationY.
                        origin.transform.localPosition = new Vector3(origin.transform.localPosition.x, mLocationY[i], 0);
                    }
                }
                yield return null;
            }
        }

        private void GetUidByThread()
        {
            DordatorLog.LogDebug("UNITY", "BarrageWidget.GetUidByThread()");

            // Without a login no fetch is queued, and mUid keeps its current value.
            if(VRServiceManager.GetLoginService().GetLoginType() == LoginService.LoginType.None)
            {
                DordatorLog.LogDebug("UNITY", "BarrageWidget.GetUidByThread:用户未登录！ ");
                return;
            }

            // GetUid runs as a task on the TVAPI pool, and its return value reaches GetUidCallback
            // as param.
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(
                ThreadPoolType.
                TVAPI,
                new VRThreadPool.UserTask(GetUid),
                GetUidCallback,
                "",
                null);
        }

        private System.Object GetUid(System.Object param)
        {
            DordatorLog.LogDebug("UNITY", "BarrageWidget.GetUid:param = " + JsonUtility.ToJson(param));
            Passport.PassportUser user = VRServiceManager.GetLoginService().GetPassportUser();
            return user.GetUserUid();
        }

        /// <summary>
        /// Takes whatever GetUid returned, cast to string; the task status is not checked.
        /// </summary>
        private void GetUidCallback(VRThreadPool.ClientHandle ch, VRThreadPool.TaskStatus tt, System.Object param)
        {
            mUid = (string)param;
            DordatorLog.LogDebug("UNITY", "BarrageWidget.GetUidCallback:"+mUid);
        }

        /// <summary>
        /// Orders GameObjects by local x, ascending, for IsHavePlaceToShow.
        /// </summary>
        class SortPositionX : IComparer
        {
            int IComparer.Compare(System.Object a, System.Object b)
            {
                float d = ((GameObject)a).transform.localPosition.x - ((GameObject)b).transform.localPosition.x;
                if (d > 0) return 1;
                if (d == 0) return 0;
                return -1;
            }
        }


        /// <summary>
        /// Copies of this struct refer to the same two GameObjects; Image is null for messages not
        /// sent by the user.
        /// </summary>
        private struct BarrageObj
        {
            public GameObject Text;
            public GameObject Image;
        }

        /// <summary>
        /// A free stretch on a row: the start x and the room left over after the candidate's width.
        /// </summary>
        private struct ShowSpaceParam
        {
            public float StartPositionX;
            public float SpaceLength;
        }
    }
}
