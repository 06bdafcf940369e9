/*
 * In release mode, turns a forced-play entry from the debug config into a SquareInterface. The
 * entry's value is split on '|', and only the first piece is parsed as a long id, which goes to
 * the factory in YKDebugDataDefine. The method returns null when not in release mode, when
 * YKDebugerConfig has not loaded its file, when the key is missing, or when the first piece does
 * not parse. YKDebugerConfig.Init must therefore have run first.
 */
using LitJson;
using ValleTra.YKUI;
using System;
using UnityEngine;

namespace ValleTra.Debuger
{
    public class YKDebugCenter
    {

        ///
        /// 发布环境下设置强制播放集的接口集中在这一处进行处理
        ///
        public static SquareInterface GetReleaseDebugForceSquare()
        {
            if (!DORDATORReleaseMode.Ins.IsRelease)
            {
                return null;
            }
            SquareInterface ret = null;


            //首先判断QPId是否出现了播放变动
            if (YKDebugerConfig.GetInstance().HasInit() && YKDebugerConfig.GetInstance().GetDebugKey(DebugKey.DEBUG_PLAY_QPIDS))
            {
                string debugQpId = YKDebugerConfig.GetInstance().GetDebugValue(DebugKey.DEBUG_PLAY_QPIDS);
                // Example: "123|456" gives ["123","456"], so 123 is used. A value of "|" gives no
                // pieces, and the method returns null.
                string[] splits = debugQpId.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                if (splits.Length > 0)
                {
                    long qpId = 0;
                    var check = long.TryParse(splits[0], out qpId);
                    if (check)
                    {
                        ret = YKDebugDataDefine.ModifyInterface(qpId);
                    }
                }
            }

            return ret;
        }
    }


    /// <summary>
    /// 这个类用于构造调试环境下方便模拟的播放数据
    /// </summary>
    public class YKDebugDataDefine
    {
        ///
        /// 当前正式环境只允许修改QPId
        /// 
        ///
        public static SquareInterface ModifyInterface(long qpId)
        {
            // The id is passed through unchanged, and the factory's result is returned as it is.
            return ForcePlaySquareInterfaceWithQpId.GenerateForceInterfaceWithQpId(qpId);
        }

    }
}
