/*
 * Data side of the second-level select pages, wrapping three asynchronous proxy-server requests:
 * topic playlists, entrance pages and entrance cards. Each request stores its parameters and
 * callbacks in fields, takes a fresh token from ProxyServer and starts the fetch; the reply
 * handler compares its token with the stored one, so only the latest request of each kind reaches
 * a callback. On success the handlers read results from ProxyServer's cache using the stored
 * parameters. The kinds keep separate tokens and callbacks and can be in flight together, but a
 * new request of one kind replaces the callbacks of the previous one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValleTra.YKUI
{
	/// <summary>
    /// 二级界面数据逻辑
    /// </summary>
	public class YKSecondSelectFilmPageData: YkBasePageData
    {

        /// <summary>
        /// Success callback of the latest topic playlist request.
        /// </summary>
        private OnTopicDataDone _onTopicDataDone;
        /// <summary>
        /// 请求数据失败的回调
        /// </summary>
        private IntVoidCallBack _onTopicDataError;

        private OnEntrancePageDone _onEntrancePageDone;
        /// <summary>
        /// 请求数据失败的回调
        /// </summary>
        private IntVoidCallBack _onEntrancePageError;

        /// <summary>
        /// 加载入口卡片回调
        /// </summary>
        private IntVoidCallBack _onEntranceSquareDone;

        private IntVoidCallBack _onEntranceSquareError;
        /// <summary>
        /// 请求的ID
        /// </summary>
        private long _requestId = 0;

        /// <summary>
        /// Token of the latest playlist request; replies carrying any other token are dropped.
        /// </summary>
        private uint _getGetPlayListToken;
        private int _getGetPlayListStartIndex;
        private int _getGetPlayListStartCount;

        /// <summary>
        /// Token of the latest RequestEntranceInfo call. An entrance page reply is matched against it.
        /// </summary>
        private uint _entranceToken;

        private long _entranceRequestId;

        /// <summary>
        /// Token of the latest entrance card request, kept apart from _entranceToken.
        /// </summary>
        private uint _entranceCardToken;

        private int _entranceCardId;

        private int _entranceIndex;

        private int _entranceCount;
        /// <summary>
        /// 请求Topic列表
        /// </summary>
        /// <param name="topicQpId"></param>
        /// <param name="startIndex">开始Top</param>
        /// <param name="count"> topic内容长度</param>
        public void RequestTopicData(long topicQpId, int startIndex, int count,OnTopicDataDone dataDone, IntVoidCallBack dataError)
        {
            // The reply reads these fields back, so they must stay unchanged until it arrives.
            // _requestId is only written here.
            this._requestId = topicQpId;
            this._getGetPlayListStartIndex = startIndex;
            this._getGetPlayListStartCount = count;
            this._onTopicDataDone = dataDone;
            this._onTopicDataError = dataError;
            this.BeginGetPlayList();
        }
        /// <summary>
        /// 请求数据
        /// </summary>
        private void BeginGetPlayList()
        {
            this._getGetPlayListToken = ProxyServer.Inst.GetToken();
            // Passes PreparePlaylistDown as the reply handler, together with the stored id, start
            // index and count.
            ProxyServer.Inst.PreparePlaylist(this._getGetPlayListToken, this.PreparePlaylistDown, this._requestId,this._getGetPlayListStartIndex,this._getGetPlayListStartCount);
        }
        /// <summary>
        ///  缓存数据请求结果
        /// </summary>
        /// <param name="token"></param>
        /// <param name="errorCode"></param>
        private void PreparePlaylistDown(uint token, int errorCode)
        {
            if (this._getGetPlayListToken == token)
            {
                // Error codes 0 and 5 both take the success path.
                if (errorCode == 0 || errorCode == 5)//数据为空时，也认为请求成功
                {
                    // Reads the requested slice from the proxy's cache with the parameters stored
                    // at request time.
                    List<PsPlayListSquare> psPage = ProxyServer.Inst.GetPlayListSquareList(this._requestId,this._getGetPlayListStartIndex, this._getGetPlayListStartCount);
                    if (this._onTopicDataDone != null)
                    {
                        // The first argument is the requested count, not psPage.Count.
                        this._onTopicDataDone(this._getGetPlayListStartCount, psPage);
                    }
                }
                else
                {
                    if (this._onTopicDataError != null)
                    {
                        // Any other code goes to the error callback, which receives the code
                        // itself.
                        this._onTopicDataError(errorCode);
                    }
                }
            }
        }
        /// <summary>
        /// 获取已经缓存的数据的长度
        /// </summary>
        /// <param name="qipuId"></param>
        /// <returns></returns>
        public int GetCachePlayListSquareCount(long qipuId)
        {
            PsPlaylist psPlaylist = ProxyServer.Inst.GetPlaylist(qipuId);
            if (psPlaylist != null)
            {
                // Counts the elements already cached for that id; 0 when nothing is cached.
                return psPlaylist.ElementCount();
            }
            return 0;
        }
        /// <summary>
        /// 请求入口卡片对应的界面内容
        /// </summary>
        /// <param name="entityID"></param>
        public void RequestEntranceInfo(long entityID,OnEntrancePageDone dataDone, IntVoidCallBack dataError)
        {
            this._entranceRequestId = entityID;
            this._onEntrancePageDone = dataDone;
            this._onEntrancePageError = dataError;
            // A new token is taken before PrepareEntrancePage runs, so a reply to an earlier
            // entrance request no longer matches.
            this._entranceToken = ProxyServer.Inst.GetToken();

            ProxyServer.Inst.PrepareEntrancePage(this._entranceToken,this.OnEntranceDataDown, (int)this._entranceRequestId);
        }
        /// <summary>
        /// 入口界面数据请求结果
        /// </summary>
        /// <param name="token"></param>
        /// <param name="errorCode"></param>
        private void OnEntranceDataDown(uint token, int errorCode)
        {
            if (this._entranceToken == token)
            {
                // Unlike the playlist and card handlers, only 0 counts as success here.
                if (errorCode == 0)
                {
                    // Reads the page from the proxy's cache using the id stored at request time.
                    PsPage psPage = ProxyServer.Inst.GetEntrancePage((int)this._entranceRequestId);
                    if (this._onEntrancePageDone != null)
                    {
                        this._onEntrancePageDone(psPage);
                    }
                }
                else
                {
                    if (this._onEntrancePageError != null)
                    {
                        this._onEntrancePageError(errorCode);
                    }
                }
            }
        }
        /// <summary>
        /// 获取入口的 卡片内容
        /// </summary>
        /// <param name="cardId"></param>
        public void GetEntranceCardSquare(int cardId, int index,int count, IntVoidCallBack successCall,IntVoidCallBack failCall)
        {
            // Uses its own token, so a pending RequestEntranceInfo reply still matches.
            this._entranceCardToken = ProxyServer.Inst.GetToken();
            this._entranceCardId = cardId;
            this._entranceIndex = index;
            this._entranceCount = count;
            this._onEntranceSquareDone = successCall;
            this._onEntranceSquareError = failCall;
            
            ProxyServer.Inst.PrepareEntranceCard(this._entranceCardToken, this.PrepareEntranceCardDone, cardId, index, count);
        }

        /// <summary>
        /// 入口卡片消息回调
        /// </summary>
        /// <param name="token"></param>
        /// <param name="errorCode"></param>
        private void PrepareEntranceCardDone(uint token, int errorCode)
        {
            // A reply to an older card request calls neither callback.
            if (this._entranceCardToken != token)
            {
                return;
            }
            if (errorCode == 0 || errorCode == 5)
            {
                // On success the callback receives the card id, not the error code.
                this._onEntranceSquareDone?.Invoke(_entranceCardId);
            }
            else
            {
                this._onEntranceSquareError?.Invoke(errorCode);
            }
        }
    }
}
