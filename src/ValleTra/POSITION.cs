/*
 * Holds one process-wide mutable position value, initialised to String.Empty.
 */
using System;

namespace ValleTra
{
    class POSITION
    {
        public static string Previous_POSITION = String.Empty;
    }
}
