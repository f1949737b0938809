using System;
using UnityEngine;

/// <summary>
/// Watches the device's internet link and the Photon connection, raising an event on each change,
/// and finds a match: a random open room, else a new room of two. It follows PUN's callbacks.
/// </summary>
public class PhotonNetworkController : MonoBehaviour
{
    public enum InternetStatus
    {
        Available,
        Unavailable
    }

    #region PUBLIC FIELDS

    public InternetStatus _internetStatus;

    public ConnectionState _connectionState = ConnectionState.Disconnected;

    public event Action<InternetStatus> _internetStatusChangeEvent;

    public event Action<ConnectionState> _connectionStateChangeEvent;

    // The second player joined the room.
    public event Action _MatchPlayersUpdated;

    // The other player left the room.
    public event Action _MatchPlayersDisconnected;

    #endregion

    #region PRIVATE FIELDS

    private const string GameVersion = "1.2";

    private Action _joinedRoomCallback;

    private Action _leftRoomCallback;

    #endregion

    #region MONOBEHAVIOUR METHODS

    void Start()
    {
        CheckInternetConnectivity();
    }

    void Update()
    {
        // A cut link gives Unavailable, a restored one reconnects.
        if (IsInternetAvailable() != (_internetStatus == InternetStatus.Available))
        {
            CheckInternetConnectivity();
        }
    }

    #endregion

    #region PUBLIC METHODS

    public bool IsInternetAvailable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    /// <summary>Reads the device's link and connects to Photon when online and not yet connected.</summary>
    public void CheckInternetConnectivity()
    {
        InternetStatus status = IsInternetAvailable() ? InternetStatus.Available : InternetStatus.Unavailable;
        if (status != _internetStatus)
        {
            _internetStatus = status;
            GameLogs.Log("Internet " + status, LogType.Normal);
            if (_internetStatusChangeEvent != null)
            {
                _internetStatusChangeEvent(status);
            }
        }
        if (status == InternetStatus.Available && !PhotonNetwork.connected)
        {
            SetConnectionState(ConnectionState.Connecting);
            PhotonNetwork.ConnectToBestCloudServer(GameVersion);
        }
    }

    /// <summary>Joins a random open room, or creates a room of two when none is open; the callback runs on joining.</summary>
    public void JoinRandomRoom(Action callback)
    {
        _joinedRoomCallback = callback;
        PhotonNetwork.JoinRandomRoom();
    }

    public void LeaveRoom(Action callback)
    {
        _leftRoomCallback = callback;
        PhotonNetwork.LeaveRoom();
    }

    /// <summary>Clears the match events and the connection-state subscribers when a match is left.</summary>
    public void ResetEvents()
    {
        _MatchPlayersUpdated = null;
        _MatchPlayersDisconnected = null;
        _connectionStateChangeEvent = null;
    }

    #endregion

    private void SetConnectionState(ConnectionState state)
    {
        if (state == _connectionState)
        {
            return;
        }
        _connectionState = state;
        GameLogs.Log("Photon " + state, LogType.Normal);
        if (_connectionStateChangeEvent != null)
        {
            _connectionStateChangeEvent(state);
        }
    }

    #region PHOTON CALLBACKS

    void OnConnectedToMaster()
    {
        SetConnectionState(ConnectionState.Connected);
    }

    void OnDisconnectedFromPhoton()
    {
        SetConnectionState(ConnectionState.Disconnected);
    }

    void OnPhotonRandomJoinFailed()
    {
        GameLogs.Log("No open room: creating one", LogType.Normal);
        PhotonNetwork.CreateRoom(null, true, true, 2);
    }

    void OnJoinedRoom()
    {
        Action callback = _joinedRoomCallback;
        _joinedRoomCallback = null;
        if (callback != null)
        {
            callback();
        }
    }

    void OnLeftRoom()
    {
        Action callback = _leftRoomCallback;
        _leftRoomCallback = null;
        if (callback != null)
        {
            callback();
        }
    }

    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        GameLogs.Log("Player joined: " + player, LogType.Normal);
        if (_MatchPlayersUpdated != null)
        {
            _MatchPlayersUpdated();
        }
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        GameLogs.Log("Player left: " + player, LogType.Normal);
        if (_MatchPlayersDisconnected != null)
        {
            _MatchPlayersDisconnected();
        }
    }

    #endregion
}
