using System;
using System.Collections;
using System.Text;

namespace IVG
{

    /// <summary>
    /// Arithmetic evaluator for + - * / with brackets. It returns a number as a string, or an empty
    /// string on any error.
    /// </summary>
    public class StrExpressionCalculator
    {

        #region Field declaration

        /// <summary>
        /// Store operators and holds it going on evaluate in queue
        /// </summary>
        private ArrayList _opList;

        /// <summary>
        /// Store figures and holds it going on figure in queue
        /// </summary>
        private ArrayList _figuresList;

        /// <summary>
        /// Weight table of operators used in calculating:
        /// "*" and "/" rank above "+" and "-"; "(" raises and ")" lowers
        /// the weight of the operators that follow
        /// </summary>
        private readonly Hashtable _opTagList = new Hashtable();

        #endregion

        #region Constructors

        public StrExpressionCalculator()
        {
            _opTagList.Add('+', 0);
            _opTagList.Add('-', 0);
            _opTagList.Add('*', 1);
            _opTagList.Add('/', 1);
            // Each '(' adds 10 to the running weight and each ')' subtracts 10. Operators inside
            // brackets therefore outrank everything outside. In 2*(3+4), '+' has weight 10 and '*'
            // has weight 1, so + runs first.
            _opTagList.Add('(', 1 * 10);
            _opTagList.Add(')', -1 * 10);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Receives a text-based arithmetic formula, calculate the text content,
        /// and return the result in string format
        /// </summary>
        /// <param name="text">formula that going to calculate</param>
        /// <returns>Return the calculated result in string format</returns>
        public string Parse(string text)
        {
            // The lists are instance state, so one instance must not run Parse concurrently.
            if (_figuresList == null)
            {
                _figuresList = new ArrayList();
            }
            _figuresList.Clear();

            if (_opList == null)
            {
                _opList = new ArrayList();
            }
            _opList.Clear();

            return Evaluate(text.Trim());
        }

        #endregion

        #region Private methods

        /// <summary>
        /// According to the text which already analyzed, seperate operators and
        /// figures into two kind part, then repeatedly apply the operator with the
        /// highest weight (brackets raise the weight) and get the final result.
        /// After computed, return the computing result in string format.
        /// </summary>
        /// <param name="text">The formula that going to calculate</param>
        /// <returns>Return the calculated result in string foramt</returns>
        private string Evaluate(string text)
        {
            try
            {
                if (!string.IsNullOrEmpty(text))
                {
                    var str = new StringBuilder(text);
                    char[] chrSperator = new char[] { '+', '-', '*', '/', '(', ')' };
                    int iIndex = str.ToString().IndexOfAny(chrSperator);
                    int weight = 0;
                    // A lone number is round-tripped through float, which loses precision beyond
                    // float range.
                    if (iIndex == -1)
                    {
                        float result = 0;
                        bool numResult = float.TryParse(text, out result);
                        if (numResult == true)
                        {
                            return result.ToString();
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                    while (iIndex != -1)
                    {
                        if (iIndex > 0)
                        {
                            // A leading '-' produces an operator with no left figure. The later
                            // index lookup then throws, and the catch returns an empty string.
                            // This is why negatives are wrapped in (0-v).
                            _figuresList.Add(
                                double.Parse(str.ToString().Substring(0,
                                iIndex)));
                            str.Remove(0, iIndex);
                            iIndex = str.ToString().IndexOfAny(chrSperator);
                            if (iIndex == -1)
                            {
                                break;
                            }
                        }

                        char chrTmp = str[0];
                        if (chrTmp == '(' || chrTmp == ')') weight += (int)_opTagList[chrTmp];
                        else
                        {
                            _opList.Add(new DictionaryEntry(chrTmp, weight + (int)_opTagList[chrTmp]));
                        }

                        str.Remove(0, 1);
                        iIndex = str.ToString().IndexOfAny(chrSperator);
                        if (iIndex == -1 && str.Length > 0)
                        {
                            iIndex = str.Length;
                        }
                    }

                    // Repeatedly applies the heaviest remaining operator. Ties go to the earliest,
                    // which keeps equal-precedence evaluation left to right. The operator at
                    // position i combines figures i and i+1.
                    while (_opList.Count > 0)
                    {
                        DictionaryEntry operators = (DictionaryEntry)_opList[0];

                        foreach (DictionaryEntry item in _opList)
                        {
                            if ((int)item.Value > (int)operators.Value)
                            {
                                operators = item;
                            }
                        }

                        // IndexOf finds entries by value equality. Two operators with the same
                        // char and weight compare equal, but the chosen one is already the first
                        // such entry, so removal stays aligned.
                        var iIndexOp = _opList.IndexOf(operators);
                        var numFormer = (double)_figuresList[iIndexOp];
                        var numLather = (double)_figuresList[iIndexOp + 1];

                        object calResult = null;
                        switch ((char)operators.Key)
                        {
                            case '+':
                                calResult = numFormer + numLather;
                                break;
                            case '-':
                                calResult = numFormer - numLather;
                                break;
                            case '*':
                                calResult = numFormer * numLather;
                                break;
                            case '/':
                                // Division by zero gives infinity or NaN as a double rather than
                                // throwing.
                                calResult = numFormer / numLather;
                                break;
                            default:
                                break;
                        }
                        _opList.Remove(operators);
                        _figuresList.RemoveAt(iIndexOp + 1);
                        _figuresList.RemoveAt(iIndexOp);
                        if (calResult != null)
                        {
                            _figuresList.Insert(iIndexOp, (double)calResult);
                        }
                    }

                    return _figuresList[0].ToString();
                }

                return string.Empty;
            }
            catch (Exception exce)
            {
                UnityEngine.Debug.LogError("Evaluate Fatal Error Exception:" + exce.Message);
                return string.Empty;
            }
        }

        #endregion

    }
}
