/*
 * Collects playback statistic values as strings, mostly public fields set by callers, and
 * serializes them. RefreshInteractStatistic overwrites the interaction fields in one call, and
 * GetStaticString formats a subset of the fields for logs. ToJson builds a key/value map that also
 * pulls ad, device and network values from the system info service at call time, then converts the
 * map with LitJson.
 */
using System;
using LitJson;

namespace brariVio
{
    public class VideoPlaySDKStatistic
    {
        // 视频专辑的C1
        public string statisticC1 = string.Empty;
        //视频专辑的S2
        public string statisticS2 = string.Empty;
        // 表示从哪个播放器入口
        public string statisticFromType = string.Empty;
        // 表示是App播放的子模块
        public string statisticFromSubType = string.Empty;
        // 推荐位置 From.category_id 首页填” “
        public string statisticFromCategoryId = string.Empty;
        public string statisticFromUpType = string.Empty;
        // 统计数据stype
        public string statisticStype = string.Empty;
        // 推荐位置内的视频的位置
        public string statisticRseat = String.Empty;
        // 推荐位置内的视频的位置
        public string statisticBabelRseat = String.Empty;
        // 推荐位置
        public string statisticPosition = String.Empty;
        // 是否弹幕开启
        public string misDm = string.Empty;

        public string roomid = string.Empty;
        public string anchor_id = string.Empty;
        public string fatherid = String.Empty;

        public string e = String.Empty;
        public string ve = String.Empty;
        public string clipid = string.Empty;
        public string r = String.Empty;


        /// <summary>
        /// svit starts at "-1", which ToJson maps to hd_type "-1". Because that value is not "0",
        /// ToJson still emits the interaction fields.
        /// </summary>
        public string svit = "-1";  //hd_type
        public string vvauto = String.Empty;
        public string tvid = String.Empty; //播放的其中一个tvid

        public string ps2 = string.Empty;
        public string ps3 = string.Empty;
        public string ps4 = string.Empty;

        //号源新增的参数
        public string playmode = "0"; //0 自然播放 1 快进回退 2 视频切换
        public string play_t = "0"; //本次播放行为的播放时长 
        public string ht = "0";//播放器标识


        public string rr = string.Empty; //推荐类型

        public VideoPlaySDKStatistic()
        {          
        }


        //需要调用统计的步骤调用这个
        public void RefreshInteractStatistic(string inputsvit, string inpute, string inputve, string inputclipid, string inputr, string inputvvauto)
        {
            // This replaces all six interaction fields at once. The svit set here decides in
            // ToJson whether e, ve, clipid, r and vvauto are emitted.
            svit = inputsvit;
            e = inpute;
            ve = inputve;
            clipid = inputclipid;
            r = inputr;
            vvauto = inputvvauto;
        }

         //1=是广告 2=否广告
        public string statisticAdPlt
        {
            get{
                // The value is read from the system info service on every access and not cached,
                // so each ToJson call sees the current value.
                return ValleTra.VRServiceManager.GetSystemInfoService().GetAdPlt();
            }
        }

        

        //统计用字段
        //adcrid"	string	否	否	9544623768	否	是	广告id
        public string statisticAdCrid
        {
            get{ 
                return ValleTra.VRServiceManager.GetSystemInfoService().GetAdCrid();
            }
        }


        public string GetStaticString()
        {
            var sb = new System.Text.StringBuilder();
            // Only the fields listed here are logged; e, ve, clipid, r, svit, roomid, anchor_id,
            // tvid, playmode and play_t are left out.
            sb.AppendFormat("\n VideoStatistic-> \n C1={0},\n S2={1},\n FromType={2},\n FromSubType={3},\n FromCategoryId={4},\n FromUpType={5}, \n Stype={6}, \n rseat={7}, \n position={8} \n isdm={9} \n ps2={10} \n ps3={11} \n ps4={12} \n ht={13}", statisticC1, statisticS2, statisticFromType, statisticFromSubType,
                      statisticFromCategoryId, statisticFromUpType, statisticStype, statisticRseat, statisticPosition, misDm,
                      ps2, ps3, ps4, ht);
            return sb.ToString();
        }

        public string ToJson()
        {
			string json = string.Empty;
			// Every entry goes through Dictionary.Add, so adding a key already in the map throws.
			// Keys are compared case-sensitively, so "roomid" and "RoomID" become separate
			// entries.
			var map = new System.Collections.Generic.Dictionary<string, string>() {
				{ "c1", statisticC1 },
				{ "from_type", statisticFromType },
				{ "from_sub_type", statisticFromSubType },
				{ "from_category_id", statisticFromCategoryId },
				{ "from_rseat", statisticRseat },
				{"s2",statisticFromType},
				{ "s3", statisticFromSubType },
				{ "s4", statisticBabelRseat },

				{"from_category", statisticFromCategoryId },

				{ "adplt", statisticAdPlt },
				{ "adcrid", statisticAdCrid },

				{ "from_up_type", statisticFromUpType },
				{ "stype", statisticStype },

				{ "from_position",statisticPosition},
				{ "position",statisticPosition},
				{ "isdm", misDm },
			};

            // svit is mapped to hd_type as follows: "1" gives "1", "2" gives "0", "3" gives "901",
            // and "0" or any other value gives "-1". svit must not be null, because Equals is
            // called on it.
            var hdType = "-1";
            if (svit.Equals("1")) {
                hdType = "1";
			}
            else if(svit.Equals("2")) {
                hdType = "0";
			}
            else if (svit.Equals("0")) {
                hdType = "-1";
			}
            else if (svit.Equals("3")) { 
                hdType = "901";
            }

			map.Add("hd_type", hdType);
			map.Add("svit", svit);
			// When svit is "0", the keys e, ve, clipid, r and vvauto are absent from the JSON
			// rather than present with empty values.
			if (!svit.Equals("0"))
			{
				map.Add("e", e);
				map.Add("ve", ve);
				map.Add("clipid", clipid);
				map.Add("r", r);
				map.Add("vvauto", vvauto);
			}

			map.Add("tvid", tvid);
			map.Add("roomid", roomid);
			map.Add("RoomID", roomid);
			map.Add("anchor_id", anchor_id);
			map.Add("AnchorID", anchor_id);
			map.Add("fatherid", fatherid);

			map.Add("ps2", ps2);
			map.Add("ps3", ps3);
			map.Add("ps4", ps4);
			map.Add("playmode", playmode);
			map.Add("play_t", play_t);
			map.Add("r_switch", "0");

			// These device values, like the ad values above, are fetched from the system info
			// service each time ToJson runs.
			map.Add("biqid", ValleTra.VRServiceManager.GetSystemInfoService().GetBIQID());
            map.Add("wifimac", ValleTra.VRServiceManager.GetSystemInfoService().WifiMac);
            map.Add("ap_mac", ValleTra.VRServiceManager.GetSystemInfoService().WifiMac);
            map.Add("de", ValleTra.VRServiceManager.GetSystemInfoService().StatisticGUID);

			map.Add("network", StatisticEntity.GetNetworkInfoProperty().ToString());

			map.Add("mod", "cn_s");
			map.Add("is_window", "0");
			map.Add("wint", "0");


			var ntwk = BabelUtils.NTWK();
			map.Add("ntwk", ntwk.Value);

			map.Add("ht", ht);
            // LitJson turns the string dictionary into one flat JSON object whose members are all
            // strings.
            json = JsonMapper.ToJson(map);
            return json;
        }
    }
}
