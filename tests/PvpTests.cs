using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using GooglePlayGames.BasicApi.Multiplayer;
using Nearby;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A PvP match (MultiScene), online through the Play Games room and nearby. The test plays the
/// opponent: it hands the opponent's messages to the transport as the room or link would and reads
/// what this side sent; it delivers the triggers of a ball hitting a player or the floor as the
/// physics engine would.
/// </summary>
public class PvpTests : GameTest
{
    bool m_online = true;

    static MultiManagerBase Manager => MultiManager.Instance != null ? MultiManager.Instance : (MultiManagerBase)NearByManager.Instance;
    static PlayerController Me => Manager.m_player;
    static PlayerController Op => Manager.m_opPlayer;

    List<string> Sent => m_online ? RealTimeRoom.Sent
        : Enumerable.Range(0, NearbyPeer.Sent.Count).Select(i => Encoding.UTF8.GetString(NearbyPeer.Read<BluetoothMessage>(i).kMessage)).ToList();
    string LastSent => Sent.Last();

    void Connect()
    {
        if (m_online) RealTimeRoom.Connect(true);
        else NearbyPeer.Connect(true);
    }

    /// <summary>A message from the opponent; value and other are JSON.</summary>
    void Deliver(string type, string value, string other = null)
    {
        string json = "{\"MessageType\":\"" + type + "\",\"Value\":" + value + (other != null ? ",\"OtherValue\":" + other : "") + "}";
        if (m_online) RealTimeRoom.Deliver(json);
        else NearbyPeer.Deliver(BluetoothMessage.kMessageType, new BluetoothMessage { kMessage = Encoding.UTF8.GetBytes(json) });
    }

    /// <summary>The handshake: the opponent's roll (0 lets this side open), profile and character with items.</summary>
    void StartMatch(int opRoll, string opItems)
    {
        Connect();
        Deliver("CONNECTED", "\"" + opRoll + "\"");
        Deliver("OPPROFILE", "\"\"", "{\"id\":\"rival\",\"flag\":\"KR\",\"head\":1,\"win\":3,\"lose\":1,\"rank\":0,\"percent\":0}");
        Deliver("READY", "\"\"", "{\"head\":1,\"body\":1,\"stick\":1,\"level\":2,\"posY\":\"0.1\"," + opItems + "}");
    }

    /// <summary>A drag and release on this side; returns the dots of the preview arc while dragging.</summary>
    static int Drag()
    {
        Engine.SetMouse(new Vector3(640, 360, 0), true);
        Engine.Frame();
        Engine.SetMouse(new Vector3(740, 460, 0), true);
        Engine.Frame();
        int dots = 0;
        for (int i = 0; i < Me.transform.childCount; i++)
            if (Me.transform.GetChild(i).name == "Shoot Line")
                dots += Me.transform.GetChild(i).childCount;
        Engine.SetMouse(new Vector3(740, 460, 0), false);
        Engine.Frame();
        return dots;
    }

    static MultiBall BallOf(PlayerController player)
    {
        for (int i = player.transform.childCount - 1; i >= 0; i--)
        {
            MultiBall ball = player.transform.GetChild(i).GetComponent<MultiBall>();
            if (ball != null)
                return ball;
        }
        return null;
    }

    /// <summary>The shooter's swing launches its ball; it hits target (if any), then lands on the floor.</summary>
    static void Fly(PlayerController shooter, PlayerController target)
    {
        Engine.RunSeconds(0.5f);
        MultiBall ball = BallOf(shooter);
        Assert.False(ball.GetComponent<Rigidbody>().isKinematic);
        if (target != null && target.m_collider.enabled)   // physics only hits an enabled collider
        {
            Engine.SendMessage(target.gameObject, "OnTriggerEnter", ball.GetComponent<Collider>());
            Engine.SendMessage(ball.gameObject, "OnTriggerEnter", target.m_collider);
        }
        Engine.SendMessage(ball.gameObject, "OnTriggerEnter", UnityEngine.Object.FindObjectsOfType<BoxCollider>().First(c => c.name == "Collider_bottom"));
        Engine.Frames(2);
    }

