/*
 * Lets Unity's JsonUtility, which reads only a top-level object, handle arrays by wrapping them in
 * an object with an "array" field. Also checks the outer shape of JSON text.
 */
using UnityEngine;

namespace ValleTra{
    public class JsonUtil {

        [System.Serializable]
        private class Wrapper<T>
        {
            public T[] array;
        }

        public static T[] GetJsonArray<T>(string json)
        {
            // "[1,2]" becomes { "array": [1,2]} before parsing.
            string arrayJson = "{ \"array\": " + json + "}";
            Wrapper<T> wrapper = UnityEngine.JsonUtility.FromJson<Wrapper<T>>(arrayJson);
            return wrapper.array;
        }

        /// <summary>
        /// The output keeps the wrapper, for example {"array":[1,2]}.
        /// </summary>
        public static string ArrayToJson<T>(T[] array)
        {
            Wrapper<T> wrapper = new Wrapper<T>();
            wrapper.array = array;
            return UnityEngine.JsonUtility.ToJson(wrapper);
        }

        /// <summary>
        /// Checks only that the trimmed text starts and ends with matching braces or brackets; the
        /// content is not parsed.
        /// </summary>
        public static bool IsValid(string json)
        {
            if(!StringUtil.IsValid(json))
            {
                return false;
            }

            string trimJson = json.Trim();
            if(trimJson.StartsWith(@"{") && trimJson.EndsWith(@"}"))
            {
                return true;
            }
            if (trimJson.StartsWith(@"[") && trimJson.EndsWith(@"]"))
            {
                return true;
            }

            return false;
        }
    }
}
