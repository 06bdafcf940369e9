/*
 * Wraps deserialized protocol data in lookup helpers that playback code queries. The index wrapper
 * holds the raw index data plus the play and interact block lists that the adapter center fills
 * in. It answers queries such as a play block by id or file name, or the interact block attached
 * to a play block. The cat-base wrapper reads straight from its raw data to find resources, asset
 * bundle versions and play blocks by type or id. The interact-file wrapper carries adapted
 * buttons, controls and statistics strings. The raw fields must be set before the getters run,
 * since most of them dereference the raw data directly.
 */
using System.Collections.Generic;

namespace IVG.Protocol
{
	using ValleTra;
	using Origin;


    public class IXVAFENProtocolIndexFileData
    {
        /// <summary>
        /// Raw deserialized index data, set by AdaptIndexFile and read by the getters of this
        /// class.
        /// </summary>
        public IVGIndexFileData mOriginIndexFileData;
        /// <summary>
        /// Holds only the interact blocks that passed adaptation, and is null when none were kept,
        /// which FindInteractBlock checks for.
        /// </summary>
        public List<IXVAFENIndexInteractBlock> mInteractBlock;
        /// <summary>
        /// Created when the first play block is adapted, and keeps the source order.
        /// </summary>
        public List<IXVAFENIndexPlayBlock> mPlayBlock;

        //获取协议版本号
        public string GetProtocolVersion { get { return mOriginIndexFileData.@base.protocolVersion; } }

        //获取主视频Id
        public string GetMainVideoId { get { return mOriginIndexFileData.@base.filename; } }

        //获取文件名
        public string GetFileName { get { return GetMainVideoId; } }
        //返回File的版本号
        public string GetFileVersion { get { return mOriginIndexFileData.@base.fileVersion; } }

        //返回插入动画的URL地址
        public string GetCutSceneMp4FileURL
        {
            get
            {
                // Empty text from the source is treated like a missing others section: both give
                // string.Empty.
                if (mOriginIndexFileData.others != null && !string.IsNullOrEmpty(mOriginIndexFileData.others.cutAniPathForInsert))
                {
                    return mOriginIndexFileData.others.cutAniPathForInsert;
                }
                return string.Empty;
            }
        }
		/// <summary>
		/// Maps the raw interactMode text by exact match: "0" gives ExploreMode, "1" gives
		/// AlbumMode and "901" gives BlackCatMode. Any other value, for example "2", gives None.
		/// </summary>
		public IXVAFENInteractMode GetMode { 
			get { 
				string protocolmode = this.mOriginIndexFileData.@base.interactMode;
				if (protocolmode.Equals("0"))
				{
					return IXVAFENInteractMode.ExploreMode;
				}
				else if (protocolmode.Equals("1"))
				{
					return IXVAFENInteractMode.AlbumMode;
				}
				else if (protocolmode.Equals("901"))
				{
					return IXVAFENInteractMode.BlackCatMode;
				}
				return IXVAFENInteractMode.None;
			}
		}

        /// <summary>
        /// Linear scan that returns the first play block whose id matches exactly, or null.
        /// </summary>
        public IXVAFENIndexPlayBlock FindPlayBlock(string blockId)
        {
            foreach (IXVAFENIndexPlayBlock iter in mPlayBlock)
            {
                if (iter.mBlockId.Equals(blockId)) { return iter; }
            }
            return null;
        }
        
        /// <summary>
        /// Works like FindPlayBlock but matches on file name, and the first match wins when names
        /// repeat.
        /// </summary>
        public IXVAFENIndexPlayBlock FindPlayBlockWithFileName(string fileName)
        {
            foreach (IXVAFENIndexPlayBlock iter in mPlayBlock)
            {
                if (iter.mFileName.Equals(fileName)) { return iter; }
            }
            return null;
        }

        //Interact只会有一个
        public IXVAFENIndexInteractBlock FindInteractBlock(string playBlockId)
        {
            // The play block must exist first, so an id with no adapted play block gives null even
            // if an interact block names it.
            IXVAFENIndexPlayBlock playBlock = FindPlayBlock(playBlockId);
            if (playBlock == null) { return null; }
            if (mInteractBlock == null) { return null; }
            IXVAFENIndexInteractBlock interactBlock = null;
            foreach (IXVAFENIndexInteractBlock iter in mInteractBlock)
            {
                // Compares against the found block's id, which equals playBlockId. The first
                // interact block in list order wins.
                if (iter.inPlayBlockId.Equals(playBlock.mBlockId))
                {
                    interactBlock = iter;
                    break;
                }
            }
            return interactBlock;
        }
    }
    public class IXVAFENProtocolAnswerSheetFileData
    {
        public IVRAnswerFileData mOriginAnswerFileData;
    }
    public class IXVAFENProtocolCatBaseFileData
    {
        /// <summary>
        /// Values of a play block's type field. GetGuideVideoId matches GUIDE and GetEndVideoId
        /// matches ENDING, both case-sensitively.
        /// </summary>
        public const string BlockDefault = "DEFAULT";   //普通视频
        public const string BlockNormal = "NORMAL";   //常规视频片
        public const string BlockEnd = "ENDING";    //结尾视频片
        public const string BlockGuide = "GUIDE"; //引导片

        public const string MapDefineBtn = "btn_";
        public const string MapDefinePlay = "_play";
        public const string MapDefineSelected = "selected";
        public const string MapDefineNormal = "normal";
        public const string MapDefineFocus = "focus";
        public const string MapDefineCollider = "collider";
        public const string MapDefineViewAngle = "viewAngle";

