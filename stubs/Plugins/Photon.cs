// Stand-in for Photon Unity Networking (PUN): the client that talks to the relay stand-in (Servers.PhotonRelay).
// Callbacks are sent by name to every active MonoBehaviour; queued messages are handled once a frame by PhotonHandler.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Servers;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Object = UnityEngine.Object;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }
    }
}

public enum PhotonTargets
{
    All,
    Others,
    AllBuffered,
    AllViaServer
}

public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected
}

public enum CloudRegionCode
{
    eu,
    us,
    asia,
    none
}

public static class PhotonExtensions
{
    public static PhotonView GetPhotonView(this GameObject go)
    {
        return go.GetComponent<PhotonView>();
    }
}

public static class PhotonNetwork
{
    internal static RelayPlayer _self;
    private static RelayRoom _room;
    private static bool _connected, _ready;
    private static string _playerName = "";
    private static int _lastViewId, _levelFrame;
    private static PhotonHandler _handler;

    public static bool connected
    {
        get { return _connected; }
    }

    public static bool connectedAndReady
    {
        get { return _ready; }
    }

    public static bool inRoom
    {
        get { return _room != null; }
    }

    public static Room room
    {
        // Each read wraps the relay room in a new Room, so two reads never return the same
        // reference, whereas PUN returns its one current room object.
        get { return inRoom ? new Room(_room) : null; }
    }

    public static PhotonPlayer player
    {
        get { return new PhotonPlayer(_self); }
    }

    public static bool isMasterClient
    {
        get { return inRoom && _room.Master == _self; }
    }

    public static PhotonPlayer[] otherPlayers
    {
        get { return inRoom ? _room.Players.Where(p => p != _self).Select(p => new PhotonPlayer(p)).ToArray() : new PhotonPlayer[0]; }
    }

    public static string playerName
    {
        get { return _playerName; }
        set
        {
            _playerName = value;
            if (_self != null)
            {
                _self.Name = value;
            }
        }
    }

    /// <summary>The measured round trip to the relay in whole milliseconds, at least 1.</summary>
    public static int GetPing()
    {
        // This times one synchronous call to the relay, whereas PUN returns the last round-trip
        // time its peer measured, without making a new call.
        System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
        PhotonRelay.Ping();
        return Math.Max(1, (int)watch.ElapsedMilliseconds);
    }

    /// <summary>There is one relay, so it is the best region; OnConnectedToMaster follows in a later frame.</summary>
    public static bool ConnectToBestCloudServer(string gameVersion)
    {
        if (PhotonHandler.BestRegionCodeInPreferences == CloudRegionCode.none)
        {
            PhotonHandler.BestRegionCodeInPreferences = CloudRegionCode.eu;
        }
        _self = PhotonRelay.Connect(_playerName);
        _connected = true;
        if (_handler == null)
        {
            _handler = new GameObject("PhotonMono").AddComponent<PhotonHandler>();
            Object.DontDestroyOnLoad(_handler);
        }
        return true;
    }

    public static void Disconnect()
    {
        if (!_connected)
        {
            return;
        }
        PhotonRelay.Disconnect(_self);
        _connected = _ready = false;
        _room = null;
        // The callback is sent before Disconnect returns, whereas in PUN it arrives later, while
        // the client is being serviced.
        SendMonoMessage("OnDisconnectedFromPhoton");
    }

