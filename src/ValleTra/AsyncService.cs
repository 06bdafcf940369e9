/*
 * Declares the callback contract for service tasks and a base class that moves status callbacks
 * onto the Update event. OnTaskStatusChanged packs the status code and parameter into a
 * KeyValuePair and registers an Update action with it. That action unpacks the pair and calls the
 * subclass handler.
 */
using System.Collections.Generic;

namespace ValleTra
{
    public class AsyncService
    {

        public interface AsyncTaskCB
        {
            /**
			 * 当Service任务执行时状态改变时的回调接口
			 * 
			 * @param  status      状态码
			 * @param param        状态码对应的参数
			 */
            void OnTaskStatusChanged(int status, object param);
        }

        public abstract class MainThreadAsyncTaskCB : AsyncTaskCB
        {

            protected abstract void OnTaskStatusChangedInMainThread(int status, object param);

            public void OnTaskStatusChanged(int status, object param)
            {
                VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, OnTaskStatusChangedAction, new KeyValuePair<int, object>(status, param), false);
            }

            private void OnTaskStatusChangedAction(object param)
            {
                KeyValuePair<int, object> pair = (KeyValuePair<int, object>)param;
                OnTaskStatusChangedInMainThread(pair.Key, pair.Value);
            }
        }
    }
}
