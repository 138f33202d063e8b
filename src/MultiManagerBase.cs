using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One PvP match between this player (m_player, isMyCharacter) and the opponent (m_opPlayer),
/// whatever carries the messages: MultiManager sends through the Play Games room (Multiplay),
/// NearByManager through the nearby link (NearByPlay).
/// A message is UTF-8 JSON {"MessageType":..., "Value":..., "OtherValue":{...}}, the format
/// MultiListener reads. The handshake: each side sends CONNECTED (a roll; the higher roll opens
/// every round, a tie rolls again) and OPPROFILE (its PlayerData); once the rolls are settled it
/// sends READY (character and items); when both READY are in, the match starts. A turn ends when
/// the shooter's ball is gone (SetTimer); input waits through the opponent's turn. At zero health
/// the game-over messages go out and the result shows; REMATCH from both sides starts a new match
/// with the other player opening.
/// </summary>
public abstract class MultiManagerBase : MonoBehaviour
{
    public PlayerController m_player;
    public PlayerController m_opPlayer;
    public Camera m_camera;
    public GameObject m_myTurn;
    public GameObject m_opTurn;

    public GameObject m_result;
    public GameObject m_win;
    public GameObject m_lose;
    public Image m_myGrade;
    public Image m_opGrade;
    /// <summary>Map decorations that sway with the wind.</summary>
    public Animator[] m_mapAnimators = new Animator[0];
    /// <summary>The items this player takes into the match: double power, +40% health, +5 dots.</summary>
    public bool[] m_items = new bool[3];

    bool[] m_opItems = new bool[3];
    int m_windValue;
    int m_myRoll;
    int m_opRoll;
    bool m_isMeFirst;
    bool m_isMyReady;
    bool m_isOpReady;
    bool m_isPlaying;
    bool m_isMyRematch;
    bool m_isOpRematch;

    /// <summary>Hands a message to the transport.</summary>
    protected abstract void Send(byte[] data);

    /// <summary>Leaves the room or link; OnLeftRoom follows.</summary>
    protected abstract void Leave();

    public static byte[] MakeMessage(string type, string value, JSONObject otherValue = null)
    {
        JSONObject message = new JSONObject(JSONObject.Type.OBJECT);
        message.AddField("MessageType", type);
        message.AddField("Value", value);
        if (otherValue != null)
        {
            message.AddField("OtherValue", otherValue);
        }
        return Encoding.UTF8.GetBytes(message.Print(false));
    }

    void Send(string type, string value, JSONObject otherValue = null)
    {
        Send(MakeMessage(type, value, otherValue));
    }

    void Start()
    {
        m_myRoll = Random.Range(1, 1000000);

        // The rank the title fetched on the way here (MapController.OnGoToMultiScene).
        if (Static.s_myPvpRank > 0)
        {
            MultiStatic.s_myData.m_pvpRank = Static.s_myPvpRank;
            MultiStatic.s_myData.m_pvpPercent = Static.s_myPvpPercent;
        }
        // The signed-in player's name and the device's country, which the opponent is shown.
        MultiStatic.s_myData.m_id = Social.localUser.userName;
        MultiStatic.s_myData.m_flag = DGSingleton<DGNative>.Instance.UserLocaleCountryCode;

        float posY = BodyPosY();
        m_player.SetCharacterHead(Static.s_headIndex, posY);
        m_player.SetCharacterBody(Static.s_bodyIndex, posY);
        m_player.SetCharacterStick(Static.s_stickIndex, StickLevel());
        m_player.SetInitAnimation();
        ShowProfile(m_player, m_myGrade, MultiStatic.s_myData);

        m_result.SetActive(false);
        m_myTurn.SetActive(false);
        m_opTurn.SetActive(false);
    }

    /// <summary>The equipped body's offset; -100 marks a body with no offset (CharacterItem).</summary>
    static float BodyPosY()
    {
        return Static.s_curCharacterPosY == -100f ? 0f : Static.s_curCharacterPosY;
    }

    static int StickLevel()
    {
        UserItem stick = Static.s_itemStick.Find(x => x.m_index == Static.s_stickIndex);
        return stick != null ? stick.m_level : 1;
    }

