/*
 * Sends Unity log messages over TCP to a remote listener. init sets the endpoint, subscribes OnLog
 * to Application.logMessageReceived and connects. After that, each message is sent by its own
 * timer registered on ScriptManager's TimerMgr with a delay of 5000. mSelfLog stops this class's
 * own error reports from being sent on.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using ValleTra.YKUI;

namespace ValleTra{
    public class LogRecordUtil
    {
        private Socket mClientSocket;
        private static LogRecordUtil mIns;
        private bool mOpenFlag = true;
        private bool mSelfLog = false;
        private string IP = "10.1.42.111";
        private int PORT = 12345;

        public LogRecordUtil() {
        
        }

        /// <summary>
        /// Creates the shared instance on the first call.
        /// </summary>
        public static LogRecordUtil get(){
            if (mIns == null){
                mIns = new LogRecordUtil();
            }
            return mIns;
        }

        /// <summary>
        /// A port that fails int.Parse shows a toast, and init returns before subscribing or
        /// connecting. The handler is subscribed before Connect, so if the connection fails,
        /// messages are still queued and Send drops each one after logging an error.
        /// </summary>
        public void init(string ip, string port) {
            IP = ip;
            try
            {
                PORT = int.Parse(port);
            }
            catch (System.Exception ex)
            {
                var toast = new Toast(YKPageType.None);
                toast.Show("init error : " + ex.Message, false, ToastStyleEnum.Normal);
                return;
            }
            if (mOpenFlag)
            {
                Application.logMessageReceived += OnLog;
                mClientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                IPEndPoint endPoint = new IPEndPoint(IPAddress.Parse(IP), PORT);
                try
                {
                    mClientSocket.Connect(endPoint);
                }
                catch(System.Exception ex)
                {
                    Debug.LogError(ex.Message);
                    var toast = new Toast(YKPageType.None);
                    toast.Show("init error : " + ex.Message, false, ToastStyleEnum.Normal);
                }
            }
        }

        void OnLog(string message, string stacktrace, LogType type)
        {
            if (mSelfLog) return;
            // Each message gets its own timer. The lambda captures message, so each timer sends
            // the text it was created for.
            ScriptManager.GetInstance().TimerMgr.RegisterTimer(new TimerOut(() => { Send(message); }, 5000));
        }

        /// <summary>
        /// Messages go out as raw UTF-8 with no separator, so the stream does not mark where one
        /// ends. Poll with a zero timeout makes Send skip the message silently when the socket is
        /// not writable at that moment.
        /// </summary>
        void Send(string msg){
        
            if (mClientSocket == null || !mClientSocket.Connected) {
                LogSelfError("mClientSocket status error !!! = " + (mClientSocket == null? "null ": "disconnect"));
                return;
            }
            if (mClientSocket.Poll(0, SelectMode.SelectWrite)) {
                try {
                    mClientSocket.Send(Encoding.UTF8.GetBytes(msg));
                }
                catch (System.Exception ex) {
                    LogSelfError("mClientSocket send error !!! = " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Debug.LogError raises logMessageReceived, which calls OnLog. The flag makes OnLog
        /// return, so a send failure does not queue another send of its own error. The finally
        /// clears the flag even if logging throws.
        /// </summary>
        private void LogSelfError(string msg)
        {
            mSelfLog = true;
            try
            {
                Debug.LogError(msg);
            }
            finally
            {
                mSelfLog = false;
            }
        }
    }
}
