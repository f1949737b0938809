// Stand-in for the Photon Chat server: connections, channels, and messages delivered to each
// subscriber's queue. Shared by every player; the host posts on the public channel as another
// user with PostAsUser.
using System.Collections.Generic;

namespace Servers
{
    public class ChatMessage
    {
        public string Channel, Sender, Text;
    }

    public static class ChatServer
    {
        private static readonly Dictionary<int, Queue<ChatMessage>> _queues = new Dictionary<int, Queue<ChatMessage>>();
        private static readonly Dictionary<string, List<int>> _channels = new Dictionary<string, List<int>>();
        private static int _lastId;

        public static void Reset()
        {
            _queues.Clear();
            _channels.Clear();
            _lastId = 0;
        }

        /// <summary>A new connection; its id names its queue.</summary>
        public static int Connect()
        {
            _queues[++_lastId] = new Queue<ChatMessage>();
            return _lastId;
        }

        public static void Disconnect(int connection)
        {
            _queues.Remove(connection);
            foreach (List<int> subscribers in _channels.Values)
            {
                subscribers.Remove(connection);
            }
        }

        public static void Subscribe(int connection, string channel)
        {
            if (!_channels.TryGetValue(channel, out List<int> subscribers))
            {
                _channels[channel] = subscribers = new List<int>();
            }
            subscribers.Add(connection);
        }

        /// <summary>Delivers the message to every subscriber of the channel, the sender's own connection included.</summary>
        public static void Publish(string sender, string channel, string text)
        {
            if (_channels.TryGetValue(channel, out List<int> subscribers))
            {
                foreach (int connection in subscribers)
                {
                    _queues[connection].Enqueue(new ChatMessage { Channel = channel, Sender = sender, Text = text });
                }
            }
        }

        /// <summary>The host's post as another user, on the public channel the game subscribes.</summary>
        public static void PostAsUser(string sender, string text)
        {
            Publish(sender, "Public", text);
        }

        /// <summary>The next message for this connection, or null.</summary>
        public static ChatMessage Receive(int connection)
        {
            return _queues.TryGetValue(connection, out Queue<ChatMessage> queue) && queue.Count > 0 ? queue.Dequeue() : null;
        }
    }
}
