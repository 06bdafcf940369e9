/// <summary>
/// One search query: keyword, the range of results wanted and the tab.
/// </summary>
public class SearchParams
{
    public string keyword;
    public int start;
    public int count;
    public SearchType tabType;

    public SearchParams(string keyword, int start, int count, SearchType tabType)
    {
        this.keyword = keyword;
        this.start = start;
        this.count = count;
        this.tabType = tabType;
    }
}