        public IVRCatBaseFileData mOriginCatBaseFileData;



        /// <summary>
        /// Returns the file name of the first play block of type GUIDE, or empty when there is
        /// none.
        /// </summary>
        public string GetGuideVideoId
        {
            get
            {
                foreach (CatPlayBlockData iter in GetPlayBlockList)
                {
                    if (string.Equals(iter.type, BlockGuide)) { return iter.filename; }
                }
                return string.Empty;
            }
        }
        public string GetEndVideoId
        {
            get
            {
                foreach (CatPlayBlockData iter in GetPlayBlockList)
                {
                    if (string.Equals(iter.type, BlockEnd)) { return iter.filename; }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Private shortcut to the raw play block array, shared by the two getters and
        /// FindPlayBlock.
        /// </summary>
        CatPlayBlockData[] GetPlayBlockList
        {
            get
            {
                return mOriginCatBaseFileData.ivrPlayContent.ivrPlayblockData;
            }
        }
        /// <summary>
        /// Entries with a null or empty resid are skipped, and the first exact match is returned.
        /// Null means not found.
        /// </summary>
        public CatResData FindCatResData(string resid)
        {
            foreach (CatResData resDataIter in mOriginCatBaseFileData.ivrResData)
            {
                if (!string.IsNullOrEmpty(resDataIter.resid))
                {
                    if (resDataIter.resid.Equals(resid))
                    {
                        return resDataIter;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Two-level search: first a bundle with the exact name, then inside it the version entry
        /// whose unityversion matches exactly. If a bundle with that name lacks the version, the
        /// scan goes on to later bundles with the same name.
        /// </summary>
        public CatABVersionData FindAssetBundleData(string abname, string unityversion)
        {
            for (int x = 0; x < mOriginCatBaseFileData.ivrAssetBundleRes.Length; x++)
            {
                CatABResData abDataIter = mOriginCatBaseFileData.ivrAssetBundleRes[x];
                if (!string.IsNullOrEmpty(abDataIter.assetbundlename))
                {
                    if (abDataIter.assetbundlename.Equals(abname))
                    {
                        foreach (CatABVersionData verIter in abDataIter.versions)
                        {
                            if (!string.IsNullOrEmpty(verIter.unityversion))
                            {
                                if (verIter.unityversion.Equals(unityversion))
                                {
                                    return verIter;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        public CatPlayBlockData FindPlayBlock(string blockId)
        {
            foreach (CatPlayBlockData iter in GetPlayBlockList)
            {
                if (string.Equals(iter.blockid, blockId)) { return iter; }
            }
            // Runs only on a miss and logs every known block id next to the missing one.
            foreach(CatPlayBlockData iter in GetPlayBlockList)
            {
                DordatorLog.LogDebug("CatPlayBlockData.GetPlayBlockList printIds:" + iter.blockid);
            }
            DordatorLog.LogError("CatPlayBlockData.FindPlayBlock not find blockId:" + blockId);
            // Returns a fresh empty instance instead of null, so callers get an object with unset
            // fields rather than a null reference.
            return new CatPlayBlockData();
        }
    }
    /// <summary>
    /// 交互文件数据,有多个按钮,每个按钮,都有自己的结果;
    /// </summary>
    public class IXVAFENProtocolInteractFileData
    {
        public IVGProtocolInteractFileData mOriginInteractData;
        /// <summary>
        /// Filled by AdaptInteractBtn with one entry per source button, in order.
        /// </summary>
        public List<IXVAFENInteractButton> mButtons;
        /// <summary>
        /// Holds the countdown and player controls built by AdaptInteractCtrl, and stays null when
        /// the source has none of those types.
        /// </summary>
        public List<IXVAFENProtocolBaseInteractCtrl> mCtrls;

        //统计数据
        public string mRpage;   //页面
        public string mBlock;   //模块
        public string mRseat;   //坐标

        public string GetInteractBlockId
        {
            get
            {
                // Gives empty when the base section is missing.
                if (mOriginInteractData.@base != null)
                {
                    return mOriginInteractData.@base.interactid;
                }
                return string.Empty;
            }
        }
		public string GetTitle
        {
            get
            {
                // The title comes from the first meta entry only.
                if (this.mOriginInteractData.metas != null && this.mOriginInteractData.metas.Length > 0) {
                    return this.mOriginInteractData.metas [0].text;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the first control that reports the CountDown type, cast to its concrete class.
        /// Gives null when there are no controls or none match.
        /// </summary>
        public IXVAFENProtocolInteractCtrlCountDown FindCountDownCtrl()
        {
            if (mCtrls == null) { return null; }
            for(int x = 0; x < mCtrls.Count; x++)
            {
                if (mCtrls[x].CtrlType() == IXVAFENInteractCtrlType.CountDown)
                {
                    return mCtrls[x] as IXVAFENProtocolInteractCtrlCountDown;
                }
            }
            return null;
        }

        public IXVAFENProtocolInteractCtrlPlayer FindPlayerCtrl()
        {
            if (mCtrls == null) { return null; }
            for (int x = 0; x < mCtrls.Count; x++)
            {
                if (mCtrls[x].CtrlType() == IXVAFENInteractCtrlType.Player)
                {
                    return mCtrls[x] as IXVAFENProtocolInteractCtrlPlayer;
                }
            }
            return null;
        }
    }
}
