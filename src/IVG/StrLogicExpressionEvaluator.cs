/*
 * Decides numeric comparison chains such as "2>0&&1<=3", returning "true", "false", or empty when
 * the text cannot be read. The text is split only on "&&". Each piece must split into exactly two
 * numbers around one comparison operator, and the answer is "true" only when every piece holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IVG
{
    public class StrLogicExpressionEvaluator
    {
        string[] splitStrs = new string[] { "&&" };
        /// <summary>
        /// Two-character operators are listed first so that splitting "1&lt;=2" removes "&lt;="
        /// whole instead of leaving "=2".
        /// </summary>
        string[] checkOps = new string[] { "<=", "==", ">=", "<", ">", "!=" };
        public StrLogicExpressionEvaluator()
        {
        }

        public string Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            try
            {
                text = text.Trim();
                string[] conditions = text.Split(splitStrs, StringSplitOptions.RemoveEmptyEntries);
                List<int> result = new List<int>();
                bool checkResult = false;
                for (int i = 0; i < conditions.Length; i++)
                {
                    string condition = conditions[i];
                    string[] operands = condition.Split(checkOps, StringSplitOptions.RemoveEmptyEntries);
                    // A chain like "1<2<3", or a comparison with one side missing, gives a count
                    // other than two and returns empty.
                    if (operands.Length != 2)
                    {
                        return string.Empty;
                    }
                    // A non-numeric operand throws here, and the catch turns that into an empty
                    // result.
                    double left = double.Parse(operands[0], System.Globalization.CultureInfo.InvariantCulture);
                    double right = double.Parse(operands[1], System.Globalization.CultureInfo.InvariantCulture);
                    // Two-character operators are tested before '>' and '<' because "1<=2" also
                    // contains "<". Example: "3>=2&&1<0" gives true, then false, so the result is
                    // "false".
                    if (condition.IndexOf("<=") != -1)
                    {
                        checkResult = left <= right;
                    }
                    else if (condition.IndexOf(">=") != -1)
                    {
                        checkResult = left >= right;
                    }
                    else if (condition.IndexOf("==") != -1)
                    {
                        checkResult = left == right;
                    }
                    else if (condition.IndexOf("!=") != -1)
                    {
                        checkResult = left != right;
                    }
                    else if (condition.IndexOf(">") != -1)
                    {
                        checkResult = left > right;
                    }
                    else if (condition.IndexOf("<") != -1)
                    {
                        checkResult = left < right;
                    }
                    result.Add(checkResult ? 1 : 0);
                }
                for (int i = 0; i < result.Count; i++)
                {
                    if (result[i] == 0)
                    {
                        return "false";
                    }
                }
                return "true";
            }
            catch (Exception e)
            {
                Debug.LogError("StrLogicExpressionEvaluator Exception message=" + e.Message);
                return string.Empty;
            }

        }
    }
}
