/*
 * Runs the start-up of an interactive video as a chain of asynchronous stages: request the
 * interact info, download and unzip the script, parse its index file, then fetch the last play
 * record and, in black-cat mode, load the map. StartMakeRequest resets the shared state and enters
 * PrepareInteractDataFile. That method runs one stage and, on success, calls itself with the next
 * stage from inside that stage's reply. Every outcome ends in DoCallBack, which reports once to
 * the caller and then clears the callback. mRequestToken ties replies to the current request, so
 * replies left over from an earlier request are dropped.
 */
using ValleTra;
using static ValleTra.DordatorVideo;
using System;

namespace IVG
{
    //互动视频初始化行为
    public class QYIVGInitModule : IVGModuleInterface
    {

        /// <summary>
        /// Stages of start-up. The Fail and Done values are the outcomes that the caller's callback
        /// receives.
        /// </summary>
        public enum InitStep : int
        {
            None,
            //互动数据文件批次1请求
            Request,

            RequestFail,

            //下载脚本并解压
            DownloadScript,

            DownloadScriptFail,

            DownloadScriptFailDiskFull,

            //解析文件
            IndexFile,

            IndexFileFail,

            //最终触发X值
            History,

            HistoryFail,

            //完成互动流程
            DoneWithInteract,

            //完成正常流程
            DoneWithOutInteract,

            /// <summary>
            /// Reported instead of DoneWithOutInteract when the request was made in black-cat mode.
            /// </summary>
            DoneWithOutInteractForCat,

            //加载黑猫资源
            BlackCatResLoad,

            BlackCatResLoadFail,

            ShutDown
        }

        //点击的模式
        private IVG.Protocol.IXVAFENInteractMode mModelType;

        //当前步骤
        private InitStep mCurStep;

        //请求的token
        private uint mRequestToken;

        //是否可以启动
        private bool mEnableInteractVideo;

        //收集回调
        private Action<InitStep, object> mBackUpCallBack;

        //回调携带参数
        private System.Object mBackUpParam;

        /// <summary>
        /// Last play record from the normal history stage. Each StartMakeRequest clears it, and it
        /// stays null in explore and black-cat modes.
        /// </summary>
        private InteractiveLastPointInfoProto mLastPoint;
        private string mMainTvId = string.Empty;
        private string mVersion = string.Empty;
        /// <summary>
        /// Script url from the interact info. The download and index stages use it, and the
        /// download reply is checked against it.
        /// </summary>
        private string mURL = string.Empty;

        private QYIVGScriptModule mScriptModule;
        private QYIVGXModule mXModule;
        private QYIVGRecordModule mRecordModule;
        private QYIVGBlackCatResourceManager mBlackCatResourceManager;
        //debug
        private QYIVGDebugModule mDebugModule = new QYIVGDebugModule();
        public InteractiveLastPointInfoProto LastPoint { get { return mLastPoint; } }
        /// <summary>
        /// Must be called before StartMakeRequest, because the stages call into the modules stored
        /// here. It also prepares the debug folder that the request stage looks in.
        /// </summary>
        public void InitModule(QYIVGScriptModule module,QYIVGXModule xModule,QYIVGRecordModule recordModule,QYIVGBlackCatResourceManager blackcatresModule)
        {
            mDebugModule.InitQYIVGDebugModule();
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgInitModule, "Start Init Module");
            mScriptModule = module;
            mXModule = xModule;
            mRecordModule = recordModule;
            mBlackCatResourceManager = blackcatresModule;
        }

