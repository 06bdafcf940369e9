/*
 * Play data for a live chat room. It answers every VIP, sport, 3D and entitlement query with a
 * fixed value, so these rooms are always Free and never need an auth check. Callers set the room
 * id, user id, stream URL, platform code and pay mark through plain properties that store and
 * return the value as given.
 */
using UnityEngine;
using ValleTra.VideoModule;
using brariVio.Tools;
using brariVio;

namespace ValleTra.VideoModule
{
    /*
    *奇秀直播
    */
    public class LiveChatVideoData : VideoPlayBaseData
    {
        /// <summary>
        /// Plain storage with no validation; stays 0 until a caller assigns LanlaRioRoomId, because
        /// nothing in this class sets it otherwise.
        /// </summary>
        private uint mLanlaRioRoomId;
        private ulong mUserId;
        private string mLanlarioUrl;
        private string mPayMark;

        /// <summary>
        /// Starts at -1 so a reader can tell an unset platform from a reported 0 or 1;
        /// LanlaRioPlatform writes and reads it with no range check.
        /// </summary>
        private int qxLive_platform = -1;//-1： 没有返回  0： 自家app   1：第三方app

        public LiveChatVideoData()
        {
            
        }

        public override DordatorPlayType GetDordatorPlayType
        {
            get
            {
                return DordatorPlayType.LiveChat;
            }
        }

        public override bool IsSport
        {
            get
            {
                return false;
            }
        }

        public override AuthVideoVipType GetAuthVideoVipType
        {
            get
            {
                // Free here makes the base IsNeedCheckAuthVideo false for every live chat room, so
                // no entitlement check is triggered.
                return AuthVideoVipType.Free;//奇秀直播没有VIP
            }
        }

        public override bool IsVodOrPkg
        {
            get
            {
                return false;
            }
        }

        public override bool IsVod
        {
            get
            {
                return false;
            }
        }
        public override bool IsVip
        {
            get
            {
                return false;
            }
        }
        public override bool IsPkg
        {
            get
            {
                return false;
            }
        }
        public override bool IsCoupon
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// No 3D variant is reported for live chat, so the value is always 0 whatever the stream
        /// is.
        /// </summary>
        public override int typeOf3D
        {
            get
            {
                return 0;
            }
        }
        public override SubVideoManagerType VideoManagerType
        {
            get
            {
                // This overrides the base getter without calling it, so EnterVideoForceManagerType
                // has no effect on Lanlario rooms.
                return SubVideoManagerType.Lanlario;
            }
        }
        public uint LanlaRioRoomId
        {
            set
            {
                mLanlaRioRoomId = value;
            }
            get
            {
                return mLanlaRioRoomId;
            }
        }
        public ulong UserId
        {
            set
            {
                mUserId = value;
            }
            get
            {
                return mUserId;
            }
        }
        public string LanlaRioUrl
        {
            set
            {
                mLanlarioUrl = value;
            }
            get
            {
                return mLanlarioUrl;
            }
        }

        public int LanlaRioPlatform
        {
            set
            {
                qxLive_platform = value;
            }
            get
            {
                return qxLive_platform;
            }
        }

        /// <summary>
        /// Stored as given; it stays null until a caller sets it, because string fields default to
        /// null.
        /// </summary>
        public string PayMark
        {
            set
            {
                mPayMark = value;
            }
            get
            {
                return mPayMark;
            }
        }
    }
}
