/*
 * Fetches timed comment items for a video in 300-second sections, each stored as a compressed XML
 * file, and caches the parsed result per section so it can be looked up by playback second. A
 * section is either downloaded on demand or read from a copy on disk. Either way it is
 * decompressed and parsed on a worker thread. PrepareBarrageList and PrepareBarrageListFromLocal
 * share the _currentQpId, _dict and _dictDownloading state: a new qpid clears both maps, a section
 * is fetched once, and results for a video that is no longer current are dropped.
 * DownloadZipsInTimeAndStorage saves every section of a video to disk with a progress counter, and
 * Initialize must run first because it sets the directory all file paths build on. PreparePublish
 * sends a new comment through a request on the thread pool and maps its result code onto the
 * caller's callback.
 */
using System ;
using System . Collections ;
using System . Collections . Generic ;
using System . IO ;
using System . Security ;
using Mono . Xml ;
using UnityEngine ;

namespace ValleTra . Barrage
{
    /// <summary>
    /// Holds one section's items grouped by their showTime string, so all items shown at the same
    /// second share one list; QpId and SectionIndex are stamped on after parsing so callers can
    /// tell which video and section the data came from.
    /// </summary>
    public
    class
    BarrageData
    {
        public long QpId ;
        // 该弹幕包含在弹幕list的哪个section里面
        private int m_sectionIndex = -1 ;
        // 弹幕数据存储在这里
        private Dictionary <string , List <BarrageItemData> >mBarrageData = new Dictionary <string , List <BarrageItemData> > () ;

        public int SectionIndex
        {
            get { return m_sectionIndex ;}
            set { m_sectionIndex = value ;}
        }

        /// <summary>
        /// Counts distinct showTime keys, not individual items: three items at "12" and one at "40"
        /// give 2.
        /// </summary>
        public int Count ()
        {
            return mBarrageData . Count ;
        }

        /// <summary>
        /// Items whose showTime is null or empty are dropped without notice. Otherwise the item is
        /// appended to the list for that exact string, and the list is created on first use, so "7"
        /// and "07" end up in different lists.
        /// </summary>
        public void AddBarrage (BarrageItemData data)
        {
            if ( null == data || null == data . showTime || data . showTime . Length == 0 )
            {
                return ;
            }

            if ( false == mBarrageData . ContainsKey ( data . showTime ) )
            {
                List <BarrageItemData>list = new List <BarrageItemData> () ;
                list . Add ( data ) ;
                mBarrageData . Add ( data . showTime , list ) ;
            }
            else
            {
                List <BarrageItemData>list = null ;
                mBarrageData . TryGetValue ( data . showTime , out list ) ;
                list . Add ( data ) ;
            }
        }

        /// <summary>
        /// Returns null when no item has exactly this showTime, so callers must check before
        /// iterating.
        /// </summary>
        public List <BarrageItemData>GetBarragelistByTime (string showTime)
        {
            List <BarrageItemData>outList = null ;
            mBarrageData . TryGetValue ( showTime , out outList ) ;
            return outList ;
        }

        /// <summary>
        /// Returns the internal dictionary itself, so changes made by the caller alter this
        /// object's contents.
        /// </summary>
        public Dictionary <string , List <BarrageItemData> >GetAllBarragelist ()
        {
            return mBarrageData ;
        }
    }

