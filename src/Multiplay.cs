using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;

/// <summary>
/// The online transport: a Play Games real-time quick match for two. The room reports to a
/// MultiListener, which hands everything on to MultiManager. Instance is set only while the
/// online PvP scene is loaded.
/// </summary>
public class Multiplay : MonoBehaviour
{
    public static Multiplay Instance;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        RealTimeRoom.CreateQuickGame(1, 1, 0, new MultiListener());
    }

    public void OnSendMessageToAll(bool reliable, byte[] data)
    {
        RealTimeRoom.SendMessageToAll(reliable, data);
    }

    /// <summary>Tells the opponent it has won (this player died).</summary>
    public void OnSendWinMessageAll()
    {
        OnSendMessageToAll(true, MultiManagerBase.MakeMessage("GAMEOVER", "win"));
    }

    /// <summary>Tells the opponent it has lost.</summary>
    public void OnSendLoseMessageAll()
    {
        OnSendMessageToAll(true, MultiManagerBase.MakeMessage("GAMEOVER", "lose"));
    }

    public void LeaveRoom()
    {
        RealTimeRoom.LeaveRoom();
    }
}
