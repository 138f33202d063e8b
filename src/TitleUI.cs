using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The title canvas: its gold label, gacha button, shop button and popups. Instance is set only
/// while the title scene is loaded.
/// </summary>
public class TitleUI : MonoBehaviour
{
    public static TitleUI Instance;

    public Text m_textGold;
    public CubeGotch m_gotchaBtn;
    public Button m_btnShop;
    public GameObject m_btnInfinite;
    public GameObject m_btnPvp;
    public GameObject m_btnGatchaMaking;
    public GameObject m_cameraCharacter;
    public GameObject m_characterCube;
    public GameObject m_guideDot;
    public GameObject m_popupAdCoin;
    public GameObject m_popupAdEmpty;
    public GameObject m_popupEmptyBall;
    public GameObject m_popupThemeOpen;
    public GameObject m_facebookBtn;
    public GameObject m_facebookGoldText;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        SetGoldText();
        SetGotchaBtn();
    }

    public void SetGoldText()
    {
        m_textGold.text = Static.s_goldCount.ToString("N0");
    }

    public void SetGotchaBtn()
    {
        m_gotchaBtn.SetImage();
    }
}
