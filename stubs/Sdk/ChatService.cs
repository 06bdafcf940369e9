// Stand-in for the live chat SDK's Java service (ChatService, which AndroidLiveChatService reaches through the Java bridge): a room connects at once and reports its close when left; a message goes to the chat server (the server stand-in's /chat/send), and once it takes it, comes back to the room's members in the chat message format.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using UnityEngine;

namespace JavaSide
{
    public class ChatService
    {
        /// <summary>The chat server's send path.</summary>
        const string SendPath = "/chat/send";
        /// <summary>The chat message type (the program's LiveChatMessageType.ChatMsg).</summary>
        const int ChatMsg = 51;
        /// <summary>The code the chat server answers a message it takes with.</summary>
        const string Accepted = "A00000";

        static ChatService s_service;
        static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };
        static long s_lastMsgId;

        AndroidJavaProxy m_connectListener;
        AndroidJavaProxy m_messageListener;
        int m_type;
        string m_authCookie, m_uid, m_nickName, m_avatar, m_deviceId;
        string m_roomId;

        public static ChatService getInstance()
        {
            if (s_service == null)
                s_service = new ChatService();
            return s_service;
        }

        /// <summary>The app's keys and version: nothing here checks them.</summary>
        public static void SetEnv(string env)
        {
        }

        public void setConnectListener(AndroidJavaProxy listener)
        {
            m_connectListener = listener;
        }

        public void setMessageListener(AndroidJavaProxy listener)
        {
            m_messageListener = listener;
        }

        /// <summary>Who chats: a signed-in user by cookie and uid, a guest by device id.</summary>
        public void init(int type, string authCookie, string uid, string nickName, string avatar, string deviceId)
        {
            m_type = type;
            m_authCookie = authCookie;
            m_uid = uid;
            m_nickName = nickName;
            m_avatar = avatar;
            m_deviceId = deviceId;
        }

        public void connect(string roomId)
        {
            m_roomId = roomId;
            m_connectListener?.Invoke("onConnected", new object[0]);
        }

        /// <summary>Leaving a room reports it closed (the program drops its callbacks first).</summary>
        public void disconnect()
        {
            if (m_roomId == null)
                return;
            m_roomId = null;
            m_connectListener?.Invoke("onRoomClosed", new object[0]);
        }

        public void release()
        {
            m_connectListener = null;
            m_messageListener = null;
        }

        /// <summary>
        /// Sends the message to the chat server and reports the send; a message it takes goes to the room's
        /// members, the sender (the one member here) included. The Java side answers on the caller's thread.
        /// </summary>
        public void sendMessage(string message, string msgExt)
        {
            string roomId = m_roomId;
            string code = string.Empty, error;
            try
            {
                string server = Environment.GetEnvironmentVariable("STANDIN_SERVER_URL");
                if (roomId == null)
                    error = "not connected";
                else if (string.IsNullOrEmpty(server))
                    error = "network error";
                else
                {
                    var form = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        ["room_id"] = roomId, ["content"] = message, ["msg_ext"] = msgExt, ["type"] = m_type.ToString(),
                        ["auth_cookie"] = m_authCookie, ["uid"] = m_uid, ["nick_name"] = m_nickName, ["avatar"] = m_avatar, ["device_id"] = m_deviceId,
                    });
                    HttpResponseMessage response = s_client.PostAsync(server.TrimEnd('/') + SendPath, form).GetAwaiter().GetResult();
                    string body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode)
                    {
                        code = ((int)response.StatusCode).ToString();
                        error = response.ReasonPhrase;
                    }
                    else
                    {
                        JsonElement answer = JsonDocument.Parse(body).RootElement;
                        code = answer.GetProperty("code").GetString();
                        error = answer.TryGetProperty("msg", out JsonElement msg) ? msg.GetString() : string.Empty;
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            m_messageListener?.Invoke("onSend", new object[] { code == Accepted, code, error });
            if (code == Accepted && roomId == m_roomId)
                m_messageListener?.Invoke("onReceive", new object[] { RoomMessage(roomId, message, msgExt) });
        }

        /// <summary>The message as the room gets it (short keys); a guest's uid is 0.</summary>
        string RoomMessage(string roomId, string content, string msgExt)
        {
            long.TryParse(m_uid, out long uid);
            return JsonSerializer.Serialize(new Dictionary<string, object>
            {
                ["t"] = ChatMsg, ["id"] = Interlocked.Increment(ref s_lastMsgId), ["r"] = long.Parse(roomId), ["st"] = 0,
                ["ts"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["u"] = uid, ["ct"] = content, ["nk"] = m_nickName, ["ex"] = msgExt,
            });
        }
    }
}
