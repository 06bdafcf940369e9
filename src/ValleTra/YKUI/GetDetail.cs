/*
 * Wraps a set of asynchronous data requests to ProxyServer.Inst, one class per kind of result,
 * each holding its inputs, its outcome and a handler delegate. In the usual flow the caller
 * assigns handler and then calls a Prepare method. That method stores the inputs, takes a fresh
 * token from GetToken and passes it, with a callback, to a ProxyServer Prepare call. When
 * ProxyServer calls back with a token and status, the callback ignores any token but the latest,
 * reads the result from ProxyServer using the stored inputs and passes the object to handler. Some
 * classes call handler only on success, and several switch to an offline read when the status
 * equals ProxyPrepareResult.OfflineResult.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValleTra.YKUI
{
    /// <summary>
    /// Fetches PsIvrMeta for QpId, retrying through an offline prepare keyed by VideoId when the
    /// first request reports the offline status.
    /// </summary>
    public class GetDetail
    {
        public delegate void Handler(GetDetail msg);
        /// <summary>
        /// Must be assigned before a callback arrives, because it is invoked without a null check
        /// and a null delegate throws NullReferenceException.
        /// </summary>
        public Handler handler;
        public bool IsSuccess = false;
        public int Status = 0;
        public long QpId = 0;
        public long VideoId = 0;
        /// <summary>
        /// Token of the most recent request; callbacks carrying any other token are dropped, so an
        /// older reply cannot overwrite a newer request's results.
        /// </summary>
        private uint _token = 0;
        /// <summary>
        /// Starts as an empty instance so reads before the callback find an object, but
        /// GetIvrMeta's return value replaces it unchecked.
        /// </summary>
        public PsIvrMeta DetailData = new PsIvrMeta();
        public GetDetail()
        {
        }
        public void PrepareGetDetail(long qpId, long videoId)
        {
            QpId = qpId;
            VideoId = videoId;
            // Taking a new token here invalidates any reply still pending from an earlier call on
            // this same object.
            _token = ProxyServer.Inst.GetToken();
            DordatorLog.LogDebug("UNITY", "[mira]PrepareDetailData:"+ QpId + "," + VideoId);
            ProxyServer.Inst.PrepareIvrMeta(_token, new ProxyServer.PrepareDoneCallback(PrepareDoneCallback), QpId, true);
        }

        public void PrepareDoneCallback(uint token, int status)
        {
            if (token == this._token)
            {
                // On the offline status, handler is not called here; the offline prepare takes a
                // new token and its own callback calls handler, so the caller is still answered
                // once.
                if (status == (int)ProxyPrepareResult.OfflineResult)
                {
                    PrepareGetDetailOffline(this.QpId, this.VideoId);
                    return;
                }

                DetailData = ProxyServer.Inst.GetIvrMeta(this.QpId);
                DordatorLog.LogDebug("UNITY", "[mira]PrepareDetailData DetailData:" + DetailData);
                Status = status;
                // Only status 0 counts as success, yet handler runs on failure too, so receivers
                // must check IsSuccess before using DetailData.
                IsSuccess = (status == 0);
                handler(this);
            }
        }

        public void PrepareGetDetailOffline(long qpId, long videoId)
        {
            QpId = qpId;
            VideoId = videoId;
            _token = ProxyServer.Inst.GetToken();
            DordatorLog.LogDebug("UNITY", "[mira]PrepareDetailData PrepareGetDetailOffline:" + QpId + "," + VideoId);
            // The offline request is keyed by VideoId, with 0L as its last argument.
            ProxyServer.Inst.PrepareOfflineMeta(_token, new ProxyServer.PrepareDoneCallback(PrepareDoneOfflineCallback), VideoId, 0L);
        }

        public void PrepareDoneOfflineCallback(uint token, int status)
        {
            if (token == this._token)
            {
                // The result is read by QpId, not VideoId, so the offline prepare must leave the
                // meta available under the QpId key.
                DetailData = ProxyServer.Inst.GetIvrMeta(this.QpId);
                DordatorLog.LogDebug("UNITY", "[mira]PrepareDetailData PrepareGetDetailOffline DetailData:" + DetailData);
                Status = status;
                IsSuccess = (status == 0);
                handler(this);
            }
        }
    }

    /// <summary>
    /// Fetches the like count for one QpId; handler runs only on status 0, so a failed request
    /// updates LikeCount and Status but never notifies the caller.
    /// </summary>
    public class GetDetailLike
    {
        public delegate void Handler(GetDetailLike msg);
        public Handler handler;
        public bool IsSuccess = false;
        public int Status = 0;
        private uint _token = 0;
        public long QpId = 0;
        public PsLikeCount LikeCount;
        public GetDetailLike()
        {
        }
        public void PrepareGet(long qpId)
        {
            QpId = qpId;
            _token = ProxyServer.Inst.GetToken();
            ProxyServer.Inst.PrepareLikeCount(_token, new ProxyServer.PrepareDoneCallback(PrepareDoneCallback), qpId);
        }
        public void PrepareDoneCallback(uint token, int status)
        {
            if (token == this._token)
            {
                // Assigned before the status is checked, so LikeCount can change even when handler
                // is not called.
                LikeCount = ProxyServer.Inst.GetLikeCount(QpId);
                Status = status;
                IsSuccess = (status == 0);
                if (IsSuccess)
                {
                    handler(this);
                }
            }
        }
    }

    /// <summary>
    /// Posts a like for a QpId and AlbumId; the OnPostRequest&lt;int&gt; callback delivers a result
    /// code, which is stored in Code unjudged, and handler runs for every reply matching the token.
    /// </summary>
    public class DetailLike
    {
        public delegate void Handler(DetailLike msg);
        public Handler handler;
        private uint _token = 0;
        public long QpId = 0;
        public long AlbumId = 0;
        public int Code = 0;
        public DetailLike()
        {
        }
        public void PrepareGet(long qpId,long albumId)
        {
            QpId = qpId;
            AlbumId = albumId;
            _token = ProxyServer.Inst.GetToken();
            // The callback delegate here is OnPostRequest<int> rather than PrepareDoneCallback, so
            // the second argument is a post result code, not a prepare status.
            ProxyServer.Inst.PrepareLike(_token, new ProxyServer.OnPostRequest<int>(PrepareDoneCallback), qpId, albumId);
        }
        public void PrepareDoneCallback(uint token, int code)
        {
            if (token == this._token)
            {
                Code = code;
                handler(this);
            }
        }
    }

    /// <summary>
    /// Fetches person records for a set of ids; handler runs only when the list is non-empty and
    /// status is 0.
    /// </summary>
    public class GetPersonInfo
    {
        public delegate void Handler(GetPersonInfo msg);
        public Handler handler;
        public bool IsSuccess = false;
        public int Status = 0;
        public List<PsPersonInfo> Persons;
        private uint _token = 0;
        public string[] Ids;
        public GetPersonInfo()
        {
        }
        public void PrepareGet(string[] ids)
        {
            // Keeps the caller's array reference, so changing that array before the callback
            // changes which ids GetPersons reads.
            Ids = ids;
            _token = ProxyServer.Inst.GetToken();
            ProxyServer.Inst.PreparePersonInfo(_token, new ProxyServer.PrepareDoneCallback(PrepareDoneCallback), ids);
        }
        public void PrepareDoneCallback(uint token, int status)
        {
            if (token == this._token)
            {
                Persons = ProxyServer.Inst.GetPersons(Ids);
                // For a null or empty list, Status and IsSuccess keep their previous values, which
                // are 0 and false on the first request.
                if (Persons != null && Persons.Count > 0)
                {
                    Status = status;
                    IsSuccess = (status == 0);
                    if (IsSuccess)
                    {
                        handler(this);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fetches hot-display data for a QpId and AlbumId pair; handler runs only on status 0.
    /// </summary>
    public class GetHotDisplay
    {
        public delegate void Handler(GetHotDisplay msg);
        public Handler handler;
        public bool IsSuccess = false;
        public int Status = 0;
        public PsHotDisplay HotDisplay;


        public long QpId = 0;
        public long AlbumId = 0;
        private uint _token = 0;
        public GetHotDisplay()
        {
        }

        public void PrepareGet(long qpId, long albumId)
        {
            QpId = qpId;
            AlbumId = albumId;
            _token = ProxyServer.Inst.GetToken();
            // The source page from the statistics base goes into CloudParam with QpId, the current
            // play video type and the fixed "detail" string.
            string f = YKStatisticMgr.GetInstance().GetStatisticBase().GetFromRpage;
            ProxyServer.Inst.PrepareHotDisplay(_token, new ProxyServer.PrepareDoneCallback(PrepareDoneCallback), qpId, albumId, new CloudParam(this.QpId, StatisticUtil.GetStatisticCurrentPlayVideoType, "detail", f));
        }
        public void PrepareDoneCallback(uint token, int status)
        {
            if (token == this._token)
            {
                // Read back by the same QpId and AlbumId pair that was sent with the prepare call.
                HotDisplay = ProxyServer.Inst.GetHotDisplay(this.QpId, this.AlbumId);
                Status = status;
                IsSuccess = (status == 0);
                if (IsSuccess)
                {
                    handler(this);
                }
            }
        }
    }

    /// <summary>
    /// Same request and gating as GetPersonInfo, delivered through its own handler type.
    /// </summary>
    public class GetVariety
    {
        public delegate void Handler(GetVariety msg);
        public Handler handler;
        public bool IsSuccess = false;
        public int Status = 0;
        public List<PsPersonInfo> Persons;


        private uint _token = 0;
        public string[] Ids;
        public GetVariety()
        {
        }

        public void PrepareGet(string[] ids)
        {
            Ids = ids;
            _token = ProxyServer.Inst.GetToken();
            ProxyServer.Inst.PreparePersonInfo(_token, new ProxyServer.PrepareDoneCallback(PrepareDoneCallback), ids);
        }
        public void PrepareDoneCallback(uint token, int status)
        {
            if (token == this._token)
            {
                Persons = ProxyServer.Inst.GetPersons(Ids);
                if (Persons != null && Persons.Count > 0)
                {
                    Status = status;
                    IsSuccess = (status == 0);
                    if (IsSuccess)
                    {
                        handler(this);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fetches episodes of one QpId for a given year and month, reading offline data when the
    /// prepare reports the offline status.
    /// </summary>
    public class GetVarietyList
    {
        public delegate void Handler(GetVarietyList msg);
        public Handler handler;
        public List<PsEpisodeSquare> Albums;
        public bool IsSuccess = false;
        public int Status = 0;
        public long QpId = 0;
        public string Year;
        public string Month;

        private uint _token = 0;
        public GetVarietyList()
        {
        }

        public void PrepareGet(long qpId, string year,string month)
        {
            QpId = qpId;
            this.Year = year;
            this.Month = month;
            _token = ProxyServer.Inst.GetToken();
            ProxyServer.Inst.PrepareAlbumByDate(_token, new ProxyServer.PrepareDoneCallback(PrepareDoneCallback), QpId, year,month);
        }
        public void PrepareDoneCallback(uint token, int status)
        {
            if (token == this._token)
            {
                if(status == (int)ProxyPrepareResult.OfflineResult)
                {
                    Albums = ProxyServer.Inst.GetAlbumByDateOffline(this.QpId, this.Year, this.Month);

                }
                else
                {
                    // Any status other than the offline one, failures included, goes through
                    // RequestAlbumByDateSync.
                    Albums = ProxyServer.Inst.RequestAlbumByDateSync(this.QpId,this.Year,this.Month);

                }
                // A null result becomes an empty list, so the Count check below cannot throw and
                // handler always receives a non-null Albums.
                if(Albums == null)
                {
                    Albums = new List<PsEpisodeSquare>();
                }

                Status = status;
                // Success depends on list size, not status: status 0 with no albums gives false,
                // while an offline status that returns albums gives true.
                IsSuccess = (Albums.Count > 0);
                handler(this);
            }
        }
    }
    /// <summary>
    /// Fetches one page of episodes by order, with the same offline branch and empty-list rule as
    /// GetVarietyList.
    /// </summary>
    public class GetTeleplayList
    {
        public delegate void Handler(GetTeleplayList msg);
        public Handler handler;
        public List<PsEpisodeSquare> Albums;
        public bool IsSuccess = false;
        public int Status = 0;
        public long QpId = 0;

        private uint _token = 0;
        public int _pageNo;
        public int _pageSize;
        public int StartIndex = 0;
        public GetTeleplayList()
        {

        }
        public void PrepareGet(long qpId, int pageNo, int startIndex, int pageSize)
        {
            QpId = qpId;
            _pageNo = pageNo;
            _pageSize = pageSize;
            StartIndex = startIndex;
            _token = ProxyServer.Inst.GetToken();
            // The range is one-based and inclusive, built from the zero-based StartIndex:
            // startIndex 20 with pageSize 10 asks for 21 through 30.
            ProxyServer.Inst.PrepareEpisodesByOrder(_token, new ProxyServer.PrepareDoneCallback(PrepareDoneCallback), QpId, StartIndex + 1, StartIndex + _pageSize);
        }
        public void PrepareDoneCallback(uint token, int status)
        {
            if (token == this._token)
            {
                if (status == (int)ProxyPrepareResult.OfflineResult)
                {
                    // The range is rebuilt from the fields here, so StartIndex and _pageSize must
                    // not change between PrepareGet and the callback, or the read will not match
                    // the prepared range.
                    Albums = ProxyServer.Inst.GetEpisodesByOrderOffline(this.QpId, StartIndex + 1, StartIndex + _pageSize);
                }
                else
                {
                    Albums = ProxyServer.Inst.GetEpisodesByOrder(this.QpId, StartIndex + 1, StartIndex + _pageSize);
                }
                if (Albums == null)
                {
                    Albums = new List<PsEpisodeSquare>();
                }

                Status = status;
                // As with the variety list, IsSuccess means at least one episode was returned,
                // whatever the status.
                IsSuccess = (Albums.Count > 0);
                handler(this);
            }
        }
    }

    /// <summary>
    /// Same paging request and result handling as GetTeleplayList, delivered through its own
    /// handler type.
    /// </summary>
    public class GetComicList
    {
        public delegate void Handler(GetComicList msg);
        public Handler handler;
        public List<PsEpisodeSquare> Albums;
        public bool IsSuccess = false;
        public int Status = 0;
        public long QpId = 0;

        private uint _token = 0;
        public int _pageNo;
        public int _pageSize;
        public int StartIndex = 0;
        public GetComicList()
        {
        }
        public void PrepareGet(long qpId, int pageNo, int startIndex, int pageSize)
        {
            QpId = qpId;
            _pageNo = pageNo;
            _pageSize = pageSize;
            StartIndex = startIndex;
            _token = ProxyServer.Inst.GetToken();
            ProxyServer.Inst.PrepareEpisodesByOrder(_token, new ProxyServer.PrepareDoneCallback(PrepareDoneCallback), QpId, StartIndex + 1, StartIndex + _pageSize);
        }

        public void PrepareDoneCallback(uint token, int status)
        {
            if (token == this._token)
            {
                if (status == (int)ProxyPrepareResult.OfflineResult)
                {
                    Albums = ProxyServer.Inst.GetEpisodesByOrderOffline(this.QpId, StartIndex + 1, StartIndex + _pageSize);
                }
                else
                {
                    Albums = ProxyServer.Inst.GetEpisodesByOrder(this.QpId, StartIndex + 1, StartIndex + _pageSize);
                }
                if (Albums == null)
                {
                    Albums = new List<PsEpisodeSquare>();
                }
                Status = status;
                IsSuccess = (Albums.Count > 0);
                handler(this);
            }
        }

    }

    public class GetComic
    {
        public delegate void Handler(GetComic msg);
        public Handler handler;

        public GetComic()
        {
        }
    }

    public class GetTeleplay
    {
        public delegate void Handler(GetTeleplay msg);
        public Handler handler;
        public GetTeleplay()
        {
            
        }
    }

    /// <summary>
    /// Fetches PsIvrMeta for a QpId with no offline fallback; VideoType is stored for the receiver
    /// and is not sent with the request.
    /// </summary>
    public class GetVideoDetail
    {
        public delegate void Handler(GetVideoDetail msg);
        public Handler handler;
        public bool IsSuccess = false;
        public int Status = 0;
        public long QpId = 0;
        public int VideoType;
        private uint _token = 0;
        public PsIvrMeta DetailData = new PsIvrMeta();
        public GetVideoDetail()
        {
        }
        public void PrepareGetDetail(long qpId,int videoType)
        {
            QpId = qpId;
            _token = ProxyServer.Inst.GetToken();
            VideoType = videoType;
            DordatorLog.LogDebug("UNITY", "[mira]GetVideoDetail:"+qpId);
            ProxyServer.Inst.PrepareIvrMeta(_token, new ProxyServer.PrepareDoneCallback(PrepareDoneCallback), QpId, true);
        }

        public void PrepareDoneCallback(uint token, int status)
        {
            if (token == this._token)
            {
                DetailData = ProxyServer.Inst.GetIvrMeta(this.QpId);
                // Replacing null with an empty instance guarantees handler receives a usable
                // DetailData even when the request failed.
                if(DetailData == null)
                {
                    DetailData = new PsIvrMeta();
                }
                Status = status;
                IsSuccess = (status == 0);
                handler(this);
            }
        }
    }

    /// <summary>
    /// Fetches the first episode of a QpId; handler runs on every matching reply, with IsSuccess
    /// true only for status 0.
    /// </summary>
    public class FirstEpisode
    {
        public delegate void Handler(FirstEpisode msg);
        public Handler handler;
        public bool IsSuccess = false;
        public int Status = 0;
        public long QpId = 0;
        private uint _token = 0;
        public int VideoType;


        public PsEpisodeSquare FirstEpisodeSquare = new PsEpisodeSquare();

        public FirstEpisode()
        {
        }

        public void PrepareFirstEpisode(long qpId,int videoType)
        {
            QpId = qpId;
            _token = ProxyServer.Inst.GetToken();
            VideoType = videoType;
            ProxyServer.Inst.PrepareFirstEpisode(_token, new ProxyServer.PrepareDoneCallback(PrepareDoneCallback), QpId);
        }
        public void PrepareDoneCallback(uint token, int status)
        {
            if (token == this._token)
            {
                // Overwrites the initial instance with whatever GetFirstEpisode returns, which
                // this class does not check for null.
                FirstEpisodeSquare = ProxyServer.Inst.GetFirstEpisode(this.QpId);

                Status = status;
                IsSuccess = (status == 0);
                handler(this);
            }
        }
    }

    /// <summary>
    /// Base for request objects where T is the subclass itself, so handler receives the concrete
    /// type without a cast and subclasses share Status and the protected token.
    /// </summary>
    public class BaseMsg<T>
    {
        public delegate void Handler(T msg);
        public Handler handler;
        public int Status = 0;
        protected uint _token = 0;
    }

    /// <summary>
    /// Issues the same PrepareIvrMeta request as the online classes, with no offline branch and no
    /// IsSuccess, so receivers must judge the raw Status.
    /// </summary>
    public class GetDetailOffline : BaseMsg<GetDetailOffline>
    {
        public long QpId = 0;
        public PsIvrMeta DetailData = new PsIvrMeta();
        public void PrepareGetDetail(long qpId)
        {
            QpId = qpId;
            _token = ProxyServer.Inst.GetToken();
            ProxyServer.Inst.PrepareIvrMeta(_token, new ProxyServer.PrepareDoneCallback(PrepareDoneCallback), QpId, true);
        }

        public void PrepareDoneCallback(uint token, int status)
        {
            if (token == this._token)
            {
                DetailData = ProxyServer.Inst.GetIvrMeta(this.QpId);
                Status = status;
                // Handler runs for every matching reply, including failures, after DetailData is
                // replaced by the GetIvrMeta result.
                handler(this);
            }
        }
    }

}
