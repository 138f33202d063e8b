using UnityEngine;

/// <summary>
/// The online PvP match, played through the Play Games real-time room (Multiplay); MultiListener
/// hands it what the room delivers. Instance is set only while the online PvP scene is loaded.
/// </summary>
public class MultiManager : MultiManagerBase
{
    public static MultiManager Instance;

    /// <summary>Dragging onto this panel cancels the aim; it opens while aiming.</summary>
    public RectTransform m_cancelPanel;
    /// <summary>The emoticon buttons, hidden while aiming.</summary>
    public GameObject m_emoticonPanel;

    void Awake()
    {
        Instance = this;
    }

    protected override void Send(byte[] data)
    {
        Multiplay.Instance.OnSendMessageToAll(true, data);
    }

    protected override void Leave()
    {
        Multiplay.Instance.LeaveRoom();
    }
}
