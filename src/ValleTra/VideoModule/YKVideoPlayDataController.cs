/*
 * Turns a video request into play data and publishes it, together with a status, as the
 * prepareVideoPlayDataComplete message. Offline requests copy the download request's fields, take
 * a start position from local history, may hand over to another downloaded task, and then wait for
 * offline meta. Online requests go through PrepareVideoPlayModel. It picks a path by the square's
 * kind and chains asynchronous ProxyServer meta and history calls. Each of those calls takes a
 * fresh token and drops callbacks whose token differs. Every finished path, errors included, ends
 * in OnGetVideoPlayDataCallBack, which is the only place the message is sent.
 */
using System;
using ValleTra.YKUI;
using ValleTra.Debuger;

//video play data controller
namespace ValleTra.VideoModule{
/// <summary>
/// Video play data controller.与播放策略考虑到范围性分离
/// </summary>
   public class YKVideoPlayDataController
    {
        public YKVideoPlayDataController()
        {
        }
      
        private int testindex = 0;
        #region offline video data

        /// <summary>
        /// Prepare the off line video play data.
        /// </summary>
        /// <param name="orp">Orp.</param>
        public void PrepareOffLineVideoPlayData(OffLineVideoRequest orp)
        {
            // This one result object is captured by the meta callback below, so its status is only
            // final when that callback runs.
            GetRequestResult _requestModelResult = new GetRequestResult();
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, "PrepareOffLineVideoPlayData() Start");
            OffLineVideoData _offLineVideoData = new OffLineVideoData();
            //prepare video data
            _offLineVideoData.SubjectName = orp.mExtraData == null ? string.Empty : orp.mExtraData.subjectName;
            // When mExtraData is null, each extra-derived field gets a default: empty subject
            // name, subject id 0, source UnKnown and autoplay None.
            _offLineVideoData.SubjectQpId = orp.mExtraData == null ? 0 : orp.mExtraData.subjectQpId;
            _offLineVideoData.mFilePath = orp.mFilePath;
            _offLineVideoData.mAlbumId = orp.mAlbumId;
            _offLineVideoData.mTvId = orp.mTvId;
            _offLineVideoData.mSdkVideoType = orp.mSdkVideoType;
            _offLineVideoData.mCalculateVideo3Dtype = orp.mVideo3Dtype;
            _offLineVideoData.mPanoramaType = orp.mPanoramaType;
            _offLineVideoData.videoMarkFlag = orp.posterMarkFlag;
            _offLineVideoData.mStreamDefinition = orp.mStreamDefinition;
            _offLineVideoData.mStreamCodecType = orp.mCodecType;
            _offLineVideoData.mAudioType = orp.mAuidoType;
            _offLineVideoData.mCtrlType = orp.mCtrlType;
            _offLineVideoData._3dInfo = orp._3dInfo;//vr3dformat
            _offLineVideoData.mChnId = orp.mChnId;
            _offLineVideoData.mVipType = orp.mVipType;
            _offLineVideoData.mRenderType = orp.mRenderType;
            // The source and autoplay values are converted through their integer values, so the
            // request's enums and the target enums must share the same numbering.
            _offLineVideoData.VideoWhereSource = orp.mExtraData == null?VideoWhereSourceType.UnKnown:(VideoWhereSourceType)(int)orp.mExtraData.mSourceType;
            _offLineVideoData.VideoAutoPlayType = orp.mExtraData == null?AutoPlayType.None:(AutoPlayType)(int)orp.mExtraData.mAutoPlayType;
            _offLineVideoData.mIsVod = orp.mIsVod;
            _offLineVideoData.mIsVip = orp.mIsVip;
            _offLineVideoData.mIsPkg = orp.mIsPkg;
            _offLineVideoData.mIsCoupon = orp.mIsCoupon;
            _requestModelResult.data = _offLineVideoData;
            // History is keyed by tvId unless album-history checking is on. In that case the key
            // is the album id whenever the two differ, for example tvId 501 with albumId 900 gives
            // key 900.
            long _playHistoryQpId = _offLineVideoData.mTvId;
            if(orp.mExtraData!=null&&orp.mExtraData.needCheckAlbumHistory)
                _playHistoryQpId = _offLineVideoData.mTvId == _offLineVideoData.mAlbumId? _offLineVideoData.mTvId : _offLineVideoData.mAlbumId;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, string.Format( "PrepareOffLineVideoPlayData() CheckHistoryQpId={0},VideoWhereSource={1},AlbumId={2},TvId={3}",
                _playHistoryQpId,_offLineVideoData.VideoWhereSource,_offLineVideoData.mAlbumId,_offLineVideoData.mTvId));
            // -1 is the start position used whenever no usable history applies, and it is passed
            // unchanged to GetOffLineDataDone.
            int startPosition = -1;
            // This lookup reads local history synchronously, before any token is taken, so the
            // start position is known before the meta request starts.
            PsHistorySquare _history = ProxyServer.Inst.GetRecordHistoryById(_playHistoryQpId);
            if(_history!=null)
            {
                //获得历史记录
                startPosition = _history.PlayTimeMs();
                // With album-history checking on, the history found under the album key may belong
                // to a different episode than the one requested.
                if(orp.mExtraData != null && orp.mExtraData.needCheckAlbumHistory)
                {
                    //记录不符 且 现在不是 通过选集->来自专辑 点击不符合 试切换到从专辑申请过来的的播放信息
                    if(_history.QipuId()!=_offLineVideoData.mTvId)
                    {
                        // Looks for a downloaded task in the same album for the episode the
                        // history points to.
                        VideoDownloadService.VideoDownloadTaskInfo _newTaskInfo = YKVideoPlayBoot.Ins.CheckIfHaveOffLine(orp.mAlbumId, _history.QipuId());
                        if(_newTaskInfo!=null)
                        {
                            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, string.Format("PrepareOffLineVideoPlayData() FromAlbum History TvId != Current TvId Need to Switch TaskInfo"));
                            YKVideoPlayBoot.Ins.TryPlayOffLineVideo(_newTaskInfo, orp.mExtraData);
                            return;//切换播放端时候不会再发送 PrepareVideo事件，为避免事件重复，此处return
                        }
                        else
                        {
                            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, string.Format("PrepareOffLineVideoPlayData() FromAlbum History TvId != Current TvId Can't find TaskInfo"));
                            // The history belongs to an episode that is not downloaded, so its
                            // position does not fit the current video and playback starts without
                            // a position.
                            startPosition = -1;
                        }
                    }
                    else
                    {
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, string.Format("PrepareOffLineVideoPlayData() FromAlbum History TvId == Current TvId Needn't to Switch TaskInfo"));
                    }
                }
            }
            else
            {
                // No history record means playback starts without a stored position.
                startPosition = -1;
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, string.Format("PrepareOffLineVideoPlayData() Get Local history GetRecordHistoryById() Has No History CheckHistoryQpId={0}", _playHistoryQpId));
            }

            
            //need to get "Offline meta" information with token
            _requestModelResult.status = 0; //prepare result
            //generate token
            uint _token = ProxyServer.Inst.GetToken();
            //generate token
            _token = ProxyServer.Inst.GetToken();
            //instance data
            ProxyServer.Inst.PrepareOfflineMeta(_token, (uint offLineToken, int offLineStatus) => 
                {
                    // Only the callback carrying this request's token is handled; any other token
                    // is ignored and nothing is sent for it.
                    if(_token == offLineToken)
                    {
                        // A failed offline meta call still passes the filled OffLineVideoData and
                        // the start position on, but with GetDetailError as the status.
                        if(offLineStatus != 0)
                        {
                            //get off line failure
                            _requestModelResult.status = (int)PrepareVideoInfoStatus.GetDetailError;
                            // Failure reuses the same completion path as success, so the message
                            // is sent exactly once either way.
                            GetOffLineDataDone(_requestModelResult,startPosition);
                        }
                        else
                        {
                            //get the album meta
                            _offLineVideoData.mAlbumMeta = ProxyServer.Inst.GetIvrMeta(_offLineVideoData.mAlbumId);
                            //get the episode meta
                            _offLineVideoData.mEpisodeData = null;
                            // The episode entry is only looked up when tvId and albumId differ;
                            // when they are equal, mEpisodeData stays null.
                            if(_offLineVideoData.mAlbumId != _offLineVideoData.mTvId)
                            {
                                _offLineVideoData.mEpisodeData = ProxyServer.Inst.GetEpisodeByQpId(_offLineVideoData.mAlbumId, _offLineVideoData.mTvId);
                            }
                            // Album meta is read from ProxyServer's store after the offline meta
                            // preparation reported status 0.
                            GetOffLineDataDone(_requestModelResult,startPosition);
                        }
                    }
                }, _offLineVideoData.mTvId, _offLineVideoData.mAlbumId
            );
        }
        /// <summary>
        /// Gets the off line data done.
        /// </summary>
        /// <param name="result">Result.</param>
        private void GetOffLineDataDone(GetRequestResult result,int startPosition)
        {
            // Casting the status to PrepareVideoInfoStatus in the log shows its name rather than
            // its number.
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, string.Format("PrepareOffLineVideoPlayData() result={0} Prepare to Find History,startPosition={1}", (PrepareVideoInfoStatus)result.status,startPosition));
            // Data was set to the OffLineVideoData before the meta request, and the failure branch
            // does not clear it, so the cast finds it on both paths.
            OffLineVideoData _offLineVideoData = result.data as OffLineVideoData;
            // The start position is written only here, after meta preparation, so a record found
            // earlier is not applied before the request completes.
            _offLineVideoData.StartVideoTime = startPosition;
            // Forwards to the shared callback, which logs the status and publishes the message.
            OnGetVideoPlayDataCallBack(result);
        }
        #endregion
        #region online video data
        /// <summary>
        /// Prepare the video play data
        /// </summary>
        /// <param name="rp"></param>
        public void PrepareVideoPlayData(CommonVideoRequest rp)
        {
            // When the debug center returns a forced square, it replaces the request's square, so
            // whatever was asked for, the forced square is the one prepared.
            var _debugSquare = ValleTra.Debuger.YKDebugCenter.GetReleaseDebugForceSquare();
            long[] _dugqps = new long[]
            {
                3600072400,
                3483525200,
                3351961800,
                6251957400,
                6251935600,
                9826941700
            };
            testindex++;
            if(testindex>=_dugqps.Length)
                testindex = 0;
            if(_debugSquare!=null)
            {
               DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, string.Format("PrepareVideoPlayData() DebugPlay Request={0}", rp.GetRequestString()));
                rp.mSquare = _debugSquare;
            }
            // A null request is only logged; no completion message is sent for it.
            if(rp!=null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoDebug, string.Format("PrepareVideoPlayData() Request={0}", rp.GetRequestString()), true);
                // OnGetVideoPlayDataCallBack is the completion handed to the model builder, so
                // every success path publishes through it.
                PrepareVideoPlayModel(rp,OnGetVideoPlayDataCallBack);
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoDebug, "PrepareVideoPlayData() Request Is Null");
            }
        }

        /// <summary>
        /// Raises the get video play data call back event.
        /// </summary>
        /// <param name="result">Result.</param>
        private void OnGetVideoPlayDataCallBack(GetRequestResult result)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, "OnGetVideoPlayDataCallBack() Called");
            // A null result is logged as fatal, but it still reaches the message send below.
            if(result!=null)
            {
                // The int status is read as PrepareVideoInfoStatus; only OK counts as success
                // here.
                PrepareVideoInfoStatus _status = (PrepareVideoInfoStatus)result.status;
                if(_status == PrepareVideoInfoStatus.OK)
                {
                    VideoPlayBaseData _resultData = result.data as VideoPlayBaseData;
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, "OnGetVideoPlayDataCallBack() Success");
                }
                else
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoDebug, "OnGetVideoPlayDataCallBack() Get Video Data Error");
                }
            }
            else
            {
                //normally not here
                DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoDebug, "OnGetVideoPlayDataCallBack() Fatal Error RequestResult=Null");
            }
            // Sent unconditionally, with failed or null results included, so subscribers have to
            // check status and data themselves.
            VRServiceManager.GetMessageService().SendMessage(YKVideoPlayBoot.prepareVideoPlayDataComplete,result);
        }

		//reqeust history
		private void RequestHistory(long qpId,bool alwaysRet,Action<PsPlayable> onSuccess,string errorMsg,GetRequestResult result){
			// A fresh token per call ties the callback to this request. When playable data is
			// present, onSuccess gets it. When it is missing, alwaysRet decides between
			// onSuccess(null) and ending the request with GetHistroyFatalError.
			uint inputToken = ProxyServer.Inst.GetToken();
			ProxyServer.Inst.RequestPlayalbe (inputToken, qpId, (uint outputToken, PsPlayable playableData) =>
				{
					if (inputToken == outputToken) {
						if (playableData != null) {
							onSuccess(playableData);
						} else {
							// Callers that pass alwaysRet false never see a null history in
							// onSuccess, because a missing record ends the request instead.
							if (alwaysRet) {
								onSuccess (null);
							} else {
								DealCommonError (PrepareVideoInfoStatus.GetHistroyFatalError, errorMsg, result);
							}
						}
					}
				}
			);

		}
		private void RequestMeta(long qpId,Action<PsIvrMeta> onSuccess,string errorMsg,GetRequestResult result,bool useCache = true){
			// Strict meta request: on status 0 the meta is read from ProxyServer's store and
			// handed on. On any other status a toast may be shown and the whole request ends
			// through DealCommonError with GetDetailError.
			uint inputToken = ProxyServer.Inst.GetToken ();
			// useCache is passed straight through to PrepareIvrMeta.
			ProxyServer.Inst.PrepareIvrMeta (inputToken, (uint outputToken, int status) => {
				if (inputToken == outputToken) {
					bool isOk = (status == 0);
					if (isOk) {
						PsIvrMeta meta = ProxyServer.Inst.GetIvrMeta (qpId);
						onSuccess (meta);
					} else {
                        ShowGetMetaErrorToast(qpId,status);
						DealCommonError (PrepareVideoInfoStatus.GetDetailError, errorMsg, result);
					}
				}
			}, qpId, useCache);
		}

        /// <summary>
        /// Shows the get meta error toast.
        /// </summary>
        /// <param name="qpId">Qp identifier.</param>
        /// <param name="status">Status.</param>
        void ShowGetMetaErrorToast(long qpId, int status){
            // Only status 700003 shows a toast; every other failure status stays silent here.
            if(status == 700003){
                //not ready, live ended,
                YKPageType _curPageType = YKPageManager.GetInstance().GetCurrentPageType();
                // The same %100 == 23 test that picks the live path in PrepareVideoPlayModel
                // chooses which of two texts is shown. For example qpId 1000023 gives the first
                // text and 1000024 the second.
                if (qpId % 100 == 23) {
                    new Toast (_curPageType).Show ("直播已结束", false, ToastStyleEnum.Normal);
                } else {
                    new Toast (_curPageType).Show ("内容未上线稍后再试", false, ToastStyleEnum.Normal);
                }
            }
        }
		//reqeust meta
		private void RequestMeta(long qpId, Action<PsIvrMeta> onCallBack,bool useCache = true,bool needToast=true)
		{
			// Lenient meta request: a failure does not end the request but calls onCallBack with
			// null, so the caller must handle a null meta. needToast false suppresses the error
			// toast.
			uint inputToken = ProxyServer.Inst.GetToken();
			ProxyServer.Inst.PrepareIvrMeta(inputToken, (uint outputToken, int status) => {
				if(inputToken==outputToken)
				{
					bool isOk = (status == 0);
					if(isOk)
					{
						PsIvrMeta meta = ProxyServer.Inst.GetIvrMeta(qpId);
						onCallBack(meta);
					}
					else
					{
                        if(needToast)
                            ShowGetMetaErrorToast(qpId,status);
                        // Reached only on a non-zero status with a matching token, so the caller's
                        // callback runs once per matching response.
                        onCallBack(null);
					}
				}
			}, qpId, useCache);
		}
        ///处理请求错误的情况 依赖逻辑:没有网络 24006
        private void DealCommonError(PrepareVideoInfoStatus status,string errorMsg,GetRequestResult result)
        {
            // Every failing step of the online model ends here, which gives one log line per
            // failure with the message the caller built.
            DordatorLog.LogError(YKDebugLogPrefix.s_refactorVideoDebug, string.Format( "PrepareVideoPlayModel() DealCommonError Msg={0},status={1}", errorMsg, status.ToString()));
            result.status = (int)status;
            // Data is cleared so that subscribers never receive partly filled play data with an
            // error status.
            result.data = null;
            // Errors go to OnGetVideoPlayDataCallBack directly, whatever onCallBack
            // PrepareVideoPlayModel was given.
            OnGetVideoPlayDataCallBack(result);
        }


        /// <summary>
        /// Branches are tried in order: Lanlario live, then live (QipuId % 100 == 23), then topic
        /// ((QipuId &amp; 3) == 2), then the common album or video path. For positive ids the two
        /// numeric tests never overlap: % 100 == 23 implies a remainder of 3 mod 4, for example 123
        /// &amp; 3 == 3. Each path ends with one onCallBack or one DealCommonError, unless a token
        /// does not match.
        /// </summary>
        private void PrepareVideoPlayModel<T>(T sif, Action<GetRequestResult> onCallBack)
            where T : BaseVideoRequestParam
        {
            // Each request gets its own result object, so a later request cannot clear or
            // overwrite the one an earlier request is still filling.
            GetRequestResult _requestModelResult = new GetRequestResult();
            // Any other BaseVideoRequestParam subtype makes _cr null and so takes the
            // SquareInputIsNull path below.
            CommonVideoRequest _cr = sif as CommonVideoRequest;
            // A missing request or square fails at once with SquareInputIsNull, before any network
            // request is made.
            if (_cr == null||_cr.mSquare==null)
            {
                _requestModelResult.status = (int)PrepareVideoInfoStatus.SquareInputIsNull;
                onCallBack(_requestModelResult);
                return;
            }
            var _square = _cr.mSquare;
            VideoRequestType _requestType = _cr.mRequestType;
            string _subjectName = _cr.mSubjectName;
            long _subjectQpId = _cr.mSubjectQpId;
            // Status starts as OK; failing branches overwrite it through DealCommonError.
            _requestModelResult.status = (int)PrepareVideoInfoStatus.OK;
            VideoPlayBaseData _retData = null;
            //获得播放信息
            //有 Type 是否是奇秀
            if (YkPsDataUtils.IsLanlarioLive(_square))
            {
                // This branch makes no network call, so onCallBack runs before
                // PrepareVideoPlayModel returns.
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, "PrepareVideoPlayModel() SquareInterface Is LanlaRioLive");
                LiveChatVideoData _lanlarioData = new LiveChatVideoData();
                // Room id, user id and platform are parsed with Parse, which throws on empty or
                // non-numeric strings instead of reporting a status.
                _lanlarioData.LanlaRioRoomId = System.UInt32.Parse(_square.RoomId());
                _lanlarioData.UserId = ulong.Parse(_square.UserId());
                _lanlarioData.LanlaRioUrl = _square.LanlaRioFlv();
                _lanlarioData.PayMark = _square.PayMark();
                _lanlarioData.LanlaRioPlatform = Int32.Parse(_square.Live_platform());
                _lanlarioData.VideoWhereSource = _cr.mVodExtraData.mSourceType;
                _lanlarioData.VideoAutoPlayType = _cr.mVodExtraData.mAutoPlayType;
                _retData = _lanlarioData;
                DordatorLog.LogDebug(YKDebugLogPrefix.s_refactorVideoDebug, string.Format( "PrepareVideoPlayModel() LanlaRio Data, roomId={0}, userId={1}, url={2}, platfrom={3},url={4}",
                _lanlarioData.LanlaRioRoomId,_lanlarioData.UserId,_lanlarioData.GetPosterURL,_lanlarioData.LanlaRioPlatform,_lanlarioData.LanlaRioUrl));
                _requestModelResult.data = _lanlarioData;
                _requestModelResult.status = (int)PrepareVideoInfoStatus.OK;
                onCallBack(_requestModelResult);                
            }
            else if(_square.QipuId()%100 == 23)
            {
                //直播(业务和头端规定 为23 的的间接是直播间)
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, "PrepareVideoPlayModel() SquareInterface Is Live");
                // Live meta is requested with useCache false and through the strict overload, so a
                // failure ends the request with GetDetailError.
                long QiPuId = _square.QipuId();
                uint _token = ProxyServer.Inst.GetToken();
                RequestMeta(QiPuId, (meta) => {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, "PrepareVideoPlayModel() Request Live Meta Success");
                    LiveVideoData _liveData = new LiveVideoData();
                    _retData = _liveData;
                    PsIvrMeta _meta = ProxyServer.Inst.GetIvrMeta(QiPuId);
                    _liveData.mIvrMeta = _meta;
                    _liveData.VideoWhereSource = _cr.mVodExtraData.mSourceType;
                    _liveData.VideoAutoPlayType = _cr.mVodExtraData.mAutoPlayType;
                    _requestModelResult.status = (int)PrepareVideoInfoStatus.OK;
                    _requestModelResult.data = _liveData;
                    onCallBack(_requestModelResult);
                }, string.Format("Request Live Meta Fatal Fali Error QpId={0}",QiPuId), _requestModelResult,false);
            }
            else if ((_square.QipuId()&3)== 2)
            {
                //专题02
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, string.Format("PrepareVideoPlayModel() SquareInterface Is Topic 02 Input QpId={0}",_square.QipuId()));
                // Topic path: the subject name and id come from the square itself, not from the
                // request.
                VodPlayData _calculateVideoData = new VodPlayData();
                _retData = _calculateVideoData;
                _retData.SubjectName = _square.Name();
                _retData.SubjectQpId = _square.QipuId();
                _retData.VideoWhereSource = _cr.mVodExtraData.mSourceType;
                _retData.VideoAutoPlayType = _cr.mVodExtraData.mAutoPlayType;
                long QiPuId = _square.QipuId();
                uint _token = ProxyServer.Inst.GetToken();
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, string.Format("PrepareVideoPlayModel() Start Get RequestHistory Input QpId={0}",_square.QipuId()));
				// alwaysRet is false, so a topic without a history record ends with
				// GetHistroyFatalError instead of playing.
				RequestHistory(QiPuId, false,(history)=>{
					long realQpId = history.qpId;
					long albumQpid = history.albumId;
					long topicId = history.topicId;
					int order = history.orderInTopic;
					int time = history.playTime;
					// The video actually played is the one the history points to, not the topic's
					// own id.
					_calculateVideoData.mRealVideoQpId = realQpId;
					DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, string.Format(
						"PrepareVideoPlayModel() 02 Success RequestHistory InputQpId={0},qpId={1},alubmId={2},topicId={3},oriderInTopic={4},startTime={5}", 
						_square.QipuId(), realQpId, albumQpid, topicId, order, time));
						// The real video's meta fills both the album and the episode slot at
						// first; the album slot is replaced below if the history names an album.
						RequestMeta(realQpId,(realPlay)=>{
							_calculateVideoData.mAlbumIvrMeta = realPlay;
							_calculateVideoData.mEpisodeIvrMeta = realPlay;
							// The start position comes from the history's playTime.
							_calculateVideoData.StartVideoTime = time;
							_requestModelResult.status = (int)PrepareVideoInfoStatus.OK;
							_requestModelResult.data = _calculateVideoData;
							// An album id of 0 means no album, so the result is sent with the real
							// video's meta in both slots.
							if(albumQpid!=0)
							{
								RequestMeta(albumQpid,(albumMeta)=>{
									DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, "02 PrepareVideoPlayModel() GetAlbumDetail() Success QpId=" + albumQpid);
									_calculateVideoData.mAlbumIvrMeta = albumMeta;
									onCallBack(_requestModelResult);
								},string.Format("02 AlbumType GetAlbumDetail Fatal Fail Error qpId={0}", albumQpid),_requestModelResult);
							}
							else
							{
								onCallBack(_requestModelResult);
							}
						},string.Format("02 GetRealVideoDetail() Fatal Fail Error Qpid={0}", realQpId),_requestModelResult);
					},string.Format("02 Get RequestHistory Fatal Fail Error Qpid={0}", QiPuId),_requestModelResult
				);   
            }
            else
            {
                //专辑 合集 内容类型 节目单分享类型（专辑列表） cal
                VodPlayData _calculateVideoData = new VodPlayData();
                _retData = _calculateVideoData;
                _retData.VideoWhereSource = _cr.mVodExtraData.mSourceType;
                _retData.VideoAutoPlayType = _cr.mVodExtraData.mAutoPlayType;
                // checkMetaQpId stays 0 for request types other than the four listed, and meta is
                // then requested for id 0. Common, SubjectTopic and GuessLikeAndRecommend use the
                // square's id; Episode uses the request's album id.
                long checkMetaQpId = 0;
                if(_requestType == VideoRequestType.Common || _requestType == VideoRequestType.SubjectTopic || _requestType == VideoRequestType.GuessLikeAndRecommend)
                {
                    checkMetaQpId = _square.QipuId();
                }
                else if(_requestType == VideoRequestType.Episode)
                {
                    checkMetaQpId = _cr.mAlbumQpId;
                }
                DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, string.Format( "PrepareVideoPlayModel() Common PrepareIvrMeta Start QpId={0},VideoRequestType={1},VideoWhereSource={2},autoplayType={3}",
                    checkMetaQpId, _requestType.ToString(),_retData.VideoWhereSource,_retData.VideoAutoPlayType));
                //被请求的视频
                RequestMeta(checkMetaQpId, (vrMeta) => {
                    _calculateVideoData.mAlbumIvrMeta = vrMeta;
                                        _calculateVideoData.mEpisodeIvrMeta = vrMeta;
                                        // The requested id is the default real video id; for
                                        // series with history it is replaced by the history's qpId
                                        // further down.
                                        _calculateVideoData.mRealVideoQpId = checkMetaQpId;
                    _calculateVideoData.SubjectName = _subjectName;
                    _calculateVideoData.SubjectQpId = _subjectQpId;
                    // Reset to 0 first, so only PsRecommendSquare squares carry a main id.
                    _calculateVideoData.PeripheralMainQpId = 0L;
                    if(_cr.mSquare is PsRecommendSquare)
                    {
                        var recommendSquare = _cr.mSquare as PsRecommendSquare;
                        _calculateVideoData.PeripheralMainQpId = recommendSquare.MainQpId();
                    }
                    //long時代播放历史的qpId为节目单中的Qpid,原来的是albumId
                    long qpIdAsHistoryKey = _cr.mSquare.QipuId();
					DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, string.Format( "PrepareVideoPlayModel() Common PrepareIvrMeta Success QpId={0},MetaIsNull={1},CheckHistoryQpId={2}", 
													checkMetaQpId, (vrMeta == null),qpIdAsHistoryKey));
					//value=3 video data
					//here just get "the video" information is not enough
					//for example relation albumType whatever.
					//when we get the squareInterface Type,we should care about this 
					bool hasEpisode = vrMeta.GetData().isSeries == 1;

					// check history whatever	.we should always do this:
					//here we should return always, even it is NULL since we need to correct the cache in the court data.
					RequestHistory(qpIdAsHistoryKey, !hasEpisode,(history)=>{
							// A null history can only arrive for non-series meta, since alwaysRet
							// is !hasEpisode; a series without history ends with
							// GetHistroyFatalError.
							if(history==null)
							{
								DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, "PrepareVideoPlayModel() Common RequestHistory Success Just Play QPId=" + vrMeta.QipuId());
								//value=26(value=3&24)
								//albumData
								//一般是query查出来的数据都属于播放历史, 这里未查出来 以为是从分享.不是的话 澳头端多查 
								//Can be null here
								_calculateVideoData.StartVideoTime = -1;
								// No history: playback starts without a stored position, and the
								// video is still checked for an album it belongs to.
								CheckBelongAlbum(_calculateVideoData, _requestModelResult, onCallBack);
							}
							else
							{
								/*"id┊q_qpId┊q_albumId┊q_topicId┊order┊status┊time"
								value:3 [p_qpId] playable detail white status == 1 one row in table think it own only one qpId;
								value:7 [p_hisAlbumId] playable meta use ipc albumMeta
								value:15 [p_hisTopicId]  playable meta use ipc topicMet
								value:28 [p_hisOrder] album history pos ,always in play history,so merge them all in 1 one colume  value=7
								value:36 [p_hisStatus] player page used
								value:44 [p_hisTime]
                                */
								long realQpId = history.qpId;
								long albumQpid = history.albumId;
								long topicId = history.topicId;
								int order = history.orderInTopic;
								int time = history.playTime;
								// With history, the stored play time becomes the start position on
								// both the series and the non-series path.
								_calculateVideoData.StartVideoTime = time;
								DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, string.Format(
									"PrepareVideoPlayModel() Common RequestHistory Success QpId={0},AlbumQpid={1},topicQpid={2},order={3},time={4},HasEpisode={5}", 
									realQpId , albumQpid, topicId, order, time,hasEpisode));




								// For a series, the album slot keeps the series meta and the
								// episode slot gets the meta of the episode named by history, with
								// useCache true.
								if(hasEpisode)
								{
									//here we just check if it has the segment of the gamecaster,dont else to do,dont parepare ipcworker
									DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, string.Format("PrepareVideoPlayModel() Common Album GetEpisodeDetail PrepareIvrMeta Start QpId={0}", realQpId));
									_calculateVideoData.mRealVideoQpId = realQpId ;
									RequestMeta(realQpId, (epMeta) => {
										DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, string.Format( "PrepareVideoPlayModel() Common Album GetEpisodeDetail PrepareIvrMeta Success QpId={0}",realQpId));
										_calculateVideoData.mEpisodeIvrMeta = epMeta;
										_requestModelResult.status = (int)PrepareVideoInfoStatus.OK;
										_requestModelResult.data = _calculateVideoData;
										onCallBack(_requestModelResult);
									}, string.Format("Common Album GetEpisodeDetail PrepareIvrMeta Fatal Fail Error QpId={0}",realQpId), _requestModelResult,true);
								}
								else
								{
									// Non-series with history: same album check as the no-history
									// case, but with the stored start position kept.
									CheckBelongAlbum(_calculateVideoData, _requestModelResult, onCallBack);
								}
							}

					},string.Format("Common RequestPlayable Fatal Fail Error QpId={0}",qpIdAsHistoryKey),_requestModelResult);
					},string.Format("Common PrepareIvrMeta Fatal Fail Error QpId={0}",checkMetaQpId),_requestModelResult,true);

            }
        }

        /// <summary>
        /// Marks the result OK, then tries to attach the album a single video belongs to. The album
        /// meta's albumId string is parsed, and TryParse leaves 0 on bad input. The album is only
        /// requested when the id is non-zero, (id &amp; 3) == 1 and the meta type is VIDEO or
        /// PREVIEW. For example "205" gives 205 &amp; 3 == 1 and is requested; "204" or "abc" is
        /// skipped. onCallBack runs exactly once on every branch.
        /// </summary>
        private void CheckBelongAlbum(VodPlayData calculateVideoData, GetRequestResult _requestModelResult, Action<GetRequestResult> onCallBack)
        {
			DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, string.Format( "PrepareVideoPlayModel() Common GetMovieDetail PrepareIvrMeta Success QpId={0}",calculateVideoData.mRealVideoQpId));
			// Status and data are set before branching, so both branches send the same filled
			// result.
			_requestModelResult.status = (int)PrepareVideoInfoStatus.OK;
			_requestModelResult.data = calculateVideoData;
			//let try to relation to album/ live will relation to a album also
			string albumIdString = calculateVideoData.AlbumMeta.GetData().albumId;
			long relationAlbumId = 0;
			// The parse result is not checked; a failed parse is caught by the non-zero test
			// below.
			long.TryParse (albumIdString, out relationAlbumId);
			// Meta of other types, or an id outside this pattern, skips the album lookup and plays
			// the video alone.
			if (relationAlbumId != 0 && ((relationAlbumId & 3) == 1)&&(calculateVideoData.AlbumMeta.Type() == SquareType.VIDEO||calculateVideoData.AlbumMeta.Type() == SquareType.PREVIEW)) {
				DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, string.Format("PrepareVideoPlayModel() Common GetMovieDetail Belong to AlbumId={0}",relationAlbumId));
				//Album.tvId request it.
					RequestMeta (relationAlbumId, (belongAlbumMeta) => {
						// The lenient overload is used with cache on and no toast, so a failed
						// album lookup keeps the single video's meta instead of failing the
						// request.
						if (belongAlbumMeta != null) {
							DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, "PrepareVideoPlayModel() Common GetMovieDetail Get BelongAlbumMeta Success AlbumMeta != null");
							calculateVideoData.mAlbumIvrMeta = belongAlbumMeta;
						} else {
							DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, "PrepareVideoPlayModel() Common GetMovieDetail Get BelongAlbumMeta Fail,Play Single Movie Now");
						}
						// Sent whether or not the album was found, so playback continues as a
						// single video on failure.
						onCallBack(_requestModelResult);
					}, true,false);

			} else {
				DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorVideoDebug, string.Format( "PrepareVideoPlayModel() Common GetMovieDetail No AlbumId Not Video Or Preview Skip Album"));
				// No album applies; the video's own meta stays in both slots.
				onCallBack(_requestModelResult);
			}
        
        }
        #endregion
    }
}
