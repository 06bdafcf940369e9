/*
 * Provides editor context-menu checks for textures, JSON and expressions, each driven by inspector
 * lists. The string and logic expression tests strip spaces and log each parser's result.
 * DoAlgorithmNow evaluates assignments of the form name=term+term-term against initValues. It
 * resolves each term through GetFloatValue and FindValue and writes the running result into the
 * left-hand XValue.
 */
using System.Collections.Generic;
using UnityEngine;
using IVG;
using LitJson;

public class ExpressionTest : MonoBehaviour {
    public Texture2D inputTexture;
    public List<string> strExpressionList;
    public List<string> strLogicExpressionList;
    public List<string> expressions;
    public List<XValue> initValues;
    public List<string> conditionExpression;

    [ContextMenu("Json Convert")]
    public void TestJsonConvert() {
        Debug.Log("TestJsonConvert() start");
        // Loads Resources/jsonfile/sss and logs its text before parsing it as LitJson data.
        TextAsset ta = Resources.Load<TextAsset>("jsonfile/sss");
        
        Debug.Log("ta text:" + ta.text);
        Debug.Log("TestJsonConvert() end");

        string jsonStr = "{\"code\":\"N000\",\"data\":[]}";

        JsonData jd3 = JsonMapper.ToObject<JsonData>(ta.text);

        // Logs whether the data member is an array, but only when the key exists and its value
        // isn't null.
        if (jd3.Keys.Contains("data")) {
            int index = 1;

            if (jd3["data"] != null) {
                bool isArray = jd3["data"].IsArray;
                Debug.Log("isarray:" + isArray);

                foreach (JsonData jd in jd3["data"]) {
                }
            }
        }
    }

    [ContextMenu("Test black Texture")]
    void TestBlackTexture() {
        bool allBlack = false;
        // Without an assigned texture, the built-in black texture is checked instead, with a
        // different second argument.
        if (inputTexture == null) {
            allBlack = Util.CheckBlackTexture(Texture2D.blackTexture, 100);
        } else {
            allBlack = Util.CheckBlackTexture(inputTexture, 10000);
        }
        Debug.Log("ALLBLACK=" + allBlack);
    }

    /// <summary>
    /// 制造字符串表达式
    /// </summary>
    [ContextMenu("Make string Expression")]
    void MakeStringExpression() {
        //围绕strExpressionList中每条表达式进行测试，输出表达式经过字符串表达式解析器后的结果
        StrExpressionCalculator calculater = new StrExpressionCalculator();
        foreach (string strExpression in strExpressionList) {
            // Every space is removed, not only leading and trailing ones, so "a + b" reaches the
            // parser as "a+b".
            string input = strExpression.Replace(" ", string.Empty);//去除其中的空格
            Debug.Log("开始计算字符串表达式 origin:" + strExpression + " input:" + input);
            string result = calculater.Parse(input);

            Debug.Log("计算字符串表达式结果:" + result);
        }
    }

    /// <summary>
    /// 制造字符串逻辑表达式
    /// </summary>
    [ContextMenu("Make Logic Expression")]
    void MakeStringLogicExpression() {
        //围绕strLogicExpressionList进行测试 输出逻辑表达式经过逻辑表达式解析器后的结果
        StrLogicExpressionEvaluator evaluater = new StrLogicExpressionEvaluator();
        foreach (string strExpression in strLogicExpressionList) {
            // Trim also drops tabs and line breaks at the ends. Inner spaces are removed next.
            string input = strExpression.Trim();
            input = input.Replace(" ", string.Empty);//去除其中的空格
            Debug.Log("开始计算逻辑表达式 origin=" + strExpression + " input:" + input);
            string result = evaluater.Parse(input);

            Debug.Log("开始计算逻辑表达式结果:" + result + " real:" + false);
        }
    }


    /// <summary>
    /// Linear search that returns the first XValue whose name matches exactly, case-sensitive.
    /// Returns null for a null list or when nothing matches.
    /// </summary>
    XValue FindValue(List<XValue> values, string valueName) {
        if (values == null) {
            return null;
        }

        for (int i = 0; i < values.Count; i++) {
            if (values[i].valueName.Equals(valueName)) {
                return values[i];
            }
        }

        return null;
    }

