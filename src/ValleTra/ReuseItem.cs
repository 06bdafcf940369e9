using UnityEngine;

namespace ValleTra
{
    /// <summary>
    /// Carries the data index a carousel cell shows, assigned and shifted by ReuseCompontent.
    /// </summary>
    public class ReuseItem : MonoBehaviour
    {
        //Cell索引值，重复利用该索引值
        public int index;
    }
}