    static string Play(float health, string wind = "") =>
        "{\"x\":\"3\",\"y\":\"4\",\"z\":\"0\",\"h\":\"" + health + "\"" + wind + "}";

    /// <summary>The game's server answering the PvP rank, on this machine only.</summary>
    static HttpListener ServeRank(string answer)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        HttpListener http = new HttpListener();
        http.Prefixes.Add(url);
        http.Start();
        Task.Run(async () =>
        {
            HttpListenerContext context = await http.GetContextAsync();
            byte[] body = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath == "/pvp/rank" ? answer : "");
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        });
        Environment.SetEnvironmentVariable(WebManager.ServerUrlSetting, url);
        return http;
    }

    [Theory]
    [InlineData("{\"rank\":7,\"percent\":0}", 7)]
    [InlineData("<html><body>502 Bad Gateway</body></html>", 0)]   // no JSON: the rank fails, the match goes on
    [InlineData(null, 0)]   // no server: the rank fails as offline
    public void AnOnlineMatchFromThePvpButtonToAWinAndARematch(string answer, int rank)
    {
        MultiScene.Register(true);
        StartGame();
        HttpListener http = answer != null ? ServeRank(answer) : null;
        Environment.SetEnvironmentVariable("LC_ALL", "ko_KR.UTF-8");   // the device's locale
        try
        {
            MapController.Instance.OnGoToMultiScene(Scenes.Make<Button>("PvpButton", null));
            Assert.True(Engine.RunUntil(() => MultiManager.Instance != null, 1000));
            Engine.Frames(2);
        }
        finally
        {
            Environment.SetEnvironmentVariable("LC_ALL", null);
            Environment.SetEnvironmentVariable(WebManager.ServerUrlSetting, null);
            if (http != null) http.Close();
        }
        // A first launch's body has no offset (-100): the character stays on its feet.
        Assert.Equal(0f, Me.character.m_body.transform.parent.localPosition.y);
        Assert.Equal(0.57f, Me.character.m_head.transform.parent.localPosition.y, 3);

        StartMatch(0, "\"item1\":1,\"item2\":0,\"item3\":0");
        Assert.StartsWith("{\"MessageType\":\"CONNECTED\"", Sent[0]);
        Assert.Contains("\"rank\":" + rank, Sent[1]);
        Assert.Contains("\"id\":\"local-player\",\"flag\":\"KR\"", Sent[1]);   // the signed-in name, the device's country
        Assert.Equal("local-player", Me.m_name.text);
        Assert.Contains("\"READY\"", Sent[2]);
        Assert.Equal("rival", Op.m_name.text);
        Assert.True(Manager.m_myTurn.activeSelf);

        // A quick tap cancels the aim: the cancel strip stays shut and the emoticons stay.
        Engine.SetMouse(new Vector3(640, 360, 0), true);
        Engine.Frame();
        Engine.SetMouse(new Vector3(640, 360, 0), false);
        Engine.RunSeconds(1f);
        Assert.Equal(0f, ((MultiManager)Manager).m_cancelPanel.sizeDelta.y);
        Assert.True(((MultiManager)Manager).m_emoticonPanel.activeSelf);

        // This side opens: a drag aims with the preview arc, the release sends PLAY and shoots.
        Assert.Equal(Me.steps + 5, Drag());
        Assert.StartsWith("{\"MessageType\":\"PLAY\",\"Value\":{\"x\":", LastSent);
        Assert.DoesNotContain("\"w\"", LastSent);
        Fly(Me, Op);
        Assert.Equal(1f - MultiScene.BallPower, Op.health, 5);
        Assert.True(Manager.m_opTurn.activeSelf);
        Deliver("OPDAMAGED", "\"" + Op.health + "\"");

        // Not this side's turn: a drag sends nothing.
        int count = Sent.Count;
        Assert.Equal(0, Drag());
        Assert.Equal(count, Sent.Count);

        // The opponent's shot with the next wind; its double-power item hits twice as hard.
        Deliver("PLAY", Play(Op.health, ",\"w\":-2"));
        Fly(Op, Me);
        Assert.Equal(1f - 2 * MultiScene.BallPower, Me.health, 5);
        Assert.Equal("{\"MessageType\":\"OPDAMAGED\",\"Value\":\"" + Me.health + "\"}", LastSent);
        Assert.Equal(-2f, Physics.gravity.x);
        Assert.True(MultiTopPanel.Instance.m_wind[1].activeSelf);
        Assert.True(Manager.m_myTurn.activeSelf);
        // A height set while the head's punch runs is kept when the punch is cut short.
        Me.character.SetHeadPos(0.1f, true);
        Engine.RunSeconds(0.15f);
        Me.character.SetHeadPos(0.2f, false);
        Assert.Equal(0.77f, Me.character.m_head.transform.parent.localPosition.y, 3);

        Deliver("EMOTICON", "\"2\"");
        Assert.True(Op.m_emoticonBg.GetComponent<Animator>().IsPlaying("EmoticonOn"));
        Manager.OnEmoticon(1);
        Assert.Equal("{\"MessageType\":\"EMOTICON\",\"Value\":\"1\"}", LastSent);

        // The timer fires this side's shot; five hits of 0.2 empty a health of 1.
        for (int hits = 2; hits <= 5; hits++)
        {
            Assert.True(Engine.RunUntil(() => MultiStatic.s_isWaitingMessage, 600));
            Fly(Me, Op);
            if (hits == 5)
                break;
            Deliver("OPDAMAGED", "\"" + Op.health + "\"");
            Deliver("PLAY", Play(Op.health));
            Fly(Op, null);
        }
        Assert.Equal(0f, Op.health);
        Engine.RunSeconds(1.5f);
        Assert.Equal("{\"MessageType\":\"GAMEOVER\",\"Value\":\"lose\"}", LastSent);
        Assert.True(Manager.m_result.activeSelf && Manager.m_win.activeSelf && !Manager.m_lose.activeSelf);
        Assert.Contains("\"win\":1", PlayerPrefs.GetString("MultiUserData", ""));

        // Both ask for a rematch: the other player opens it.
        Manager.OnRematch();
        Deliver("REMATCH", "\"\"");
        Assert.False(Manager.m_result.activeSelf);
        Assert.True(Manager.m_opTurn.activeSelf);
        Assert.Equal(1f, Op.health);
        Deliver("PLAY", Play(Op.health));
        Fly(Op, null);
        Assert.True(Engine.RunUntil(() => MultiStatic.s_isWaitingMessage, 600));
        Fly(Me, Op);   // the loser of the last match can be hit again
        Assert.Equal(1f - MultiScene.BallPower, Op.health, 5);
        AssertNoErrors();
    }

    [Fact]
    public void ANearbyMatchTheOpponentOpensAndWins()
    {
        m_online = false;
        MultiScene.Register(false);
        StartGame();
        Static.s_curCharacterPosY = 0.1f;
        GameManager.MoveScene("MultiScene");
        Engine.Frames(2);
        StartMatch(1000000, "\"item1\":0,\"item2\":1,\"item3\":0");
        Assert.Contains("\"posY\":\"0.1\"", Sent[2]);
        Assert.Equal(1.4f, Op.health, 5);
        Assert.True(Manager.m_opTurn.activeSelf);

        for (int hits = 1; hits <= 5; hits++)
        {
            Deliver("PLAY", Play(Op.health));
            Fly(Op, Me);
            if (hits == 5)
                break;
            Assert.Contains("\"OPDAMAGED\"", LastSent);
            // This side's timer runs out and fires its shot with the next wind, which misses.
            Assert.True(Engine.RunUntil(() => MultiStatic.s_isWaitingMessage, 600));
            Assert.Matches("\"w\":-?[23]\\}", LastSent);
            Fly(Me, null);
            Deliver("OPDAMAGED", "\"" + Me.health + "\"");
        }
        Assert.Equal(0f, Me.health);
        Engine.RunSeconds(1.5f);
        Assert.Equal("{\"MessageType\":\"GAMEOVER\",\"Value\":\"win\"}", LastSent);
        Assert.True(Manager.m_lose.activeSelf && !Manager.m_win.activeSelf);
        Assert.Equal(1, MultiStatic.s_myData.m_lose);
        AssertNoErrors();
    }
}
