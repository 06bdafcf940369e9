/*
 * Exit pingback: SetOs and SetTm store os and tm in the data JSON, Send reports them under the
 * method name exit, and Obtain always returns a new instance.
 */
using UnityEngine;

namespace Pingback
{
    public class ExitPinback : BasePinback<ExitPinback>
    {
        public ExitPinback()
        {
        }

        public static ExitPinback Obtain()
        {
            return new ExitPinback();
        }

        public ExitPinback SetOs(string os)
        {
            AddData("os", os);
            return this;
        }

        public ExitPinback SetTm(string tm)
        {
            AddData("tm", tm);
            return this;
        }

        protected override string MethodName()
        {
            return "exit";
        }
    }
}
