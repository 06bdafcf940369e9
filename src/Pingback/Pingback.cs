/*
 * Holds the one shared Pingback instance; BasePinback.Send passes each event's method name and
 * arguments to its CallStatic.
 */
using System;
using UnityEngine;

namespace Pingback
{
    public class Pingback
    {
        public static readonly Pingback Instance = new Pingback();

        private readonly AndroidJavaClass _pingback;

        private Pingback()
        {
        }

        public void CallStatic(string method, params System.Object[] args)
        {
        }
    }
}
