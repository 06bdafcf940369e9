/*
 * Plain data classes marked Serializable so that serializers can store and load them. A ModuleList
 * holds WidgetModule entries, and each entry pairs a name with a BaseWidgetModule settings object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValleTra.YKUI
{
    [Serializable]
    public class BaseWidgetModule
    {
        public ImageUtils.ImageType[] mImageType;
        public ModuleType mModuleType;
        public int mItemNum;
        public string mabName;
        public string massetName;
        public bool mShowMore;
        public bool mShowTopic;
        public string RseatValue;
        /// <summary>
        /// These three flags start false on a newly constructed object.
        /// </summary>
        public bool mQpid = false;
        public bool mUseBigPi = false;
        public bool mUseTvPiC = false;
    }

    [Serializable]
    public class WidgetModule
    {
        public BaseWidgetModule baseWidgetModule;
        public string name;
    }

    [Serializable]
    public class ModuleList
    {
        public List<WidgetModule> mWidgetModule;
    }
}