    /// <summary>With the link cut nothing reaches the relay: the client disconnects, as Service does.</summary>
    internal static bool Reachable()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Disconnect();
            return false;
        }
        return true;
    }

    public static void JoinRandomRoom()
    {
        if (Reachable())
        {
            PhotonRelay.JoinRandomRoom(_self);
        }
    }

    public static void CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers)
    {
        if (Reachable())
        {
            PhotonRelay.CreateRoom(_self, roomName, isVisible, isOpen, maxPlayers);
        }
    }

    public static void LeaveRoom()
    {
        if (Reachable())
        {
            PhotonRelay.LeaveRoom(_self);
        }
    }

    /// <summary>The master sets the room's level, so the others load it too.</summary>
    public static void LoadLevel(int level)
    {
        if (isMasterClient && Reachable())
        {
            PhotonRelay.SetLevel(_self, level);
        }
        LoadLevelHere(level);
    }

    public static void SetPlayerCustomProperties(Hashtable customProperties)
    {
        Merge(_self.Properties, customProperties);
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        // Position, rotation and group are ignored, and the object is created even outside a room,
        // whereas PUN places it at the given position and rotation and returns null when not in a
        // room.
        return Spawn(prefabName, _self.Id * 1000 + ++_lastViewId, _self.Id);
    }

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        // Any client can do this here and data is dropped, whereas PUN lets only the master client
        // do it, gives others null, and passes data to the new object.
        return Spawn(prefabName, _self.Id * 1000 + ++_lastViewId, 0);
    }

    private static GameObject Spawn(string prefabName, int viewId, int owner)
    {
        if (inRoom && Reachable())
        {
            PhotonRelay.ToRoom(_self, false, new RelayMessage { Kind = RelayEvent.Instantiate, Name = prefabName, View = viewId, Number = owner });
        }
        return Create(prefabName, viewId, owner);
    }

    private static GameObject Create(string prefabName, int viewId, int owner)
    {
        GameObject go = (GameObject)Object.Instantiate(Resources.Load(prefabName));
        PhotonView view = go.GetPhotonView() ?? go.AddComponent<PhotonView>();
        view.viewID = viewId;
        view.ownerId = owner;
        return go;
    }

    private static void LoadLevelHere(int level)
    {
        _levelFrame = Time.frameCount;
        Application.LoadLevel(level);
    }

    /// <summary>Null clears the properties; otherwise the given keys are set.</summary>
    internal static void Merge(Dictionary<string, object> target, Hashtable properties)
    {
        if (properties == null)
        {
            target.Clear();
            return;
        }
        foreach (KeyValuePair<object, object> pair in properties)
        {
            // A null value is stored as is, whereas PUN removes a custom property whose new value
            // is null.
            target[pair.Key.ToString()] = pair.Value;
        }
    }

    internal static void SendMonoMessage(string method, object value = null)
    {
        foreach (GameObject go in Object.FindObjectsOfType(typeof(GameObject)))
        {
            go.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>Handles the queued messages in order; a level load stops it until the level is built.</summary>
    internal static void Service()
    {
        if (_connected && Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Only OnDisconnectedFromPhoton follows here, whereas PUN also sends OnConnectionFail
            // with the cause.
            Disconnect();
        }
        while (_connected && Time.frameCount > _levelFrame && _self.Queue.Count > 0)
        {
            Handle(_self.Queue.Dequeue());
        }
    }

    private static void Handle(RelayMessage message)
    {
        PhotonView view = PhotonView.Find(message.View);
        switch (message.Kind)
        {
            case RelayEvent.Connected:
                _ready = true;
                SendMonoMessage("OnConnectedToMaster");
                break;
            case RelayEvent.JoinFailed:
                SendMonoMessage("OnPhotonRandomJoinFailed");
                break;
            case RelayEvent.Joined:
                _room = _self.Room;
                SendMonoMessage("OnJoinedRoom");
                break;
            case RelayEvent.PlayerJoined:
                SendMonoMessage("OnPhotonPlayerConnected", new PhotonPlayer(message.Sender));
                break;
            case RelayEvent.PlayerLeft:
                SendMonoMessage("OnPhotonPlayerDisconnected", new PhotonPlayer(message.Sender));
                break;
            case RelayEvent.LeftRoom:
                _room = null;
                SendMonoMessage("OnLeftRoom");
                break;
            case RelayEvent.Level:
                LoadLevelHere(message.Number);
                break;
            case RelayEvent.Rpc:
                view.Execute(message.Name, message.Args);
                break;
            case RelayEvent.Instantiate:
                Create(message.Name, message.View, message.Number);
                break;
            case RelayEvent.Owner:
                view.ownerId = message.Number;
                break;
            case RelayEvent.OwnershipRequest:
                SendMonoMessage("OnOwnershipRequest", new object[] { view, new PhotonPlayer(message.Sender) });
                break;
        }
    }
}

/// <summary>PUN's own object: it handles the relay's messages once a frame and is kept across level loads.</summary>
public class PhotonHandler : UnityEngine.MonoBehaviour
{
    public static CloudRegionCode BestRegionCodeInPreferences = CloudRegionCode.none;

    void Update()
    {
        PhotonNetwork.Service();
    }
}

public class PhotonPlayer
{
    private readonly RelayPlayer _player;

    internal PhotonPlayer(RelayPlayer player)
    {
        _player = player;
    }

    public int ID
    {
        get { return _player.Id; }
    }

    public string name
    {
        get { return _player.Name; }
    }

    public bool isMasterClient
    {
        get { return _player.Room != null && _player.Room.Master == _player; }
    }

    public void SetCustomProperties(Hashtable properties)
    {
        PhotonNetwork.Merge(_player.Properties, properties);
    }

    public override string ToString()
    {
        return "#" + ID + " '" + name + "'";
    }
}

public class Room
{
    private readonly RelayRoom _room;

    internal Room(RelayRoom room)
    {
        _room = room;
    }

    public int playerCount
    {
        get { return _room.Players.Count; }
    }

    public bool open
    {
        get { return _room.Open; }
        set { _room.Open = value; }
    }

    public bool visible
    {
        get { return _room.Visible; }
        set { _room.Visible = value; }
    }

    public void SetCustomProperties(Hashtable properties)
    {
        PhotonNetwork.Merge(_room.Properties, properties);
    }
}

/// <summary>A networked object: scene views take their id from the level, instantiated ones from PhotonNetwork.</summary>
public class PhotonView : UnityEngine.MonoBehaviour
{
    public int viewID;
    public int ownerId;

    public static PhotonView Find(int viewID)
    {
        return Object.FindObjectsOfType(typeof(PhotonView)).Cast<PhotonView>().FirstOrDefault(v => v.viewID == viewID);
    }

    /// <summary>All and AllBuffered run here at once and on the others through the relay; AllViaServer runs everywhere through it.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.All || target == PhotonTargets.AllBuffered)
        {
            Execute(methodName, parameters);
        }
        if (PhotonNetwork.inRoom && PhotonNetwork.Reachable())
        {
            PhotonRelay.ToRoom(PhotonNetwork._self, target == PhotonTargets.AllViaServer,
                new RelayMessage { Kind = RelayEvent.Rpc, View = viewID, Name = methodName, Args = parameters });
        }
    }

    /// <summary>Calls the [RPC] method of that name on each behaviour of this view's object.</summary>
    internal void Execute(string methodName, object[] parameters)
    {
        foreach (UnityEngine.MonoBehaviour behaviour in Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
        {
            MethodInfo method = behaviour.gameObject == gameObject
                ? behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                : null;
            if (method != null && method.IsDefined(typeof(UnityEngine.RPC), true))
            {
                try
                {
                    method.Invoke(behaviour, parameters);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }
    }

    /// <summary>The owner (the master for a scene object) is asked through OnOwnershipRequest.</summary>
    public void RequestOwnership()
    {
        if (PhotonNetwork.Reachable())
        {
            PhotonRelay.ToPlayer(PhotonNetwork._self, ownerId != 0 ? ownerId : PhotonNetwork._self.Room.Master.Id,
                new RelayMessage { Kind = RelayEvent.OwnershipRequest, View = viewID });
        }
    }

    public void TransferOwnership(int newOwnerId)
    {
        ownerId = newOwnerId;
        if (PhotonNetwork.Reachable())
        {
            PhotonRelay.ToRoom(PhotonNetwork._self, false, new RelayMessage { Kind = RelayEvent.Owner, View = viewID, Number = newOwnerId });
        }
    }
}
