/*
 * Asks the login service's current user for recommendations as soon as it is constructed, passing
 * itself as the request callback. A successful reply is cut to at most ten items, picked at random
 * without repeats when more arrive, and handed to the constructor's action. A failed request, a
 * network error or a reply with no item list hands the action null instead.
 */
using static ValleTra.DordatorVideo;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace ValleTra.YKUI
{

    public class ChangeOneCtrl : LoginService.IRequestCallback
    {
        /// <summary>
        /// Receives either the shared mRecommendLists instance or null. The same list object is
        /// cleared and refilled on every success, so a receiver that keeps it will also see later
        /// replies.
        /// </summary>
        private Action<System.Object> callAction;
        private List<LanlarioRecommendItem> mRecommendLists = new List<LanlarioRecommendItem>();
        private LanlarioRequest mLanlarioRequest;

        public ChangeOneCtrl(Action<System.Object> callAction, LanlarioRequest lanlarioRequest)
        {
            this.callAction = callAction;
            this.mLanlarioRequest = lanlarioRequest;
            Init();
        }

        private void Init()
        {
            VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareRecommend(this);
        }

        /// <summary>
        /// Partial Fisher-Yates shuffle over the inclusive range: each pick swaps the chosen value
        /// to the end of the shrinking live region, so it cannot be drawn again. Example: for the
        /// range 0..4, a first pick of index 1 adds 1 and leaves the list as 0,4,2,3,1, and the
        /// next pick comes from indices 0..3. getCount must not exceed the range size.
        /// </summary>
        private List<int> GetRandomNumberList(int beginNum,int endNum,int getCount){
            List<int> tempRandomNumberList = new List<int>();
            List<int> tempList = new List<int>();
            for (int i = beginNum; i <= endNum; i++)
            {
                tempList.Add(i);
            }

            int totalCount = tempList.Count;
            int newIndex = 0;
            int lastIndex = totalCount;
            int tempValue = 0;

            for (int j = 0; j < getCount; j++)
            {
                // Random.Range with int arguments excludes the upper bound, so only indices below
                // lastIndex can be chosen.
                newIndex = UnityEngine.Random.Range(0, lastIndex);
                tempRandomNumberList.Add(tempList[newIndex]);
                if (newIndex != lastIndex - 1)
                {
                    tempValue = tempList[newIndex];
                    tempList[newIndex] = tempList[lastIndex - 1];
                    tempList[lastIndex - 1] = tempValue;
                }
                lastIndex -= 1;
            }

            return tempRandomNumberList;
        }

        public void OnSuccess(object param)
        {
            LanlarioRecommendInfo tempInfo = (LanlarioRecommendInfo)param;
            List<LanlarioRecommendItem> RecommendItems = tempInfo.items;
            mRecommendLists.Clear();
            if (RecommendItems != null)
            {
                if (RecommendItems.Count > 10)
                {
                    List<int> tempList = GetRandomNumberList(0, RecommendItems.Count - 1, 10);
                    foreach (int item in tempList)
                    {
                        mRecommendLists.Add(RecommendItems[item]);
                    }
                }
                else
                {
                    mRecommendLists.AddRange(RecommendItems);
                }
                if (mRecommendLists.Count >= 0)
                {
                    callAction(mRecommendLists);
                }
                else
                {
                    callAction(null);
                }
            }
            else
            {
                callAction(null);
            }
        }

        public void OnFailed(int ret, string msg)
        {
            callAction(null);
        }

        public void OnNetworkError() {
            callAction(null);
        }

    }
}
