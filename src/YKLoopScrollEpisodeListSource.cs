/*
 * Serves a list of download tasks by index and count to a looping scroll view; SetEpisodeList must
 * be called before GetDataCount or GetProvideData reads the list.
 */
using System.Collections.Generic;
using UnityEngine;
using static ValleTra.VideoDownloadService;

public class YKLoopScrollEpisodeListSource : YKLoopScrollRectFrameWork.YKBaseDataSource {

    private List<VideoDownloadTask> _dataList;

    public YKLoopScrollEpisodeListSource() {
    }


    public override void ProvideData(Transform transform, int idx) {
    }

    public override object GetProvideData(int idx) {
        // An index at or past the end gives null.
        if(idx < _dataList.Count) {
            return _dataList[idx];
        }
        return null;
    }

    public override int GetDataCount() {
        return _dataList.Count;
    }

    public void SetEpisodeList(List<VideoDownloadTask> dataList) {
        this._dataList = dataList;
    }
}