        /// <summary>
        /// Marks the module shut down and drops the callback, so any reply still in flight is
        /// ignored by DoCallBack and by the history replies' own checks.
        /// </summary>
        public void ShutDown()
        {
            mCurStep = InitStep.ShutDown;
            mBackUpCallBack = null;
            mBackUpParam = null;
            mRequestToken = 0;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgInitModule, "ShutDown()");
        }

        /// <summary>
        /// 请求向服务发送请求
        /// </summary>
        /// <param name="token"></param>
        public void StartMakeRequest(uint token,string version,string mainTvId,Action<InitStep, object> initcallback, IVG.Protocol.IXVAFENInteractMode modelType = IVG.Protocol.IXVAFENInteractMode.None)
        {
            // Overwriting the token and callback makes replies that carry an older token stop
            // matching, so they are dropped.
            mRequestToken = token;
            mCurStep = InitStep.None;
            mEnableInteractVideo = false;
            mBackUpCallBack = initcallback;
            mBackUpParam = null;
            mLastPoint = null;
            mMainTvId = mainTvId;
            mVersion = version;
            mURL = string.Empty;
            mModelType = modelType;

            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgInitModule, "StartMakeRequest() token=" + token);
            PrepareInteractDataFile(mCurStep, version, mainTvId, token);
        }

        /// <summary>
        /// Runs the stage named by step. None, ShutDown and each Fail value are first mapped to the
        /// stage they repeat: for example, RequestFail becomes Request and IndexFileFail becomes
        /// IndexFile. DownloadScriptFailDiskFull is instead reported straight back. The ifs are not
        /// chained with else, but after mapping only one stage block matches. The method returns at
        /// once when no callback is held, so once DoCallBack has reported, no further stage starts.
        /// </summary>
        private void PrepareInteractDataFile(InitStep step, string version, string mainTvId, uint requestToken)
        {
            if (mBackUpCallBack == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgInitModule, "PrepareInteractDataFile() calBack Is Null");
                return;
            }
            //当前处理的状态
            mCurStep = step;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgInitModule, $"PrepareInteractDataFile() step={step},requesttoken={requestToken},mRequestToken={mRequestToken}");
            if (step == InitStep.None || step == InitStep.RequestFail || step == InitStep.ShutDown)
            {
                step = InitStep.Request;
            }

            //请求互动第一批数据文件
            if (step == InitStep.Request)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgInitModule, $"PrepareInteractDataFile tvId={mMainTvId},versin={version}");
                VRServiceManager.GetLoginService().GetInteractiveUser().PrepareInteractInfo(requestToken, mMainTvId, version, (outToken, status, retData) =>
                {
                    // Replies for any token other than the current request's are ignored, so a
                    // newer StartMakeRequest stops the older chain here.
                    if (outToken == mRequestToken)
                    {
                        if (status == 0)
                        {
                            InteractiveInteractInfoProto d = retData as InteractiveInteractInfoProto;
                            // Replaced by an empty object so the url and flag below can be read
                            // without a null check.
                            if (d.interactInfo.operationVideoInfo == null)
                            {
                                d.interactInfo.operationVideoInfo = new InteractOperationVideoInfo();
                            }
                            //测试
                            string localUrl = mDebugModule.GetDebugURL(mainTvId);
                            if (!string.IsNullOrEmpty(localUrl))
                            {
                                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgInitModule, $"PrepareInteractDataFile() tvid={mainTvId},uselocalurl={localUrl}");
                                d.interactInfo.operationVideoInfo.scriptUrl = localUrl;
                            }
                            
                            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgInitModule, $"PrepareInteractDataFile() tvid={d.tvid},customShareUrl={"not show"},url={d.interactInfo.operationVideoInfo.scriptUrl},interactType={d.interactInfo.operationVideoInfo.interactionType},enabledInteraction={d.interactInfo.operationVideoInfo.isEnabledInteraction}");
                            // With no script url, or with interaction switched off, the video
                            // plays normally and start-up ends here.
                            if (string.IsNullOrEmpty(d.interactInfo.operationVideoInfo.scriptUrl) || d.interactInfo.operationVideoInfo.isEnabledInteraction == 0)
                            {
                                mEnableInteractVideo = false;
                                //直接看视频，准备过程完成
                                DoCallBack(outToken, mModelType == IVG.Protocol.IXVAFENInteractMode.BlackCatMode ? InitStep.DoneWithOutInteractForCat : InitStep.DoneWithOutInteract);
                            }
                            else
                            {
                                mURL = d.interactInfo.operationVideoInfo.scriptUrl;
                                // The next stage runs from inside this reply and uses the url
                                // saved in mURL.
                                PrepareInteractDataFile(InitStep.DownloadScript, mVersion, mMainTvId, requestToken);
                            }

                        }
                        else if (status == 700004)
                        {
                            // As the log says, this status means the request's protocol version is
                            // older than the script's. The video then plays without interaction,
                            // as when interaction is off.
                            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgInitModule, "Error->E00002 Request protocol version is less than script version.");
                            mEnableInteractVideo = false;
                            DoCallBack(outToken, mModelType == IVG.Protocol.IXVAFENInteractMode.BlackCatMode ? InitStep.DoneWithOutInteractForCat : InitStep.DoneWithOutInteract);

                        }
                        else
                        {
                            DoCallBack(requestToken, InitStep.RequestFail);
                        }
                    }
                });
            }

            //下载脚本并解压
            if (step == InitStep.DownloadScriptFail)
            {
                step = InitStep.DownloadScript;
            }
            if (step == InitStep.DownloadScriptFailDiskFull)
            {
                DoCallBack(requestToken, InitStep.DownloadScriptFailDiskFull);
            }
            if (step == InitStep.DownloadScript)
            {
                mScriptModule.DownloadScriptAndUnZipFiles(mURL, (ret, url,data, errorCode) =>
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgInitModule,$"targetUrl={mURL},url={url},curstep={step}");
                    // The reply is used only if it is for the url still held in mURL, so a
                    // download finished for an earlier request is ignored.
                    if (mURL.Equals(url) && step == InitStep.DownloadScript)
                    {
                        if (ret == 0)
                        {
                            // An IO unzip error is reported as the disk-full failure rather than a
                            // plain download failure, even though ret is 0.
                            if (errorCode == EunZipError.ErrorIO)
                            {
                                DoCallBack(requestToken, InitStep.DownloadScriptFailDiskFull);
                                return;
                            }
                            // The unzipped files' paths must register before the index file can be
                            // parsed.
                            if (mScriptModule.SetInteractFilePathDictionary(data, url))
                            {
                                PrepareInteractDataFile(InitStep.IndexFile, mVersion, mMainTvId, requestToken);
                            }
                            else
                            {
                                DoCallBack(requestToken, InitStep.DownloadScriptFail);
                            }
                        }
                        else
                        {
                            DoCallBack(requestToken, InitStep.DownloadScriptFail);
                        }
                    }
                });
            }

            //解析索引文件
            if (step == InitStep.IndexFileFail)
            {
                step = InitStep.IndexFile;
            }
            if (step == InitStep.IndexFile)
            {
                mScriptModule.CheckAndFromJsonIndexFile(mURL, (suc) =>
                {
                    if (suc)
                    {
                        IVG.Protocol.IXVAFENProtocolIndexFileData indexFileData = mScriptModule.GetIndexFileData;
                        IVG.Protocol.IXVAFENInteractMode mode = indexFileData.GetMode;
                        // Explore mode needs no play history. X values start from the index file
                        // alone, and the cut-scene video download is started before
                        // DoneWithInteract is reported. Any other mode goes on to the history
                        // stage.
                        if (mode == IVG.Protocol.IXVAFENInteractMode.ExploreMode)
                        {
                            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgInitModule, "Init Suc ExploreMode to Play Interact Video");
                            mEnableInteractVideo = true;
                            mScriptModule.DownloadCutSceneMp4File();
                            mXModule.InitXModuleWithLastPointOrIndexFile(indexFileData, null);
                            DORDATORDebugVideoInfor.Ins.SetXValueString(mXModule.GetXValuesString);
                            DoCallBack(requestToken, InitStep.DoneWithInteract);
                        }
                        else
                        {
                            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgInitModule, "Init Try AlbumMode Get Last Point");
                            PrepareInteractDataFile(InitStep.History, mVersion, mMainTvId, requestToken);
                        }
                    }
                    else
                    {
                        DoCallBack(requestToken, InitStep.IndexFileFail);
                    }
                });
            }

            //请求最近一次播放记录
            if (step == InitStep.HistoryFail)
            {
                step = InitStep.History;
            }

            if (step == InitStep.History)
            {
                //黑猫
                if(mModelType == IVG.Protocol.IXVAFENInteractMode.BlackCatMode)
                {
                    mRecordModule.PrepareBlackCatRecord(mScriptModule.GetIndexFileData, requestToken, (token, status, o) =>
                    {
                        // Besides the token, the reply checks for ShutDown, since it can arrive
                        // after the module was shut down.
                        if (token == requestToken && requestToken == mRequestToken && mCurStep != InitStep.ShutDown)
                        {
                            if (status == 0)
                            {
                                VRHistoryRecord last = o as VRHistoryRecord;
                                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgInitModule, $"LastPoint={(last == null ? "null" : last.ToString())}");
                                // The record reaches the caller as the parameter of the
                                // DoneWithInteract reported after the map loads.
                                mBackUpParam = last;
                                PrepareInteractDataFile(InitStep.BlackCatResLoad, mVersion, mMainTvId, requestToken);

                            }
                            else
                            {
                                DoCallBack(requestToken, InitStep.HistoryFail);
                            }
                        }
                    });
                    return;
                }
                else   //普通
                {
                    // Normal mode restores X values from the last play point, which becomes both
                    // the callback parameter and LastPoint.
                    mRecordModule.PrepareLastPointRecord(mScriptModule.GetIndexFileData, requestToken, (gettoken, status, lastPoint) =>
                    {
                        if (gettoken == requestToken && requestToken == mRequestToken && mCurStep != InitStep.ShutDown)
                        {
                            if (status == 0)
                            {
                                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgInitModule, $"LastPoint={lastPoint.ToString()}");
                                mBackUpParam = lastPoint;
                                mLastPoint = lastPoint;
                                IVG.Protocol.IXVAFENProtocolIndexFileData indexFileData = mScriptModule.GetIndexFileData;
                                mXModule.InitXModuleWithLastPointOrIndexFile(indexFileData, lastPoint);
                                DORDATORDebugVideoInfor.Ins.SetXValueString(mXModule.GetXValuesString);
                                DoCallBack(requestToken, InitStep.DoneWithInteract);
                            }
                            else
                            {
                                DoCallBack(requestToken, InitStep.HistoryFail);
                            }
                        }
                    });
                }
            }

            if(step == InitStep.BlackCatResLoadFail)
            {
                step = InitStep.BlackCatResLoad;
            }
            if(step == InitStep.BlackCatResLoad)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgInitModule, $"Try load blackcat map");
                // A map load failure is reported as BlackCatResLoadFail. This reply has no token
                // or url check of its own and relies on the one in DoCallBack.
                mBlackCatResourceManager.InitBlackCatManager(mScriptModule, (suc) =>
                {
                    if(suc)
                    {
                        DoCallBack(requestToken, InitStep.DoneWithInteract);
                    }
                    else
                    {
                        DoCallBack(requestToken, InitStep.BlackCatResLoadFail);
                    }
                });
            }
        }

        /// <summary>
        /// Reports step with the held parameter only when a callback is held, the module is not
        /// shut down and token matches the current request. The callback and parameter are then
        /// cleared, so each request reports at most once. For example, a failure reported after a
        /// newer StartMakeRequest carries the old token and is dropped.
        /// </summary>
        private void DoCallBack(uint token,InitStep step)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgInitModule, $"DoCallBack() token={token},step={step},mCurStep={mCurStep},requestToken={mRequestToken},callBackisNull:{mBackUpCallBack==null}");
            if (mBackUpCallBack != null&& mCurStep != InitStep.ShutDown && token == mRequestToken)
            {
                mBackUpCallBack(step, mBackUpParam);
                mBackUpParam = null;
                mBackUpCallBack = null;
            }
        }

    }

}
