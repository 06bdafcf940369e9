/*
 * Holds the search page payload type and a lazily created singleton that reads and writes a
 * PlayerPrefs flag for whether search has been used, plus no-result message formats and filter
 * codes.
 */
using System.Collections.Generic;
using ValleTra.YKUI;

public class SearchPageData {
    public int moduleId;
    public int contentNum;
    public int startIndex;
    public ModuleType _type;
    public List<SquareInterface> albumInfoList;
}

public class SearchModel {
    public static string LOG_SEARCH = "yk search";
    public const string mSearchNoResultAll = "没有找到\"\u00A0{0}\" 视频，换个搜索词试试\u00A0";
    public const string mSearchNoResult3D = "没有找到3D\"\u00A0{0}\" 视频\u00A0";
    public const string mSearchNoResultPanorama = "没有找到全景\"\u00A0{0}\" 视频\u00A0";

    static SearchModel _searchModel;
    
    string _firstUseSearch = "3d_search_used";
    public static SearchModel GetInstance {
        get {
            if (null == _searchModel)
            {
                _searchModel = new SearchModel();
            }
            return _searchModel;
        }
    }

    public bool GetIsFirstUseSearch() {
        // A missing key reads as the default 0, so this is true until RecordUseSearch(true) stores
        // 1; passing false later makes it true again.
        return UnityEngine.PlayerPrefs.GetInt(_firstUseSearch, 0) == 0;
    }    

    public void RecordUseSearch(bool isUsedSearch) {
        UnityEngine.PlayerPrefs.SetInt(_firstUseSearch, isUsedSearch ? 1 : 0);
    }
    

    public enum FilterType {
        ALL = -1,
        PANORAMA  = 0, 
        ThreeD = 1,   
    }
}
