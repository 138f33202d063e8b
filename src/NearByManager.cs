using UnityEngine;

/// <summary>
/// The nearby PvP match, played over the nearby link (NearByPlay), which hands it what the other
/// device sends. Instance is set only while the nearby PvP scene is loaded.
/// </summary>
public class NearByManager : MultiManagerBase
{
    public static NearByManager Instance;

    void Awake()
    {
        Instance = this;
    }

    protected override void Send(byte[] data)
    {
        NearByPlay.Instance.OnSendMessageToAll(true, data);
    }

    protected override void Leave()
    {
        NearByPlay.Instance.Leave();
        OnLeftRoom();
    }
}
