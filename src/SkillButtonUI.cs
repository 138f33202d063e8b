/*
 * Highlights a skill button when its skillIndex matches GameManager's current skill, and sets that
 * skill when selected. It re-checks on Start and whenever GameManager raises actionUseSkill,
 * subscribing in Awake and unsubscribing in OnDestroy.
 */
using UnityEngine;

public class SkillButtonUI : MonoBehaviour
{
    public int skillIndex = 0;
    public GameObject highlightObject;

    //--------------------------------------------------
    void Awake()
    {
        if(GameManager.Instance != null)
        {
            GameManager.Instance.actionUseSkill += CheckSelect;
        }
    }

    //--------------------------------------------------
    void OnDestroy()
    {
        if(GameManager.Instance != null)
        {
            GameManager.Instance.actionUseSkill -= CheckSelect;
        }
    }

    //--------------------------------------------------
    void Reset()
    {
        // Reset runs in the editor when the component is added or reset; the search includes this
        // button, so with two buttons already present it finds three and takes index 2.
        SkillButtonUI[] buttons = FindObjectsOfType<SkillButtonUI>();
        if (buttons != null)
        {
            skillIndex = (buttons.Length - 1);
        }
        else
        {
            skillIndex = 0;
        }
    }

    //--------------------------------------------------
    void Start()
    {
        // Checking on Start sets the highlight before any actionUseSkill event arrives.
        CheckSelect();
    }

    //--------------------------------------------------
    void CheckSelect()
    {
        if(GameManager.Instance != null)
        {
            if (skillIndex == GameManager.Instance.GetSkillIndex())
            {
                if (highlightObject != null)
                {
                    highlightObject.SetActive(true);
                }
            }
            else
            {
                if (highlightObject != null)
                {
                    highlightObject.SetActive(false);
                }
            }
        }
    }

    //--------------------------------------------------
    public void Select()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.SetSkill(skillIndex);
        }
    }
}
