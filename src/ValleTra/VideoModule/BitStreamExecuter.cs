/*
 * Coordinates switching of the video definition, the audio language and Dolby audio. The public
 * Try/Set methods check the request against the VideoDataProvider, choose the target video and
 * audio streams, and ask the VideoController to switch. OnBitStreamSelected and OnBitStreamChanged
 * clear the pending state, bring the provider's current index into line and show the result toast.
 * The shared mIsSwitchingStream flag blocks new requests while a switch is pending, and
 * mSwitchStreamType records which kind of switch started so ShowBitStreamToast can pick matching
 * start and finish tips. InitBitStreamExecuter must run before any switch method, because they use
 * the provider and controller it stores. A move between a code listed in IsNormalStream and one
 * listed in Is8KStream restarts the video instead of switching live.
 */
namespace ValleTra.VideoModule
{
    using brariVio;
    using LibDordatorPlayerTypes;
    using Passport;
    using ValleTra.YKUI;

    public class BitStreamExecuter
    {
        /// <summary>
        /// Performs SwitchBitStream and ManualSetDefinitionForNextPrepare. It stays null until
        /// InitBitStreamExecuter runs, and TrySelectVideoBitStream, RealSwitchBitStream and
        /// DoSetLocalDolbyStatus only log while it is null.
        /// </summary>
        private VideoController m_lab;
        /// <summary>
        /// Stream-list UI that RefreshStreamUI updates. While it is null the refresh does nothing.
        /// </summary>
        private IStreamInterface m_streamInterface;

        /// <summary>
        /// Source of the current video and audio streams, the Dolby settings and the stream
        /// lookups. Most methods use it without a null check, so initialisation has to come first.
        /// </summary>
        private VideoDataProvider mVideoDataProvider;
        /// <summary>
        /// 是否正在切换码流
        /// </summary>
        protected bool mIsSwitchingStream;
        /// <summary>
        /// 码流切换类型
        /// </summary>
        protected SwitchStreamType mSwitchStreamType;

        protected YKVideoPlayPageData mPlayPageData;

        /// <summary>
        /// Fetched lazily from YkDataManager. If the page data is not a YKVideoPlayPageData, the
        /// cast gives null and the lookup repeats on the next access. It holds the counter that
        /// limits VIP and Dolby start toasts.
        /// </summary>
        protected YKVideoPlayPageData PlayPageData
        {
            get
            {
                if (mPlayPageData == null)
                {
                    mPlayPageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                }
                return mPlayPageData;
            }
        }

        public bool IsSwtichingStream
        {
            get
            {
                return mIsSwitchingStream;
            }
        }

        public BitStreamExecuter()
        {

        }

        /// <summary>
        /// Drops any pending switch so that new requests are accepted again and a stale type cannot
        /// shape the next toast.
        /// </summary>
        public void Reset()
        {
            mIsSwitchingStream = false;
            mSwitchStreamType = SwitchStreamType.None;
        }

        /// <summary>
        /// Must be called before any switch or callback method, since they use the controller, the
        /// UI interface and the provider stored here.
        /// </summary>
        public void InitBitStreamExecuter(VideoController lab, IStreamInterface si, VideoDataProvider provider)
        {
            this.m_lab = lab;
            this.m_streamInterface = si;
            mVideoDataProvider = provider;
        }

        /// <summary>
        /// Refuses the request while a switch is pending, when the target is null, or when the
        /// target's language id equals the current one. Otherwise it marks a Language switch, shows
        /// the start tip and switches to the current video stream with the target audio.
        /// </summary>
        public void TrySelectLanguageAudioStream(AudioStreamData targetAudioStream)
        {
            if (mIsSwitchingStream)
            {
                DordatorLog.LogWarning(YKDebugLogPrefix.s_videoMoudle, "TrySelectLanguageAudioStream() mIsSwitchingStream=true");
                return;
            }

            if (targetAudioStream == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoMoudle, "TrySelectLanguageAudioStream() Fail audioStream=null");
                return;
            }

            var curAudioStream = this.mVideoDataProvider.CurAudioStream;
            var curVideoSteam = this.mVideoDataProvider.CurVideoStream;
            if (curAudioStream != null && curVideoSteam != null)
            {
                // The check compares only the language id, so choosing another audio variant of
                // the current language is treated as no change.
                if (curAudioStream.mLanguageId.Equals(targetAudioStream.mLanguageId))
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "TrySelectLanguageAudioStream Fail Same LanguageId=" + targetAudioStream.mLanguageId);
                    return;
                }

