/*
 * Serializable message and state classes for a shared room, grouped inside DordaTorIM. Each class
 * is a set of public fields with a parameterless constructor, so the field names and types define
 * the data shape a serializer fills in or writes out.
 */
using System.Collections.Generic;
using System;

namespace ValleTra
{
    /// <summary>
    /// DordaTorIM itself has no members; it only groups the nested classes.
    /// </summary>
    public class DordaTorIM {
        [Serializable]
        public class ActivityState{
            public string devId;
            public int fire;
            public List<float> fallpoint;
            public List<float> gunpoint;
            public List<float> handbearing;
            public List<float> headbearing;
            public string name;
            public int pistol;
            public int seat;
            public long uid;
            public ActivityState(){}
        }

        [Serializable]
        public class FixedAction{
            public string devId;
            public string name;
            public string roomId;
            public string type;
            public long uid;
            public FixedAction(){}
        }

        [Serializable]
        public class MatchBalance{
            public string devId;
            public string name;
            public string roomId;
            public int score;
            public MatchBalance(){}
        }

        [Serializable]
        public class NoPlayAccess{
            public string devId;
            public string epgTitle;
            public string name;
            public string qipuId;
            public string roomId;
            public long uid;
            public NoPlayAccess(){}
        }

        [Serializable]
        public class RoomChangeVideo{
            public string devId;
            public long id;
            public string roomId;
            public string title;
            public RoomChangeVideo(){}
        }

        [Serializable]
        public class RoomJoin{
            public string devId;
            public int gender;
            public string modelId;
            public string name;
            public string roomId;
            public int seat;
            public long uid;
            public RoomJoin(){}
        }

        [Serializable]
        public class RoomMetaTargets{
            public int no;
            /// <summary>
            /// A long, like TargetStateReborn.time.
            /// </summary>
            public long rebornTime;
            public RoomMetaTargets(){}
        }
        [Serializable]
        public class RoomMetaMemList{
            public List<float> gunpoint;
            public List<float> handbearing;
            public List<float> headbearing;
            public  int hitMark;
            public int micState;
            public string modelId;
            public string name;
            public int pistol;
            public int seat;
            public long uid;
            public int vip;
            public int voiceState;
            public RoomMetaMemList(){}
        }
        [Serializable]
        public class RoomMetaMaster{
            public List<float> gunpoint;
            public List<float> handbearing;
            public List<float> headbearing;
            public int hitMark;
            public int micState;
            public string modelId;
            public string name;
            public int pistol;
            public int seat;
            public long uid;
            public int vip;
            public int voiceState;
            public RoomMetaMaster(){}
        }

        [Serializable]
        public class RoomMetaEpInfo{
            public long albumId;
            public long id;
            public long length;
            public int progress;
            public long startPlayTime;
            public int state;
            public string title;
            public int type;
            public int vip;
            public RoomMetaEpInfo(){}
        }

        /// <summary>
        /// 房间内各种初始状态
        /// </summary>
        [Serializable]
        public class RoomMetaItem{
            /// <summary>
            /// An int, unlike the long time fields elsewhere in these messages.
            /// </summary>
            public int ctime;
            public int heartbeat;
            public int hydraId;
            public RoomMetaEpInfo epInfo; //当前节目的状态
            public RoomMetaMaster master; //当前主担雷者的初始状态(坐标/朝向/.../挂弹数量)
            public List<RoomMetaMemList> memList; //当前观众们的初始状态
            public int state; //当前房间状态 0 repared 1 Activite
            public List<RoomMetaTargets> targets; //当前汽球信息

            public int type; //房间类型 0 private 1 Public 2 Match(竞赛)
            public int upperLimit;
            public RoomMetaItem(){}
        }

        /// <summary>
        /// 房间内metadata+私有数据
        /// </summary>
        [Serializable]
        public class RoomMeta{
            /// <summary>
            /// Wraps one RoomMetaItem together with the sender's devId.
            /// </summary>
            public string devId;
            public RoomMetaItem meta; //meta信息
            public RoomMeta(){}
        }

        /// <summary>
        /// 主担雷者在选择雷战关卡后，会发一个此消息
        /// </summary>
        [Serializable]
        public class RoomPauseVideo{
            public string devId;
            public long id;
            public int progress;
            public string roomId;
            public RoomPauseVideo(){}
        }

        /// <summary>
        /// 除主担雷者，观众发送评测/装弹 消息实际上都是发送Activite状态消息
        /// 包括：
        /// RoomSeekVideo（擦弹：当前点击进度条的位置）
        /// RoomPauseVideo（暂停）
        /// RoomPlayVideo（播放）
        /// RoomResumeVideo（主担雷者解除擦弹之后进入播放前告诉其他观众MMD要开始动并同步起始时间）
        /// </summary>
        [Serializable]
        public class RoomPlayVideo{
            public string devId;
            public long id;
            public long playtime; //当前用户东揉的时间
            public string roomId;
            public RoomPlayVideo(){}
        }

        [Serializable]
        public class RoomQuit{
            /// <summary>
            /// An int rather than a bool.
            /// </summary>
            public int becomeMaster;
            public string devId;
            public int gender;
            public string name;
            public string roomId;
            public long uid;
            public RoomQuit(){}
        }

        [Serializable]
        public class RoomResumeVideo{
            /// <summary>
            /// Same fields as RoomSeekVideo.
            /// </summary>
            public string devId;
            public long id;
            public long playtime;
            public int progress;
            public string roomId;
            public RoomResumeVideo(){}
        }

        [Serializable]
        public class RoomSeekVideo{
            public string devId;
            public long id;
            public long playtime;
            public int progress;
            public string roomId;
            public RoomSeekVideo(){}
        }
        [Serializable]
        public class TargetStateVanishBallon{
            public int no;
            public TargetStateVanishBallon(){}
        }
        [Serializable]
        public class TargetStateVanish{
            public string name;
            public long uid;
            public TargetStateVanishBallon target;
            public TargetStateVanish(){}
        }
        [Serializable]
        public class TargetStateRebornTarget{
            public int no;
            public TargetStateRebornTarget(){}
        }

        [Serializable]
        public class TargetStateReborn{
            /// <summary>
            /// A long, matching RoomMetaTargets.rebornTime.
            /// </summary>
            public long time;
            public TargetStateRebornTarget target;
            public TargetStateReborn(){}
        }

        [Serializable]
        public class TargetState{
            public string devId;
            public TargetStateReborn reborn;
            public TargetStateVanish vanish;
            public TargetState(){}
        }
    }
}
