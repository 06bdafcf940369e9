/*
 * Keeps a table of named float variables that steer an interactive story and decides whether
 * configured conditions hold against it. InitXModuleWithLastPointOrIndexFile clears the table,
 * fills it from a saved progress point and then adds index-file defaults, so it has to run before
 * any check or algorithm. The four Check methods walk a condition list through DoCheckExpression.
 * That method either substitutes current values into comparison text for
 * StrLogicExpressionEvaluator or finds the largest or smallest listed variable. DoAlgorithmAction
 * rewrites variables by evaluating assignment text with StrExpressionCalculator, so later checks
 * see the updated values.
 */
using System;
using System.Collections.Generic;
using IVG.Protocol;
using IVG.Protocol.Origin;
using ValleTra;
using static ValleTra.DordatorVideo;
using UnityEngine;

namespace IVG
{
    public class QYIVGXModule
    {
        /// <summary>
        /// Maps each variable name to its current value. Every check and every assignment reads
        /// this table, and XValues exposes it directly.
        /// </summary>
        private Dictionary<string, float> mXValues = new Dictionary<string, float>();
        /// <summary>
        /// Used only to evaluate the right-hand side of an assignment in DoAlgorithm.
        /// </summary>
        private StrExpressionCalculator mExpressionCal = new StrExpressionCalculator();
        /// <summary>
        /// Used only for "condition" expressions in DoCheckExpression.
        /// </summary>
        private StrLogicExpressionEvaluator mLogicEva = new StrLogicExpressionEvaluator();
        public QYIVGXModule()
        {
        }

        // expressType = condition;
        // expression = a>0;
        // expressParam=null;

        // expressType = condition
        // expression = a < 0 && b > c
        // expressParam=null

        // expressType=max
        // expression=a,b,c
        // expressParam=a

        private bool DoCheckExpression(string expressType, string expression, string expressParam)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgXModule, string.Format("DoCheckExpression() expressType={0},expression={1},expressParam={2}", expressType, expression, expressParam));