                // When both Dolby settings are on, the target becomes its Dolby variant if one
                // exists. Otherwise the local Dolby setting is saved as off.
                if (EnabledDolby())
                {
                    bool useDolby = false;
                    targetAudioStream = FindDolbyStream(targetAudioStream, "TrySelectLanguageAudioStream()", out useDolby);
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "TrySelectLanguageAudioStream Fail Same LanguageId=" + targetAudioStream.mLanguageId);
                }
                else
                {
                    //会员关闭过杜比。这里关闭视频和语言字段联动的杜比音效
                    this.mVideoDataProvider.SaveDolbyLocalStatus(false);
                }

                // The flag and type are set before the toast so that ShowBitStreamToast chooses
                // the language tips.
                mIsSwitchingStream = true;
                mSwitchStreamType = SwitchStreamType.Language;
                ShowBitStreamToast(true, targetAudioStream.mName);
                RealSwitchBitStream(curVideoSteam, targetAudioStream);
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoMoudle, string.Format("TrySelectLanguageAudioStream() Fail AudioStreamIsNull={0},VideoStreamIsNull={1}", curAudioStream == null, curVideoSteam == null));
            }
        }

        /// <summary>
        /// Passes the definition, codec, HDR type, audio type, channel type and language id to the
        /// controller, with the enums cast to int. A null stream or a missing controller only
        /// produces an error log.
        /// </summary>
        private void RealSwitchBitStream(VideoStreamData targetSwitchVs, AudioStreamData targetSwitchAudio)
        {
            if (targetSwitchVs != null && targetSwitchAudio != null && m_lab != null)
            {
                m_lab.SwitchBitStream(targetSwitchVs.mDefinition, (int)targetSwitchVs.mCodecType, (int)targetSwitchVs.mHdrType,
           (int)targetSwitchAudio.mAudioType, (int)targetSwitchAudio.mChannelType, targetSwitchAudio.mLanguageId);
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoMoudle, "RealSwitchBitStream() Fatal Error");
            }
        }

        /// <summary>
        /// Dolby counts as on only when the provider's global video Dolby switch and the user's
        /// local setting are both on.
        /// </summary>
        private bool EnabledDolby()
        {
            return mVideoDataProvider.GlobalVideoDolbyEnabled() && mVideoDataProvider.GetLocalDolbyEnabledStatus();
        }

        /// <summary>
        /// Returns the provider's Dolby variant of the input. If there is none, it returns the
        /// input unchanged, and suc reports which case happened.
        /// </summary>
        private AudioStreamData FindDolbyStream(AudioStreamData input, string why, out bool suc)
        {
            var dolbyStream = mVideoDataProvider.FindAudioStreamWithDolby(input, true);
            if (dolbyStream == null)
            {
                suc = false;
                DordatorLog.LogWarning(YKDebugLogPrefix.s_videoMoudle, string.Format("{0} can't find dolby stream for language={1}", why, input.mName));
                return input;
            }

            suc = true;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("{0} find dolby stream for language={1}", why, input.mName));
            return dolbyStream;
        }

        /// <summary>
        /// Asks for the video stream at index while keeping the current audio. Requests are refused
        /// while a switch is pending or while the controller is null. A change between the normal
        /// and 8K groups restarts playback; any other change switches live, or is stored for the
        /// next prepare when manualSwitchSdk is set.
        /// </summary>
        public void TrySelectVideoBitStream(int index, bool makeToast = true, int sdkMediaType = 0, bool manualSwitchSdk = false)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "TrySelectVideoBitStream() Index: " + index);

            if (mIsSwitchingStream)
            {
                DordatorLog.LogWarning(YKDebugLogPrefix.s_videoMoudle, "TrySelectVideoBitStream() mIsSwitchingStream=true");
                return;
            }

            if (m_lab == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoMoudle, "TrySelectVideoBitStream() m_lab is Null");
                return;
            }
            // An index with no video stream logs an error and changes nothing.
            var stream = mVideoDataProvider.VideoStreamContent(index) as VideoStreamData;
            var curAudioStream = this.mVideoDataProvider.CurAudioStream;

            if (stream == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoMoudle, "TrySelectVideoBitStream() Index Stream is Null " + index);
                return;
            }

            // Player-stream codes for the current and requested streams. A target equal to
            // uint.MaxValue suppresses the start toast below.
            uint currentPlayerStream = mVideoDataProvider.GetCurPlayerStream;
            uint targetPlayerStream = mVideoDataProvider.GetPlayerStream(index);

            // Example: going from current 5 (listed in IsNormalStream) to target 60 (listed in
            // Is8KStream) takes the restart path. Going from 5 to 9, or between two 8K codes,
            // switches live. A code in neither list never takes the restart path.
            if (IsNormalTo8K(currentPlayerStream, targetPlayerStream) || Is8KToNormal(currentPlayerStream, targetPlayerStream))
            {
                YKVideoPlayView videoplayView = YKViewManager.GetInstance().GetYKView(YKViewType.YKVideoPlay) as YKVideoPlayView;
                if (videoplayView.CurVideoPlayManager != null)
                {
                    // The restart path stores the target for the 8K prepare and the definition
                    // with the current audio for the next prepare, then restarts. It neither sets
                    // the flag nor shows a toast, and it returns even when no CurVideoPlayManager
                    // exists.
                    videoplayView.CurVideoPlayManager.SetPrepareInfoStreamFor8K((int)targetPlayerStream);
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("TrySelectVideoBitStream 8K<->Normal BitStream Need TryReStartVideo() curStream={0},targetStream={1}", currentPlayerStream, targetPlayerStream));
                    m_lab.ManualSetDefinitionForNextPrepare(sdkMediaType, stream.mDefinition, (int)stream.mCodecType, (int)stream.mHdrType, (int)curAudioStream.mAudioType, (int)curAudioStream.mChannelType, curAudioStream.mLanguageId);
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "TrySelectVideoBitStream 8K<->Normal BitStream TryReStartVideo() Now");
                    videoplayView.CurVideoPlayManager.TryReStartVideo();
                }
                return;
            }

            // MakeToastSwitch marks a Normal switch as pending and shows the start tip. When
            // makeToast is false the flag stays false, so a later OnBitStreamChanged returns
            // early, without updating the index or showing the finish tip.
            if ((targetPlayerStream != uint.MaxValue) && makeToast && (curAudioStream != null))
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "TrySelectVideoBitStream() MakeToastSwitch");
                MakeToastSwitch((int)targetPlayerStream);
            }

            //码流也与杜比状态联动
            if (EnabledDolby() && (curAudioStream != null))
            {
                bool useDolby = false;
                curAudioStream = FindDolbyStream(curAudioStream, "TrySelectVideoBitStream()", out useDolby);
            }


            if (stream != null && curAudioStream != null)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("TrySelectVideoBitStream() definition={0},codecType={1},audioType={2},showName={3}",
                  targetPlayerStream, stream.mCodecType.ToString(), curAudioStream.mAudioType.ToString(), stream.mShowName));
                // With manualSwitchSdk set, the selection and sdkMediaType are handed to the
                // controller for the next prepare instead of switching now.
                if (manualSwitchSdk)
                {
                    this.m_lab.ManualSetDefinitionForNextPrepare(sdkMediaType, stream.mDefinition, (int)stream.mCodecType, (int)stream.mHdrType, (int)curAudioStream.mAudioType, (int)curAudioStream.mChannelType, curAudioStream.mLanguageId);
                }
                else
                {
                    RealSwitchBitStream(stream, curAudioStream);
                }
            }
        }

        /// <summary>
        /// True only for a move from a code in IsNormalStream to a code in Is8KStream.
        /// </summary>
        private bool IsNormalTo8K(uint currentStream, uint targetStream)
        {
            if (IsNormalStream(currentStream) && Is8KStream(targetStream))
                return true;

            return false;
        }

        /// <summary>
        /// The reverse direction: from a code in Is8KStream to a code in IsNormalStream.
        /// </summary>
        private bool Is8KToNormal(uint currentStream, uint targetStream)
        {
            if (IsNormalStream(targetStream) && Is8KStream(currentStream))
                return true;

            return false;
        }

        /// <summary>
        /// Player-stream codes grouped as normal. A code in neither this list nor the 8K list makes
        /// both direction checks false.
        /// </summary>
        private bool IsNormalStream(uint stream)
        {
            switch (stream)
            {
                case 1:
                case 2:
                case 4:
                case 5:
                case 6:
                case 7:
                case 9:
                case 10:
                case 13:
                case 14:
                case 27:
                case 56:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Also used on a definition cast to uint, in DoSetLocalDolbyStatus and
        /// OnBitStreamSelected.
        /// </summary>
        private bool Is8KStream(uint stream)
        {
            switch (stream)
            {
                case 60:
                case 62:
                case 80:
                case 82:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Entry point for the user's Dolby toggle. A blocked account stops it before any switch.
        /// </summary>
        public void SetLocalDolbyStatus(bool enableDolby, bool makeToast = true)
        {
            // Applies only when the provider reports Dolby authentication and the VIP status is
            // not Valid. In that case it shows a toast, forces the local setting off and returns
            // without switching.
            if (mVideoDataProvider.HasDolbyAuthen && PassportUtil.VipStatus() != EnumVipStatus.Valid)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoMoudle, "SetLocalDolbyStatus() BitStream VipStatus=" + PassportUtil.VipStatus());
                new Toast(YKPageType.YKVideoPlayPage).Show("【请先解除账号异常】");
                mVideoDataProvider.SaveDolbyLocalStatus(false);
                return;
            }

            DoSetLocalDolbyStatus(enableDolby, makeToast);
        }

        /// <summary>
        /// Changes only the audio to the Dolby or non-Dolby variant of the current language,
        /// keeping the current video stream. It is ignored while another switch is pending.
        /// </summary>
        public void DoSetLocalDolbyStatus(bool enableDolby, bool showTips, bool videoStart = false)
        {
            if (mVideoDataProvider == null || m_lab == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoMoudle, "SetLocalDolbyStatus() BitStream mVideoDataProvider=null");
                return;
            }
            if (!mIsSwitchingStream)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("SetLocalDolbyStatus() BitStream tryEnable={0},showTips={1}", enableDolby, showTips));
                // The setting is saved before the search, so it persists even when no matching
                // audio is found and no switch happens.
                mVideoDataProvider.SaveDolbyLocalStatus(enableDolby);
                var stream = mVideoDataProvider.GetPlayerStream(mVideoDataProvider.CurVideoStreamIndex);
                var curVideoStream = this.mVideoDataProvider.CurVideoStream;
                var curAudioStream = this.mVideoDataProvider.CurAudioStream;
                // Looks for the current audio's variant with or without Dolby, as enableDolby
                // asks. A null result ends with a warning that logs the current player stream.
                var audio = mVideoDataProvider.FindAudioStreamWithDolby(curAudioStream, enableDolby);
                if (audio != null)
                {
                    mIsSwitchingStream = true;
                    // Outside video start, tips give OpenDolby or CloseDolby, and no tips give
                    // None, which has no toast text. At video start with tips, enabling on a VIP
                    // video stream gives StartVipWithDolby, other enabling gives OpenDolby, and
                    // disabling gives CloseDolby.
                    if (!videoStart)
                    {
                        mSwitchStreamType = showTips ? (enableDolby ? SwitchStreamType.OpenDolby : SwitchStreamType.CloseDolby) : SwitchStreamType.None;
                    }
                    else
                    {
                        if (showTips)
                        {
                            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "SetLocalDolbyStatus() BitStream curVideoStream definition=" + curVideoStream.mDefinition);
                            mSwitchStreamType = enableDolby ? (curVideoStream.mIsVip ? SwitchStreamType.StartVipWithDolby : SwitchStreamType.OpenDolby) : SwitchStreamType.CloseDolby;
                            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("mSwitchStreamType={0}", mSwitchStreamType));
                        }
                        else
                        {
                            mSwitchStreamType = SwitchStreamType.None;
                        }
                    }

                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("SetLocalDolbyStatus() BitStream TargetBitStream definition={0},codecType={1},audioType={2},mSwitchStreamType={3},ShowName={4}",
                        curVideoStream.mDefinition, curVideoStream.mCodecType, audio.mAudioType, mSwitchStreamType.ToString(), curVideoStream.mShowName));

                    // For a definition outside the 8K list, the switch happens live and the start
                    // tip is shown. For an 8K definition, the new state is sent as the
                    // On8KChangedDolby message and no toast is shown. The flag set above then
                    // stays true until Reset, OnBitStreamSelected or OnBitStreamChanged clears it.
                    if (!Is8KStream((uint)curVideoStream.mDefinition))
                    {
                        this.m_lab.SwitchBitStream(curVideoStream.mDefinition,
                            (int)curVideoStream.mCodecType, (int)curVideoStream.mHdrType,
                            (int)audio.mAudioType, (int)audio.mChannelType, audio.mLanguageId);

                        ShowBitStreamToast(true, curVideoStream.mShowName);
                    }
                    else
                    {
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "SetLocalDolbyStatus() Change 8K Dolby Status RestartVideo");
                        VRServiceManager.GetMessageService().SendMessage("On8KChangedDolby", enableDolby);
                    }
                }
                else
                {
                    DordatorLog.LogWarning(YKDebugLogPrefix.s_videoMoudle, string.Format("SetLocalDolbyStatus() BitStream Can't find dolby stream for defintion={0}", stream));
                }
            }
            else
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "SetLocalDolbyStatus() BitStream IsSwitchingStream=true");
            }
        }

        /// <summary>
        /// Clears the pending flag and refreshes the list, then returns early if the current video
        /// or audio is null. Offline it only shows a start toast. Online it either corrects an
        /// unmatched H264 stream or shows the VIP or Dolby start toast.
        /// </summary>
        public void OnBitStreamSelected()
        {
            mIsSwitchingStream = false;
            var stream = this.mVideoDataProvider.CurVideoStream;
            var curAudioStream = this.mVideoDataProvider.CurAudioStream;

            RefreshStreamUI();
            if (stream != null && curAudioStream != null)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("Video First Start OnBitStreamSelected() CurVideoStreamIndex={0},playerStream={1},streamName={2},audioType={3},language={4}",
          this.mVideoDataProvider.CurVideoStreamIndex, stream.mDefinition, stream.mShowName, curAudioStream.mAudioType, curAudioStream.mName));
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoMoudle, "Video First Start OnBitStreamSelected() CurVideoStream Or CurAudioStream is Null.");
                return;
            }

            // Offline, StartVipWithDolby needs Dolby audio on a definition outside the 8K list. A
            // non-VIP stream with Dolby audio gives StartOnlyDolby, and any other case shows
            // nothing.
            if (mVideoDataProvider != null && mVideoDataProvider.IsOffLine)
            {
                if (stream.mIsVip)
                {
                    mSwitchStreamType = curAudioStream.mAudioType == VideoStream.AudioType.Dolby && !Is8KStream((uint)stream.mDefinition) ? SwitchStreamType.StartVipWithDolby
                        : SwitchStreamType.StartVip;
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("OnBitStreamSelected mSwitchStreamType={0}", mSwitchStreamType));
                    ShowBitStreamToast(true, stream.mShowName);
                }
                else if (curAudioStream.mAudioType == VideoStream.AudioType.Dolby)
                {
                    mSwitchStreamType = SwitchStreamType.StartOnlyDolby;
                    ShowBitStreamToast(false, string.Empty);
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("OnBitStreamSelected mSwitchStreamType={0}", mSwitchStreamType));
                }
                return;
            }

            //YKSetting 控制杜比开关
            var needAuthenMatchPolicy = mVideoDataProvider.GlobalVideoDolbyEnabled() && mVideoDataProvider.GetLocalDolbyEnabledStatus() && curAudioStream.mAudioType == VideoStream.AudioType.Common;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "Video First Start OnBitStreamSelected() Need To Switch to Dolby BitStream value=" + needAuthenMatchPolicy);
            mIsSwitchingStream = false;

            // An index of -1 triggers a patch. An H264 stream with definition 4 maps to 5, and one
            // with definition 1 maps to 2. Any other H264 stream maps to the first H264 stream
            // from the bit-stream provider, or to 0 when there is none. A non-H264 stream only
            // logs an error.
            if ((mVideoDataProvider.CurVideoStreamIndex == -1))
            {
                if ((stream.mCodecType == VideoStream.CodecType.H264 && stream.mDefinition == 4)
                || stream.mCodecType == VideoStream.CodecType.H264 && stream.mDefinition == 1)
                {
                    uint findStream = (uint)(stream.mDefinition == 4 ? 5 : 2);
                    NeedPatchToSwitchBitStream(findStream, "Need Switch to H264 1080P or H264 HIGH");
                }
                else if (stream.mCodecType == VideoStream.CodecType.H264)
                {
                    var topDefinitionStream = mVideoDataProvider.GetBitStreamDataProvider.FindFirstVideoStream(VideoStream.CodecType.H264);
                    var findStream = (uint)(topDefinitionStream == null ? 0 : topDefinitionStream.mDefinition);
                    NeedPatchToSwitchBitStream(findStream, "Need Switch to Top Definition In SDK List");
                }
                else
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_videoMoudle, "OnBitStreamSelected() CurrentBitStream is Null Can't Find Patch");
                }
            }
            else
            {
                // The VIP and Dolby start toasts appear only while the page counter is 0 or below.
                // Because each call increments the counter, only the first such selection shows
                // the toast.
                if (stream.mIsVip)
                {
                    mSwitchStreamType = curAudioStream.mAudioType == VideoStream.AudioType.Dolby ? SwitchStreamType.StartVipWithDolby
                        : SwitchStreamType.StartVip;
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("OnBitStreamSelected mSwitchStreamType={0}", mSwitchStreamType));
                    if (PlayPageData.VipDolbyStreamToastFlagCount <= 0)
                    {
                        ShowBitStreamToast(true, stream.mShowName);
                    }
                    PlayPageData.VipDolbyStreamToastFlagCount++;
                }
                else if (curAudioStream != null && curAudioStream.mAudioType == VideoStream.AudioType.Dolby)
                {
                    mSwitchStreamType = SwitchStreamType.StartOnlyDolby;
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("OnBitStreamSelected mSwitchStreamType={0}", mSwitchStreamType));
                    if (PlayPageData.VipDolbyStreamToastFlagCount <= 0)
                    {
                        ShowBitStreamToast(false, string.Empty);
                    }
                    PlayPageData.VipDolbyStreamToastFlagCount++;
                }
            }
        }

        /// <summary>
        /// Finds the H264 stream with the given definition. MakeToastSwitch marks a pending Normal
        /// switch and shows the start tip, so a later OnBitStreamChanged can finish it with the
        /// success tip. If no stream is found, it only logs.
        /// </summary>
        private void NeedPatchToSwitchBitStream(uint findStream, string why)
        {
            var newStream = mVideoDataProvider.FindVideoStream((int)findStream, VideoStream.CodecType.H264);
            var curAudioStream = this.mVideoDataProvider.CurAudioStream;
            if (newStream != null)
            {
                MakeToastSwitch(newStream.mDefinition);
                // The provider is pointed at the new index before the controller switches, so the
                // provider and the list UI agree with the request.
                var change = mVideoDataProvider.IndexOfVideoStream(newStream);
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("OnBitStreamSelected() Patch WhyPatch={0},New Index={1},New Definition={2}", why, change, newStream.mDefinition));
                mVideoDataProvider.SwitchVideoStream(change);
                m_lab.SwitchBitStream(newStream.mDefinition, (int)newStream.mCodecType, (int)newStream.mHdrType,
          (int)curAudioStream.mAudioType, (int)curAudioStream.mChannelType, curAudioStream.mLanguageId);
            }
            else
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, "OnBitStreamSelected() Can't Patch WhyPatch=" + why);
            }
        }

        public void OnAudioStreamListUpated()
        {
            RefreshStreamUI();
        }

        /// <summary>
        /// Always logs the player's current stream, but acts only while a switch is pending. It
        /// then clears the flag, points the provider's index at that stream, shows the finish tip
        /// and refreshes the list.
        /// </summary>
        public void OnBitStreamChanged()
        {
            var stream = this.mVideoDataProvider.CurVideoStream;
            if (stream != null)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("OnBitStreamChanged CurVideoStreamIndex={0},playerStream={1},streamName={2}",
          this.mVideoDataProvider.CurVideoStreamIndex, stream.mDefinition, stream.mShowName));
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_videoMoudle, "OnBitStreamChanged() CurVideoStream is Null.");
            }

            if (!mIsSwitchingStream)
            {
                return;
            }

            mIsSwitchingStream = false;
            var change = mVideoDataProvider.IndexOfVideoStream(stream);
            mVideoDataProvider.SwitchVideoStream(change);

            // Example: MakeToastSwitch set Normal and the new stream is VIP, so the type becomes
            // Vip. The finish tip then names the stream and uses the gold or green style.
            if (stream.mIsVip && mSwitchStreamType == SwitchStreamType.Normal)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("OnBitStreamChanged() pre={0},now is Vip stream", mSwitchStreamType));
                mSwitchStreamType = SwitchStreamType.Vip;
            }
            ShowBitStreamToast(false, stream.mShowName);
            RefreshStreamUI();
        }

        public void OnBitStreamChanging()
        {
        }

        public void RefreshStreamUI()
        {
            if (m_streamInterface != null)
            {
                m_streamInterface.UpdateStreamList();
            }
        }
        /// <summary>
        /// Marks a pending Normal switch and shows its start tip, which is the same for every
        /// target.
        /// </summary>
        private void MakeToastSwitch(int targetPlayerStream)
        {
            mIsSwitchingStream = true;
            mSwitchStreamType = SwitchStreamType.Normal;
            ShowBitStreamToast(true);
        }

        /// <summary>
        /// Maps mSwitchStreamType and start to a tip. StartVip and StartVipWithDolby have text only
        /// at start, Vip has text in both phases, and StartOnlyDolby shows the same text either
        /// way. None and other unlisted types give an empty tip.
        /// </summary>
        private void ShowBitStreamToast(bool start, string streamShowName = "")
        {
            string tips = string.Empty;
            bool withDolbyVipIcon = false;
            ToastStyleEnum mTsStyle = ToastStyleEnum.Normal;
            switch (mSwitchStreamType)
            {
                case SwitchStreamType.Normal:
                    tips = start ? "码流切换中..." : "切换成功";
                    break;
                case SwitchStreamType.Language:
                    if (start)
                    {
                        tips = "语言版本切换中...";
                    }
                    else
                    {
                        tips = "语言版本切换成功";
                    }
                    break;
                case SwitchStreamType.OpenDolby:
                    withDolbyVipIcon = true;
                    tips = start ? "会员尊享杜比音效开启中..." : "会员尊享杜比音效已开启";
                    break;
                case SwitchStreamType.CloseDolby:
                    tips = start ? "杜比音效关闭中..." : "杜比音效已关闭";
                    break;
                case SwitchStreamType.StartVip:
                    if (start)
                    {
                        tips = string.Format("为您播放会员尊享\n{0}码流", streamShowName);
                        withDolbyVipIcon = true;
                    }
                    break;
                case SwitchStreamType.StartVipWithDolby:
                    if (start)
                    {
                        tips = string.Format("为您播放会员尊享\n{0}杜比码流", streamShowName);
                        withDolbyVipIcon = true;
                    }
                    break;
                case SwitchStreamType.Vip:
                    if (!start)
                    {
                        tips = string.Format("切换成功，为您播放会员尊享\n{0}码流", streamShowName);
                        withDolbyVipIcon = true;
                    }
                    else
                    {
                        tips = "码流切换中...";
                    }
                    break;
                case SwitchStreamType.StartOnlyDolby:
                    tips = "会员尊享杜比音效已开启";
                    withDolbyVipIcon = true;
                    break;
                default:
                    break;
            }
            // Tips flagged for the Dolby/VIP icon use Green for sport content and Gold otherwise.
            // All other tips keep the Normal style.
            bool isSport = mVideoDataProvider.IsSport;
            if (withDolbyVipIcon && isSport)
            {
                mTsStyle = ToastStyleEnum.Green;
            }
            else if (withDolbyVipIcon && !isSport)
            {
                mTsStyle = ToastStyleEnum.Gold;
            }

            // An empty tip, for example StartVip with start false, shows no toast and only logs.
            if (!string.IsNullOrEmpty(tips))
            {
                new Toast(YKPageType.YKVideoPlayPage).Show(tips, style: mTsStyle);
            }
            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoMoudle, string.Format("ShowBitStreamToast mSwitchStreamType={0},tips={1}", mSwitchStreamType, tips));
        }
    }
}
