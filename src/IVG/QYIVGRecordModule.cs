/*
 * Fetches saved progress for an interactive video. The last playback point comes from the login
 * service's interactive user, and BlackCat-mode history comes from the proxy server. Both report
 * status 1 with null data at once when no index file data is given.
 */
using System;
using ValleTra;
using static ValleTra.DordatorVideo;

namespace IVG
{
    public class QYIVGRecordModule : IVGModuleInterface
    {
        public QYIVGRecordModule()
        {
            
        }
        public void ShutDown()
        {

        }

        /// <summary>
        /// Reports status 0 with the record on success and 1 with null otherwise, always passing
        /// back requestToken so the caller can match the reply to its request.
        /// </summary>
        public  void PrepareLastPointRecord(Protocol.IXVAFENProtocolIndexFileData fileData,uint requestToken,System.Action<uint, int, InteractiveLastPointInfoProto> callBack)
        {
            if (fileData == null) 
            {
                callBack(requestToken, 1, null);
                return;
            }
            string filename = fileData.GetFileName;
            string version = fileData.GetFileVersion;
            string vid = fileData.GetMainVideoId;
            string versionexp = fileData.GetProtocolVersion;
            VRServiceManager.GetLoginService().GetInteractiveUser().PrepareLastPointEx(requestToken,vid, filename, version, versionexp, delegate(uint token, int status,object retData)
            {
                // Replies carrying a different token are ignored, so callBack is not called for
                // them.
                if (token == requestToken) 
                {
                    if (status == 0)
                    {
                        // Because of the 'as' cast, a retData of another type still gives status
                        // 0, but with a null record.
                        InteractiveLastPointInfoProto record = retData as InteractiveLastPointInfoProto;
                        callBack(requestToken, 0, record);
                    }
                    else
                    {
                        callBack(requestToken, 1, null);
                    }
                }
            });
        }

        public void PrepareBlackCatRecord(Protocol.IXVAFENProtocolIndexFileData fileData,uint requestToken,ProxyServer.PrepareDoneCallbackWithParam callBack)
        {
            if (fileData == null)
            {
                callBack(requestToken, 1, null);
                return;
            }
            // The main video id must parse as a long, or long.Parse throws before any request is
            // made.
            long vid = long.Parse(fileData.GetMainVideoId);
            ProxyServer.Inst.PrepareVRRecordHistory(requestToken, vid, callBack);
        }
    }
}
