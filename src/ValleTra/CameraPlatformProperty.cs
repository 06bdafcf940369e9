/*
 * Describes a platform by name and PlatformType and answers feature questions from them. The
 * predicates group platform types into categories, and ContainFeatureChange checks a list of minor
 * feature changes that subclasses can supply.
 */
using UnityEngine;

namespace ValleTra
{
    public abstract class BaseVPlatformProperty
    {
        /// <summary>
        /// Values are set explicitly, so they stay stable if entries are reordered.
        /// </summary>
        public enum MinorFeatureChange
        {
            ForbitDownloadIcon = 0,
            ForbitSharing = 1,
            ForbitLocalVideo = 2,
            ForbitUFOSearchEntry = 3,
            AdjustTopNavBar = 4,
            SupportNormalBTController = 5,
            ForbitResetButton = 6,
            ForbitDefaultInput = 7
        }

        protected string mPlatformName;
        protected PlatformType mPlatformType;

        protected MinorFeatureChange[] mFeatureChanges;

        public BaseVPlatformProperty()
        {

        }

        public BaseVPlatformProperty(string PlatformName, PlatformType type)
        {
            mPlatformName = PlatformName;
            mPlatformType = type;
        }

        public string PlatformName
        {
            get
            {
                return mPlatformName;
            }
            set
            {
                mPlatformName = value;
            }
        }

        public PlatformType PlatformType
        {
            get
            {
                return mPlatformType;
            }
            set
            {
                mPlatformType = value;
            }
        }

        /// <summary>
        /// Creates an empty array on first read, so ContainFeatureChange returns false instead of
        /// meeting null when no subclass supplies a list.
        /// </summary>
        public virtual MinorFeatureChange[] FeatureChanges
        {
            get
            {
                if (mFeatureChanges == null)
                {
                    mFeatureChanges = new MinorFeatureChange[]{};
                }

                return mFeatureChanges;
            }
        }

        public bool ContainFeatureChange(MinorFeatureChange change)
        {
            for (int i = 0; i < FeatureChanges.Length; i++)
            {
                if (change == FeatureChanges[i])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Covers four Cardboard types, including TypeCBSpetialAllInOne.
        /// </summary>
        public bool CheckIfCardboardCategory()
        {
            return (mPlatformType == PlatformType.TypeCBAndroid) ||
            (mPlatformType == PlatformType.TypeCBiOS) || 
            (mPlatformType == PlatformType.TypeCBPlugin) || 
            (mPlatformType == PlatformType.TypeCBSpetialAllInOne);
        }

        public bool IsSkipGuideFlow()
        {
            return (mPlatformType == PlatformType.TypeGear || mPlatformType == PlatformType.TypeAllInOne || mPlatformType == PlatformType.TypeCBSpetialAllInOne);
        }

        /// <summary>
        /// The same group as CheckIfCardboardCategory but without TypeCBSpetialAllInOne, so that
        /// platform counts as Cardboard but has no 2D UI.
        /// </summary>
        public bool CheckIfHaveTwoDUI()
        {
            return (mPlatformType == PlatformType.TypeCBAndroid) ||
            (mPlatformType == PlatformType.TypeCBiOS) || 
            (mPlatformType == PlatformType.TypeCBPlugin);
        }

        /// <summary>
        /// Only the Cardboard iOS type skips updating.
        /// </summary>
        public bool IsSkipUpdate()
        {
            return (mPlatformType == PlatformType.TypeCBiOS);
        }

    }



    /// <summary>
    /// Adds nothing to the base class, so it has no feature changes.
    /// </summary>
    public class CommonPlatformProptery : BaseVPlatformProperty
    {
        public CommonPlatformProptery(string PlatformName, PlatformType type)
            : base(PlatformName, type)
        {

        }
    }

}
