/*
 * Page that opens the download view on show and lets callers read the page-data object registered
 * for whichever page type the page manager reports as current.
 */
namespace ValleTra.YKUI
{
    public class YKDownloadPage : YKBasePage
    {
        public override void OnShow(ViewData data)
        {
            base.OnShow(data);
            OpenView(YKViewType.YKDownload, data);
        }

        /// <summary>
        /// 获取当前第一个
        /// </summary>
        /// <returns></returns>
        public IYKData GetCurrentPageYKData()
        {
            // The lookup uses the page manager's current page type, not the download page type, so
            // the result is null when no data is registered for that type.
            IYKData data = YkDataManager.GetInstance().GetPageData(YKPageManager.GetInstance().GetCurrentPageType());
            return data;
        }

        public T GetCurrentPageYKData<T>()
            where T : IYKData
        {
            // Explicit cast; it throws InvalidCastException when the stored object is not a T.
            return (T)this.GetCurrentPageYKData();
        }
    }
}
