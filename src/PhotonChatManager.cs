using System;
using ExitGames.Client.Photon.Chat;
using UnityEngine;

public enum ChatStatus
{
    Connecting,
    Connected,
    Disconnected
}

/// <summary>
/// The player's connection to the chat: it subscribes the public channel once connected and reports
/// each status change and each message on that channel.
/// </summary>
public class PhotonChatManager : MonoBehaviour, IChatClientListener
{
    private const string PublicChannel = "Public";

    #region PUBLIC FIELDS

    public ChatStatus CurrentChatStatus = ChatStatus.Disconnected;

    public event Action<ChatStatus> ChatConnectionStatus;

    public event Action<string, string> MessageReceived;

    #endregion

    #region PRIVATE FIELDS

    private ChatClient _chatClient;

    #endregion

    #region MONOBEHAVIOUR METHODS

    void Update()
    {
        if (_chatClient != null)
        {
            _chatClient.Service();
        }
    }

    #endregion

    #region PUBLIC METHODS

    /// <summary>
    /// Connects as the player's name. The status is Connecting until the chat answers; only the
    /// answer raises ChatConnectionStatus.
    /// </summary>
    public void Connect()
    {
        _chatClient = new ChatClient(this);
        _chatClient.Connect(GameState.Instance.Player.Name);
        CurrentChatStatus = ChatStatus.Connecting;
    }

    public void DisconnectChat()
    {
        if (_chatClient != null)
        {
            _chatClient.Disconnect();
        }
    }

    #endregion

    private void SetStatus(ChatStatus status)
    {
        if (status == CurrentChatStatus)
        {
            return;
        }
        CurrentChatStatus = status;
        GameLogs.Log("Chat " + status, LogType.Normal);
        if (ChatConnectionStatus != null)
        {
            ChatConnectionStatus(status);
        }
    }

    #region CHAT CALLBACKS

    public void OnConnected()
    {
        _chatClient.Subscribe(new[] { PublicChannel });
        SetStatus(ChatStatus.Connected);
    }

    public void OnDisconnected()
    {
        SetStatus(ChatStatus.Disconnected);
    }

    public void OnGetMessages(string channelName, string[] senders, object[] messages)
    {
        if (channelName != PublicChannel)
        {
            return;
        }
        for (int i = 0; i < senders.Length; i++)
        {
            if (MessageReceived != null)
            {
                MessageReceived(senders[i], messages[i].ToString());
            }
        }
    }

    #endregion
}
