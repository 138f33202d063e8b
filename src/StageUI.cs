using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stage scene's UI references, handed to the persisting StageManager on every reload.
/// Arrays start empty, as Unity's serializer leaves them.
/// </summary>
[System.Serializable]
public class StageUI
{
    public BallCounter balls;
    public Text goldText;
    public Text gainGoldText;
    public GameObject gainGoldBg;
    public Text roundInfoText;
    public Text stageInfoText;
    public GameObject stageInfo;
    public GameObject tutorialParent;
    public GameObject replayButton;
    public RectTransform cancelPanel;
    // [0] an empty flag, [1] a holed flag
    public Sprite[] flagImages = new Sprite[0];
    public Image[] stageFlags = new Image[0];
    public RectTransform[] holeMarks = new RectTransform[0];

    public ClearUI clearUI;
    public ContinueUI continueUI;
    // shown instead of continueUI when signed in, with the leaderboard
    public ContinueUI continueUI2;
    public FailedUI failedUI;
    public GameObject ademptyPop;
    public PopRate ratePop;
    public PopProfessional infinitePop;
    public PopProfessional pvpPop;
    public PopShop shopPop;

    public InfiniteSwitch sceneSwitcher;
    public InfiniteSwitch infiniteToMain;
    public StageSwitch stageSceneSwitcher;
    public StageSwitch stageToMain;
}
