/*
 * Runs one player's side of a turn-based, two-player ball-throwing match. It keeps a fresh ball
 * parked on the character and lets the local player aim by mouse drag, or by keyboard in the
 * editor, while an arc of sprites previews the flight. The aim is fired on release or when the
 * turn timer runs out: firing sends a PLAY JSON message through whichever network singleton
 * exists, sets MultiStatic.s_isWaitingMessage and calls Shot, which plays the throw animation or
 * launches the ball directly. Update polls the ball; once it reports game over, the timer is
 * handed on and Init runs the pending ShotWithDir callback, applies wind and spawns the next ball.
 * OnTriggerEnter turns hits from the other side's ball into health loss and effects, and at zero
 * health into the end-of-game messages.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// When set, Shot hands the throw to this animation instead of calling ShootBall itself.
    /// </summary>
    public MultiShotAnimation shotAnimation;
	public MultiCharacter character;
	/// <summary>
	/// Replaced by Init with the Rigidbody of each newly spawned ball; it stays kinematic until
	/// ShootBall releases and pushes it.
	/// </summary>
	public Rigidbody rigidBody;
    /// <summary>
    /// Starting aim; Start negates x for a player standing at positive world x. Each drag adds its
    /// offset to this, and StartTimer resets dir to it.
    /// </summary>
    public Vector3 defaultPower = new Vector3(1f, 1f, 0);
    /// <summary>
    /// Half-range per axis for dir, applied while dragging and in StartTimer; with (16, 9) a dir.x
    /// of 20 becomes 16 and a dir.y of -12 becomes -9. A zero vector turns clamping off.
    /// </summary>
    public Vector3 LimitPower = new Vector3(16f, 9f, 0);
	/// <summary>
	/// Used both for the launch impulse and for the preview arc, so the two stay in step when it
	/// changes.
	/// </summary>
	public float multiplyPower = 8f;								// 파워 배수 
	/// <summary>
	/// DrawLine builds steps + 5 + m_plusLine sprites, but only when its list is empty, so a change
	/// shows after the next clear.
	/// </summary>
	public int steps = 20;											// 생성해서 화면에 보여주는 개수  
	/// <summary>
	/// The first sprite sits at t = disapearSteps * periodStep, for example 2 * 0.1 = 0.2 s, so the
	/// arc starts away from the launch point.
	/// </summary>
	public int disapearSteps = 2;									// 초기 라인이 보이지 않는 개수
	public float periodStep = 0.1f;									// 포인트간 델타시간 
	/// <summary>
	/// Scales the pixel drag distance into power, together with tmpSensitive.
	/// </summary>
	public float drawSensitive = 0.05f;
    /// <summary>
    /// Set in Start to 640 / Screen.height, so a drag across the same fraction of the screen yields
    /// the same power; on a 1280-pixel-tall screen it is 0.5.
    /// </summary>
    float tmpSensitive = 1f;

    public GameObject prefabLine;

    public bool isAutoDirection = true;
    public bool isIgnoreLineColor;

    public float lineDepth = 1f;									// 라인을 2D로 만들기 위한 보정값 
    /// <summary>
    /// When true, ShootBall stores the fired dir as the new defaultPower, so the next turn starts
    /// from the last aim.
    /// </summary>
    public bool isMemorisePower;

    /// <summary>
    /// Colour given to arc sprites that stay behind after a clear; ClearLinePrefabList overwrites
    /// its alpha with each sprite's own unless isIgnoreLineColor is set.
    /// </summary>
    public Color disableLine = Color.black;

    /// <summary>
    /// Init calls InitCallback once a new ball is ready; Shot calls ShootCallback after every
    /// throw.
    /// </summary>
    public Action InitCallback;
    public Action ShootCallback;

    /// <summary>
    /// lineObject parents the current arc sprites; tmpLineObject keeps one earlier arc only after
    /// DrawLineDisable hands it over.
    /// </summary>
    GameObject lineObject, tmpLineObject;
    /// <summary>
    /// Null means no arc has been built; DrawLine fills it lazily and ClearLinePrefabList sets it
    /// back to null.
    /// </summary>
    List<GameObject> linePrefabs;

    /// <summary>
    /// Extra arc sprites on top of steps; also part of the alpha fade denominator.
    /// </summary>
    public int m_plusLine;
    public Image m_health;
    public Image m_timer;
    public Image m_topHealth;
    public Image m_topTimer;
    public Image m_flag;
    public Text m_name;
    public GameObject m_healthLine5;
    public GameObject m_healthLine6;
    public GameObject m_topHealthLine5;
    public GameObject m_topHealthLine6;
    public Image m_topHeadImage;

    public Image m_item1;
    public Image m_item2;
    public Image m_item3;

    /// <summary>
    /// Template cloned by Init for every turn; ballInfo points at the MultiBall on the current
    /// clone.
    /// </summary>
    public GameObject ball;
    MultiBall ballInfo;

    public float health = 1f;
    public float maxHealth = 1f;
    /// <summary>
    /// Seconds the turn bars take to drain; when m_timer empties for the local player, the current
    /// aim is fired.
    /// </summary>
    public float maxTime = 10f;

    /// <summary>
    /// The z = 0 plane, built in Start and used by GetConvertPosition for perspective cameras.
    /// </summary>
    Plane plane;


    /// <summary>
    /// Arc origin in world space, reset to the character position by Init and at each mouse press.
    /// </summary>
    Vector3 startPos;
    Vector3 startPoint;
    Vector3 dir = Vector3.zero;

    /// <summary>
    /// Magnitude of Physics.gravity.y, read in Init and used by the arc.
    /// </summary>
    float gravity = 1f;

    /// <summary>
    /// Starts true, so Update, Init and OnTriggerEnter do nothing until InitHealth clears it; with
    /// this default, Start's own Init call returns at once.
    /// </summary>
    public bool isGameOver = true;
    bool isReady;
    /// <summary>
    /// Set by Shot and cleared by Init, so no aiming happens between a throw and the next ball.
    /// </summary>
    bool isShoot;
    /// <summary>
    /// Editor-only keyboard aiming mode, entered on the first non-zero axis and left on Escape.
    /// </summary>
    bool isKeyboard;
    /// <summary>
    /// True while a mouse drag is in progress; it keeps input handled even when the pointer passes
    /// over UI.
    /// </summary>
    bool isBeginDrag;

    /// <summary>
    /// Marks the locally controlled instance; it decides who may aim, which ball tag hurts this
    /// character and which ball material is used.
    /// </summary>
    public bool isMyCharacter;
    public bool isMyTurn;
    /// <summary>
    /// While true, no wind is generated, sent or applied.
    /// </summary>
    public bool isFirstTurn;

    /// <summary>
    /// Stick index and level are passed to InitBallPar at launch; m_bodyPosy goes to every
    /// animation call.
    /// </summary>
    int m_stickIndex;
    int m_stickLevel;
    float m_bodyPosy;
    int m_windValue;

    public GameObject m_parDamage;
    public GameObject m_parCritical;
    public GameObject m_parDestroy;
    public GameObject m_arrow;
    public Collider m_collider;

    public GameObject m_emoticonBg;
    public Image m_emoticon;
    public Image m_emoticonText;
    public AudioSource m_emoAudio;

    /// <summary>
    /// Lets item 1 double a ball's power at most once until InitHealth clears it.
    /// </summary>
    bool m_isUsedPower;
    /// <summary>
    /// Baselines captured in Start and restored by InitHealth, and by SetItem2 or SetItem3 when
    /// switched off.
    /// </summary>
    float m_originMaxHealth;
    int m_originSteps;

    int m_newHealth = -1;

    void Awake()
    {
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// The index is zero-based while resources are one-based and padded to three digits, so index 4
    /// loads Emoticon/005 and Emoticon/005_Text, plus the unpadded sound Sounds/Effect/emo_5,
    /// played 0.5 s later. Each part is skipped when its reference is null, and the animator state
    /// restarts from its beginning.
    /// </summary>
    public void SetEmoticon(int index)
    {
        if (m_emoticonBg != null)
        {
            m_emoticonBg.GetComponent<Animator>().Play("EmoticonOn", -1, 0);
        }

        if(m_emoticon != null)
        {
            m_emoticon.sprite = Resources.Load<Sprite>(string.Format("Emoticon/{0:000}", index + 1));
        }

        if (m_emoticonText != null)
        {
            m_emoticonText.sprite = Resources.Load<Sprite>(string.Format("Emoticon/{0:000}_Text", index + 1));
        }

        if(m_emoAudio != null)
        {
            m_emoAudio.clip = Resources.Load<AudioClip>(string.Format("Sounds/Effect/emo_{0}", index + 1));
            m_emoAudio.PlayDelayed(0.5f);
        }
    }

    /// <summary>
    /// Hides all three item icons; the visibility of item 1's icon is the flag ShootBall checks.
    /// </summary>
    public void InitItems()
    {
        m_item1.gameObject.SetActive(false);
        m_item2.gameObject.SetActive(false);
        m_item3.gameObject.SetActive(false);
    }

    public void SetItem1(bool value)
    {
        m_item1.gameObject.SetActive(value);
    }

    /// <summary>
    /// Turning on raises both health and maximum to 140 % of the baseline, so 1 becomes 1.4;
    /// turning off restores the baseline and refills health, dropping any damage taken. It also
    /// swaps which of the two health-line overlays shows, on both bars.
    /// </summary>
    public void SetItem2(bool value)
    {
        m_item2.gameObject.SetActive(value);
        if (value)
        {
            health = m_originMaxHealth + (m_originMaxHealth * 0.4f);
            maxHealth = health;
        }
        else
        {
            maxHealth = m_originMaxHealth;
            health = maxHealth;
        }

        m_healthLine5.SetActive(!value);
        m_topHealthLine5.SetActive(!value);
        m_healthLine6.SetActive(value);
        m_topHealthLine6.SetActive(value);
    }

    /// <summary>
    /// Each true call adds five more arc sprites, so two calls add ten; false restores the baseline
    /// from Start.
    /// </summary>
    public void SetItem3(bool value)
    {
        m_item3.gameObject.SetActive(value);
        if (value)
        {
            steps += 5;
        }
        else
        {
            steps = m_originSteps;
        }
    }

    /// <summary>
    /// Prepares a new round: baseline health and steps, the power item unused, full bars, no
    /// pending shot callback, and isGameOver cleared so input and hits are processed again. Every
    /// direct child is re-activated.
    /// </summary>
    public void InitHealth()
    {
        health = m_originMaxHealth;
        steps = m_originSteps;
        m_isUsedPower = false;
        m_health.fillAmount = 1f;
        m_topHealth.fillAmount = 1f;
        m_shotDone = null;
        isGameOver = false;

        m_healthLine5.SetActive(true);
        m_topHealthLine5.SetActive(true);
        m_healthLine6.SetActive(false);
        m_topHealthLine6.SetActive(false);

        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Baselines are recorded first, before any item setter can change maxHealth or steps.
    /// </summary>
    void Start()
    {
        
        m_originMaxHealth = maxHealth;
        m_originSteps = steps;

        if (transform.position.x > 0)
        {
            defaultPower = new Vector3(-defaultPower.x, defaultPower.y, defaultPower.z);
        }

		plane = new Plane(-Vector3.forward, Vector3.zero);

        tmpSensitive = 640f / Screen.height;
        ShotReady();
        Init();
    }

    public void ShotReady()
    {
        isReady = true;
    }

    public void SetCharacterHead(int index, float y)
    {
        character.SetHeadMesh(index);
        character.SetHeadPos(y, false);
    }

    /// <summary>
    /// The y is kept so later throw, damage and reset animations use the same body offset.
    /// </summary>
    public void SetCharacterBody(int index, float y)
    {
        character.SetBodyMesh(index);
        character.SetBodyPos(y);
        m_bodyPosy = y;
    }

    /// <summary>
    /// Stored for ShootBall, which passes both to InitBallPar.
    /// </summary>
    public void SetCharacterStick(int index, int level)
    {
        character.SetStickMesh(index);
        m_stickIndex = index;
        m_stickLevel = level;
    }

    /// <summary>
    /// Skipped when no CharacterManager exists; index must be within m_headImages.
    /// </summary>
    public void SetHeadImage(int index)
    {
        if(CharacterManager.Instance != null)
        {
            m_topHeadImage.sprite = CharacterManager.Instance.m_headImages[index];
        }
    }

    /// <summary>
    /// Loads from Resources under Flags/ plus the code; Resources.Load yields null when nothing
    /// matches, which clears the sprite.
    /// </summary>
    public void SetFlagImage(string countryCode)
    {
        m_flag.sprite = Resources.Load<Sprite>(string.Format("Flags/{0}", countryCode));
    }

    public void SetUserName(string name)
    {
        m_name.text = name;
    }

	// Update is called once per frame
	void Update ()
    {
        if (isGameOver)                                                 // 게임이 종료되면 
            return;

        // This check runs on both player instances, so either side's finished ball passes on the
        // timer and rebuilds that instance's ball through Init.
        if (ballInfo != null && ballInfo.IsGameOver())                  // bullet이 사라지면 
        {
            if (MultiManager.Instance != null)
            {
                MultiManager.Instance.SetTimer(isFirstTurn);
            }
            else if (NearByManager.Instance != null)
            {
                NearByManager.Instance.SetTimer(isFirstTurn);
            }

            Init();                                                     // 초기화 
        }

        // Input is blocked after a shot is sent until this player's next turn clears this flag.
        if (MultiStatic.s_isWaitingMessage)
            return;

        if (!isMyCharacter)
            return;

        if (isReady && !isShoot)
        {
            // Keyboard aiming exists only in the editor; each frame adds 0.1 per unit of axis to
            // dir with no clamping, and S or T throw locally without sending a PLAY message.
            if (Application.isEditor)
            {
                if (!isKeyboard)
                {
                    isKeyboard = (Input.GetAxis("Horizontal") != 0) || (Input.GetAxis("Vertical") != 0);
                    if (isKeyboard && dir.Equals(Vector3.zero))
                    {
                        dir = defaultPower;
                    }
                }
                if (isKeyboard)
                {
                    dir.x += Input.GetAxis("Horizontal") * 0.1f;
                    dir.y += Input.GetAxis("Vertical") * 0.1f;
                    DrawLine();

                    if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.T))
                    {
                        Shot();
                    }
                    else if (Input.GetKeyDown(KeyCode.Escape))
                    {
                        CancelDrawLine();
                        dir = defaultPower;
                        isKeyboard = false;
                    }
                }
            }

            // Mouse input is read only when the pointer is over no UI, or once a drag has begun so
            // passing over UI does not stop it. A right click drops the drag and hides the cancel
            // panel.
            if (!CheckTouchUI() || isBeginDrag)
            {
                // touch로 power 얻기 
                if (Input.GetMouseButtonDown(0))
                {
                    startPos = transform.position;
                    startPoint = Input.mousePosition;

                    isBeginDrag = true;

                    ShowCancelPanel();
                }

                if (Input.GetMouseButtonDown(1))
                {
                    isBeginDrag = false;

                    CancelDrawLine();
                    HideCancelPanel();
                }

                // Dragging onto the cancel panel ends the drag without a throw.
                if (CheckCancelTouchUI())
                {
                    isBeginDrag = false;

                    CancelDrawLine();
                }

                if (isBeginDrag)
                {
                    if (Input.GetMouseButton(0))
                    {
                        // Example: defaultPower (1, 1, 0), drawSensitive 0.05, tmpSensitive 1 and
                        // a drag of 100 pixels right and 50 up give dir = (6, 3.5, 0), which the
                        // limits then clamp.
                        dir = defaultPower + ((Input.mousePosition - startPoint) * drawSensitive * tmpSensitive);

                        if (LimitPower != Vector3.zero)
                        {
                            if (dir.x < -LimitPower.x)
                            {
                                dir.x = -LimitPower.x;
                            }
                            else if (dir.x > LimitPower.x)
                            {
                                dir.x = LimitPower.x;
                            }

                            if (dir.y < -LimitPower.y)
                            {
                                dir.y = -LimitPower.y;
                            }
                            else if (dir.y > LimitPower.y)
                            {
                                dir.y = LimitPower.y;
                            }
                        }

                        DrawLine();
                    }

                    if (Input.GetMouseButtonUp(0))
                    {
                        // A release within 10 pixels of the press on both axes is a tap: the arc
                        // is removed and nothing is thrown.
                        if (Mathf.Abs(startPoint.x - Input.mousePosition.x) <= 10 && Mathf.Abs(startPoint.y - Input.mousePosition.y) <= 10)
                        {
                            isBeginDrag = false;
                            CancelDrawLine();
                            HideCancelPanel();
                            return;
                        }

                        HideCancelPanel();

                        // Message shape: MessageType PLAY with Value holding x, y, z and h as
                        // strings from ToString, plus integer w for the next wind when this is not
                        // the first turn.
                        JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
                        obj.AddField("MessageType", "PLAY");

                        JSONObject value = new JSONObject(JSONObject.Type.OBJECT);
                        value.AddField("x", dir.x.ToString());
                        value.AddField("y", dir.y.ToString());
                        value.AddField("z", dir.z.ToString());
                        value.AddField("h", health.ToString());

                        if (!isFirstTurn)
                        {
                            // The int overload of Random.Range excludes its upper bound, so this
                            // is 2 or 3; a coin flip on the sign then gives one of -3, -2, 2 or 3.
                            // The manager keeps it and Init reads it back with GetWindValue.
                            int windValue = UnityEngine.Random.Range(2, 4);
                            if (UnityEngine.Random.Range(0, 2) == 0)
                            {
                                windValue *= -1;
                            }

                            if (MultiManager.Instance != null)
                            {
                                MultiManager.Instance.SetWindValue(windValue);
                            }
                            else if (NearByManager.Instance != null)
                            {
                                NearByManager.Instance.SetWindValue(windValue);
                            }

                            value.AddField("w", windValue);
                        }

                        obj.AddField("Value", value);


                        if (Multiplay.Instance != null)
                        {
                            Multiplay.Instance.OnSendMessageToAll(true, Encoding.UTF8.GetBytes(obj.Print(false)));
                        }
                        else if (NearByPlay.Instance != null)
                        {
                            NearByPlay.Instance.OnSendMessageToAll(true, Encoding.UTF8.GetBytes(obj.Print(false)));
                        }

                        MultiStatic.s_isWaitingMessage = true;

                        // Killing both timer tweens before Shot stops StartTimer's completion from
                        // sending a second PLAY for this turn.
                        m_timer.DOKill();
                        m_topTimer.DOKill();

                        Shot();
                        isBeginDrag = false;
                    }
                }
            }
        }
        else
        {
            // R rebuilds the ball through Init, but only while aiming is closed, that is after a
            // throw or before ShotReady.
            if (Input.GetKeyDown(KeyCode.R))
            {
                ShotReset();
            }
        }
	}

    /// <summary>
    /// Raycasts through every EventSystem raycaster at the pointer; any hit, on any object, counts
    /// as UI.
    /// </summary>
    bool CheckTouchUI()
    {
        PointerEventData pointerData = new PointerEventData(EventSystem.current);
        pointerData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerData, results);

        return results.Count > 0;
    }

    /// <summary>
    /// Returns true only when a hit carries the CancelPanel tag; that panel then shrinks to zero
    /// size over 0.2 s and MultiManager's emoticon panel is shown again.
    /// </summary>
    bool CheckCancelTouchUI()
    {
        PointerEventData pointerData = new PointerEventData(EventSystem.current);
        pointerData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerData, results);

        if(results.Count > 0)
        {
            int index = results.FindIndex(x => x.gameObject.CompareTag("CancelPanel"));
            if(index >= 0)
            {
                MultiManager.Instance.m_emoticonPanel.gameObject.SetActive(true);
                results[index].gameObject.GetComponent<RectTransform>().DOSizeDelta(new Vector2(0f, 0f), 0.2f);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The panel grows to 70 units tall after a 0.5 s delay, so a drag released sooner never shows
    /// it once HideCancelPanel kills the pending tween.
    /// </summary>
    void ShowCancelPanel()
    {
        if (MultiManager.Instance != null && MultiManager.Instance.m_cancelPanel != null) 
        {
            if(MultiManager.Instance.m_emoticonPanel != null)
            {
                MultiManager.Instance.m_emoticonPanel.SetActive(false);
            }

            MultiManager.Instance.m_cancelPanel.DOSizeDelta(new Vector2(0f, 70f), 0.2f).SetDelay(0.5f);
        }
    }

    /// <summary>
    /// DOKill first removes a delayed grow from ShowCancelPanel, which would otherwise reopen the
    /// panel after this shrink.
    /// </summary>
    void HideCancelPanel()
    {
        if (MultiManager.Instance != null && MultiManager.Instance.m_cancelPanel != null)
        {
            if (MultiManager.Instance.m_emoticonPanel != null)
            {
                MultiManager.Instance.m_emoticonPanel.SetActive(true);
            }
            MultiManager.Instance.m_cancelPanel.DOKill();
            MultiManager.Instance.m_cancelPanel.DOSizeDelta(new Vector2(0f, 0f), 0.2f);
        }
    }

    /// <summary>
    /// Tweens are killed before refilling so a running drain cannot complete and fire a shot.
    /// </summary>
    public void InitTimer()
    {
        m_timer.DOKill();
        m_topTimer.DOKill();

        m_timer.fillAmount = 1f;
        m_topTimer.fillAmount = 1f;
        m_arrow.SetActive(false);
    }

    /// <summary>
    /// Resets dir to the clamped defaultPower, so if the player never drags, expiry fires the
    /// default aim. The arrow's first child must carry a SpriteRenderer and have a child of its
    /// own, which is shown only for the local player.
    /// </summary>
    public void StartTimer()
    {
        dir = defaultPower;

        if (LimitPower != Vector3.zero)
        {
            if (dir.x < -LimitPower.x)
            {
                dir.x = -LimitPower.x;
            }
            else if (dir.x > LimitPower.x)
            {
                dir.x = LimitPower.x;
            }

            if (dir.y < -LimitPower.y)
            {
                dir.y = -LimitPower.y;
            }
            else if (dir.y > LimitPower.y)
            {
                dir.y = LimitPower.y;
            }
        }

        m_arrow.SetActive(true);
        if (isMyCharacter)
        {
            m_arrow.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            m_arrow.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Static.HexToColor("75D3FFFF");
        }
        else
        {
            m_arrow.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            m_arrow.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Static.HexToColor("FF9A9AFF");
        }

        // Both bars drain linearly over maxTime, but only m_timer's completion acts: for the local
        // player it sends the same PLAY message as a mouse release and throws.
        m_topTimer.DOFillAmount(0, maxTime).SetEase(Ease.Linear);
        m_timer.DOFillAmount(0, maxTime).SetEase(Ease.Linear).OnComplete(
        () =>
        {
            if (isMyCharacter)
            {
                JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
                obj.AddField("MessageType", "PLAY");

                JSONObject value = new JSONObject(JSONObject.Type.OBJECT);
                value.AddField("x", dir.x.ToString());
                value.AddField("y", dir.y.ToString());
                value.AddField("z", dir.z.ToString());
                value.AddField("h", health.ToString());

                if (!isFirstTurn)
                {
                    int windValue = UnityEngine.Random.Range(2, 4);
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        windValue *= -1;
                    }

                    if (MultiManager.Instance != null)
                    {
                        MultiManager.Instance.SetWindValue(windValue);
                    }
                    else if (NearByManager.Instance != null)
                    {
                        NearByManager.Instance.SetWindValue(windValue);
                    }

                    value.AddField("w", windValue);
                }
                obj.AddField("Value", value);

                HideCancelPanel();

                if (Multiplay.Instance != null)
                {
                    Multiplay.Instance.OnSendMessageToAll(true, Encoding.UTF8.GetBytes(obj.Print(false)));
                }
                else if (NearByPlay.Instance != null)
                {
                    NearByPlay.Instance.OnSendMessageToAll(true, Encoding.UTF8.GetBytes(obj.Print(false)));
                }
                MultiStatic.s_isWaitingMessage = true;

                Shot();
                isBeginDrag = false;
            }
        });
    }

    public void SetLookAtBall(Transform ball)
    {
        shotAnimation.SetIsShot(true);
        shotAnimation.ball = ball;
    }

    public void InitLookAtBall(Transform ball)
    {
        shotAnimation.InitAnimation(m_bodyPosy);
        shotAnimation.SetIsShot(false);
        shotAnimation.ball = ball;
    }

    /// <summary>
    /// The collider is enabled exactly when value is false, so only a non-local instance is
    /// collidable after this call.
    /// </summary>
    public void SetTurn(bool value)
    {
        isMyCharacter = value;
        isMyTurn = value;
        m_collider.enabled = !value;
    }

    public void SetCollider(bool value)
    {
        m_collider.enabled = value;
    }

	/// <summary>
	/// Ends a throw and readies the next: it runs the pending shot callback, applies wind and turn
	/// markers, moves the old ball's children out to expire, destroys that ball and parents a new
	/// kinematic, untagged clone at the character.
	/// </summary>
	public void Init()
    {
        if (isGameOver)                     // 게임이 종료되면 
            return;

        // Runs the done callback for the shot that just finished, once, before any new state is
        // built.
        if (m_shotDone != null)
        {
            m_shotDone();
            m_shotDone = null;
        }

        // Wind applies only after the first turn; the manager's stored value drives both the world
        // effect and the top-panel indicator.
        if (!isFirstTurn)
        {
            int windValue = 0;
            if (MultiManager.Instance != null)
            {
                windValue = MultiManager.Instance.GetWindValue();
                MultiManager.Instance.SetWind(windValue);
                MultiManager.Instance.SetMapAnimation();
            }
            else if (NearByManager.Instance != null)
            {
                windValue = NearByManager.Instance.GetWindValue();
                NearByManager.Instance.SetWind(windValue);
                NearByManager.Instance.SetMapAnimation();
            }

            for (int i = 0; i < MultiTopPanel.Instance.m_wind.Length; i++)
            {
                if(MultiTopPanel.Instance.m_wind[i] != null)
                {
                    MultiTopPanel.Instance.m_wind[i].SetActive(false);
                }
            }

            if (windValue != 0)
            {
                // Indicators are centred on the middle of m_wind: with seven entries, wind -3
                // lights index 0 and wind 2 lights index 5. Zero wind leaves all of them off.
                int index = (MultiTopPanel.Instance.m_wind.Length / 2) + windValue;
                MultiTopPanel.Instance.m_wind[index].SetActive(true);
            }
        }

        // On the local instance Init shows m_opTurn and hides m_myTurn.
        if (isMyCharacter)
        {
            if (MultiManager.Instance != null)
            {
                MultiManager.Instance.m_opTurn.SetActive(true);
                MultiManager.Instance.m_myTurn.SetActive(false);
            }
            else if (NearByManager.Instance != null)
            {
                NearByManager.Instance.m_opTurn.SetActive(true);
                NearByManager.Instance.m_myTurn.SetActive(false);
            }
        }

        if(ballInfo != null)
        {
            ballInfo.InitParticle();

            // Children are detached before Destroy so their particles outlive the old ball;
            // AutoDestroy gets both min and max time 2.
            for (int i = 0; i < ballInfo.transform.childCount; i++)
            {
                ballInfo.transform.GetChild(i).gameObject.AddComponent<AutoDestroy>();
                ballInfo.transform.GetChild(i).GetComponent<AutoDestroy>().maxTime = 2f;
                ballInfo.transform.GetChild(i).GetComponent<AutoDestroy>().minTime = 2f;
            }
            ballInfo.transform.DetachChildren();
            Destroy(ballInfo.gameObject);
        }

        GameObject bullet = Instantiate(ball);
        // Left untagged until ShootBall tags it Ball or OpBall, so a resting ball fails both tag
        // checks in OnTriggerEnter.
        bullet.tag = "Untagged";

        if (MultiManager.Instance != null)
        {
            MultiManager.Instance.InitLookAtBall(bullet.transform);
        }
        else if (NearByManager.Instance != null)
        {
            NearByManager.Instance.InitLookAtBall(bullet.transform);
        }
        bullet.transform.SetParent(transform);
        bullet.transform.localScale = new Vector3(2f, 2f, 2f);
        bullet.transform.localPosition = new Vector3(0f, 0.17f, 0f);                // ballOrigin 
        ballInfo = bullet.GetComponent<MultiBall>();
        
        if (isMyCharacter)
        {
            ballInfo.GetComponent<MeshRenderer>().material = Resources.Load<Material>("Materials/Ball_Multi_you");
        }
        else
        {
            ballInfo.GetComponent<MeshRenderer>().material = Resources.Load<Material>("Materials/Ball_Multi_opponent");
        }

        ballInfo.SetFollowCamera(true);

        rigidBody = bullet.GetComponent<Rigidbody>();
        startPos = transform.position;

        // Kinematic so the parked ball ignores physics until ShootBall turns this off.
        rigidBody.isKinematic = true;

        Vector3 currentGravity = Physics.gravity;
        gravity = Mathf.Abs(currentGravity.y);

        Physics.gravity = currentGravity;

        if (StageManager.Instance != null)
        {
            StageManager.Instance.SetWind(true);
        }

        // draw line 관련
        if (lineObject != null)
        {
            Destroy(lineObject);
        }
        lineObject = new GameObject("Shoot Line");
        lineObject.transform.SetParent(transform, false);

        // Clearing isShoot reopens aiming for the new ball.
        isShoot = false;

        if (InitCallback != null)
        {
            InitCallback();
        }
    }

    /// <summary>
    /// Re-applies the owner material, for example after SetTurn changes isMyCharacter.
    /// </summary>
    public void SetBallColor()
    {
        if(ballInfo != null)
        {
            if (isMyCharacter)
            {
                ballInfo.GetComponent<MeshRenderer>().material = Resources.Load<Material>("Materials/Ball_Multi_you");
            }
            else
            {
                ballInfo.GetComponent<MeshRenderer>().material = Resources.Load<Material>("Materials/Ball_Multi_opponent");
            }
        }
    }

    public void SetInitAnimation()
    {
        shotAnimation.InitAnimation(m_bodyPosy);
    }

    /// <summary>
    /// Shot callback from ShotWithDir. Init runs it once the ball is gone and clears it, as
    /// InitHealth does.
    /// </summary>
    System.Action m_shotDone;

    /// <summary>
    /// Fires a direction given from outside; done is kept until Init runs after that ball is
    /// finished, and the timers are killed so no second shot fires.
    /// </summary>
    public void ShotWithDir(Vector3 direction, System.Action done)
    {
        m_timer.DOKill();
        m_topTimer.DOKill();

        m_shotDone = done;
        dir = direction;
        Shot();
    }

    /// <summary>
    /// The arc is removed first; then the animation starts with whether the aim points toward
    /// negative x, or, with no animation, the ball launches at once. isShoot closes aiming until
    /// Init.
    /// </summary>
    void Shot()
    {
        CancelDrawLine();

        if (shotAnimation != null)
        {
            shotAnimation.PlayAnimation(dir.x < 0, m_bodyPosy);
        }
        else
        {
            ShootBall();
        }

        if (ShootCallback != null)
        {
            ShootCallback();
        }

        isShoot = true;
    }

    public void SetPowerPar(bool isOn)
    {
        if (isOn)
        {
            ballInfo.SetPowerParticle();
        }
        else
        {
            ballInfo.UnSetPowerParticle();
        }
    }

    /// <summary>
    /// Falls back to the MultiBall on rigidBody when ballInfo is null. Power is doubled after
    /// InitBallPar and Fly, on the first launch with item 1's icon showing, once until InitHealth.
    /// </summary>
    public void ShootBall()
    {
        if(ballInfo == null)
        {
            ballInfo = rigidBody.GetComponent<MultiBall>();
        }
        
        if (ballInfo != null)
        {
            ballInfo.InitBallPar(m_stickIndex, m_stickLevel);
            ballInfo.Fly();
        }
        
        if(!m_isUsedPower && m_item1.gameObject.activeSelf)
        {
            m_isUsedPower = true;
            // Example: m_power 0.2 becomes 0.4; OnTriggerEnter then sees it above m_originPower,
            // shows the critical effect and sets it back.
            ballInfo.m_power = ballInfo.m_power * 2f;
            m_item1.gameObject.SetActive(false);
        }

        if (MultiManager.Instance != null)
        {
            MultiManager.Instance.SetLookAtBall(ballInfo.transform);
        }
        else if(NearByManager.Instance != null)
        {
            NearByManager.Instance.SetLookAtBall(ballInfo.transform);
        }

        // The tag decides whom the ball hurts: Ball hits the non-local instance, OpBall the local
        // one.
        if (!isMyCharacter)
        {
            ballInfo.tag = "OpBall";
        }
        else
        {
            ballInfo.tag = "Ball";
        }

        rigidBody.isKinematic = false;
        // Example: dir (6, 3.5, 0) with multiplyPower 8 gives an impulse of (48, 28, 0).
        rigidBody.AddForce(dir * multiplyPower, ForceMode.Impulse);

        if (isMemorisePower)
        {
            defaultPower = dir;
        }
    }

    public void ShotReset()
    {
        Init(); 
    }

    void ResetStage()
    {
        
    }

    /// <summary>
    /// Previews the throw as projectile points from startPos: speed and angle come from dir *
    /// multiplyPower, so x = shotDir.x * t and y = shotDir.y * t - (gravity + 0.25) * t² / 2.
    /// Example: shotDir (48, 28), gravity 9.81 and t = 0.2 give x = 9.6 and y = 5.6 - 0.2012 =
    /// 5.3988.
    /// </summary>
    void DrawLine()
    {
		if (prefabLine != null)
        {
            Vector3 position = Vector3.zero;

            Vector3 shotDir = dir * multiplyPower;
            float velocity = Mathf.Sqrt((shotDir.x * shotDir.x) + (shotDir.y * shotDir.y));
            float angle = Mathf.Rad2Deg * (Mathf.Atan2(shotDir.y, shotDir.x));
            float x = 0f;
            float y = 0f;

            if (linePrefabs == null)
            {
                linePrefabs = new List<GameObject>();

                if (lineObject == null)
                {
                    lineObject = new GameObject("Shoot Line");
                    lineObject.transform.SetParent(transform, false);
                }

                // Sprites fade by alpha 1 - i / (steps + m_plusLine): with steps 20 and no extras,
                // sprite 0 gets 1, sprite 10 gets 0.5 and sprites 20 to 24 get 0 or below.
                for (int i = 0; i < steps + 5 + m_plusLine; i++)
                {
                    GameObject line = Instantiate(prefabLine, transform.position, Quaternion.identity);
                    line.transform.SetParent(lineObject.transform, true);
                    SpriteRenderer spr = line.GetComponent<SpriteRenderer>();
                    if (spr != null)
                    {
                        Color color = spr.color;
                        color.a = 1 - (i / ((float)steps + m_plusLine));
                        spr.color = color;
                    }
                    linePrefabs.Add(line);
                }
            }

            // GameCamera follows the sprite at the arc's highest point, found over every sprite
            // this frame.
            int maxIndex = 0;
            float maxHeight = -100;
            for (int i = 0; i < linePrefabs.Count; i++)
            {
                float t = periodStep * disapearSteps + (i * periodStep);

                x = velocity * t * Mathf.Cos(angle * Mathf.Deg2Rad);
                y = velocity * t * Mathf.Sin(angle * Mathf.Deg2Rad) - ((gravity + 0.25f) * t * t) / 2.0f;       // y = vt - 1/2 * g * t^ 2  

                if (startPos.y + y > maxHeight)
                {
                    maxHeight = startPos.y + y;
                    maxIndex = i;
                }

                position = new Vector3(startPos.x + x, startPos.y + y, lineDepth);
                linePrefabs[i].transform.position = position;
            }

            bool isFollow = true;
            if (isFollow && GameCamera.Instance != null)
            {
                GameCamera.Instance.Follow(linePrefabs[maxIndex].transform, 15f);
            }
        }
    }

    /// <summary>
    /// Retires the arc without destroying it: sprites stay under their root, drawn one sorting step
    /// lower (or 0.01 further in z when they have no SpriteRenderer) and recoloured with
    /// disableLine, then the list is nulled so DrawLine builds a new one.
    /// </summary>
    void ClearLinePrefabList()
    {
        if (linePrefabs != null)
        {
            for (int i = 0; i < linePrefabs.Count; i++)
            {
                SpriteRenderer spr = linePrefabs[i].GetComponent<SpriteRenderer>();
                if (spr != null)
                {
                    spr.sortingOrder -= 1;
                }
                else
                {
                    Vector3 pos = linePrefabs[i].transform.position;
                    pos.z += 0.01f;
                    linePrefabs[i].transform.position = pos;
                }

                SpriteRenderer sprLine = linePrefabs[i].GetComponent<SpriteRenderer>();

                // 라인 컬러 
                if (sprLine != null)
                {
                    if (!isIgnoreLineColor)
                    { 
                        // Copying each sprite's alpha keeps the fade; with isIgnoreLineColor, the
                        // field's own alpha is used for every sprite.
                        disableLine.a = sprLine.color.a;
                    }
                    sprLine.color = disableLine;
                }
            }
            linePrefabs.Clear();
            linePrefabs = null;
        }
    }
    /// <summary>
    /// Keeps the just-retired arc as tmpLineObject and destroys the one kept before it, so one old
    /// arc remains; nulling lineObject stops Init from destroying it.
    /// </summary>
    void DrawLineDisable()
    {
        ClearLinePrefabList();

        if (tmpLineObject != null)
        {
            Destroy(tmpLineObject);
        }
        tmpLineObject = lineObject;

        lineObject = null;
    }

    /// <summary>
    /// Removes the arc entirely, since the retired sprites go with their root.
    /// </summary>
    void CancelDrawLine()
    {
        ClearLinePrefabList();

        Destroy(lineObject);
        lineObject = null;
    }

    /// <summary>
    /// Converts a screen point to world space: an orthographic camera maps it directly, a
    /// perspective camera casts a ray onto the z = 0 plane and returns the hit, or the zero vector
    /// when the ray misses.
    /// </summary>
    Vector3 GetConvertPosition(Vector3 position) 
    {
        if (Camera.main.orthographic)
        {
            return Camera.main.ScreenToWorldPoint(position);
        }
        else 
        {
            Ray ray = Camera.main.ScreenPointToRay(position);
            float distance = 0;
            if (plane.Raycast(ray, out distance))
            {
                return ray.GetPoint(distance);
            }
            else 
            {
            	return Vector3.zero;
            }
        }
    }
    
	/// <summary>
	/// The local instance is hurt only by OpBall and the other only by Ball, matching the tags
	/// ShootBall sets. Example: health 1 and a hit of 0.4 leave 0.6 and both bars at 0.6.
	/// </summary>
	public void OnTriggerEnter(Collider c)
    {
        if (isGameOver)      // 게임이 종료되면 
            return;

        if (isMyCharacter)
        {
            if (c.CompareTag("OpBall"))
            {
                health -= c.GetComponent<MultiBall>().m_power;
                if (MultiManager.Instance != null)
                {
                    MultiManager.Instance.m_camera.transform.DOShakePosition(0.5f, 1f);
                }
                else if (NearByManager.Instance != null)
                {
                    NearByManager.Instance.m_camera.transform.DOShakePosition(0.5f, 1f);
                }

                // On death the collider is switched off to stop repeat hits. The destroy particles
                // expect a head particle at child 0 and a body particle at child 0 of that.
                // isGameOver is set only after the die animation, and only if one exists. Powers
                // such as 0.2 are inexact in float, so a near-zero remainder counts as zero.
                if (health <= 0.0001f)
                {
                    health = 0f;
                    SetCollider(false);

                    GameObject par = Instantiate(m_parDestroy);
                    par.transform.SetParent(this.transform);
                    par.transform.localPosition = new Vector3(0, 1.9f, 0);
                    par.transform.localScale = Vector3.one;

                    ParticleSystem head = par.transform.GetChild(0).GetComponent<ParticleSystem>();
                    var headMain = head.main;
                    headMain.startColor = character.GetHeadColor();

                    ParticleSystem body = par.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>();
                    var bodyMain = body.main;
                    bodyMain.startColor = character.GetBodyColor();

                    if (shotAnimation != null)
                    {
                        // When this local character dies, the callback sends OnSendWinMessageAll
                        // and calls ShowGameOver(false).
                        shotAnimation.PlayDieAnimation(() =>
                        {
                            if (Multiplay.Instance != null)
                            {
                                Multiplay.Instance.OnSendWinMessageAll();
                            }
                            else if (NearByPlay.Instance != null)
                            {
                                NearByPlay.Instance.OnSendWinMessageAll();
                            }

                            if (MultiManager.Instance != null)
                            {
                                MultiManager.Instance.ShowGameOver(false);
                            }
                            else if (NearByManager.Instance != null)
                            {
                                NearByManager.Instance.ShowGameOver(false);
                            }
                            isGameOver = true;
                        });
                    }
                }
                else
                {
                    // Power above its original value, as after item 1, shows the critical effect;
                    // otherwise the plain damage effect plays.
                    if (c.GetComponent<MultiBall>().m_power > c.GetComponent<MultiBall>().m_originPower)
                    {
                        GameObject par = Instantiate(m_parCritical);
                        par.transform.SetParent(this.transform);
                        par.transform.localPosition = new Vector3(0, 1.9f, 0);
                        par.transform.localScale = Vector3.one;
                    }
                    else
                    {
                        GameObject par = Instantiate(m_parDamage);
                        par.transform.SetParent(this.transform);
                        par.transform.localPosition = new Vector3(0, 1.9f, 0);
                        par.transform.localScale = Vector3.one;
                    }

                    if (shotAnimation != null)
                    {
                        shotAnimation.PlayDamageAnimation(m_bodyPosy);
                    }
                }

                // The ball's power is reset after every hit, so a doubled value is spent on one
                // hit.
                c.GetComponent<MultiBall>().m_power = c.GetComponent<MultiBall>().m_originPower;

                m_health.fillAmount = health / maxHealth;
                m_topHealth.fillAmount = health / maxHealth;
            }
        }
        else
        {
            // Mirror of the branch above for the other player's instance: it takes hits from this
            // side's Ball and, on death, sends OnSendLoseMessageAll and calls ShowGameOver(true).
            if (c.CompareTag("Ball"))
            {
                health -= c.GetComponent<MultiBall>().m_power;

                if (health <= 0.0001f)
                {
                    health = 0f;
                    SetCollider(false);

                    GameObject par = Instantiate(m_parDestroy);
                    par.transform.SetParent(this.transform);
                    par.transform.localPosition = new Vector3(0, 1.9f, 0);
                    par.transform.localScale = Vector3.one;

                    ParticleSystem head = par.transform.GetChild(0).GetComponent<ParticleSystem>();
                    var headMain = head.main;
                    headMain.startColor = character.GetHeadColor();

                    ParticleSystem body = par.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>();
                    var bodyMain = body.main;
                    bodyMain.startColor = character.GetBodyColor();

                    if (shotAnimation != null)
                    {
                        shotAnimation.PlayDieAnimation(() =>
                        {
                            if (Multiplay.Instance != null)
                            {
                                Multiplay.Instance.OnSendLoseMessageAll();
                            }
                            else if (NearByPlay.Instance != null)
                            {
                                NearByPlay.Instance.OnSendLoseMessageAll();
                            }

                            if (MultiManager.Instance != null)
                            {
                                MultiManager.Instance.ShowGameOver(true);
                            }
                            else if (NearByManager.Instance != null)
                            {
                                NearByManager.Instance.ShowGameOver(true);
                            }
                            isGameOver = true;
                        });
                    }
                }
                else
                {
                    if (c.GetComponent<MultiBall>().m_power > c.GetComponent<MultiBall>().m_originPower)
                    {
                        GameObject par = Instantiate(m_parCritical);
                        par.transform.SetParent(this.transform);
                        par.transform.localPosition = new Vector3(0, 1.9f, 0);
                        par.transform.localScale = Vector3.one;
                    }
                    else
                    {
                        GameObject par = Instantiate(m_parDamage);
                        par.transform.SetParent(this.transform);
                        par.transform.localPosition = new Vector3(0, 1.9f, 0);
                        par.transform.localScale = Vector3.one;
                    }

                    if (shotAnimation != null)
                    {
                        shotAnimation.PlayDamageAnimation(m_bodyPosy);
                    }
                }

                c.GetComponent<MultiBall>().m_power = c.GetComponent<MultiBall>().m_originPower;

                m_health.fillAmount = health / maxHealth;
                m_topHealth.fillAmount = health / maxHealth;
            }
        }
	}

    public void SetFillAmount(float newHealth)
    {
        
    }

    /// <summary>
    /// Stops Update, Init and OnTriggerEnter from acting, and kills both timer tweens so no timed
    /// shot fires.
    /// </summary>
    public void SetGameOver()
    {
        isGameOver = true;
        m_timer.DOKill();
        m_topTimer.DOKill();
    }
}
