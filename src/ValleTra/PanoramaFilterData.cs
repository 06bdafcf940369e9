using System;
using System.Collections.Generic;

namespace ValleTra
{
    /// <summary>The panorama filter lists: card ids and device models.</summary>
    [Serializable]
    public class PanoramaFilterData
    {
        public List<int> cardFilter;
        public List<string> devicesFilter;
    }
}
