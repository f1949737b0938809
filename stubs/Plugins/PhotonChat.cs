// Stand-in for the Photon Chat client (ExitGames.Client.Photon.Chat): talks to the chat server stand-in
// (Servers.ChatServer); Service(), called each frame, completes the connection and delivers messages.
using Servers;
using UnityEngine;

namespace ExitGames.Client.Photon.Chat
{
    public interface IChatClientListener
    {
        void OnConnected();

        void OnDisconnected();

        void OnGetMessages(string channelName, string[] senders, object[] messages);
    }

    public class ChatClient
    {
        private readonly IChatClientListener _listener;
        private string _userId;
        private int _connection, _connectFrame;

        public ChatClient(IChatClientListener listener)
        {
            _listener = listener;
        }

        /// <summary>Connects as this user; OnConnected follows in a Service() call of a later frame.</summary>
        public bool Connect(string userId)
        {
            _userId = userId;
            _connection = 0;
            _connectFrame = Time.frameCount;
            return true;
        }

        public void Service()
        {
            if (_userId == null)
            {
                return;
            }
            // Lost reachability disconnects at once here and calls OnDisconnected within Service;
            // the Photon Chat client has no such check and notices a lost link through a timeout.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Disconnect();
            }
            else if (_connection == 0 && Time.frameCount > _connectFrame)
            {
                _connection = ChatServer.Connect();
                _listener.OnConnected();
            }
            ChatMessage message;
            while ((message = ChatServer.Receive(_connection)) != null)
            {
                _listener.OnGetMessages(message.Channel, new[] { message.Sender }, new object[] { message.Text });
            }
        }

        public void Subscribe(string[] channels)
        {
            foreach (string channel in channels)
            {
                ChatServer.Subscribe(_connection, channel);
            }
        }

        public void Disconnect()
        {
            ChatServer.Disconnect(_connection);
            _userId = null;
            _connection = 0;
            _listener.OnDisconnected();
        }
    }
}
