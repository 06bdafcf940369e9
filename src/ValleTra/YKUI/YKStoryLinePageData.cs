/*
 * Declares empty data types; the two page types add nothing to YkBasePageData.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace ValleTra.YKUI
{
    public class YKStoryLine1PageData : YkBasePageData
    {

    }

    public class YKStoryLine2PageData : YkBasePageData
    {

    }

    public class YKStoryLine2NodeData
    {

    }
}
