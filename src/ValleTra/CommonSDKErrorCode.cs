/*
 * Splits an underscore-separated SDK error string into module, code, HTTP code, server code and an
 * extra part, and formats them for logging. ParseMainCode first resets all five fields to "N",
 * then fills them. It then calls the virtual hooks ParseExtraMsg and AfterParseMainCode, in that
 * order, so a subclass can decode the extra part and react. Subclasses can also override ErrorTag
 * and GetExtraErrorInfo to change the log text.
 */
using System;
using System.Text;

namespace ValleTra
{
    /// <summary>
    ///  通用SDK异常类型码,错误类型类，为了对数据进行一些解析操作
    /// TEST_1_100_500_1000_1  1表示详细的一个内容表示 100直接对应模块 500 对应http 1000对应具体的异常信息 1 是额外的操作码，由于游戏服务器接口一般都是2
    /// </summary>
    public class CommonSDKErrorCode
    {
        /// <summary>
        /// 从后端到前端数据注意前端能不要修改这一块
        /// 模块
        /// </summary>
        public string module;
        /// <summary>
        ///从后端到前端数据注意前端能不要修改这一块
        /// 码 模块错误
        /// </summary>
        public string code;
        /// <summary>
        /// 从后端到前端数据注意前端能不要修改这一块
        /// 标准http
        /// </summary>
        public string httpCode;
        /// <summary>
        /// 从后端到前端数据注意前端能不要修改这一块
        /// 服务器
        /// </summary>
        public string serverCode;
        /// <summary>
        /// 从后端到前端数据注意前端能不要修改这一块
        /// 额外部分
        /// </summary>
        public string errorMsgExtra;
        /// <summary>
        /// Heads the text built by GetMainErrorCodeInfo, so a subclass can mark its own errors.
        /// </summary>
        protected virtual string ErrorTag
        {
            get
            {
                return "CommonSDKErrorCode";
            }
        }
        /// <summary>
        /// 额外的错误信息 以便进行Debug
        /// </summary>
        protected virtual string GetExtraErrorInfo()
        {
            return string.Empty;
        }
        /// <summary>
        /// 获取主要的string有哪些 错误信息
        /// </summary>
        protected string GetMainErrorCodeInfo()
        {
            // Produces one line per field, followed by the subclass's extra info, all prefixed by
            // ErrorTag.
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("\n ErrorTag={0} \n{1}", ErrorTag,
            string.Format(" module={0} \n code={1} \n httpCode={2} \n serverCode={3} \n errorMsgExtra={4} \n {5} \n",
                module, code, httpCode, serverCode, errorMsgExtra, GetExtraErrorInfo()));
            return builder.ToString();
        }
        /// <summary>
        /// 解析数据 数据来自接口回调的 code值
        /// </summary>
        /// <param name="inputCode">输入的值</param>
        public void ParseMainCode(string inputCode)
        {
            module = "N";
            code = "N";
            httpCode = "N";
            serverCode = "N";
            errorMsgExtra = "N";//外部对象会使用这个N做判断 不要改值
            // Null or empty input returns at once, with every field left as "N" and neither hook
            // called.
            if (string.IsNullOrEmpty(inputCode))
            {
                return;
            }

            // Empty pieces are dropped, so "A__B" yields two parts. Example:
            // "TEST_1_100_500_1000_1" yields six parts: module "TEST", code "1", httpCode "100",
            // serverCode "500" and errorMsgExtra "1000"; the sixth part is not read.
            string[] splitInput = inputCode.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            // With fewer than five parts, the whole input goes into module and code and the other
            // fields stay "N". The hooks still run, with "N" as the extra part.
            if (splitInput.Length < 5)
            {
                DordatorLog.LogError("UNITY", string.Format("CommonSDKErrorCode ParseMainCode Fatal Error inputCode={0},codeLength={1} != 5", inputCode, splitInput.Length));
                module = inputCode;
                code = inputCode;
            }
            else
            {
                module = splitInput[0];//模块 前3为的模块代码，或者为-1
                code = splitInput[1];//错误码 带有各种描述
                httpCode = splitInput[2];//http的错误码 标准
                serverCode = splitInput[3];//游戏服务器的返回码
                errorMsgExtra = splitInput[4];//额外的处理标示

                // A well-formed code is also logged at error level, with the full field breakdown.
                DordatorLog.LogError("UNITY", string.Format("CommonSDKErrorCode ParseMainCode Error Info->\n{0}", GetMainErrorCodeInfo()));
            }
            ParseExtraMsg(errorMsgExtra);
            AfterParseMainCode();
        }
        protected virtual void ParseExtraMsg(string extra)
        {

        }
        protected virtual void AfterParseMainCode()
        {

        }
    }
}
