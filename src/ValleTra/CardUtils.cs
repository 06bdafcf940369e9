/*
 * Holds module numbers 200 to 206, a public list of 204 to 206, and a private array of all seven.
 */
using System.Collections.Generic;

namespace ValleTra
{
    class CardUtils
    {
        public static int Module200 = 200;
        public static int Module201 = 201;
        public static int Module202 = 202;
        public static int Module203 = 203;
        public static int Module204 = 204;
        public static int Module205 = 205;
        public static int Module206 = 206;

        /// <summary>
        /// Static initializers run in textual order, so the Module fields must stay declared above
        /// this list and the array, or those would read 0.
        /// </summary>
        public static List<int> mListPageModule = new List<int> {
                Module204,
                Module205,
                Module206            
            };

        private static int[] SupportedModules = {
            Module200,
            Module201,
            Module202,
            Module203,
            Module204,
            Module205,
            Module206
        };
    }
}