    // Section-Barrage-zip
    public
    class
    DeCompressBarrageService : VRService
    {
        // 弹幕的下载url的server
        private string _barrageServer = "http://barrage-server.example/bullet" ;

        // 当前播放的视频的QpId
        private long _currentQpId ;
        // 保存弹幕数据的path
        private string _storagePath ;
        // 标识弹幕的一特定的段中的弹幕列表
        private int _section = 300 ;
        // zip包的数目
        private int _zipCountShouldBeDownloaded ;
        // zip包已经下载的数目
        private int _zipCountDownloaded ;
        /// <summary>
        /// Replaced by "Danmu" once Initialize runs; until then log lines use this default tag.
        /// </summary>
        private string _logTag = "UNITY" ;

        // 时间与BarrageData的键值对
        private Dictionary <int , BarrageData>_dict = new Dictionary <int , BarrageData> () ;
        // 弹幕正在下载中
        private Dictionary <int , bool>_dictDownloading = new Dictionary <int , bool> () ;

        // **********************************************sec - zip - xml**********************************************************
        public
        DeCompressBarrageService ()
        {
        }

        /// <summary>
        /// Builds the service with no setup; Initialize still has to be called before any method
        /// that reads or writes zip files.
        /// </summary>
        public static DeCompressBarrageService Create ()
        {
            return new DeCompressBarrageService () ;
        }

        // 弹幕增加了压缩功能，保存压缩包到本地，节省了流量，所以增加这个逻辑
        public override int Initialize (object param)
        {
            mIsInitialized = true ;
            string dirname = "barrage" ;
            // The directory is the data storage path plus a "barrage" folder, created if absent;
            // every zip read and write below is joined onto _storagePath, so those calls depend on
            // this having run.
            string moudlePath = VRServiceManager . GetSystemInfoService () . GetLocalStoragePathByModuleType ( SystemInfoService . LocalStorageType . Data ) ;
            _storagePath = moudlePath + ( Path . DirectorySeparatorChar + dirname ) ;
            if ( false == Directory . Exists ( _storagePath ) )
            {
                Directory . CreateDirectory ( _storagePath ) ;
            }
            _logTag = "Danmu" ;
            return 0 ;
        }

        public override int Uninitialize ()
        {
            // Only clears the flag; cached sections and the storage path stay as they are.
            mIsInitialized = false ;
            return 0 ;
        }

        // 找到当前时间属于的那一段，传入单位是秒
        private int SectionIndex (int playtime)
        {
            // Sections are _section (300) seconds wide and 1-based for positive times: 1 to 300
            // map to 1, 301 maps to 2 and 650 maps to 3, while a playtime of 0 maps to 0.
            return Mathf . CeilToInt ( playtime * 1.0f / _section ) ;
        }

        // 获取保存到本地的压缩包的名字
        private string GetZipName (long qpid , int index , int section)
        {
            long qipId = qpid ;
            // The local name joins qpid, section width and index with underscores, e.g. qpid
            // 123456, width 300 and index 2 give "123456_300_2.z".
            string filename = string . Format ( "{0}_{1}_{2}.z" , qipId , section , index ) ;
            return filename ;
        }

        // 获取压缩包的文件名，目录带尾数分类
        private string GetPostUrl (long qpid , int index , int section)
        {
            // D4 pads to at least four digits, so both Substring calls always have room. The last
            // four digits become two folder levels: 123456 gives "34/56/123456_300_2.z", and 7
            // becomes "0007", giving "00/07/7_300_2.z".
            string body = string . Format ( "{0:D4}" , qpid ) ;
            int BodyLen = body . Length ;
            string tailNo1 = body . Substring ( BodyLen - 4 , 2 ) ;
            string tailNo2 = body . Substring ( BodyLen - 2 , 2 ) ;
            string post = string . Format ( "{0}/{1}/{2}" , tailNo1 , tailNo2 , GetZipName ( qpid , index , section ) ) ;
            return post ;
        }

        // 获取压缩包的服务器下载地址
        private string GetZipDownloadUrl (long qpid , int index)
        {
            // Joins the server base with the folder-split path, using the current _section width.
            string url = string . Format ( "{0}/{1}" , _barrageServer , GetPostUrl ( qpid , index , _section ) ) ;
            return url ;
        }

        // 从本地读取压缩包并解压缩，解析数据
        private void ReadZipAndDecompress (long qpid , int index , Action <BarrageData>callback)
        {
            string zipName = GetZipName ( qpid , index , _section ) ;
            // This is the same path DownloadAndStorageZip writes to, so a section saved earlier by
            // DownloadZipsInTimeAndStorage is found here under the same qpid, index and width.
            string zipStoragePath = string . Format ( "{0}/{1}" , _storagePath , zipName ) ;
            VRServiceManager . GetThreadPoolManagerService () . QueueUserTask ( ThreadPoolType . TVAPI , delegate (object param)
            {
                DordatorLog . LogDebug ( _logTag , "read barrageZip" ) ;
                // Runs on a pool thread; a missing file yields null rather than an error, and the
                // caller's callback treats that the same as unparseable data.
                if ( true == File . Exists ( zipStoragePath ) )
                {
                    byte [] compressdata = File . ReadAllBytes ( zipStoragePath ) ;
                    byte [] data = DecompressZUtil . deCompressBytes ( compressdata ) ;
                    BarrageData barrageData = ParseBarrageXml ( data ) ;
                    if ( barrageData != null )
                    {
                        // Stamping qpid and index lets the caller's callback discard data for a
                        // video that is no longer current and store the rest under the right
                        // section.
                        barrageData . QpId = qpid ;
                        barrageData . SectionIndex = index ;
                    }
                    return barrageData ;
                }
                return null ;
            } , delegate (VRThreadPool.ClientHandle handle , VRThreadPool.TaskStatus status , object ret)
            {
                // The worker's return is passed through as BarrageData, so null covers both a
                // missing file and a failed parse.
                if ( callback != null )
                {
                    callback ( ret as BarrageData ) ;
                }
            } , "DeCompressBarrageService::ReadZipAndDecompress") ;
        }

        // 下载视频的时候下载弹幕 - 下载zip，zip保存下来
        public void DownloadZipsInTimeAndStorage (long qpid , int durationSeconds , Action <long , int>callback)
        {
            // The section count of the duration is also the number of zips, e.g. 650 seconds gives
            // 3 and downloads indices 1, 2 and 3.
            int index = SectionIndex ( durationSeconds ) ;
            _zipCountShouldBeDownloaded = index ;
            // The counters are shared fields, so only one batch is tracked at a time and starting
            // another resets them.
            _zipCountDownloaded = 0 ;

            // Every completion that reaches this delegate advances the counter whatever its
            // DownloadResult, so progress reports finished attempts rather than successful saves.
            Action <long , int , WebClientService . DownloadResult>OnFinishAction =
                delegate (long qipuid , int sectionIndex , WebClientService . DownloadResult ret)
            {
                // update the barrage listcount
                _zipCountDownloaded ++ ;
            };

            // Indices start at 1 to match SectionIndex for positive times.
            for ( int i = 1 ; i <= index ; i ++ )
            {
                DownloadAndStorageZip ( qpid , i , OnFinishAction ) ;
            }
        }

        public float ProgressOfDownloadZipsInTime ()
        {
            // Ratio of finished to expected zips, e.g. 2 of 3 gives about 0.667; returns 0 before
            // any batch starts or when the duration gave zero sections.
            return _zipCountShouldBeDownloaded > 0 ? _zipCountDownloaded * 1.0f / _zipCountShouldBeDownloaded : 0 ;
        }

        // 下载并且保存到本地
        private void DownloadAndStorageZip (long qpid , int index , Action <long , int , WebClientService . DownloadResult>callback)
        {
            string url = GetZipDownloadUrl ( qpid , index ) ;
            string zipName = GetZipName ( qpid , index , _section ) ;
            bool dnsCache = true ;
            // The task carries a file path under _storagePath, unlike DownloadZip, which passes an
            // empty one and takes the bytes in memory.
            string storagePath = string . Format ( "{0}/{1}" , _storagePath , zipName ) ;
            DordatorLog . LogDebug ( _logTag , string . Format ( "DownloadAndStorageZip:[{0}][{1}][{2}]" , qpid , index , storagePath ) ) ;

            Action <System . Object>OnFinish = delegate (System . Object param)
            {
                // A null result is only logged and the callback is not invoked, so the progress
                // counter does not advance for this index.
                if ( param == null )
                {
                    string logStr = string . Format ( "DownloadAndStorageZip.OnFinish Failed.[param == null][{0}]" , url ) ;
                    DordatorLog . LogWarning ( _logTag , logStr ) ;
                    return ;
                }
                WebClientService . DownLoadResultData res = (WebClientService . DownLoadResultData)param ;
                WebClientService . DownloadResult ret = res . ret ;
                DordatorLog . LogDebug ( _logTag , "DownloadAndStorageZip.OnFinish=" + ret ) ;
                // Forwards the result code without checking it, leaving success or failure to the
                // caller.
                if ( callback != null )
                {
                    callback ( qpid , index , ret ) ;
                }
            };

            WebClientService . DownloadTask task =
                new WebClientService . DownloadTask (
                    url ,
                    storagePath ,
                    WebClientService . DownloadPriority . Other ,
                    OnFinish ,
                    dnsCache ) ;

            VRServiceManager . GetWebClientService () . OnDownloadTask ( task ) ;
        }

        // 下载但是不保存到本地
        private void DownloadZip (long qpid , int index , Action <long , int , byte []>callback)
        {
            string url = GetZipDownloadUrl ( qpid , index ) ;
            // DNS caching is off here and the storage path is empty, so the zip bytes arrive in
            // res.data for decompression in memory.
            bool dnsCache = false ;
            DordatorLog . LogDebug ( _logTag , string . Format ( "DownloadZip:[{0}][{1}][{2}]" , qpid , index , url ) ) ;

            Action <System . Object>OnFinish = delegate (System . Object param)
            {
                DordatorLog . LogDebug ( _logTag , "DownloadZip.OnFinish" ) ;
                // Each of the three failure checks below logs and returns without calling back.
                if ( param == null )
                {
                    string logStr = string . Format ( "Download Barrage Zip Failed.[param == null][{0}]" , url ) ;
                    DordatorLog . LogWarning ( _logTag , logStr ) ;
                    return ;
                }

                WebClientService . DownLoadResultData res = (WebClientService . DownLoadResultData)param ;
                if ( res . ret == WebClientService . DownloadResult . DownloadFailed )
                {
                    string logStr = string . Format ( "Download Barrage Zip Failed.[DownloadResult.DownloadFailed][{0}]" , url ) ;
                    DordatorLog . LogWarning ( _logTag , logStr ) ;
                    return ;
                }

                if ( res . data . Length <= 0 )
                {
                    string logStr = string . Format ( "Download Barrage Zip Failed.[data.Length <= 0][{0}]" , url ) ;
                    DordatorLog . LogWarning ( _logTag , logStr ) ;
                    return ;
                }
                if ( callback != null )
                {
                    callback ( qpid , index , res . data ) ;
                }
            };

            WebClientService . DownloadTask task =
                new WebClientService . DownloadTask (
                    url ,
                    string . Empty ,
                    WebClientService . DownloadPriority . Resource ,
                    OnFinish ,
                    dnsCache ) ;

            VRServiceManager . GetWebClientService () . OnDownloadTask ( task ) ;
        }

        private void DeCompress (long qpid , int index , byte [] data , Action <BarrageData>callback)
        {
            // The compressed bytes are handed to the worker as its param rather than captured, and
            // both decompression and XML parsing run off the calling thread.
            VRServiceManager . GetThreadPoolManagerService () . QueueUserTask ( ThreadPoolType . TVAPI , delegate (object param)
            {
                DordatorLog . LogDebug ( _logTag , "decompress barrageZip" ) ;
                byte [] deCData = DecompressZUtil . deCompressBytes ( (byte [])param ) ;
                BarrageData barrageData = ParseBarrageXml ( deCData ) ;
                if ( barrageData != null )
                {
                    // Stamped for the same reason as in ReadZipAndDecompress: the callback uses
                    // QpId to drop stale results and SectionIndex as the cache key.
                    barrageData . QpId = qpid ;
                    barrageData . SectionIndex = index ;
                }
                return barrageData ;
            } , delegate (VRThreadPool.ClientHandle handle , VRThreadPool.TaskStatus status , object ret)
            {
                if ( callback != null )
                {
                    callback ( ret as BarrageData ) ;
                }
            } , "DeCompressBarrageService::DeCompress" , data ) ;
        }

        // 该方法主要是：下载 -> 解压缩 -> 解析数据，回调的值是QpId和CurrentTime
        // 1. 先检查当前的section里的barrage是否已经准备好
        // 2. 如果没有， 检查当前的section是否正在下载
        // 3. 如果没有，下载当前的section内的barrage
        // 4. 下载完成后，解压缩并解析数据
        public void PrepareBarrageList (long qpid , int playtime , Action <long , int>callback)
        {
            // Switching video drops all cached and in-flight sections; results still arriving for
            // the old qpid are then ignored by the QpId checks in the callback.
            if ( qpid != _currentQpId )
            {
                _dict . Clear () ;
                _dictDownloading . Clear () ;
            }
            _currentQpId = qpid ;
            int index = SectionIndex ( playtime ) ;

            BarrageData data = null ;
            // A hit includes a stored null for a section that failed to parse; it is reported as
            // ready so it is not fetched again, and GetBarrageItemDataList then returns null for
            // it.
            if ( _dict . TryGetValue ( index , out data ) )
            {
                if ( callback != null )
                {
                    callback ( qpid , playtime ) ;
                }
                return ;
            }

            // Entries are only ever added with false, so any key here means the section is already
            // being fetched and this call returns without a callback.
            if ( _dictDownloading . ContainsKey ( index ) && false == _dictDownloading [ index ] )
            {
                return ;
            }
            _dictDownloading . Add ( index , false ) ;

            Action <BarrageData>DeCompressCallback = delegate (BarrageData barrageData)
            {
                // The success path keys by the SectionIndex stamped on the data, which equals
                // index; the QpId check discards a section that arrives after the caller has moved
                // to another video.
                if ( barrageData != null && barrageData . QpId == _currentQpId )
                {
                    _dict [ barrageData . SectionIndex ] = barrageData ;
                    _dictDownloading . Remove ( barrageData . SectionIndex ) ;
                    if ( callback != null )
                    {
                        callback ( _currentQpId , playtime ) ;
                    }
                }
                // 解析数据有问题也会进累
                else if ( barrageData == null && qpid == _currentQpId )
                {
                    // A null result still caches null for this section so it is not requested
                    // again; the closure's qpid is compared because a null result carries no QpId.
                    _dict . Add ( index , null ) ;
                    _dictDownloading . Remove ( index ) ;
                    if ( callback != null )
                    {
                        callback ( _currentQpId , playtime ) ;
                    }
                }
            };

            Action <long , int , byte []>OnFinish = delegate (long arg1_qpid , int arg2_index , byte [] arg3_zipBytes)
            {
                DeCompress ( arg1_qpid , arg2_index , arg3_zipBytes , DeCompressCallback ) ;
            };

            // The chain is download, then decompress on the pool, then DeCompressCallback updates
            // the cache and notifies the caller.
            DownloadZip ( qpid , index , OnFinish ) ;

        }

        // 从本地读取压缩包，读取有没有压缩包，用于下载预览弹幕
        public void PrepareBarrageListFromLocal (long qpid , int playtime , Action <long , int>callback)
        {
            // Follows PrepareBarrageList step for step, including the cache and in-flight rules,
            // but takes the section from the zip saved on disk instead of downloading it.
            if ( qpid != _currentQpId )
            {
                _dict . Clear () ;
                _dictDownloading . Clear () ;
            }
            _currentQpId = qpid ;
            int index = SectionIndex ( playtime ) ;

            BarrageData data = null ;
            if ( _dict . TryGetValue ( index , out data ) )
            {
                if ( callback != null )
                {
                    callback ( qpid , playtime ) ;
                }
                return ;
            }

            if ( _dictDownloading . ContainsKey ( index ) && false == _dictDownloading [ index ] )
            {
                return ;
            }
            _dictDownloading . Add ( index , false ) ;

            Action <BarrageData>DeCompressCallback = delegate (BarrageData barrageData)
            {
                if ( barrageData != null && barrageData . QpId == _currentQpId )
                {
                    _dict [ barrageData . SectionIndex ] = barrageData ;
                    _dictDownloading . Remove ( barrageData . SectionIndex ) ;
                    if ( callback != null )
                    {
                        callback ( _currentQpId , playtime ) ;
                    }
                }
                // 解析数据有问题也会进累
                else if ( barrageData == null && qpid == _currentQpId )
                {
                    // A missing local file also lands here, so a section that was never saved is
                    // cached as null and not read again until the qpid changes.
                    _dict . Add ( index , null ) ;
                    _dictDownloading . Remove ( index ) ;
                    if ( callback != null )
                    {
                        callback ( _currentQpId , playtime ) ;
                    }
                }
            };

            ReadZipAndDecompress ( qpid , index , DeCompressCallback ) ;
        }

        // **********************************************sec - zip - xml**********************************************************



        // 获取某一时刻的弹幕列表
        public List <BarrageItemData>GetBarrageItemDataList (int playtime)
        {
            // The lookup key is the playtime in whole seconds as a decimal string, so an item is
            // found only if its showTime text matches exactly, e.g. 125 matches "125" but not
            // "125.0".
            int index = SectionIndex ( playtime ) ;
            BarrageData data = null ;
            if ( _dict . TryGetValue ( index , out data ) )
            {
                // Null is returned both when the section is not loaded yet and when it was cached
                // as null after a failure, so this result alone does not tell the two apart.
                if ( data != null )
                {
                    return data . GetBarragelistByTime ( playtime . ToString () ) ;
                }
                else
                {
                    return null ;
                }
            }
            return null;
        }

        public void GetBarrageStructData (string url , int index , Action <BarrageData>callBack)
        {
            // Downloads from the given URL, then decompresses and parses on the pool. Unlike the
            // section paths it sets no QpId and touches no cache, and callBack is not reached when
            // the download fails or comes back empty.
            GetBarrageStringData ( url , ( byte [] barrageByte ) =>
            {
                VRServiceManager . GetThreadPoolManagerService () . QueueUserTask ( ThreadPoolType . TVAPI , delegate (object param)
                {
                    DordatorLog . LogDebug ( "UNITY" , YKDebugLogPrefix . s_barrageModule + " start to get barrage data from url=" + url ) ;
                    byte [] deCData = DecompressZUtil . deCompressBytes ( (byte [])param ) ;
                    BarrageData data = ParseBarrageXml ( deCData ) ;
                    if ( data != null )
                    {
                        // Only SectionIndex is stamped; QpId keeps its default.
                        data . SectionIndex = index ;
                    }
                    return data ;
                } , delegate (VRThreadPool.ClientHandle handle , VRThreadPool.TaskStatus status , object ret)
                {
                    // callBack is invoked without a null check, so callers must pass one.
                    callBack ( ret as BarrageData ) ;
                } , "DeCompressBarrageService::GetBarrageStructData" , barrageByte ) ;
            } ) ;
        }

        /// <summary>
        /// Expects UTF-8 XML whose root has a data child; each child of data may hold a list whose
        /// children are single items. Returns null for null input or any exception, but an empty
        /// BarrageData when data or its children are missing, so null means a hard failure.
        /// </summary>
        private BarrageData ParseBarrageXml (byte [] barrageByte)
        {
            if ( barrageByte == null )
            {
                return null ;
            }

            try
            {
                BarrageData returnBarrageinfoList = new BarrageData () ;

                //将byte[] 改为 xml string
                var parser = new SecurityParser () ;
                var barrageXml = System . Text . Encoding . UTF8 . GetString ( barrageByte ) ;

                //xml解析
                parser . LoadXml ( barrageXml ) ;
                var root = parser . ToXml () ;
                var mDataNode = root . SearchForChildByTag ( "data" ) ;

                if ( mDataNode == null )
                {
                    return returnBarrageinfoList ;
                }

                var n = mDataNode . Children ;
                if ( n == null )
                {
                    return returnBarrageinfoList ;
                }

                // iterate
                foreach ( SecurityElement t in n )
                {
                    // Children of data without a list are skipped rather than treated as errors.
                    var mListNode = t . SearchForChildByTag ( "list" ) ;
                    if ( mListNode != null )
                    {
                        var listNodeInfo = mListNode . Children;
                        if ( listNodeInfo != null )
                        {
                            foreach ( SecurityElement mBullList in listNodeInfo )
                            {
                                //单条弹幕的数据，在mBullList节点下
                                BarrageItemData barrageinfo = ParseBulletinfo ( mBullList ) ;
                                // Items with no child elements come back null and are skipped;
                                // AddBarrage further drops items lacking a showTime.
                                if ( barrageinfo != null )
                                {
                                    returnBarrageinfoList . AddBarrage ( barrageinfo ) ;
                                }
                            }
                        }
                    }
                }

                return returnBarrageinfoList ;
            }
            catch ( Exception e )
            {
                // Logs and returns null so the callers' null branch caches the section as failed.
                DordatorLog . LogError ( _logTag , " ParseBarrageXml has exception=" + e . Message + " stackTrace=" + e . StackTrace ) ;
                return null ;
            }
        }

        /// <summary>
        /// Copies the text of each recognised child tag into the matching field; unknown tags are
        /// ignored and a repeated tag overwrites the earlier value. Returns null only when the
        /// element has no children.
        /// </summary>
        private BarrageItemData ParseBulletinfo (SecurityElement bull)
        {
            BarrageItemData barrageinfo = null ;
            if ( bull . Children == null || bull . Children . Count == 0 )
            {
                return barrageinfo ;
            }

            barrageinfo = new BarrageItemData () ;
            foreach ( SecurityElement cNode in bull . Children )
            {
                if ( cNode . Tag == "bulletInfo" )
                {
                    barrageinfo . bulletInfo = cNode . Text ;
                }
                else if ( cNode . Tag == "version" )
                {
                    barrageinfo . version = cNode . Text ;
                }
                else if ( cNode . Tag == "minVersion" )
                {
                    barrageinfo . minVersion = cNode . Text ;
                }
                else if ( cNode . Tag == "GPhone" )
                {
                    barrageinfo . GPhone = cNode . Text ;
                }
                else if ( cNode . Tag == "contentId" )
                {
                    barrageinfo . contentId = cNode . Text ;
                }
                else if ( cNode . Tag == "content" )
                {
                    barrageinfo . content = cNode . Text ;
                }
                else if ( cNode . Tag == "showTime" )
                {
                    barrageinfo . showTime = cNode . Text ;
                }
                else if ( cNode . Tag == "font" )
                {
                    barrageinfo . font = cNode . Text ;
                }
                else if ( cNode . Tag == "color" )
                {
                    barrageinfo . color = cNode . Text ;
                }
                else if ( cNode . Tag == "opacity" )
                {
                    barrageinfo . opacity = cNode . Text ;
                }
                else if ( cNode . Tag == "position" )
                {
                    barrageinfo . position = cNode . Text ;
                }
                else if ( cNode . Tag == "background" )
                {
                    barrageinfo . background = cNode . Text ;
                }
                else if ( cNode . Tag == "contentType" )
                {
                    barrageinfo . contentType = cNode . Text ;
                }
                else if ( cNode . Tag == "extContent" )
                {
                    barrageinfo . extContent = cNode . Text ;
                }
                else if ( cNode . Tag == "vrx" )
                {
                    barrageinfo . vrx = cNode . Text ;
                }
                else if ( cNode . Tag == "vry" )
                {
                    barrageinfo . vry = cNode . Text ;
                }
                else if ( cNode . Tag == "vrz" )
                {
                    barrageinfo . vrz = cNode . Text ;
                }
                else if ( cNode . Tag == "userInfo" )
                {
                    // userInfo sits one level deeper and is read by ParseUserInfoInBulletinfo into
                    // the same item.
                    ParseUserInfoInBulletinfo ( cNode , barrageinfo ) ;
                }
            }
            return barrageinfo ;
        }

        /// <summary>
        /// Reads only uid, name and picL from the user element's children; other tags, or an
        /// element with no children, leave the item unchanged.
        /// </summary>
        private void ParseUserInfoInBulletinfo (SecurityElement userInfo , BarrageItemData barrageItemData)
        {
            if ( barrageItemData == null || userInfo . Children == null )
            {
                return ;
            }

            foreach ( SecurityElement cNode in userInfo . Children )
            {
                if ( cNode . Tag == "uid" )
                {
                    barrageItemData . uid = cNode . Text ;
                }
                else if ( cNode . Tag == "name" )
                {
                    barrageItemData . name = cNode . Text ;
                }
                else if ( cNode . Tag == "picL" )
                {
                    barrageItemData . picL = cNode . Text ;
                }
            }
        }

        /// <summary>
        /// Passes an empty storage path so the bytes come back in memory; dataCallBack is called
        /// only with a non-empty, non-failed result, and otherwise nothing is reported.
        /// </summary>
        private void GetBarrageStringData (string url , Action <byte []>dataCallBack)
        {
            WebClientService . DownloadTask barrageZipDownloadTask = new WebClientService . DownloadTask (
                url ,
                string . Empty ,
                WebClientService . DownloadPriority . Resource ,
                ( object obj ) =>
                {
                    if ( obj == null )
                    {
                        DordatorLog . LogError ( "UNITY" , "down the " ) ;
                        return ;
                    }
                    WebClientService . DownLoadResultData resultData = ( WebClientService . DownLoadResultData )obj ;
                    //如果下载失败，这里不进行其他处理
                    if ( resultData . ret == WebClientService . DownloadResult . DownloadFailed )
                    {
                        return ;
                    }
                    if ( resultData . data . Length <= 0 )
                    {
                        return ;
                    }

                    dataCallBack ( resultData . data ) ;
                } ,
                false ) ;
            VRServiceManager . GetWebClientService () . OnDownloadTask ( barrageZipDownloadTask ) ;
        }

        public void PreparePublish (string tvid , string content , Color color , int play_time_second , LoginService . IRequestCallback callback)
        {
            LoginService loginService = VRServiceManager . GetLoginService () ;
            // When not logged in, returns without calling any callback method.
            if ( loginService . IsLogin () == false )
            {
                return ;
            }
            var cookie = loginService . GetAuthCookie () ;
            var imei = VRServiceManager . GetSystemInfoService () . GetIMEI ( false ) ;
            var requestPtid = PlatformManager . GetPTID () ;
            // The request is built on the calling thread from the auth cookie, device identifier
            // and platform id, then sent from the pool.
            DordatorVideo . RequestPublishDanmu req = new DordatorVideo . RequestPublishDanmu ( cookie , tvid , content , color , play_time_second , imei , requestPtid ) ;

            // queue request task to thread pool
            VRServiceManager . GetThreadPoolManagerService () . QueueUserTask ( ThreadPoolType . TVAPI ,
                ( param ) =>
                {
                    // Request and Response both run on the pool thread, and the pair is returned
                    // as a tuple for the completion delegate.
                    int res = req . Request () ;
                    DordatorVideo . DanmuResp resp = null ;
                    resp = req . Response () ;
                    return new Eppy . EppyTuple <int , DordatorVideo . DanmuResp> ( res , resp ) ;
                } ,
                ( VRThreadPool . ClientHandle handle , VRThreadPool . TaskStatus status , object threadReturn ) =>
                {
                    if ( callback != null )
                    {
                        Eppy . EppyTuple <int , DordatorVideo . DanmuResp> x = threadReturn as Eppy . EppyTuple <int , DordatorVideo . DanmuResp> ;
                        int httpResCode = x . Item1 ;
                        DordatorVideo . DanmuResp danmuResp = x . Item2 ;
                        // Result code 0 reports success and 11 or 13 report a network error; any
                        // other code goes to OnFailed with the response data, or an empty string
                        // when there is no response.
                        if ( httpResCode == 0 )
                        {
                            callback . OnSuccess ( null) ;
                        }
                        else if ( httpResCode == 11 || httpResCode == 13 )
                        {
                            callback . OnNetworkError () ;
                        }
                        else
                        {
                            callback . OnFailed ( httpResCode , ( danmuResp != null ? danmuResp . data : string . Empty ) ) ;
                        }
                    }
                } , "DeCompressBarrageService::PreparePublish") ;
        }
    }
}
