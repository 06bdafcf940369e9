/*
 * Adds the user's sport tickets and remaining coupon count to the sport card. After the base
 * setup, and only for a logged-in user, it fills the SportDataTimeCard slots in order from the
 * ticket list. It then requests the coupon count and writes it to spoolText when the reply matches
 * the request token and succeeds.
 */
using System.Collections.Generic;
using UnityEngine;
using UI = UnityEngine.UI;
using Passport;
using System;

using static ValleTra.DordatorVideo;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;

namespace ValleTra.YKUI
{
    public class MyPageSportCard : MyPageSportBaseCard
    {
        [SerializeField]
        private UI.Text spoolText;
        [SerializeField]
        private UI.Text memberNoText;
        [SerializeField]
        private List<SportDataTimeCard> mSportDataTimeGroup;

        public override void Initialize(IMyPageBaseCard myPageBaseCard)
        {
            base.Initialize(myPageBaseCard);

            if (VRServiceManager.GetLoginService().IsLogin())
            {
                PassportUser user = VRServiceManager.GetLoginService().GetPassportUser();
                List<SportCardProto> ticketList = user.GetSportCardList();
                if (mSportDataTimeGroup != null)
                {
                    int j = 0;
                    // j counts filled slots separately from i because skipped tickets take no
                    // slot. With four tickets, one skipped, and two slots, the first two kept
                    // tickets fill the slots and the loop breaks.
                    for (int i = 0; i < ticketList.Count; i++)
                    {
                        if (ticketList[i].tabName == "英超")
                        {
                            continue;
                        }
                        mSportDataTimeGroup[j].InitSportDataTimeCard(ticketList[i]);
                        j++;
                        if (j >= mSportDataTimeGroup.Count)
                        {
                            break;
                        }
                    }
                    // Slots left over after the tickets run out get null, for example the third of
                    // three slots when only two tickets are kept.
                    if (j < mSportDataTimeGroup.Count)
                    {
                        for (; j < mSportDataTimeGroup.Count; j++)
                        {
                            mSportDataTimeGroup[j].InitSportDataTimeCard(null);
                        }
                    }
                }

                uint inputToken = ProxyServer.Inst.GetToken();
                VRServiceManager.GetLoginService().GetPassportUser().PrepareSportTicketCount(inputToken, string.Empty, (couponToken, couponStatus, couponCount) =>
                {
                    // A reply with another token is ignored, and a failed reply is logged and
                    // leaves the text unchanged.
                    if (inputToken == couponToken)
                    {
                        bool isSuccess = couponStatus == (int)DORDATOR.ErrorMessage.Success;
                        if (!isSuccess)
                        {
                            DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoRequest, String.Format("MyPageVrInfo Get Coupon Count fail."));
                            return;
                        }
                        if (spoolText != null)
                        {
                            spoolText.text = String.Format("剩余观赛券：{0}张", (uint)couponCount);
                        }
                    }

                });
            }
        }

        public override void Uninitialize()
        {
            base.Uninitialize();
        }
    }
}
