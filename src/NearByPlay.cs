using System.Text;
using Nearby;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The nearby transport: a link to one nearby device carrying each message as a BluetoothMessage.
/// It hands what arrives to NearByManager, as MultiListener does for the online room. Instance is
/// set only while the nearby PvP scene is loaded.
/// </summary>
public class NearByPlay : MonoBehaviour
{
    public static NearByPlay Instance;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        NearbyPeer.EndSession();
    }

    void Start()
    {
        NearbyPeer.StartSession(OnConnected, OnMessage);
    }

    public void OnSendMessageToAll(bool reliable, byte[] data)
    {
        BluetoothMessage msg = new BluetoothMessage();
        msg.kMessage = data;
        NearbyPeer.Send(BluetoothMessage.kMessageType, msg);
    }

    /// <summary>Tells the other player it has won (this player died).</summary>
    public void OnSendWinMessageAll()
    {
        OnSendMessageToAll(true, MultiManagerBase.MakeMessage("GAMEOVER", "win"));
    }

    /// <summary>Tells the other player it has lost.</summary>
    public void OnSendLoseMessageAll()
    {
        OnSendMessageToAll(true, MultiManagerBase.MakeMessage("GAMEOVER", "lose"));
    }

    public void Leave()
    {
        NearbyPeer.EndSession();
    }

    void OnConnected(bool success)
    {
        if (NearByManager.Instance != null)
            NearByManager.Instance.RoomConnected(success);
    }

    void OnMessage(short msgType, NetworkReader reader)
    {
        NearByManager manager = NearByManager.Instance;
        if (msgType != BluetoothMessage.kMessageType || manager == null)
            return;

        BluetoothMessage msg = new BluetoothMessage();
        msg.Deserialize(reader);
        JSONObject json = new JSONObject(Encoding.UTF8.GetString(msg.kMessage));
        string value = json["Value"].str;

        switch (json["MessageType"].str)
        {
            case "CONNECTED": manager.CONNECTED(value); break;
            case "PLAY": manager.PLAY(json["Value"]); break;
            case "GAMEOVER": manager.ShowGameOver(value == "win"); break;
            case "REMATCH": manager.REMATCH(value); break;
            case "OPDAMAGED": manager.OPDAMAGED(value); break;
            case "READY": manager.READY(json["OtherValue"], value); break;
            case "OPPROFILE": manager.OPPROFILE(json["OtherValue"], value); break;
            case "EMOTICON": manager.EMOTICON(value); break;
        }
    }
}
