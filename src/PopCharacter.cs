using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PopCharacter : MonoBehaviour
{
    public static PopCharacter Instance;

    public Transform    m_scrollHead;
    public Transform    m_scrollBody;
    public Transform    m_scrollStick;
    public Transform    m_gotchaObj;

    public Text         m_textBodyName;
    public Text         m_textHeadName;
    public Text         m_textTotalLine;
    public Text         m_textGold;
    private int         m_needGold = 500;

    public Button       m_btnHead;
    public Button       m_btnBody;
    public Button       m_btnStick;

    public Sprite       m_cardHead;
    public Sprite       m_cardBody;
    public Sprite       m_cardStick;

    public GameObject   m_btnGotcha;

    public PopEnchant   m_popEnchant;

    private CharacterItem m_tempItem;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
    }

	// Use this for initialization
	private void Start()
    {
        for (int i = 0; i < m_scrollHead.childCount; i++)
        {
            m_scrollHead.GetChild(i).GetComponent<ItemData>().SetLevel(0);
            int index = Static.s_itemHead.FindIndex(x => x.m_index == i);
            if (index >= 0)
            {
                m_scrollHead.GetChild(i).GetComponent<ItemData>().SetLevel(Static.s_itemHead[index].m_level);
            }
        }

        for (int i = 0; i < m_scrollBody.childCount; i++)
        {
            m_scrollBody.GetChild(i).GetComponent<ItemData>().SetLevel(0);
            int index = Static.s_itemBody.FindIndex(x => x.m_index == i);
            if (index >= 0)
            {
                m_scrollBody.GetChild(i).GetComponent<ItemData>().SetLevel(Static.s_itemBody[index].m_level);
            }
        }

        for (int i = 0; i < m_scrollStick.childCount; i++)
        {
            m_scrollStick.GetChild(i).GetComponent<ItemData>().SetLevel(0);
            int index = Static.s_itemStick.FindIndex(x => x.m_index == i);
            if (index >= 0)
            {
                m_scrollStick.GetChild(i).GetComponent<ItemData>().SetLevel(Static.s_itemStick[index].m_level);
            }
        }
    }

    public void SetGoldText()
    {
        m_textGold.text = Static.s_goldCount.ToString("N0");
    }

    public void OnSetItemPosition()
    {
        float realWidth = (1136 * ((float)Screen.width / Screen.height)) / 1.775f;

        float posY = m_scrollHead.rectTransform().anchoredPosition.y;
        m_scrollHead.GetChild(Static.s_headIndex).GetComponent<Toggle>().isOn = true;
        m_textHeadName.text = m_scrollHead.GetChild(Static.s_headIndex).GetComponent<CharacterItem>().m_itemName;
        m_scrollHead.rectTransform().anchoredPosition = new Vector2(-m_scrollHead.GetChild(Static.s_headIndex).rectTransform().anchoredPosition.x + realWidth / 2f, posY);

        posY = m_scrollBody.rectTransform().anchoredPosition.y;
        m_scrollBody.GetChild(Static.s_bodyIndex).GetComponent<Toggle>().isOn = true;
        m_textBodyName.text = m_scrollBody.GetChild(Static.s_bodyIndex).GetComponent<CharacterItem>().m_itemName;
        m_scrollBody.rectTransform().anchoredPosition = new Vector2(-m_scrollBody.GetChild(Static.s_bodyIndex).rectTransform().anchoredPosition.x + realWidth / 2f, posY);

        posY = m_scrollStick.rectTransform().anchoredPosition.y;
        m_scrollStick.GetChild(Static.s_stickIndex).GetComponent<Toggle>().isOn = true;
        m_scrollStick.rectTransform().anchoredPosition = new Vector2(-m_scrollStick.GetChild(Static.s_stickIndex).rectTransform().anchoredPosition.x + realWidth / 2f, posY);

        SetTotalLineText();

        m_textGold.text = Static.s_goldCount.ToString("N0");
    }

    public void SetHeadNameMain()
    {
        string partName = m_scrollHead.GetChild(Static.s_headIndex).GetComponent<CharacterItem>().m_itemName;
        if (MapController.Instance != null && MapController.Instance.m_textHead != null)
        {
            MapController.Instance.m_textHead.text = partName;
        }
    }

    public void SetTotalLineTextMain()
    {
        int total = 0;
        int index = Static.s_itemHead.FindIndex(x => x.m_index == Static.s_headIndex);
        int lineCount;
        if (index >= 0)
        {
            lineCount = Static.s_itemHead[index].m_level;
            total += lineCount;
        }

        index = Static.s_itemBody.FindIndex(x => x.m_index == Static.s_bodyIndex);
        if (index >= 0)
        {
            lineCount = Static.s_itemBody[index].m_level;
            total += lineCount;
        }

        index = Static.s_itemStick.FindIndex(x => x.m_index == Static.s_stickIndex);
        if (index >= 0)
        {
            lineCount = Static.s_itemStick[index].m_level;
            total += lineCount;
        }

        if (MapController.Instance != null && MapController.Instance.m_textGuidLine != null)
        {
            MapController.Instance.m_textGuidLine.text = string.Format("+{0}", total);
        }
    }

    public void SetTotalLineTextMain(int totalLine)
    {
        if (MapController.Instance != null && MapController.Instance.m_textGuidLine != null)
        {
            MapController.Instance.m_textGuidLine.text = string.Format("+{0}", totalLine);
        }
    }

    public void SetTotalLineText()
    {
        int total = 0;
        int index = Static.s_itemHead.FindIndex(x => x.m_index == Static.s_headIndex);
        int headLevel;
        if (index >= 0)
        {
            headLevel = Static.s_itemHead[index].m_level;
            total += headLevel;
            SetBtnHead(Static.s_headIndex, headLevel);
        }

        index = Static.s_itemBody.FindIndex(x => x.m_index == Static.s_bodyIndex);
        int bodyLevel;
        if (index >= 0)
        {
            bodyLevel = Static.s_itemBody[index].m_level;
            total += bodyLevel;
            SetBtnBody(Static.s_bodyIndex, bodyLevel);
        }

        index = Static.s_itemStick.FindIndex(x => x.m_index == Static.s_stickIndex);
        if (index >= 0)
        {
            int stickLevel = Static.s_itemStick[index].m_level;
            total += stickLevel;
            SetBtnStick(Static.s_stickIndex, stickLevel);
        }

        m_textTotalLine.text = string.Format("+{0}", total);

        SetTotalLineTextMain(total);
    }

    public void SetBtnHead(int index, int level)
    {
        if(m_btnHead != null)
        {
            m_btnHead.transform.GetChild(0).GetComponent<Image>().sprite = m_scrollHead.GetChild(index).GetComponent<ItemData>().m_imageItem.sprite;
            m_btnHead.transform.GetChild(1).GetComponent<Text>().text = string.Format("<color=#FFD0D0FF>Head</color> : +{0}", level);
        }
    }

    public void SetBtnBody(int index, int level)
    {
        if (m_btnBody != null)
        {
            m_btnBody.transform.GetChild(0).GetComponent<Image>().sprite = m_scrollBody.GetChild(index).GetComponent<ItemData>().m_imageItem.sprite;
            m_btnBody.transform.GetChild(1).GetComponent<Text>().text = string.Format("<color=#caecff>Body</color> : +{0}", level);
        }
    }

    public void SetBtnStick(int index, int level)
    {
        if (m_btnStick != null)
        {
            m_btnStick.transform.GetChild(0).GetComponent<Image>().sprite = m_scrollStick.GetChild(index).GetComponent<ItemData>().m_imageItem.sprite;
            m_btnStick.transform.GetChild(1).GetComponent<Text>().text = string.Format("<color=#FFB2FCFF>Club</color> : +{0}", level);
        }
    }

    public void OnCancelGotcha()
    {
        TitleUI.Instance.m_btnInfinite.SetActive(true);
        TitleUI.Instance.m_btnPvp.SetActive(true);
        TitleUI.Instance.m_btnGatchaMaking.SetActive(false);
        TitleUI.Instance.m_cameraCharacter.SetActive(false);
        TitleUI.Instance.m_characterCube.SetActive(false);
        TitleUI.Instance.gameObject.GetComponent<Animator>().Play("Canvas_ui_on");
    }

    public void OnGotcha()
    {
        if(Static.s_cubeCount > 0)
        {
            TitleUI.Instance.m_btnInfinite.SetActive(false);
            TitleUI.Instance.m_btnPvp.SetActive(false);
            TitleUI.Instance.m_btnGatchaMaking.SetActive(true);
            TitleUI.Instance.m_cameraCharacter.SetActive(true);
            TitleUI.Instance.m_characterCube.SetActive(true);
            TitleUI.Instance.m_characterCube.GetComponent<Animator>().Play("Character_Cube_start");
            TitleUI.Instance.gameObject.GetComponent<Animator>().Play("Canvas_ui_off");

            return;
        }
        else
        {
            if (Static.s_goldCount < 500)
            {
                TitleUI.Instance.m_btnShop.onClick.Invoke();
                return;
            }
        }
 
        TitleUI.Instance.m_btnInfinite.SetActive(false);
        TitleUI.Instance.m_btnPvp.SetActive(false);
        TitleUI.Instance.m_btnGatchaMaking.SetActive(true);
        TitleUI.Instance.m_cameraCharacter.SetActive(true);
        TitleUI.Instance.m_characterCube.SetActive(true);
        TitleUI.Instance.m_characterCube.GetComponent<Animator>().Play("Character_Cube_start");
        TitleUI.Instance.gameObject.GetComponent<Animator>().Play("Canvas_ui_off");
    }

    public void OnStartGotcha()
    {
        if (Static.s_cubeCount > 0)
        {
            Static.s_cubeCount--;
            if(Static.s_cubeCount < 0)
            {
                Static.s_cubeCount = 0;
            }
            Static.SaveUserData();
            TitleUI.Instance.SetGotchaBtn();
        }
        else
        {
            Static.s_goldCount -= 500;
            if(Static.s_goldCount < 0)
            {
                Static.s_goldCount = 0;
            }
            Static.SaveUserData();
            TitleUI.Instance.SetGoldText();
        }

        OnSetItemPosition();

        int partIndex = Random.Range(0, 7);
        int randNum = 0;

        if (0 <= partIndex && partIndex < 3)
        {
            randNum = Random.Range(0, CharacterManager.Instance.m_heads.Count);
        }
        else if (3 <= partIndex && partIndex < 6)
        {
            randNum = Random.Range(0, CharacterManager.Instance.m_bodies.Count);
        }
        else
        {
            randNum = Random.Range(0, CharacterManager.Instance.m_sticks.Count);
        }

        float realWidth = (1136 * ((float)Screen.width / Screen.height)) / 1.775f;

        transform.parent.GetComponent<AnimatorCallback>().Play("POP_character_on_3", delegate ()
        {
            m_btnGotcha.SetActive(false);

            if (0 <= partIndex && partIndex < 3)
            {
                m_btnHead.onClick.Invoke();

                var index = Static.s_itemHead.FindIndex(x => x.m_index == randNum);
                int level = 1;
                if (index < 0)
                {
                    Static.s_itemHead.Add(new UserItem(randNum, 1));
                }
                else
                {
                    Static.s_itemHead[index].m_level++;

                    if (Static.s_itemHead[index].m_level > Static.s_itemHead[index].m_maxLevel)
                    {
                        Static.s_itemHead[index].m_level = Static.s_itemHead[index].m_maxLevel;
                    }
                    level = Static.s_itemHead[index].m_level;
                }

                Static.SaveUserItem();

                float posX;
                float scrollPosX = m_scrollHead.rectTransform().anchoredPosition.x;
                posX = scrollPosX + m_scrollHead.GetChild(randNum).rectTransform().anchoredPosition.x - realWidth / 2f;

                m_gotchaObj.parent.GetComponent<RectTransform>().DOAnchorPos(new Vector2(posX, -192f), 0.5f).SetEase(Ease.Linear).SetDelay(0.5f).OnComplete(()
                        =>
                {
                    if (index >= 0 && Static.s_headIndex == Static.s_itemHead[index].m_index)
                    {
                        SetBtnHead(index, level);
                        SetTotalLineText();
                    }

                    string prefab = string.Empty;
                    if (0 < level && level <= 3)
                    {
                        prefab = "Prefab/Won Effect/Won Effect-01";
                    }
                    else if (3 < level && level <= 6)
                    {
                        prefab = "Prefab/Won Effect/Won Effect-02";
                    }
                    else if (6 < level && level <= 10)
                    {
                        prefab = "Prefab/Won Effect/Won Effect-03";
                    }

                    GameObject prefabObj = Resources.Load(prefab) as GameObject;
                    GameObject effectObj;
                    if (prefabObj != null)
                    {
                        effectObj = Instantiate(prefabObj);

                        effectObj.transform.SetParent(m_scrollHead.GetChild(randNum));
                        effectObj.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
                        effectObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                        effectObj.GetComponent<RectTransform>().localRotation = Quaternion.Euler(Vector3.zero);
                        effectObj.GetComponent<RectTransform>().localScale = Vector3.one;

                        effectObj.transform.GetChild(1).GetComponent<Text>().text = string.Format(level == 10 ? "+{0}(MAX)" : "+{0}", level);
                    }

                    var seq = DOTween.Sequence();
                    seq.AppendInterval(0.5f);
                    seq.AppendCallback(() =>
                    {
                        m_scrollHead.GetChild(randNum).GetComponent<ItemData>().SetLevel(level);
                    });
                });
            }
            else if (3 <= partIndex && partIndex < 6)
            {
                m_btnBody.onClick.Invoke();

                var index = Static.s_itemBody.FindIndex(x => x.m_index == randNum);
                int level = 1;
                if (index < 0)
                {
                    Static.s_itemBody.Add(new UserItem(randNum, 1));
                }
                else
                {
                    Static.s_itemBody[index].m_level++;

                    if (Static.s_itemBody[index].m_level > Static.s_itemBody[index].m_maxLevel)
                    {
                        Static.s_itemBody[index].m_level = Static.s_itemBody[index].m_maxLevel;
                    }
                    level = Static.s_itemBody[index].m_level;

                    if (Static.s_bodyIndex == Static.s_itemBody[index].m_index)
                    {
                        SetBtnBody(index, level);
                        SetTotalLineText();
                    }
                }

                Static.SaveUserItem();

                float posX;
                float scrollPosX = m_scrollBody.rectTransform().anchoredPosition.x;
                posX = scrollPosX + m_scrollBody.GetChild(randNum).rectTransform().anchoredPosition.x - realWidth / 2f;

                m_gotchaObj.parent.GetComponent<RectTransform>().DOAnchorPos(new Vector2(posX, -192f), 0.5f).SetEase(Ease.Linear).SetDelay(0.5f).OnComplete(()
                        =>
                {
                    if (index >= 0)
                    {
                        if (Static.s_bodyIndex == Static.s_itemBody[index].m_index)
                        {
                            SetBtnBody(index, level);
                            SetTotalLineText();
                        }
                    }

                    string prefab = string.Empty;
                    if (0 < level && level <= 3)
                    {
                        prefab = "Prefab/Won Effect/Won Effect-01";
                    }
                    else if (3 < level && level <= 6)
                    {
                        prefab = "Prefab/Won Effect/Won Effect-02";
                    }
                    else if (6 < level && level <= 10)
                    {
                        prefab = "Prefab/Won Effect/Won Effect-03";
                    }

                    GameObject prefabObj = Resources.Load(prefab) as GameObject;
                    GameObject effectObj;
                    if (prefabObj != null)
                    {
                        effectObj = Instantiate(prefabObj);

                        effectObj.transform.SetParent(m_scrollBody.GetChild(randNum));
                        effectObj.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
                        effectObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                        effectObj.GetComponent<RectTransform>().localRotation = Quaternion.Euler(Vector3.zero);
                        effectObj.GetComponent<RectTransform>().localScale = Vector3.one;

                        effectObj.transform.GetChild(1).GetComponent<Text>().text = string.Format(level == 10 ? "+{0}(MAX)" : "+{0}", level);
                    }

                    var seq = DOTween.Sequence();
                    seq.AppendInterval(0.5f);
                    seq.AppendCallback(() =>
                    {
                        m_scrollBody.GetChild(randNum).GetComponent<ItemData>().SetLevel(level);
                    });
                });
            }
            else
            {
                m_btnStick.onClick.Invoke();

                var index = Static.s_itemStick.FindIndex(x => x.m_index == randNum);
                int level = 1;
                if (index < 0)
                {
                    Static.s_itemStick.Add(new UserItem(randNum, 1));
                }
                else
                {
                    Static.s_itemStick[index].m_level++;

                    if (Static.s_itemStick[index].m_level > Static.s_itemStick[index].m_maxLevel)
                    {
                        Static.s_itemStick[index].m_level = Static.s_itemStick[index].m_maxLevel;
                    }
                    level = Static.s_itemStick[index].m_level;
                }

                Static.SaveUserItem();

                float posX;
                float scrollPosX = m_scrollStick.rectTransform().anchoredPosition.x;
                posX = scrollPosX + m_scrollStick.GetChild(randNum).rectTransform().anchoredPosition.x - realWidth / 2f;

                m_gotchaObj.parent.GetComponent<RectTransform>().DOAnchorPos(new Vector2(posX, -192f), 0.5f).SetEase(Ease.Linear).SetDelay(0.5f).OnComplete(()
                        =>
                {
                    if (index >= 0)
                    {
                        if (Static.s_stickIndex == Static.s_itemStick[index].m_index)
                        {
                            SetBtnStick(index, level);
                            SetTotalLineText();
                        }
                    }

                    string prefab = string.Empty;
                    if (0 < level && level <= 3)
                    {
                        prefab = "Prefab/Won Effect/Won Effect-01";
                    }
                    else if (3 < level && level <= 6)
                    {
                        prefab = "Prefab/Won Effect/Won Effect-02";
                    }
                    else if (6 < level && level <= 10)
                    {
                        prefab = "Prefab/Won Effect/Won Effect-03";
                    }

                    GameObject prefabObj = Resources.Load(prefab) as GameObject;
                    GameObject effectObj;
                    if (prefabObj != null)
                    {
                        effectObj = Instantiate(prefabObj);

                        effectObj.transform.SetParent(m_scrollStick.GetChild(randNum));
                        effectObj.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
                        effectObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                        effectObj.GetComponent<RectTransform>().localRotation = Quaternion.Euler(Vector3.zero);
                        effectObj.GetComponent<RectTransform>().localScale = Vector3.one;

                        effectObj.transform.GetChild(1).GetComponent<Text>().text = string.Format(level == 10 ? "+{0}(MAX)" : "+{0}", level);
                    }

                    var seq = DOTween.Sequence();
                    seq.AppendInterval(0.5f);
                    seq.AppendCallback(() =>
                    {
                        m_scrollStick.GetChild(randNum).GetComponent<ItemData>().SetLevel(level);
                    });
                });
            }
        });

        m_gotchaObj.parent.GetComponent<RectTransform>().DOKill(true);
        m_gotchaObj.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 30f);

        if (0 <= partIndex && partIndex < 3)
        {
            float posY = m_scrollHead.rectTransform().anchoredPosition.y;
            m_scrollHead.rectTransform().anchoredPosition = new Vector2(-m_scrollHead.GetChild(randNum).rectTransform().anchoredPosition.x + realWidth / 2f, posY);

            var posSeq = DOTween.Sequence();
            posSeq.AppendInterval(0.3f);
            posSeq.AppendCallback(() =>
            {
            });

            if (m_cardHead)
            {
                m_gotchaObj.GetComponent<Image>().sprite = m_cardHead;
            }

            string partName = m_scrollHead.GetChild(randNum).GetComponent<CharacterItem>().m_itemName;
            m_gotchaObj.GetChild(0).GetComponent<Image>().sprite = m_scrollHead.GetChild(randNum).GetComponent<ItemData>().m_imageItem.sprite;
            m_gotchaObj.GetChild(1).GetComponent<Image>().sprite = m_scrollHead.GetChild(randNum).GetComponent<ItemData>().m_imageItem.sprite;
            m_gotchaObj.GetChild(2).GetComponent<Text>().text = partName;
        }
        else if (3 <= partIndex && partIndex < 6)
        {
            float posY = m_scrollBody.rectTransform().anchoredPosition.y;
            m_scrollBody.rectTransform().anchoredPosition = new Vector2(-m_scrollBody.GetChild(randNum).rectTransform().anchoredPosition.x + realWidth / 2f, posY);

            var posSeq = DOTween.Sequence();
            posSeq.AppendInterval(0.3f);
            posSeq.AppendCallback(() =>
            {
            });

            if (m_cardBody)
            {
                m_gotchaObj.GetComponent<Image>().sprite = m_cardBody;
            }

            string partName = m_scrollBody.GetChild(randNum).GetComponent<CharacterItem>().m_itemName;
            m_gotchaObj.GetChild(0).GetComponent<Image>().sprite = m_scrollBody.GetChild(randNum).GetComponent<ItemData>().m_imageItem.sprite;
            m_gotchaObj.GetChild(1).GetComponent<Image>().sprite = m_scrollBody.GetChild(randNum).GetComponent<ItemData>().m_imageItem.sprite;
            m_gotchaObj.GetChild(2).GetComponent<Text>().text = partName;
        }
        else
        {
            float posY = m_scrollStick.rectTransform().anchoredPosition.y;
            m_scrollStick.rectTransform().anchoredPosition = new Vector2(-m_scrollStick.GetChild(randNum).rectTransform().anchoredPosition.x + realWidth / 2f, posY);

            var posSeq = DOTween.Sequence();
            posSeq.AppendInterval(0.3f);
            posSeq.AppendCallback(() =>
            {
            });

            if (m_cardStick)
            {
                m_gotchaObj.GetComponent<Image>().sprite = m_cardStick;
            }
            m_gotchaObj.GetChild(0).GetComponent<Image>().sprite = m_scrollStick.GetChild(randNum).GetComponent<ItemData>().m_imageItem.sprite;
            m_gotchaObj.GetChild(1).GetComponent<Image>().sprite = m_scrollStick.GetChild(randNum).GetComponent<ItemData>().m_imageItem.sprite;
            m_gotchaObj.GetChild(2).GetComponent<Text>().text = string.Empty;
        }
    }

    public void OnShowEnchantPop(Transform sender)
    {
        m_popEnchant.m_parHead.SetActive(false);
        m_popEnchant.m_parBody.SetActive(false);
        m_popEnchant.m_parStick.SetActive(false);
        int level = 0;

        if (sender.GetComponent<CharacterItem>().m_itemType == CharacterItem.ItemType.Head)
        {
            m_popEnchant.m_imageBg.sprite = m_cardHead;
            m_popEnchant.m_parHead.SetActive(true);

            var index = Static.s_itemHead.FindIndex(x => x.m_index == sender.GetComponent<CharacterItem>().m_itemIndex);
            if (index >= 0)
            {
                level = Static.s_itemHead[index].m_level;
            }
        }
        else if (sender.GetComponent<CharacterItem>().m_itemType == CharacterItem.ItemType.Body)
        {
            m_popEnchant.m_imageBg.sprite = m_cardBody;
            m_popEnchant.m_parBody.SetActive(true);

            var index = Static.s_itemBody.FindIndex(x => x.m_index == sender.GetComponent<CharacterItem>().m_itemIndex);
            if (index >= 0)
            {
                level = Static.s_itemBody[index].m_level;
            }
        }
        else if (sender.GetComponent<CharacterItem>().m_itemType == CharacterItem.ItemType.Stick)
        {
            m_popEnchant.m_imageBg.sprite = m_cardStick;
            m_popEnchant.m_parStick.SetActive(true);

            var index = Static.s_itemStick.FindIndex(x => x.m_index == sender.GetComponent<CharacterItem>().m_itemIndex);
            if (index >= 0)
            {
                level = Static.s_itemStick[index].m_level;
            }
        }

        m_popEnchant.m_imageItem.sprite = sender.GetComponent<ItemData>().m_imageItem.sprite;

        m_popEnchant.m_textLevelFrom.text = string.Format("+{0}", level);
        m_popEnchant.m_textLevelTo.text = string.Format("+{0}", level + 1);
        
        m_needGold = 500;
        for(int i = 1; i < level; i++)
        {
            m_needGold *= 2;
        }
        m_popEnchant.m_textGold.text = string.Format("{0}", m_needGold);

        m_popEnchant.m_btnEnchant.onClick.RemoveAllListeners();
        m_popEnchant.m_btnEnchant.onClick.AddListener(delegate ()
        {
            m_needGold = 500;
            for (int i = 1; i < level; i++)
            {
                m_needGold *= 2;
            }

            if (Static.s_goldCount < m_needGold)
            {
                TitleUI.Instance.m_btnShop.onClick.Invoke();
                return;
            }

            Static.s_goldCount -= m_needGold;
            Static.SaveUserData();
            
            m_textGold.text =Static.s_goldCount.ToString("N0");

            TitleUI.Instance.SetGoldText();

            int itemLevel = 0;
            if (sender.GetComponent<CharacterItem>().m_itemType == CharacterItem.ItemType.Head)
            {
                var index = Static.s_itemHead.FindIndex(x => x.m_index == sender.GetComponent<CharacterItem>().m_itemIndex);
                Static.s_itemHead[index].m_level++;

                if (Static.s_itemHead[index].m_level > Static.s_itemHead[index].m_maxLevel)
                {
                    Static.s_itemHead[index].m_level = Static.s_itemHead[index].m_maxLevel;
                }
                itemLevel = Static.s_itemHead[index].m_level;

                SetBtnHead(Static.s_itemHead[index].m_index, itemLevel);
                SetTotalLineText();
            }
            else if (sender.GetComponent<CharacterItem>().m_itemType == CharacterItem.ItemType.Body)
            {
                var index = Static.s_itemBody.FindIndex(x => x.m_index == sender.GetComponent<CharacterItem>().m_itemIndex);
                Static.s_itemBody[index].m_level++;

                if (Static.s_itemBody[index].m_level > Static.s_itemBody[index].m_maxLevel)
                {
                    Static.s_itemBody[index].m_level = Static.s_itemBody[index].m_maxLevel;
                }
                itemLevel = Static.s_itemBody[index].m_level;

                SetBtnBody(Static.s_itemBody[index].m_index, itemLevel);
                SetTotalLineText();
            }
            else if (sender.GetComponent<CharacterItem>().m_itemType == CharacterItem.ItemType.Stick)
            {
                var index = Static.s_itemStick.FindIndex(x => x.m_index == sender.GetComponent<CharacterItem>().m_itemIndex);
                Static.s_itemStick[index].m_level++;

                if (Static.s_itemStick[index].m_level > Static.s_itemStick[index].m_maxLevel)
                {
                    Static.s_itemStick[index].m_level = Static.s_itemStick[index].m_maxLevel;
                }
                itemLevel = Static.s_itemStick[index].m_level;

                SetBtnStick(Static.s_itemStick[index].m_index, itemLevel);
                SetTotalLineText();
            }

            string prefab = string.Empty;
            if (0 < itemLevel && itemLevel <= 3)
            {
                prefab = "Prefab/Won Effect/Won Effect-01";
            }
            else if (3 < itemLevel && itemLevel <= 6)
            {
                prefab = "Prefab/Won Effect/Won Effect-02";
            }
            else if (6 < itemLevel && itemLevel <= 10)
            {
                prefab = "Prefab/Won Effect/Won Effect-03";
            }

            GameObject prefabObj = Resources.Load(prefab) as GameObject;
            GameObject effectObj;
            if (prefabObj != null)
            {
                effectObj = Instantiate(prefabObj);

                effectObj.transform.SetParent(sender);
                effectObj.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
                effectObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                effectObj.GetComponent<RectTransform>().localRotation = Quaternion.Euler(Vector3.zero);
                effectObj.GetComponent<RectTransform>().localScale = Vector3.one;

                effectObj.transform.GetChild(1).GetComponent<Text>().text = string.Format(itemLevel == 10 ? "+{0}(MAX)" : "+{0}", itemLevel);
            }

            level = itemLevel;
            m_needGold = 500;
            for (int i = 1; i < itemLevel; i++)
            {
                m_needGold *= 2;
            }

            m_popEnchant.m_textLevelFrom.text = string.Format("+{0}", itemLevel);
            m_popEnchant.m_textLevelTo.text = string.Format("+{0}", itemLevel + 1);
            m_popEnchant.m_textGold.text = string.Format("{0}", m_needGold);
            if (itemLevel == 10)
            {
                sender.GetComponent<ItemData>().m_btnEnchant.gameObject.SetActive(false);
                m_popEnchant.gameObject.SetActive(false);
            }

            var seq = DOTween.Sequence();
            seq.AppendInterval(0.5f);
            seq.AppendCallback(()=>
            {
                sender.GetComponent<ItemData>().SetLevel(itemLevel);
            });

            Static.SaveUserItem();
        });

        m_popEnchant.gameObject.SetActive(true);
    }

    public void OnShare(Camera camera)
    {
#if UNITY_ANDROID
        DGSingleton<DGNative>.Instance.ShareImageNative(Define._shareText, DGSingleton<DGNative>.Instance.Capture(camera, Screen.currentResolution.width, Screen.currentResolution.height));
#elif UNITY_IOS
        DGSingleton<DGNative>.Instance.ShareImageNative(Define._shareText, DGSingleton<DGNative>.Instance.Capture(camera));
#endif
    }

    private void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            m_tempItem = CheckSelectedItem();
            if (m_tempItem != null && m_tempItem.GetComponent<Toggle>() != null && m_tempItem.GetComponent<Toggle>().enabled == false)
            {
                m_tempItem.SetItemTemp();
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (m_tempItem != null && m_tempItem.GetComponent<Toggle>() != null && m_tempItem.GetComponent<Toggle>().enabled == false)
            {
                m_tempItem.UnSetItem();
            }
        }
    }

    private CharacterItem CheckSelectedItem()
    {
        PointerEventData pointer = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        pointer.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<UnityEngine.EventSystems.RaycastResult> raycastResults = new List<UnityEngine.EventSystems.RaycastResult>();
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(pointer, raycastResults);

        if (raycastResults.Count > 0)
        {
            int idx = raycastResults.FindIndex(x => !ReferenceEquals(x.gameObject.GetComponent<CharacterItem>(), null));
            if (idx >= 0)
            {
                return raycastResults[idx].gameObject.GetComponent<CharacterItem>();
            }
        }
        return null;
    }
}
