// Stand-in for the Photon Cloud relay (the game server PUN clients talk to): players, rooms of two,
// the room's level and the relay of events between the players of a room. Shared by every player.
using System.Collections.Generic;
using System.Linq;

namespace Servers
{
    public enum RelayEvent
    {
        Connected,
        JoinFailed,
        Joined,
        PlayerJoined,
        PlayerLeft,
        LeftRoom,
        Level,
        Rpc,
        Instantiate,
        Owner,
        OwnershipRequest
    }

    /// <summary>One message in a player's queue. Number is the level or the view's owner.</summary>
    public class RelayMessage
    {
        public RelayEvent Kind;
        public RelayPlayer Sender;
        public int View, Number;
        public string Name;
        public object[] Args;
    }

    public class RelayPlayer
    {
        public int Id;
        public string Name;
        public RelayRoom Room;
        public readonly Dictionary<string, object> Properties = new Dictionary<string, object>();
        public readonly Queue<RelayMessage> Queue = new Queue<RelayMessage>();
    }

    public class RelayRoom
    {
        public string Name;
        public bool Open, Visible;
        public int MaxPlayers, Level = -1;
        public readonly List<RelayPlayer> Players = new List<RelayPlayer>();
        public readonly Dictionary<string, object> Properties = new Dictionary<string, object>();

        /// <summary>The first player in the room; the next one when the master leaves.</summary>
        public RelayPlayer Master
        {
            get { return Players.FirstOrDefault(); }
        }
    }

    public static class PhotonRelay
    {
        private static readonly Dictionary<int, RelayPlayer> _players = new Dictionary<int, RelayPlayer>();
        private static readonly List<RelayRoom> _rooms = new List<RelayRoom>();
        private static int _lastId;

        public static void Reset()
        {
            _players.Clear();
            _rooms.Clear();
            _lastId = 0;
        }

        /// <summary>A new player with the next id; it is told Connected through its queue.</summary>
        public static RelayPlayer Connect(string name)
        {
            RelayPlayer player = new RelayPlayer { Id = ++_lastId, Name = name };
            _players[player.Id] = player;
            player.Queue.Enqueue(new RelayMessage { Kind = RelayEvent.Connected });
            return player;
        }

        /// <summary>A round trip that does nothing: the client times it.</summary>
        public static void Ping()
        {
        }

        public static void JoinRandomRoom(RelayPlayer player)
        {
            RelayRoom room = _rooms.FirstOrDefault(r => r.Open && r.Visible && r.Players.Count < r.MaxPlayers);
            if (room == null)
            {
                player.Queue.Enqueue(new RelayMessage { Kind = RelayEvent.JoinFailed });
                return;
            }
            Join(player, room);
        }

        public static void CreateRoom(RelayPlayer player, string name, bool visible, bool open, int maxPlayers)
        {
            RelayRoom room = new RelayRoom { Name = name ?? "Room" + player.Id, Visible = visible, Open = open, MaxPlayers = maxPlayers };
            _rooms.Add(room);
            Join(player, room);
        }

        private static void Join(RelayPlayer player, RelayRoom room)
        {
            ToRoom(player, false, new RelayMessage { Kind = RelayEvent.PlayerJoined }, room);
            room.Players.Add(player);
            player.Room = room;
            player.Queue.Enqueue(new RelayMessage { Kind = RelayEvent.Joined });
            if (room.Level >= 0)
            {
                player.Queue.Enqueue(new RelayMessage { Kind = RelayEvent.Level, Number = room.Level });
            }
        }

        public static void LeaveRoom(RelayPlayer player)
        {
            Leave(player);
            player.Queue.Enqueue(new RelayMessage { Kind = RelayEvent.LeftRoom });
        }

        private static void Leave(RelayPlayer player)
        {
            RelayRoom room = player.Room;
            if (room == null)
            {
                return;
            }
            room.Players.Remove(player);
            player.Room = null;
            ToRoom(player, false, new RelayMessage { Kind = RelayEvent.PlayerLeft }, room);
            if (room.Players.Count == 0)
            {
                _rooms.Remove(room);
            }
        }

        /// <summary>Leaves the room (the others are told PlayerLeft) and drops what was queued.</summary>
        public static void Disconnect(RelayPlayer player)
        {
            Leave(player);
            player.Queue.Clear();
        }

        /// <summary>The master sets the room's level: the others load it now, later joiners on joining.</summary>
        public static void SetLevel(RelayPlayer master, int level)
        {
            master.Room.Level = level;
            ToRoom(master, false, new RelayMessage { Kind = RelayEvent.Level, Number = level });
        }

        /// <summary>Relays a message to the others in the sender's room, or to everyone including the sender.</summary>
        public static void ToRoom(RelayPlayer sender, bool includeSender, RelayMessage message, RelayRoom room = null)
        {
            message.Sender = sender;
            foreach (RelayPlayer player in (room ?? sender.Room).Players.ToList())
            {
                if (includeSender || player != sender)
                {
                    player.Queue.Enqueue(message);
                }
            }
        }

        public static void ToPlayer(RelayPlayer sender, int id, RelayMessage message)
        {
            message.Sender = sender;
            _players[id].Queue.Enqueue(message);
        }
    }
}
