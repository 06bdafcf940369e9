/*
 * Per-page data store: YkDataManager is a lazily created singleton holding one data object per
 * page type, each built and given OnCreate once, on first access. Pages look up their object by
 * YKPageType, and each object keeps extra UI state in a string-keyed dictionary through SaveUIData
 * and GetSaveUIData.
 */
namespace ValleTra.YKUI
{
    using System.Collections.Generic;
	/// <summary>
    /// 每次PageManager清空界面及数据并不会清空对应界面数据保存的DATA
    /// 界面通过获取对应key值信息拿到对应数据
    /// 需要注意的是：该类的生命中周期一般与用户有关，用户退出整个应用时再进行释放，且该界面是唯一与用户相关的界面。
    /// </summary>
	public class YkDataKey
    {
        /// <summary>
        /// Key under which the second select page saves its SecondViewData.
        /// </summary>
        public const string selectFilmSecondPage = "selectFilmSecondPage";
    }

    public class YkBasePageData : IYKData
    {
        /// <summary>
        /// One value per key; saving again replaces the old value.
        /// </summary>
        protected Dictionary<string, object> uiStatusData = new Dictionary<string, object>();
        /// <summary>
        /// 数据保存
        /// </summary>
        /// <param name="key"></param>
        /// <param name="uiData"></param>
        public void SaveUIData(string key, object uiData)
        {
            if (this.uiStatusData.ContainsKey(key))
            {
                this.uiStatusData[key] = uiData;
            }
            else
            {
                this.uiStatusData.Add(key, uiData);
            }
        }


        /// <summary>
        /// 数据保存
        /// </summary>
        /// <param name="key"></param>
        /// <param name="uiData"></param>
        public object GetSaveUIData(string key)
        {
            if (this.uiStatusData.ContainsKey(key))
            {
                return this.uiStatusData[key];
            }
            // Missing keys read as null, so callers must handle null.
            return null;
        }

        public virtual void OnCreate()
        {

        }

        public virtual void OnDestory()
        {
            // Teardown empties all saved UI state; OnCreate adds nothing here.
            this.uiStatusData.Clear();
        }
    }

    /// <summary>
    ///  每次PageManager清空界面及数据并不会清空对应界面数据保存的DATA
    /// </summary>
    public class YkDataManager
    {
        private Dictionary<YKPageType, IYKData> _ykDataDict;

        private static YkDataManager instance;

        private YkDataManager()
        {
            this.Init();
        }

        public static YkDataManager GetInstance()
        {
            if (instance == null)
            {
                // Created on the first GetInstance call, which runs Init and creates every
                // registered data object.
                instance = new YkDataManager();
            }
            return instance;
        }

        private void Init()
        {
            this._ykDataDict = new Dictionary<YKPageType, IYKData>();
            // Five page types get data objects; for any other type GetPageData returns null.
            this.RegisterUIData<YKSelectFilmPageData>(YKPageType.MainPage);
            this.RegisterUIData<YKSecondSelectFilmPageData>(YKPageType.SecondPage);
            this.RegisterUIData<YKVideoPlayPageData>(YKPageType.YKVideoPlayPage);
            this.RegisterUIData<YKDownloadPageData>(YKPageType.DownloadPage);
            this.RegisterUIData<YKHistoryPageData>(YKPageType.HistoryPage);
        }

        private void RegisterUIData<T>(YKPageType pageType)
            where T : IYKData, new()
        {
            T ykdata = new T();
            ykdata.OnCreate();
            // Dictionary.Add throws if the same page type is registered twice.
            this._ykDataDict.Add(pageType, ykdata);
        }
        /// <summary>
        /// 获得当前界面响应的数据
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public IYKData GetPageData(YKPageType type)
        {
            if (this._ykDataDict.ContainsKey(type))
            {
                return this._ykDataDict[type];
            }

            // default(IYKData) is null.
            return default(IYKData);
        }

        /// <summary>
        /// 获得当前界面响应的数据
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public T GetPageData<T>(YKPageType type)
            where T : IYKData
        {
            IYKData ykdata = this.GetPageData(type);
            // The cast throws InvalidCastException when the stored object is not a T.
            return (T)ykdata;
        }
    }
}
