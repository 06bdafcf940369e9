/*
 * Wraps the shared VrApi as a service: Initialize, Uninitialize and IsTVApiInit forward to it.
 * InitServer queues initialization on the TVAPI thread pool. When the task completes, its handler
 * checks the system time and then registers an Update event action. The caller's finishCallBack
 * runs from that action, not directly inside the completion handler.
 */
using VRThreadPool;

namespace ValleTra
{
    public class TVApiService : VRService
    {
        private VrApi mVrApi;

        /// <summary>
        /// Private; instances come from Create, and each one holds the VrApi fetched here for all
        /// later calls.
        /// </summary>
        private TVApiService()
        {
            mVrApi = VrApi.GetVrApi();
        }

        public bool IsTVApiInit
        {
            get
            {
                return mVrApi.IsVrApiInit;
            }
        }

        public static TVApiService Create()
        {
            return new TVApiService();
        }

        public override int Initialize(object param)
        {
            return mVrApi.Initialize(param);
        }

        public override int Uninitialize()
        {
            DordatorLog.LogDebug("UNITY", "TVApiService.Uninitialize: Enter. mIsTVApiInit = " + IsTVApiInit);
            int retValue = mVrApi.Uninitialize();
            return retValue;
        }

        public void InitServer(VoidCallBack finishCallBack)
        {
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI,
                (param) =>  
                {
                    // The argument 3 is passed straight to VrApi.Initialize; its return value is
                    // dropped and the task reports 0 whatever happens.
                    Initialize(3);
                    return 0;
                },
                (handel, status, obj) => 
                {
                    CurrentTimeProvider.get().CheckSystemTime();
                    VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, (param) =>
                    {
                        if (finishCallBack != null)
                        {
                            finishCallBack();
                        }
                    }, null, false);
                },
                "Entry::Init");
        }
    }
}
