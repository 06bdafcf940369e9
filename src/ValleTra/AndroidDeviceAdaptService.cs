/*
 * Supplies head-mount display parameters on Android. Initialize fills default field-of-view,
 * distance and lens-coefficient fields, loads locally stored adaptation data, runs an update, and
 * re-runs that update whenever the AppPause event fires. The getters read from mHeadadaptData
 * rather than the defaults, and the three distance-type values are scaled by 0.001 on the way out.
 */
using UnityEngine ;
namespace ValleTra
{
    public class
    AndroidDeviceAdaptService : DeviceAdaptService
    {
        private AndroidJavaClass
        mDeviceUtilClass ;
        public
        AndroidDeviceAdaptService ()
        {
        }

        public override void
        Initialize (object param)
        {
            DordatorLog . LogInfo ( YKDebugLogPrefix . s_androidDevice , "AndroidDeviceAdaptService: " + "Initialize" ) ;
            // These defaults fill the base-class fields; the getters below do not return them.
            mFovInner = 75 ;
            mFovOuter = 75 ;
            mFovUpper = 75 ;
            mFovLower = 75 ;
            mScreenDistance = 0.06f ;
            mOffset = 0 ;
            mSeparation = 0.045f ;
            mAlignment = 0 ;
            mCof1 = 0.25f ;
            mCof2 = 0.001f ;
            mBriefInfo = null ;
            // Loading comes before the update and before any getter, since the getters read
            // mHeadadaptData.
            LoadLocalHeadAdaptInfor () ;
            UpdateDeviceAdaptInfo () ;
            // Registered on every Initialize call, and each AppPause event re-runs
            // UpdateDeviceAdaptInfo.
            VRServiceManager . GetGameObjectService () . RegisterEventAction ( GameObjectService.EventType.AppPause , ( object obj ) =>
            {
                UpdateDeviceAdaptInfo () ;
            } , null , true ) ;
        }

        protected override void
        UpdateDeviceAdaptInfo ()
        {
            DordatorLog . LogInfo ( YKDebugLogPrefix . s_androidDevice , "AndroidDeviceAdaptService: " + "UpdateDeviceAdaptInfo" + " NeedUpdate:" + NeedUpdateDeviceAdapt ) ;
            // Only logs here; the update does no other work in this class.
            if ( NeedUpdateDeviceAdapt == true )
            {
                DordatorLog . LogInfo ( YKDebugLogPrefix . s_androidDevice , "AndroidDeviceAdaptService: " + "UpdateDeviceAdaptInfo" + " Done" ) ;
            }
        }

        public override int GetAlignment ()
        {
            return mHeadadaptData . alignment ;
        }

        public override float GetCof1 ()
        {
            return mHeadadaptData . k1 ;
        }

        public override float GetCof2 ()
        {
            return mHeadadaptData . k2 ;
        }

        public override float GetFovInner ()
        {
            return mHeadadaptData . andleIn ;
        }

        public override float GetFovLower ()
        {
            return mHeadadaptData . andleDown ;
        }

        public override float GetFovOuter ()
        {
            return mHeadadaptData . andleOut ;
        }

        public override float GetFovUpper ()
        {
            return mHeadadaptData . andleUp ;
        }

        public override float GetOffset ()
        {
            // Returns the stored value times 0.001, so 60 gives 0.06; GetScreenDistance and
            // GetSeparation scale the same way.
            return mHeadadaptData . offset * 0.001f ;
        }

        public override float GetScreenDistance ()
        {
            return mHeadadaptData . screenDistance * 0.001f ;
        }

        public override float GetSeparation ()
        {
            return mHeadadaptData . lensSpacing * 0.001f ;
        }
    }
}
