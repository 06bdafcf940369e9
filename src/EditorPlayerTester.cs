/*
 * Provides editor context-menu checks. Simulate runs a simulation object and loads data for a
 * fixed pair of arguments. JsonTest deserializes a text asset into InteractiveLastPointInfoProto
 * and logs its code, or Error.
 */
using LitJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static ValleTra.DordatorVideo;
using System.Collections.Generic;
using UnityEngine;
using brariVio.EditorPlayer;

/// <summary>
/// 用于编辑模式上播放器测试
/// 可以查看日志
/// </summary>
public class EditorPlayerTester : MonoBehaviour {
    public string testFileName = string.Empty;

    /// <summary>
    /// Collects deserialization messages. Entries are only ever added, so they build up across
    /// JsonTest runs.
    /// </summary>
    List<string> errors = new List<string>();
    
    /// <summary>
    /// 执行数据模拟
    /// </summary>
    [ContextMenu("SimulateData")]
    public void Simulate() {
        EditorPlayerSimulateData esd = new EditorPlayerSimulateData();
        esd.Simulate();
        esd.LoadSimulateData( "239388601" ,"2734435100");
    }

    /// <summary>
    /// 测试 Json反序列化 起点数据
    /// </summary>
    [ContextMenu("Json序列化测试")]
    public void JsonTest() {
        Debug.Log("JsonTest() start");
        // This is a Resources path: for example, testFileName "abc" loads last_point/abc. A
        // missing or empty asset skips parsing and reports Error.
        string fileName = string.Format("last_point/{0}", testFileName);
        TextAsset ta = Resources.Load<TextAsset>(fileName);
        InteractiveLastPointInfoProto interactiveLastPointInfoProto = null;
        if (ta != null && !string.IsNullOrEmpty(ta.text)) {
            interactiveLastPointInfoProto = JsonConvert.DeserializeObject<InteractiveLastPointInfoProto>(ta.text, new JsonSerializerSettings {
                Error = (sender, args) => {
                    errors.Add(args.ErrorContext.Error.Message);
                    // Marked as handled so deserialization continues past the bad member instead
                    // of throwing.
                    args.ErrorContext.Handled = true;
                    Debug.LogError("JsonTest() Error Message="+ args.ErrorContext.Error);
                }
            });
        }

        string resultStr = string.Empty;
        if (interactiveLastPointInfoProto == null) {
            resultStr = "Error";
        } else {
            resultStr = string.Format("code={0}", interactiveLastPointInfoProto.code);


        }
        Debug.Log("JsonTest() done,str="+resultStr);
    }
}
