/*
 * Holds the key strings used for barrage data and a plain record whose string fields carry the
 * same names as most of those keys. USERINFO_TAG, TIME_TAG and LIST_TAG have no matching field,
 * and TIME_TAG's value is "int".
 */
using UnityEngine;

namespace ValleTra.Barrage
{
	public class BarrageTags
	{

		public const string USERINFO_TAG = "userInfo";
		public const string TIME_TAG = "int";
		public const string LIST_TAG = "list";
		public const string BULLETINFO_TAG = "bulletInfo";
		public const string VERSION = "version";
		public const string MIN_VERSION = "minVersion";
		public const string GPHONE = "GPhone";
		public const string CONTENTID_TAG = "contentId";
		public const string CONTENT_TAG = "content";
		public const string SHOWTIME_TAG = "showTime";
		public const string FONT_TAG = "font";
		public const string COLOR_TAG = "color";
		public const string OPACITY = "opacity";
		public const string POSITION_TAG = "position";
		public const string BACKGROUND = "background";
		public const string CONTENT_TYPE = "contentType";
		public const string EXT_CONTENT = "extContent";
		public const string EXT_PARAMS = "extParams";
		public const string UID_TAG = "uid";
		public const string NAME_TAG = "name";
		public const string PICL_TAG = "picL";
		public const string VRX_TAG = "vrx";
		public const string VRY_TAG = "vry";
		public const string VRZ_TAG = "vrz";
	}

	/// <summary>
	/// Every field is a string and stays null until set.
	/// </summary>
	public class BarrageItemData
	{
		public string bulletInfo;
		public string version;
		public string minVersion;
		public string GPhone;
		public string contentId;
		public string content;
		public string showTime;
		public string font;
		public string color;
		public string opacity;
		public string position;
		public string background;
		public string contentType;
		public string extContent;
		public string extParams;
		public string uid;
		public string name;
		public string picL;
		public string vrx;
		public string vry;
		public string vrz;
	}
}
