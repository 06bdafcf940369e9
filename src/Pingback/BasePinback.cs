/*
 * Fluent builder base for pingback events. T is the concrete subclass, so each setter returns the
 * caller's own type and base and subclass setters can be chained in any order. Setters only record
 * state. Send reads that state once and passes MethodName, the data JSON, the extras text and the
 * config JSON to Pingback.Instance.CallStatic, so every setter call must come before Send.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;

namespace Pingback
{
    public abstract class BasePinback<T> where T : BasePinback<T>
    {
        /// <summary>
        /// These options are nullable so BuildConfigValue can tell an unset option from one set to
        /// 0 or false.
        /// </summary>
        private int? _retry;
        private bool? _supportPost;
        private bool? _supportBatch;
        private bool? _highPriority;
        private string _extras;
        private JsonData _data;

        protected BasePinback()
        {
        }

        public T SetRetry(int retry)
        {
            _retry = retry;
            // This cast works only because T is the derived type; a subclass declaring a different
            // T would throw InvalidCastException here.
            return (T) this;
        }

        public T SetSupportPost(bool supportPost)
        {
            _supportPost = supportPost;
            return (T) this;
        }

        public T SetSupportBatch(bool supportBatch)
        {
            _supportBatch = supportBatch;
            return (T) this;
        }

        public T SetHighPriority(bool highPriority)
        {
            _highPriority = highPriority;
            return (T) this;
        }

        /// <summary>
        /// Joins pairs as key=value&amp;key=value and drops the trailing ampersand, so {a:1,b:2}
        /// gives a=1&amp;b=2. A null or empty dictionary keeps any earlier extras, while a
        /// non-empty one replaces them.
        /// </summary>
        public T SetExtra(Dictionary<string, string> extra)
        {
            if (extra == null || extra.Count <= 0)
            {
                return (T) this;
            }

            StringBuilder stringBuilder = new StringBuilder();
            foreach (KeyValuePair<string, string> entry in extra)
            {
                stringBuilder
                    .Append(entry.Key)
                    .Append("=")
                    .Append(entry.Value)
                    .Append("&");
            }

            if (stringBuilder.Length > 0)
            {
                stringBuilder = stringBuilder.Remove(stringBuilder.Length - 1, 1);
            }

            _extras = stringBuilder.ToString();
            return (T) this;
        }

        protected string Extras()
        {
            return _extras;
        }

        protected string Config()
        {
            return BuildConfigValue();
        }

        /// <summary>
        /// Creates the JSON object on first use; writing the same key again overwrites the old
        /// value.
        /// </summary>
        protected void AddData(string key, string value)
        {
            {
                if (_data == null)
                {
                    _data = new JsonData();
                }

                _data[key] = value;
            }
        }

        protected string Data()
        {
            // Returns an empty string, not "{}", when nothing was added.
            return _data == null ? string.Empty : _data.ToJson();
        }

        public void Send()
        {
            Pingback.Instance.CallStatic(MethodName(), Data(), Extras(), Config());
        }

        protected abstract string MethodName();

        private string BuildConfigValue()
        {
            // Returns null when no option was set, so no config JSON is sent. Example: only
            // SetRetry(3) gives {"retry":3}.
            if (_retry == null && _supportPost == null && _supportBatch == null && _highPriority == null)
            {
                return null;
            }

            var config = new JsonData();
            if (_retry != null)
            {
                config["retry"] = _retry.Value;
            }
            
            if (_supportBatch != null)
            {
                config["supportBatch"] = _supportBatch.Value;
            }

            if (_supportPost != null)
            {
                config["supportPost"] = _supportPost.Value;
            }

            if (_highPriority != null)
            {
                config["highPriority"] = _highPriority.Value;
            }

            return config.ToJson();
        }
    }
}
