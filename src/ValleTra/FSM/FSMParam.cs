/*
 * Holds one named FSM parameter of type bool, int or float and tests it against an FSMCondition.
 * Bools and ints share one int slot, with true stored as 1, and floats have their own slot; each
 * setter also fixes the parameter's type. The typed getters log an error when asked for a type
 * other than the one last set. CalculatePassExpression chooses float or int comparison from that
 * stored type.
 */
namespace ValleTra.FSM
{
    public class FSMParam
    {
        public string mParamName = string.Empty;
        public FSMParamType mParamType;
        private int mIntValue;
        private float mFloatValue;

        public FSMParam(string name)
        {
            mParamName = name;
        }

        public void SetBool(bool value)
        {
            mParamType = FSMParamType.Bool;
            // Setting a bool overwrites the int slot. A later GetInt on the same param logs a
            // mismatch but still returns 0 or 1.
            mIntValue = (value == true) ? 1 : 0;
        }

        public void SetInt(int value)
        {
            mParamType = FSMParamType.Int;
            mIntValue = value;
        }

        public void SetFloat(float value)
        {
            mParamType = FSMParamType.Float;
            mFloatValue = value;
        }

        public bool GetBool()
        {
            if (mParamType == FSMParamType.Bool) {
                // Only exactly 1 counts as true. Because the type must be Bool here, only SetBool
                // could have written the slot.
                return (mIntValue == 1) ? true : false;
            }

            DordatorLog.LogError(YKDebugLogPrefix.s_dordatorFSM, string.Format("Parameter type '{0}' does not match {1}", mParamName, FSMParamType.Bool));

            return false;
        }

        public int GetInt()
        {
            if (mParamType == FSMParamType.Int) {
                return mIntValue;
            }

            DordatorLog.LogError(YKDebugLogPrefix.s_dordatorFSM, string.Format("Parameter type '{0}' does not match {1}", mParamName, FSMParamType.Int));

            // On a mismatch this still returns the raw int slot rather than a default, for example
            // 1 after SetBool(true). GetFloat below behaves the same way with the float slot.
            return mIntValue;
        }

        private int GetIntValue()
        {
            return mIntValue;
        }

        private float GetFloatValue()
        {
            return mFloatValue;
        }

        public float GetFloat()
        {
            if (mParamType == FSMParamType.Float) {
                return mFloatValue;
            }

            DordatorLog.LogError(YKDebugLogPrefix.s_dordatorFSM, string.Format("Parameter type '{0}' does not match {1}", mParamName, FSMParamType.Float));

            return mFloatValue;
        }

        public bool CalculatePassExpression(FSMCondition fd)
        {
            bool calculatePass = false;
            // A param that was never set has type None, so every comparison on it fails here
            // instead of reading the zeroed slots.
            if (fd == null || FSMParamType.None == mParamType || FSMExpression.None == fd.mExrepssion) {
                DordatorLog.LogError(YKDebugLogPrefix.s_dordatorFSM, "CalculatePassExpression() FSMCondition is Null ParamType=" + mParamType);
                return calculatePass;
            }

            float curFVal = GetFloatValue();
            // Int and bool params both compare the int slot with fd.mIntValue, so a bool condition
            // must encode true as 1. After SetBool(true), Equal with mIntValue 1 passes, and
            // NotEqual with 0 also passes.
            float curIVal = GetIntValue();
            switch (fd.mExrepssion) {
                case FSMExpression.Equal:
                    if (mParamType == FSMParamType.Float) {
                        calculatePass = curFVal == fd.mFloatValue;
                    }
                    else {
                        calculatePass = curIVal == fd.mIntValue;
                    }

                    break;
                case FSMExpression.Greater:
                    if (mParamType == FSMParamType.Float) {
                        calculatePass = curFVal > fd.mFloatValue;
                    }
                    else {
                        calculatePass = curIVal > fd.mIntValue;
                    }

                    break;
                case FSMExpression.Less:
                    if (mParamType == FSMParamType.Float) {
                        calculatePass = curFVal < fd.mFloatValue;
                    }
                    else {
                        calculatePass = curIVal < fd.mIntValue;
                    }

                    break;
                case FSMExpression.NotEqual:
                    if (mParamType == FSMParamType.Float) {
                        calculatePass = curFVal != fd.mFloatValue;
                    }
                    else {
                        calculatePass = curIVal != fd.mIntValue;
                    }

                    break;
            }

            return calculatePass;
        }
    }
}