    [ContextMenu("Make Expression Now")]
    
    void DoAlgorithmNow() {
        Debug.Log("DoAlgorithmNow Start");

        //1. 赋值语句（包含加减运算的表达式）
        foreach (string strExpression in expressions) {
            string input = strExpression.Trim();
            Debug.Log("Start Expression=" + input);

            // The line is rejected when it has no '=', when '=' is the last character, or when it
            // has more than one '='. For example, "x=a+2-b" passes with firstIndex 1.
            int firstIndex = input.IndexOf('=');
            int lastIndex = input.LastIndexOf('=');
            if (firstIndex == -1 || firstIndex == input.Length - 1 || firstIndex != lastIndex) {
                Debug.LogError("Expression Fatal Error Hasn't = or = is last one");
                continue;
            }

            string firstValueName = input.Substring(0, firstIndex);
            string expression = input.Substring(firstIndex + 1, input.Length - firstIndex - 1);
            int sz = expression.Length;
            // Operator codes in order of appearance: 1 for '+' and 0 for '-'. For example, "a+2-b"
            // yields [1, 0].
            List<int> opvalues = new List<int>();
            for (int i = 0; i < sz; i++) {
                char ch = expression[i];

                if (ch == '+') {
                    opvalues.Add(1);
                } else if (ch == '-') {
                    opvalues.Add(0);
                }
            }
            Debug.Log("v1:" + firstValueName + " ex:" + expression);

            char[] opArr = { '+', '-' };
            //分割后的数值名称
            string[] vss = expression.Split(opArr, System.StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < vss.Length; i++) {
                
                Debug.Log("---vss:" + vss[i]);
            }

            
            int opsz = opvalues.Count;
            int vsssz = vss.Length;
            if (opsz != vsssz - 1) {
                //分开的数要比运算符大1才正常
                Debug.LogError("Fatal Error opcount != opvaluecount - 1");
                continue;
            }

            //确保左值有效
            XValue firstValue = FindValue(initValues, firstValueName);
            if (firstValue == null) {
                Debug.LogError("Error can't find left value");
                continue;
            }

            float curValue = 0.0f;
            int opIndex = 0;
            // Folds left to right with no precedence. With a=5 and b=1, the value starts at 5, +2
            // gives 7, then -1 gives 6. The left value is written after each step and ends at 6.
            for (int i = 0; i < vsssz; i++) {
                float opValue = 0.0f;
                bool bret = GetFloatValue(initValues, vss[i], out opValue);

                if (!bret) {
                    Debug.LogError("Fatal Error not valid opvalues");
                    // An operand that can't be resolved stops the loop. Results already written to
                    // the left value stay in place.
                    break;
                }
                //第一个数字是需要先赋值的
                if (i == 0) {
                    curValue = opValue;
                    continue;
                }

                if (opvalues[opIndex] == 1) {
                    curValue += opValue;
                } else if (opvalues[opIndex] == 0) {
                    curValue -= opValue;
                } else {
                    Debug.LogError("UnSupport operator");
                }
                opIndex++;

                firstValue.value = curValue;
                Debug.Log("After Op Result=" + firstValue.value);
            }//end vsssz
        }
    }

    /// <summary>
    /// A name in values wins over parsing, so an XValue named "2" shadows the literal 2. Otherwise
    /// the text must parse as a float; if it doesn't, ret is 0 and false is returned.
    /// </summary>
    bool GetFloatValue(List<XValue> values, string value, out float ret) {
        XValue xv = FindValue(values, value);
        if (xv == null) {
            float f = 0.0f;
            if (float.TryParse(value, out f)) {
                ret = f;
                return true;
            } else {
                ret = 0.0f;
                return false;
            }
        } else {
            ret = xv.value;
            return true;
        }
    }

    [ContextMenu("Make Condition Now")]
    public void DoConditionNow() {
        Debug.Log("DoConditionNow Start");
    }

    /// <summary>
    /// A named float that can be edited in the inspector. initValues holds these as the variables
    /// that DoAlgorithmNow reads and writes.
    /// </summary>
    [System.Serializable]
    public class XValue {
        public string valueName;
        public float value;
    }

}