            // Returns true only when the expression holds. A missing type or expression, an
            // unknown type or an evaluator failure all come back as false, so callers treat them
            // as "condition not met".
            if (string.IsNullOrEmpty(expressType) || string.IsNullOrEmpty(expression))
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgXModule, "DoCheckExpression() Fatal Error");
                return false;
            }

            // All spaces and brackets are stripped rather than evaluated, so grouping has no
            // effect and only && can join comparisons. Example: with a=2 and b=1, "(a > 0) && b >
            // 3" becomes "2>0&&1>3", which gives "false".
            if (expressType.Equals("condition"))
            {
                string tempexpression = expression.Trim();
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgXModule, string.Format("DoCheckExpression() expression:{0}", tempexpression));

                // expression remove space ( )
                // replace xvalue

                //1. replace space
                tempexpression = tempexpression.Replace(" ", string.Empty);

                // 2. replace brackets
                tempexpression = tempexpression.Replace("(", string.Empty);
                tempexpression = tempexpression.Replace(")", string.Empty);

                //3. replace value
                foreach (KeyValuePair<string, float> pair in GetXValuesLongestFirst())
                {
                    // Plain substring replacement, longest names first. A name that is a prefix of
                    // another name (a and ab) is therefore not replaced inside the longer one.
                    tempexpression = tempexpression.Replace(pair.Key, pair.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgXModule, string.Format("DoCheckExpression() inputexpression:{0}", tempexpression));
                // Returns "true", "false", or empty when parsing fails, for example when a name
                // with no variable is left in the text.
                string result = mLogicEva.Parse(tempexpression);

                if (string.IsNullOrEmpty(result))
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_ivgXModule, "DoCheckExpression() condition eva fatal error expression:" + expression);
                    return false;
                }
                if (result.Equals("false"))
                {
                    return false;
                }
                else if (result.Equals("true"))
                {
                    return true;
                }
            }
            else if (expressType.Equals("max") || expressType.Equals("min"))
            {
                // Here the expression is a comma list of variable names, and the check passes when
                // expressParam names the winner. Example: with a=3, b=5, c=5, "max" and "a,b,c", b
                // wins because the strict comparison keeps the first of equal values, so
                // expressParam "b" passes and "c" does not.
                bool ismax = expressType.Equals("max");
                // Entries are not trimmed, so each must match a key exactly; empty entries from
                // ",," are dropped.
                string[] slituserlist = expression.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                // Holds the index of the winner for both max and min. It stays -1 when no listed
                // name exists, which makes the check fail; the starting extremes ensure the first
                // value found always wins.
                int maxindex = -1;
                float maxvalue = float.MinValue;
                float minvalue = float.MaxValue;

                for (int i = 0; i < slituserlist.Length; i++)
                {
                    float xvalue = 0f;
                    bool hasvalue = GetXValueWithName(slituserlist[i], out xvalue);
                    if (!hasvalue)
                    {
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgXModule, "Warning Can't find xvalue[{0}] in globallist", slituserlist[i]);
                        continue;
                    }

                    // max
                    if (ismax && xvalue > maxvalue)
                    {
                        maxvalue = xvalue;
                        maxindex = i;
                    }
                    // min
                    if (!ismax && xvalue < minvalue)
                    {
                        minvalue = xvalue;
                        maxindex = i;
                    }
                }

                if (maxindex >= 0)
                {
                    // The list entry itself is compared, so expressParam must be spelled exactly
                    // as in the list.
                    string xvalue = slituserlist[maxindex];
                    if (xvalue.Equals(expressParam))
                    {
                        return true;
                    }
                }
                return false;
            }
            // Reached for any expressType other than condition, max or min, and after a condition
            // result other than the two literals.
            return false;
        }

        /// <summary>
        /// A null block is hidden and a block with no conditions is shown. Otherwise the block
        /// shows as soon as any one condition passes.
        /// </summary>
        public bool CheckInteractBlockCondition(IXVAFENIndexInteractBlock block)
        {
            if (block == null)
            {
                return false;
            }

            // not have condition
            if (block.mConditionList == null || block.mConditionList.Count == 0)
            {
                return true;
            }

            bool show = false;
            foreach (IXVAFENIndexInteractBlock.InteractBlockShowCondition condition in block.mConditionList)
            {
                string express = condition.express;
                string expressType = condition.expressType;
                string expressPara = condition.expressPara;
                show = DoCheckExpression(expressType, express, expressPara);
                if (show)
                {
                    break;
                }
            }

            return show;
        }

        /// <summary>
        /// Returns the first switch condition that holds, in list order. It returns null for a
        /// missing or empty list or when nothing matches, so unlike the block and button checks, no
        /// conditions means no switch.
        /// </summary>
        public IXVAFENPlayBlockSwitchCondition CheckPlayBlockActionCondition(IXVAFENPlayBlockActionConditionSwitchVideo condition)
        {
            if (condition == null)
            {
                return null;
            }

            // not have condition
            if (condition.mConditionList == null || condition.mConditionList.Count == 0)
            {
                return null;
            }

            bool should = false;
            foreach (IXVAFENPlayBlockSwitchCondition switchcondition in condition.mConditionList)
            {
                should = DoCheckExpression(switchcondition.expressType, switchcondition.express, switchcondition.expressPara);
                if (should)
                {
                    return switchcondition;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same first-match search as CheckPlayBlockActionCondition, over interact action
        /// conditions.
        /// </summary>
        public IXVAFENInteractActionCondition CheckInteractActionCondition(IXVAFENInteractActionConditionSwitch condition)
        {
            if (condition == null)
            {
                return null;
            }

            // not have condition
            if (condition.mConditionList == null || condition.mConditionList.Count == 0)
            {
                return null;
            }

            foreach (IXVAFENInteractActionCondition switchcondition in condition.mConditionList)
            {
                bool ret = DoCheckExpression(switchcondition.mExpressType, switchcondition.mExpression, switchcondition.mExpressPara);
                if (ret)
                {
                    return switchcondition;
                }
            }
            return null;
        }

        /// <summary>
        /// Follows the same rule as CheckInteractBlockCondition: a null button gives false, no
        /// conditions gives true, and otherwise any passing condition gives true.
        /// </summary>
        public bool CheckInteractButtonCondition(IXVAFENInteractButton button)
        {
            if (button == null)
            {
                return false;
            }

            // not have condition
            if (button.mConditionList == null || button.mConditionList.Count == 0)
            {
                return true;
            }

            bool should = false;
            foreach (IXVAFENIndexInteractBlock.InteractBlockShowCondition switchcondition in button.mConditionList)
            {
                should = DoCheckExpression(switchcondition.expressType, switchcondition.express, switchcondition.expressPara);
                if (should)
                {
                    break;
                }
            }

            return should;
        }

        /// <summary>
        /// This is the live table, not a copy, so changes made through it affect every later check
        /// and assignment.
        /// </summary>
        public Dictionary<string, float> XValues
        {
            get
            {
                return mXValues;
            }
        }

        private bool GetXValueWithName(string valueName, out float xvalue)
        {
            if (mXValues.ContainsKey(valueName))
            {
                xvalue = mXValues[valueName];
                return true;
            }

            xvalue = 0f;
            return false;
        }

        /// <summary>
        /// Copies the table sorted by descending name length for both substitution loops. Example:
        /// with a=1 and ab=5, "ab&gt;1" becomes "5&gt;1"; substituting shortest first would give
        /// "1b&gt;1", which fails to parse.
        /// </summary>
        private List<KeyValuePair<string, float>> GetXValuesLongestFirst()
        {
            List<KeyValuePair<string, float>> list = new List<KeyValuePair<string, float>>(mXValues);
            list.Sort((x, y) => y.Key.Length.CompareTo(x.Key.Length));
            return list;
        }

        /// <summary>
        /// Debug text only, one "name:value" line per variable, used in DoAlgorithmAction's logs.
        /// </summary>
        public string GetXValuesString
        {
            get
            {
                System.Text.StringBuilder strb = new System.Text.StringBuilder();
                strb.Append("\nXValues List:");
                foreach (KeyValuePair<string, float> pair in mXValues)
                {
                    strb.AppendFormat("\n{0}:{1}", pair.Key, pair.Value);
                }

                return strb.ToString();
            }
        }
        /// <summary>
        /// Saved values are used only when the last point has a block id and non-empty
        /// globalValues, and any saved string that is not a number is stored as 0. Index-file
        /// variables then fill only the names still missing, so saved values win. Example: saved
        /// hp="3" with index hp=10 and gold=0 gives hp=3, gold=0. indexFileData is dereferenced
        /// unconditionally.
        /// </summary>
        public void InitXModuleWithLastPointOrIndexFile(IXVAFENProtocolIndexFileData indexFileData, InteractiveLastPointInfoProto lastPoint)
        {
            mXValues.Clear();
            // 有上一次的进度点
            if (lastPoint != null && lastPoint.pathData != null && !string.IsNullOrEmpty(lastPoint.pathData.blockId) && lastPoint.pathData.globalValues != null && lastPoint.pathData.globalValues.Count > 0)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgXModule, "Has IVG Server Last Point to Init XModule");

                foreach (KeyValuePair<string, string> pair in lastPoint.pathData.globalValues)
                {
                    float tempfloat = 0f;
                    bool isnumber = float.TryParse(pair.Value, out tempfloat);
                    if (isnumber)
                    {
                        mXValues.Add(pair.Key, tempfloat);
                    }
                    else
                    {
                        DordatorLog.LogError(YKDebugLogPrefix.s_ivgXModule, string.Format("InitXValue:{0},{1} is not float", pair.Key, pair.Value));
                        mXValues.Add(pair.Key, 0f);
                    }
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgXModule, string.Format("{0},{1}", pair.Key, pair.Value));
                }

            }

            // values already restored are kept; missing ones take the index file's initial value
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgXModule, "Check Globle value On Server Just Use Index file to Init XModule");
            IndexGlobleX globle = indexFileData.mOriginIndexFileData.globle;
            if (globle != null && globle.varList != null)
            {
                foreach (IndexGlobeXData xdata in globle.varList)
                {
                    float xvalue = 0;
                    string initvaluestr = xdata.initValue;
                    // A failed parse leaves xvalue at 0, so an empty or non-numeric initValue
                    // starts the variable at 0.
                    float.TryParse(initvaluestr, out xvalue);
                    if (!this.XValues.ContainsKey(xdata.name))
                    {
                        mXValues.Add(xdata.name, xvalue);
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgXModule, string.Format("Globle hasn't {0} just use local", xdata.name));
                    }
                }
            }
        }

        // 执行互动中的一次算法，里面包括多个X=Y类算法
        // 一个算法执行时，使用最新的XList执行，执行完成后赋值给互动 对象
        public void DoAlgorithmAction(IXVAFENInteractActionAlgorithmX xAction)
        {
            // Assignments run in list order, and each sees the values left by earlier ones, so
            // ["a=a+1","b=a"] gives b the incremented a. A failed assignment changes nothing, and
            // the later ones still run.
            if (xAction == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgXModule, "xAction is null");
                return;
            }

            foreach (string exp in xAction.mAlgorithmExpList)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgXModule, string.Format("xAction Start exp:{0},{1}", exp, GetXValuesString));
                DoAlgorithm(exp);
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgXModule, string.Format("xAction End exp:{0},{1}", exp, GetXValuesString));
            }

        }
        /// <summary>
        /// Applies one "name=arithmetic" assignment. The text needs exactly one '=', and the
        /// untrimmed left side must already be a variable, so an assignment never creates a new
        /// name and "a =1" is rejected.
        /// </summary>
        private void DoAlgorithm(string expression)
        {
            if (string.IsNullOrEmpty(expression))
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgXModule, "DoAlgorithm() is Null");
                return;
            }

            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgXModule, string.Format("DoAlgorithm() expression:{0}", expression));
            int indexequal = expression.IndexOf('=');
            int lastindexequal = expression.LastIndexOf('=');
            if (indexequal == -1 || indexequal != lastindexequal)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgXModule, "DoAlgorithm() not valid expression");
                return;
            }

            string leftValue = expression.Substring(0, indexequal);
            string rightValue = expression.Substring(indexequal + 1, expression.Length - indexequal - 1);

            // find left value
            if (mXValues.ContainsKey(leftValue))
            {
                // find all xvalue , replace
                rightValue = rightValue.Replace(" ", string.Empty);
                // Negative values are written as "(0-x)" because the calculator reads every '-' as
                // a binary operator. Example: with a=-2 and b=3, "b=b-a" becomes "3-(0-2)"; the
                // bracket raises the inner '-', so 0-2 is computed first, and 3-(-2) stores 5 in
                // b.
                foreach (KeyValuePair<string, float> pair in GetXValuesLongestFirst())
                {
                    float value = pair.Value;

                    int index = rightValue.IndexOf(pair.Key);
                    if (index == -1)
                        continue;

                    // 防止带负号参与运算的值
                    // 1--1 带负号的值 需要加上扩号
                    // 类似-1 放到String.replace中就非常奇怪了 用正则好一点等 但是性能差不多啊
                    if (value >= 0)
                        rightValue = rightValue.Replace(pair.Key, value.ToString());
                    else
                        rightValue = rightValue.Replace(pair.Key, string.Format("(0-{0})", -value));
                }

                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgXModule, string.Format("DoAlgorithm() final leftvalue:{0}", rightValue));

                // An empty result means the calculator failed, and the variable keeps its old
                // value; it changes only when both evaluation and float parsing succeed.
                string calresult = mExpressionCal.Parse(rightValue);

                if (string.IsNullOrEmpty(calresult))
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_ivgXModule, string.Format("DoAlgorithm() mExpressionCal fail"));
                    return;
                }

                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgXModule, string.Format("DoAlgorithm() mExpressionCal result=" + calresult));

                float resultfloat = 0f;
                bool isnumber = float.TryParse(calresult, out resultfloat);
                if (isnumber)
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgXModule, string.Format("DoAlgorithm() DoAlgorithm success float result=" + resultfloat));
                    mXValues[leftValue] = resultfloat;
                }
                else
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_ivgXModule, string.Format("DoAlgorithm() DoAlgorithm parse float fail"));
                }
            }
            else
            {
                DordatorLog.LogError("YKDebugLogPrefix.s_ivgXModule DoAlgorithm() can't find xvalue:" + leftValue);
                return;
            }
        }
    }
}