    void ShowProfile(PlayerController player, Image grade, PlayerData data)
    {
        player.SetUserName(data.m_id);
        player.SetFlagImage(data.m_flag);
        player.SetHeadImage(data.m_headIndex);
        if (grade != null)
        {
            GradeImages.Instance.SetImage(grade, data.m_pvpRank, data.m_pvpPercent);
        }
    }

    //
    // What the room delivers
    //

    public void RoomConnected(bool success)
    {
        if (!success)
        {
            Leave();
            return;
        }

        Send("CONNECTED", m_myRoll.ToString());
        Send("OPPROFILE", string.Empty, MultiStatic.ToJson(MultiStatic.s_myData));
    }

    public void OnLeftRoom()
    {
        GameManager.MoveScene("Main");
    }

    /// <summary>The opponent left: during a match this player wins; before one, the room is left.</summary>
    public void ParticipantLeft()
    {
        if (m_isPlaying)
        {
            ShowGameOver(true);
        }
        else if (!m_result.activeSelf)
        {
            Leave();
        }
    }

    /// <summary>The opponent's roll for the opening turn.</summary>
    public void CONNECTED(string value)
    {
        if (m_isMyReady)
            return;

        m_opRoll = int.Parse(value);
        if (m_opRoll == m_myRoll)
        {
            m_myRoll = Random.Range(1, 1000000);
            Send("CONNECTED", m_myRoll.ToString());
            return;
        }
        m_isMeFirst = m_myRoll > m_opRoll;

        JSONObject setup = new JSONObject(JSONObject.Type.OBJECT);
        setup.AddField("head", Static.s_headIndex);
        setup.AddField("body", Static.s_bodyIndex);
        setup.AddField("stick", Static.s_stickIndex);
        setup.AddField("level", StickLevel());
        setup.AddField("posY", BodyPosY().ToString());
        for (int i = 0; i < m_items.Length; i++)
        {
            setup.AddField("item" + (i + 1), m_items[i] ? 1 : 0);
        }

        m_isMyReady = true;
        Send("READY", string.Empty, setup);
        TryStart();
    }

    /// <summary>The opponent's character and items; the match starts once both sides are ready.</summary>
    public void READY(JSONObject otherValue, string value)
    {
        float posY = float.Parse(otherValue["posY"].str);
        m_opPlayer.SetCharacterHead((int)otherValue["head"].n, posY);
        m_opPlayer.SetCharacterBody((int)otherValue["body"].n, posY);
        m_opPlayer.SetCharacterStick((int)otherValue["stick"].n, (int)otherValue["level"].n);
        m_opPlayer.SetInitAnimation();
        for (int i = 0; i < m_opItems.Length; i++)
        {
            m_opItems[i] = otherValue["item" + (i + 1)].n != 0;
        }

        m_isOpReady = true;
        TryStart();
    }

    /// <summary>The opponent's PlayerData: name, flag, head and PvP grade.</summary>
    public void OPPROFILE(JSONObject otherValue, string value)
    {
        ShowProfile(m_opPlayer, m_opGrade, MultiStatic.FromJson(otherValue));
    }

    /// <summary>
    /// The opponent's shot: aim x, y, z, the shooter's health h and the next wind w. The reply
    /// (OPDAMAGED, this player's health) goes out once the ball is gone.
    /// </summary>
    public void PLAY(JSONObject value)
    {
        if (!m_isPlaying)
            return;

        SetHealth(m_opPlayer, float.Parse(value["h"].str));
        if (value["w"] != null)
        {
            SetWindValue((int)value["w"].n);
        }

        Vector3 dir = new Vector3(float.Parse(value["x"].str), float.Parse(value["y"].str), float.Parse(value["z"].str));
        m_opPlayer.ShotWithDir(dir, () =>
        {
            Send("OPDAMAGED", m_player.health.ToString());
        });
    }

    /// <summary>The opponent's reply to this player's shot: its health after the shot.</summary>
    public void OPDAMAGED(string value)
    {
        if (m_isPlaying)
        {
            SetHealth(m_opPlayer, float.Parse(value));
        }
    }

    static void SetHealth(PlayerController player, float health)
    {
        player.health = health;
        player.m_health.fillAmount = health / player.maxHealth;
        player.m_topHealth.fillAmount = health / player.maxHealth;
    }

    public void EMOTICON(string value)
    {
        m_opPlayer.SetEmoticon(int.Parse(value));
    }

