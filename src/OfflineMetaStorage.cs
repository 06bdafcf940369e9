/*
 * Keeps offline metadata for one video id on disk and holds the most recently loaded record in
 * memory through a single shared instance. Write turns dictionaries of values into text lines of
 * the form "TYPE value", with a one-space line between entries. It saves them to a per-id file
 * and, when album values are given, to a per-album file. PrepareData clears the cache and parses
 * the id file into the fields. Then, if a nonzero album id was read, it parses the album file into
 * the same fields, so album values overwrite matching ones. The getters return cached values only
 * when the requested id or album id matches what PrepareData loaded, so PrepareData must run
 * first; Write and PrepareData share one lock.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using ValleTra;
using static ValleTra.DordatorVideo;
using UnityEngine;

public class OfflineMetaStorage{
	private const string TAG = "OfflineMetaStorage";
	private const string DB_NAME = "OFFLINEMETA";
	private const string DB_ALBUM_NAME = "OFFLINEALBUM";
	/// <summary>
	/// Each name is written as the line prefix and read back with StartsWith. Adding or renaming a
	/// member so that its name starts with another member's name would change which branch in
	/// ParseDBLines a line reaches.
	/// </summary>
	public enum DataType{
		QIPU_ID,
		ALBUM_ID,
		SAVE_TIME,
		META,
		ALBUM_META,
		PERSONS,
		LIKE_COUNT,
		HOT_DISPLAY,
		EPISODES_BY_ORDER,
		EPISODES_BY_DATE,
		NEXT
	}
	/// <summary>
	/// Separates the type name from its value and is also the whole content of the spacer lines;
	/// ParseDBLines ignores spacer lines because no type name starts with a space.
	/// </summary>
	private const string BLANK = " ";
	/// <summary>
	/// The fields from here to episodesByDate form the single cached record. id and albumId are 0
	/// after Reset, and the getters compare against them.
	/// </summary>
	private long id;
	private long albumId;
	private long saveTime;
	private PsIvrMeta meta;
	private PsIvrMeta albumMeta;
	private List<PsPersonInfo> persons;
	private PsLikeCount likeCount;
	private PsHotDisplay hotDisplay;
	private PsNextSquare nextSquare;
	private List<EpisodeItem> episodes;
	private List<PsEpisodeSquare> episodesByDate;
	private OfflineMetaStorage(){
	}
    private static readonly OfflineMetaStorage instance = new OfflineMetaStorage();
    public static OfflineMetaStorage Inst{
		get{
			return instance;
		}
	}
	
	private readonly object locker = new object();
	
	/// <summary>
	/// The file name is the prefix followed by the decimal id, e.g. OFFLINEMETA12345;
	/// StorageFileUtils.GetPath turns it into the full location.
	/// </summary>
	private string GetPath(long qpId){
		return StorageFileUtils.GetPath (DB_NAME + qpId);
	}
	private string GetAlbumPath(long albumId){
		return StorageFileUtils.GetPath (DB_ALBUM_NAME + albumId);
	}
	private void Reset(){
		id = 0;
		albumId = 0;
		saveTime = 0;
		meta = null;
		albumMeta = null;
		persons = null;
		likeCount = null;
		hotDisplay = null;
		nextSquare = null;
		episodes = null;
		episodesByDate = null;
	}
	
	/// <summary>
	/// Deletes only the per-id file; the per-album file written by Write stays on disk. The cache
	/// is cleared only when it holds this id.
	/// </summary>
	public void RemoveData(long qpId){
		string path = GetPath (qpId);
		StorageFileUtils.Delete (path);
		if (id == qpId) {
			Reset ();
		}
	}
	
	/// <summary>
	/// Answers from the cache first, so a loaded id counts as existing without touching disk; since
	/// Reset leaves id at 0, a qpId of 0 also returns true.
	/// </summary>
	public bool CheckDataExisted(long qpId){
		if (qpId == id) {
			return true;
		}
		string path = GetPath (qpId);
		return File.Exists (path);
		
	}
	
	/// <summary>
	/// dict must contain ALBUM_ID, which is read without a check here and parsed as a long below; a
	/// missing key throws. QIPU_ID, ALBUM_ID and SAVE_TIME are written first as plain text, and the
	/// loop skips them so each appears once.
	/// </summary>
	public void Write(long qpId, Dictionary<DataType, object> dict, Dictionary<DataType, object> albumDict){
		lock (locker) {
			List<string> contents = new List<string>();
			// This local shadows the field. Both files get the same tick value from the local
			// clock, and GetSaveTime later returns it.
			long saveTime = DateTime.Now.Ticks;
			BuildText (DataType.QIPU_ID, qpId, contents);
			BuildBlankLine (contents);
			BuildText (DataType.ALBUM_ID, dict [DataType.ALBUM_ID], contents);
			BuildBlankLine (contents);
			BuildText (DataType.SAVE_TIME, saveTime, contents);
			BuildBlankLine (contents);
			foreach (KeyValuePair<DataType, object> pair in dict) {
				if(pair.Key == DataType.QIPU_ID || pair.Key == DataType.ALBUM_ID || pair.Key == DataType.SAVE_TIME){
					continue;
				}
				BuildJson (pair.Key, pair.Value, contents);
				BuildBlankLine (contents);
			}
			// The id file is written before the album part runs, so a failure there, such as a
			// non-numeric ALBUM_ID, leaves the id file already saved.
			StorageFileUtils.Write (GetPath(qpId), contents);
			
			if(albumDict != null){
				List<string> albumContents = new List<string> ();
				// Concatenating with an empty string turns any boxed value into text first, so
				// both a long and a numeric string parse; null or non-numeric text throws.
				long albumId = long.Parse (dict [DataType.ALBUM_ID] + string.Empty);
				BuildText (DataType.ALBUM_ID, albumId, albumContents);
				BuildBlankLine (albumContents);
				BuildText (DataType.SAVE_TIME, saveTime, albumContents);
				BuildBlankLine (albumContents);
				foreach (KeyValuePair<DataType, object> pair in albumDict) {
					if(pair.Key == DataType.ALBUM_ID || pair.Key == DataType.SAVE_TIME){
						continue;
					}
					BuildJson (pair.Key, pair.Value, albumContents);
					BuildBlankLine (albumContents);
				}
				//服务器返回的albumId可能为0，这里改为dict中的albumId
				StorageFileUtils.Write (GetAlbumPath(albumId), albumContents);
			}
		}
	}
	
	private void BuildBlankLine(List<string> contents){
		contents.Add (BLANK);
	}
	
	private void BuildText(DataType type, object data, List<string> contents){
		contents.Add (type + BLANK + data);
	}
	
	/// <summary>
	/// A null value writes nothing. A collection writes one line per item with the same type
	/// prefix, and ParseDBLines gathers these back into a list; collection items do not go through
	/// the JsonUtil.IsValid check that single values get.
	/// </summary>
	private void BuildJson(DataType type, object data, List<string> contents){
		if (data != null) {
			if(data is ICollection){
				foreach(object item in (data as ICollection)){
					string json = JsonUtility.ToJson(item);
					contents.Add (type + BLANK + json);
				}
			}else{
				string json;
				// NEXT goes through PsNextSquare.ToJson, which stores the wrapped square as a
				// nested JSON string; every other single value uses JsonUtility.
				if (type == DataType.NEXT) {
					json = BuildNextJson(data as PsNextSquare);
				} else {
					json = JsonUtility.ToJson (data);
				}
				if (JsonUtil.IsValid(json)) {
					contents.Add (type + BLANK + json);
				}
			}
		}
	}
	private string BuildNextJson(PsNextSquare nextSquare)	{
		return nextSquare.ToJson ();
	}
	
	/// <summary>
	/// Always resets first, so a missing or empty id file leaves the cache empty with id 0, and the
	/// getters return null or 0. A missing album file stops after the id file and keeps whatever
	/// that file held.
	/// </summary>
	public void PrepareData(long qpId){
		lock (locker) {
			Reset ();
			
			string path = GetPath (qpId);
			List<string> contents = StorageFileUtils.Read (path);
			if (contents == null || contents.Count == 0) {
				return;
			}
			
			ParseDBLines (contents);
			
			// albumId here is the value just parsed from the id file; ParseLong yields 0 for
			// unparsable text, which skips the album file.
			if (albumId != 0) {
				path = GetAlbumPath (albumId);
				contents = StorageFileUtils.Read (path);
				if (contents == null || contents.Count == 0) {
					return;
				}
				
				ParseDBLines (contents);
			}
		}
	}
	/// <summary>
	/// Each line goes to one parser chosen by its prefix; spacer lines and unknown prefixes match
	/// nothing and are ignored. List-valued types append, so parsing both files collects items from
	/// each, while a later line overwrites an earlier single value.
	/// </summary>
	private void ParseDBLines(List<string> contents){
		foreach (string line in contents) {
			if (line.StartsWith (DataType.QIPU_ID.ToString ())) {
				id = ParseLong (line, DataType.QIPU_ID);
			}else if (line.StartsWith (DataType.ALBUM_ID.ToString ())) {
				albumId = ParseLong (line, DataType.ALBUM_ID);
			} else if (line.StartsWith (DataType.SAVE_TIME.ToString ())) {
				saveTime = ParseLong (line, DataType.SAVE_TIME);
			} else if (line.StartsWith (DataType.META.ToString ())) {
				meta = ParseMeta (line, DataType.META);
			} else if (line.StartsWith (DataType.ALBUM_META.ToString ())) {
				albumMeta = ParseMeta (line, DataType.ALBUM_META);
			} else if (line.StartsWith (DataType.PERSONS.ToString ())) {
				PsPersonInfo person = ParsePerson (line);
				if (person != null) {
					if (this.persons == null) {
						this.persons = new List<PsPersonInfo> ();
					}
					this.persons.Add (person);
				}
			} else if (line.StartsWith (DataType.LIKE_COUNT.ToString ())) {
				likeCount = ParseLikeCount (line);
			} else if (line.StartsWith (DataType.HOT_DISPLAY.ToString ())) {
				hotDisplay = ParseHotDisplay (line);
			} else if (line.StartsWith (DataType.NEXT.ToString ())) {
				nextSquare = ParseNext (line);
			} else if (line.StartsWith (DataType.EPISODES_BY_ORDER.ToString ())) {
				EpisodeItem item = ParseEpisodeItem (line, DataType.EPISODES_BY_ORDER);
				if (item != null) {
					if (this.episodes == null) {
						this.episodes = new List<EpisodeItem> ();
					}
					this.episodes.Add (item);
				}
			} else if (line.StartsWith (DataType.EPISODES_BY_DATE.ToString ())) {
				PsEpisodeSquare item = ParseEpisode (line, DataType.EPISODES_BY_DATE);
				if (item != null) {
					if (this.episodesByDate == null) {
						this.episodesByDate = new List<PsEpisodeSquare> ();
					}
					this.episodesByDate.Add (item);
				}
			}
		}
	}

	/// <summary>
	/// TryParse leaves result at 0 on failure, so a malformed number reads as 0 instead of
	/// throwing.
	/// </summary>
	private long ParseLong(string line, DataType type){
		string data = ParseData (line, type);
		long result;
		long.TryParse (data, out result);
		return result;
	}
	
	/// <summary>
	/// Reads the JSON as IvrMetaInfo and builds a PsIvrMeta from it only when deserialization
	/// returns an object.
	/// </summary>
	private PsIvrMeta ParseMeta(string line, DataType type){
		string data = ParseData (line, type);
		IvrMetaInfo info = JsonUtility.FromJson<IvrMetaInfo>(data);
		if (info != null) {
			PsIvrMeta ivrMeta = new PsIvrMeta ();
			ivrMeta.SetData (info);
			return ivrMeta;
		}
		return null;
	}

	/// <summary>
	/// JsonUtility fills only the serialized _id, name and pic. The PeopleInfo behind GetData is
	/// rebuilt from name and pic, and SetData stamps the cache time as now.
	/// </summary>
	private PsPersonInfo ParsePerson(string line){
		string data = ParseData (line, DataType.PERSONS);
		PsPersonInfo psp = JsonUtility.FromJson<PsPersonInfo>(data);
		if (psp == null) {
			return null;
		}
		PeopleInfo pi = new PeopleInfo (){ name = psp.Name(), pic = psp.Pic()};
		psp.SetData (psp.GetId(), pi);
		return psp;
	}

	private PsLikeCount ParseLikeCount(string line){
		string data = ParseData (line, DataType.LIKE_COUNT);
		UpDownQudbItem item = JsonUtility.FromJson<UpDownQudbItem> (data);
		if (item == null) {
			return null;
		}
		return new PsLikeCount(item);
	}

	private PsHotDisplay ParseHotDisplay(string line){
		string data = ParseData (line, DataType.HOT_DISPLAY);
		return JsonUtility.FromJson<PsHotDisplay> (data);
	}

	private PsNextSquare ParseNext(string line){
		string data = ParseData (line, DataType.NEXT);
		return PsNextSquare.FromJson (data);
	}

	private PsEpisodeSquare ParseEpisode(string line, DataType type){
		string data = ParseData (line, type);
		EpisodeItem item = JsonUtility.FromJson<EpisodeItem> (data);
		if (item == null) {
			return null;
		}
		return new PsEpisodeSquare (item);
	}

	private EpisodeItem ParseEpisodeItem(string line, DataType type){
		string data = ParseData (line, type);
		return JsonUtility.FromJson<EpisodeItem> (data);
	}

	/// <summary>
	/// Drops the type name and the following space, e.g. "QIPU_ID 12345" gives typeEndIndex 8 and
	/// returns "12345".
	/// </summary>
	private string ParseData(string line, DataType type){
		int typeEndIndex = (type + BLANK).Length;
		return line.Substring (typeEndIndex);
	}
	
	public long GetId(){
		return id;
	}
	public long GetAlbumId(){
		return albumId;
	}
	/// <summary>
	/// For an id other than the cached one, this avoids a full load. It reads the file through
	/// Filter, which accepts lines starting with SAVE_TIME, and parses the first line returned; no
	/// file or no such line returns 0.
	/// </summary>
	public long GetSaveTime(long qpId){
		if (id == qpId) {
			return saveTime;
		}
		string path = GetPath (qpId);
		List<string> contents = StorageFileUtils.Read (path, new StorageFileUtils.Filter(Filter));
		if (ListUtil.IsNotEmpty<string>(contents)) {
			return ParseLong(contents[0], DataType.SAVE_TIME);
		}
		return 0;
	}
	
	private bool Filter(string line){
		return line.StartsWith(DataType.SAVE_TIME + string.Empty);
	}
	
	/// <summary>
	/// Keyed by video id. The album-level getters below compare albumId instead, and GetHotDisplay
	/// needs both to match.
	/// </summary>
	public PsIvrMeta GetMeta(long qpId){
		if (id == qpId) {
			return meta;
		}
		DordatorLog.LogInfo(TAG, "OfflineMetaStorage#GetMeta: qpId=" + qpId + ", qpId in cache=" + id);
		return null;
	}
	
	public PsIvrMeta GetAlbumMeta(long albumId){
		if (this.albumId == albumId) {
			return albumMeta;
		}
		DordatorLog.LogInfo(TAG, "OfflineMetaStorage#GetAlbumMeta: albumId=" + albumId + ", albumId in cache=" + this.albumId);
		return null;
	}
	
	public PsNextSquare GetNextSquare(long qpId){
		if (id == qpId) {
			return nextSquare;
		}
		return null;
	}
	
	public List<PsPersonInfo> GetPersons(long albumId){
		if (this.albumId == albumId) {
			return persons;
		}
		return null;
	}
	
	public PsLikeCount GetLikeCount(long qpId){
		if (id == qpId) {
			return likeCount;
		}
		return null;
	}
	
	public PsHotDisplay GetHotDisplay(long qpId, long albumId){
		if (id == qpId && this.albumId == albumId) {
			return hotDisplay;
		}
		return null;
	}
	
	public List<EpisodeItem> GetEpisodes(long albumId){
		if (this.albumId == albumId) {
			return episodes;
		}
		return null;
	}
	
	public List<PsEpisodeSquare> GetEpisodesByDate(long albumId){
		if (this.albumId == albumId) {
			return episodesByDate;
		}
		return null;
	}
}
