/*
 * Fetches head-manufacturer information on the TVAPI thread pool and reports it through an
 * IRequestCallback. PrepareHeadManufacturers queues QueryHeadManufacturersInfoProto with a new
 * request object. That task runs the request and pairs its result code with the response in an
 * EppyTuple, which the completion lambda unpacks to pick OnSuccess, OnNetworkError or OnFailed.
 */
using ValleTra;
using static ValleTra.LoginService;
using Newtonsoft.Json;
using Eppy;

namespace DORDATOR.CB
{
    public class CBUser
    {
        public CBUser()
        {

        }
      
        private void LOG(string str)
        {
            DordatorLog.LogInfo("InteractiveUser", str);
        }

        private void LOGE(string str)
        {
            DordatorLog.LogError("InteractiveUser", str, false);
        }

        public void PrepareHeadManufacturers(IRequestCallback callback)
        {
            LOG("PrepareTaskList");
            var onSuccCB = new System.Action<VRThreadPool.ClientHandle, VRThreadPool.TaskStatus, System.Object>(
            (VRThreadPool.ClientHandle handle, VRThreadPool.TaskStatus status, System.Object threadReturn) =>
            {
                // With a null callback the query still runs on the pool, but its result is
                // dropped.
                if (callback != null)
                {
                    EppyTuple<int, System.Object> resultTuple = threadReturn as EppyTuple<int, System.Object>;
                    int result = resultTuple.Item1;
                    DordatorVideo.RequestHeadManufacturersInfoProto request = resultTuple.Item2 as DordatorVideo.RequestHeadManufacturersInfoProto;
                    // Result 0 hands request.data to OnSuccess, and 11 or 13 become
                    // OnNetworkError. Any other code, e.g. 7, goes to OnFailed as 7 with an empty
                    // message.
                    if (result == 0)
                    {
                        callback.OnSuccess(request.data);
                    }
                    else if (result == 11 || result == 13)
                    {
                        callback.OnNetworkError();
                    }
                    else
                    {
                        callback.OnFailed(result, string.Empty);
                    }
                }
            });
            DordatorVideo.RequestHeadManufacturers rpt = new DordatorVideo.RequestHeadManufacturers();
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, QueryHeadManufacturersInfoProto, onSuccCB, "LanlaRioUser.PrepareTaskList", rpt);
        }

        private System.Object QueryHeadManufacturersInfoProto(System.Object param)
        {
            DordatorVideo.RequestHeadManufacturers query = param as DordatorVideo.RequestHeadManufacturers;
            // The result code comes from Request, and Response is read only after it, so both
            // travel together in the tuple that onSuccCB unpacks.
            int result = query.Request();

            return new EppyTuple<int, System.Object>(result, query.Response());
        }
    }
}
