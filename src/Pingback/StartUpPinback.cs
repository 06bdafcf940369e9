/*
 * Startup pingback: SetOs, SetRe and SetTm store os, re and tm in the data JSON, and Send reports
 * them under the method name startUp.
 */
using System;
using UnityEngine;

namespace Pingback
{
    public class StartUpPinback : BasePinback<StartUpPinback>
    {
        public StartUpPinback()
        {
        }

        /// <summary>
        /// Builds a new instance on each call, so each event starts with empty data and config.
        /// </summary>
        public static StartUpPinback Obtain()
        {
            return new StartUpPinback();
        }

        public StartUpPinback SetOs(string os)
        {
            AddData("os", os);
            return this;
        }

        public StartUpPinback SetRe(string re)
        {
            AddData("re", re);
            return this;
        }

        public StartUpPinback SetTm(string tm)
        {
            AddData("tm", tm);
            return this;
        }

        protected override String MethodName()
        {
            return "startUp";
        }
    }
}
