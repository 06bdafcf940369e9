/*
 * Counts the app launches that still need a launch pingback and sends them one GET request at a
 * time. The singleton's constructor adds one to a count stored in PlayerPrefs. Each success
 * subtracts one and, while the count stays above zero, schedules the next send from an Update
 * event action; a failure, or reaching zero, writes the count back through SavePrefsOnMainThread.
 * The query string comes from a new AppLaunchStatisticEntity's properties.
 */
using ValleTra;
using Passport;
using UnityEngine;
using UnityEngine.Networking;


namespace ValleTra
{
    class AppLaunchStatisticWorker
    {
        /// <summary>
        /// Created by the static initializer, so the constructor's increment runs once per process,
        /// when the class is first used.
        /// </summary>
        private static readonly AppLaunchStatisticWorker mInstance = new AppLaunchStatisticWorker();

        private int mStatCountInQ = 0;

        const string httpAdress = "http://msg.statshub.example/v5/all/stp";
        const string httpsAdress = "https://msg.pingback.example/v5/all/stp";

        private string mPrefsKeyLaunchStatisticCountInQ = "LaunchStatisticCountInQ";

        public AppLaunchStatisticWorker(){


            if (PlayerPrefs.HasKey(mPrefsKeyLaunchStatisticCountInQ)){
                mStatCountInQ = PlayerPrefs.GetInt(mPrefsKeyLaunchStatisticCountInQ);
            }
            
            // The count includes this launch and is saved at once, so it survives if the app exits
            // before any request succeeds.
            mStatCountInQ++;
            ValleTra.DordatorLog.LogDebug(DordatorLog.MODULENAME, "AppLaunchStatisticWorker:: current launch `countInQ` " + mStatCountInQ);

            PlayerPrefs.SetInt(mPrefsKeyLaunchStatisticCountInQ, mStatCountInQ);
            PlayerPrefs.Save();
        }

        //Singleton
        public static AppLaunchStatisticWorker SharedInstance
        {
            get
            {
                return mInstance;
            }
        }

        /// <summary>
        /// The PlayerPrefs writes are deferred to an Update event action instead of running inside
        /// the coroutine.
        /// </summary>
        private void SavePrefsOnMainThread(){
                ValleTra.VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, (object param) => {
                    ValleTra.DordatorLog.LogDebug(DordatorLog.MODULENAME, "AppLaunchStatisticWorker:: save `countInQ` " + mStatCountInQ);
                    PlayerPrefs.SetInt(mPrefsKeyLaunchStatisticCountInQ, mStatCountInQ);
                    PlayerPrefs.Save();
                });    
        }

        public void SendAppLaunchPinkback(){

            ValleTra.VRServiceManager.GetGameObjectService().StartCoroutine(DoAppLaunchPingback());
            
        }

        System.Collections.IEnumerator DoAppLaunchPingback(){
            WWW www = new WWW(AppLaunchPingbackUrlIncludingParams(new AppLaunchStatisticEntity()));
            yield return www;
            // With a stored count of 3, the successes bring it to 2, 1 and then 0, sending three
            // requests in a chain; at 0 the count is saved.
            if(www.error == null){
                mStatCountInQ--;
                ValleTra.DordatorLog.LogDebug(DordatorLog.MODULENAME, "AppLaunchStatisticWorker:: SendLaunchPingback success, " + www.text + " , countInQ " + mStatCountInQ);
                if(mStatCountInQ > 0){
                    ValleTra.VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, (object param) => {
                        ValleTra.DordatorLog.LogDebug(DordatorLog.MODULENAME, "AppLaunchStatisticWorker:: Loop SendAppLaunchPinkback on Main");
                        SendAppLaunchPinkback();
                    });    
                
                }else{
                    SavePrefsOnMainThread();
                }

            }
            else{
                ValleTra.DordatorLog.LogError(DordatorLog.MODULENAME, "AppLaunchStatisticWorker:: SendLaunchPingback FAILED, " + www.error + " , CountInQ " + mStatCountInQ);
                SavePrefsOnMainThread();

            }
        }

        /// <summary>
        /// Appends each property as key=value, putting '?' before the first and '&amp;' before the
        /// rest, so two properties a and b give ?a=1&amp;b=2; only the values are URL-escaped.
        /// </summary>
        string AppLaunchPingbackUrlIncludingParams(StatisticEntity entity){
            var sb  = new System.Text.StringBuilder();
            sb.Append(httpsAdress); 

            var count = 0;
            foreach(var kv in entity.Properties){
                
                var escapedValue = UnityEngine.WWW.EscapeURL(kv.Value);
                
                if(count == 0){
                    sb.Append("?" + kv.Key + "=" + escapedValue);    
                }
                else{
                    sb.Append("&" + kv.Key + "=" + escapedValue);    
                }
                count ++;
            }
            return sb.ToString();
        }
        
    }    
}