    public void REMATCH(string value)
    {
        m_isOpRematch = true;
        if (m_isMyRematch)
        {
            Rematch();
        }
    }

    public void ShowGameOver(bool isWin)
    {
        if (!m_isPlaying)
            return;

        m_isPlaying = false;
        MultiStatic.s_isWaitingMessage = false;
        m_player.SetGameOver();
        m_opPlayer.SetGameOver();
        m_myTurn.SetActive(false);
        m_opTurn.SetActive(false);

        if (isWin)
        {
            MultiStatic.s_myData.m_win++;
        }
        else
        {
            MultiStatic.s_myData.m_lose++;
        }
        MultiStatic.SaveUserData();

        m_win.SetActive(isWin);
        m_lose.SetActive(!isWin);
        m_result.SetActive(true);
    }

    //
    // Buttons
    //

    public void OnEmoticon(int index)
    {
        m_player.SetEmoticon(index);
        Send("EMOTICON", index.ToString());
    }

    public void OnRematch()
    {
        if (m_isPlaying || m_isMyRematch)
            return;

        m_isMyRematch = true;
        Send("REMATCH", string.Empty);
        if (m_isOpRematch)
        {
            Rematch();
        }
    }

    public void OnExit()
    {
        Leave();
    }

    //
    // The match
    //

    void TryStart()
    {
        if (m_isMyReady && m_isOpReady && !m_isPlaying)
        {
            StartGame();
        }
    }

    void Rematch()
    {
        m_isMeFirst = !m_isMeFirst;
        StartGame();
    }

    void StartGame()
    {
        m_isPlaying = true;
        m_isMyRematch = false;
        m_isOpRematch = false;
        m_result.SetActive(false);

        SetWindValue(0);
        SetWind(0);
        SetMapAnimation();

        SetUpPlayer(m_player, m_items, m_isMeFirst);
        SetUpPlayer(m_opPlayer, m_opItems, !m_isMeFirst);
        StartTurn(m_isMeFirst ? m_player : m_opPlayer);
    }

    static void SetUpPlayer(PlayerController player, bool[] items, bool isFirstTurn)
    {
        player.isFirstTurn = isFirstTurn;
        player.InitHealth();
        player.SetCollider(true);   // a player who lost the last match had it turned off
        player.SetItem1(items[0]);
        player.SetItem2(items[1]);
        player.SetItem3(items[2]);
        player.Init();
    }

    /// <summary>
    /// The ball of the player who opens each round (isFirstTurn) or of the other one is gone:
    /// the turn passes to the other player.
    /// </summary>
    public void SetTimer(bool isFirstTurn)
    {
        StartTurn(m_player.isFirstTurn != isFirstTurn ? m_player : m_opPlayer);
    }

    /// <summary>This player's input waits (s_isWaitingMessage) from its shot until its next turn.</summary>
    void StartTurn(PlayerController next)
    {
        MultiStatic.s_isWaitingMessage = next != m_player;
        m_player.InitTimer();
        m_opPlayer.InitTimer();
        next.StartTimer();
        m_myTurn.SetActive(next == m_player);
        m_opTurn.SetActive(next != m_player);
    }

    //
    // Wind: rolled by the shooter of the round's second turn, sent with its shot and applied on
    // both sides when that ball is gone.
    //

    public int GetWindValue()
    {
        return m_windValue;
    }

    public void SetWindValue(int value)
    {
        m_windValue = value;
    }

    /// <summary>Wind tilts gravity on x, as in the stages.</summary>
    public void SetWind(int value)
    {
        Vector3 gravity = Physics.gravity;
        gravity.x = value;
        Physics.gravity = gravity;
    }

    public void SetMapAnimation()
    {
        string state = m_windValue < 0 ? "Wind_Left" : (m_windValue > 0 ? "Wind_Right" : "Wind_None");
        for (int i = 0; i < m_mapAnimators.Length; i++)
        {
            m_mapAnimators[i].Play(state);
        }
    }

    //
    // Both characters watch the ball: a new ball resets their pose, a shot ball is followed.
    //

    public void InitLookAtBall(Transform ball)
    {
        m_player.InitLookAtBall(ball);
        m_opPlayer.InitLookAtBall(ball);
    }

    public void SetLookAtBall(Transform ball)
    {
        m_player.SetLookAtBall(ball);
        m_opPlayer.SetLookAtBall(ball);
    }
}
