/*
 * Handles one equipment choice (head, body or stick) on the character screen. OnSetItem commits
 * the choice when its Toggle is on: it stores the index in Static and updates both preview dummies
 * and the character popup. It also shows the enchant button only while the owned item is below its
 * maximum level, then saves user data. SetItemTemp shows the item on both dummies without storing
 * it. UnSetItem puts back the meshes for Static's saved indices and the name texts that
 * SetItemTemp replaced, so the two are meant to be called as a pair.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Character item.
/// </summary>
public class CharacterItem : MonoBehaviour {
    public enum ItemType {
        Head,
        Body,
        Stick
    }

    public ItemType m_itemType = ItemType.Head;
    public int m_itemIndex = 0;
    public string m_itemName = string.Empty;
    /// <summary>
    /// Height applied to the body holder when this body is chosen; -100 means the item carries no
    /// height and the current placement is left alone.
    /// </summary>
    public float m_bodyPosY = -100f;

    /// <summary>
    /// Popup name texts captured by SetItemTemp so UnSetItem can restore them.
    /// </summary>
    private string originBodyName = string.Empty;
    private string originHeadName = string.Empty;

    public void OnSetItem() {
        // A toggle turning off only hides the enchant button and saves nothing.
        if (!GetComponent<Toggle>().isOn) {
            GetComponent<ItemData>().m_btnEnchant.gameObject.SetActive(false);
            return;
        }
        if (m_itemType == ItemType.Head) {
            Static.s_headIndex = m_itemIndex;
            CharacterDummy.Instance.SetHeadMesh(m_itemIndex);
            CharacterStageDummy.Instance.SetHeadMesh(m_itemIndex);
            HeadImage.Instance.SetImage(m_itemIndex);
            
            // Looks up the owned head by its model index; when none matches, index is -1 and the
            // enchant button keeps its current state.
            int index = Static.s_itemHead.FindIndex(x => x.m_index == Static.s_headIndex);
            if (index >= 0) {
                if (Static.s_itemHead[index].m_level == Static.s_itemHead[index].m_maxLevel) {
                    GetComponent<ItemData>().m_btnEnchant.gameObject.SetActive(false);
                } else {
                    GetComponent<ItemData>().m_btnEnchant.gameObject.SetActive(true);
                }
            }

            // Main
            if (PopCharacter.Instance != null)
            {
                PopCharacter.Instance.m_textHeadName.text = m_itemName;
                PopCharacter.Instance.SetHeadNameMain();
                PopCharacter.Instance.SetTotalLineTextMain();
            }
        }
        else if (m_itemType == ItemType.Body) {
            // Stored even when it is -100, so later Start and UnSetItem calls skip repositioning
            // for this body.
            Static.s_curCharacterPosY = m_bodyPosY;
            Static.s_bodyIndex = m_itemIndex;
            CharacterDummy.Instance.SetBodyMesh(m_itemIndex);
            CharacterStageDummy.Instance.SetBodyMesh(m_itemIndex);
            if (m_bodyPosY != -100)
            {
                CharacterDummy.Instance.SetBodyPos(m_bodyPosY);
                // On commit only the main dummy's head gets the punch; the stage dummy is placed
                // without it.
                CharacterDummy.Instance.SetHeadPos(m_bodyPosY, true);
            }
            if (m_bodyPosY != -100)
            {
                CharacterStageDummy.Instance.SetBodyPos(m_bodyPosY);
                CharacterStageDummy.Instance.SetHeadPos(m_bodyPosY, false);
            }

            int index = Static.s_itemBody.FindIndex(x => x.m_index == Static.s_bodyIndex);
            if (index >= 0) {
                if (Static.s_itemBody[index].m_level == Static.s_itemBody[index].m_maxLevel) {
                    GetComponent<ItemData>().m_btnEnchant.gameObject.SetActive(false);
                } else {
                    GetComponent<ItemData>().m_btnEnchant.gameObject.SetActive(true);
                }
            }
            
            // Main
            if (PopCharacter.Instance != null)
            {
                PopCharacter.Instance.m_textBodyName.text = m_itemName;
                PopCharacter.Instance.SetTotalLineTextMain();
            }
        }
        else if (m_itemType == ItemType.Stick) {
            // Sticks change only meshes and the owned-item check; no position or name label is
            // touched.
            Static.s_stickIndex = m_itemIndex;

            int index = Static.s_itemStick.FindIndex(x => x.m_index == Static.s_stickIndex);
            if (index >= 0) {
                if (Static.s_itemStick[index].m_level == Static.s_itemStick[index].m_maxLevel) {
                    GetComponent<ItemData>().m_btnEnchant.gameObject.SetActive(false);
                } else {
                    GetComponent<ItemData>().m_btnEnchant.gameObject.SetActive(true);
                }
            }
            
            CharacterDummy.Instance.SetStickMesh(m_itemIndex);
            CharacterStageDummy.Instance.SetStickMesh(m_itemIndex);
            
            // Main
            if (PopCharacter.Instance != null)
            {
                PopCharacter.Instance.SetTotalLineTextMain();
            }
        }

        if (PopCharacter.Instance != null)
        {
            // Runs for every item type after the type-specific updates and before the selection is
            // saved.
            PopCharacter.Instance.SetTotalLineText();
        }
        
        // Persists the indices and body height written to Static above.
        Static.SaveUserData();
    }

    /// <summary>
    /// Preview only: Static is not written, so UnSetItem can return to the committed look.
    /// </summary>
    public void SetItemTemp() {
        if (m_itemType == ItemType.Head)
        {
            CharacterDummy.Instance.SetHeadMesh(m_itemIndex);
            CharacterStageDummy.Instance.SetHeadMesh(m_itemIndex);
            if (PopCharacter.Instance != null)
            {
                // Captures the current label before overwriting it; UnSetItem writes this value
                // back.
                originHeadName = PopCharacter.Instance.m_textHeadName.text;
                PopCharacter.Instance.m_textHeadName.text = m_itemName;
            }
        }
        else if (m_itemType == ItemType.Body)
        {
            CharacterDummy.Instance.SetBodyMesh(m_itemIndex);
            CharacterStageDummy.Instance.SetBodyMesh(m_itemIndex);
            // Unlike OnSetItem, a preview does not punch either dummy's head.
            if (m_bodyPosY != -100)
            {
                CharacterDummy.Instance.SetBodyPos(m_bodyPosY);
                CharacterDummy.Instance.SetHeadPos(m_bodyPosY, false);
                CharacterStageDummy.Instance.SetBodyPos(m_bodyPosY);
                CharacterStageDummy.Instance.SetHeadPos(m_bodyPosY, false);
            }
            if (PopCharacter.Instance != null)
            {
                originBodyName = PopCharacter.Instance.m_textBodyName.text;
                PopCharacter.Instance.m_textBodyName.text = m_itemName;
            }
        }
        else if (m_itemType == ItemType.Stick)
        {
            CharacterDummy.Instance.SetStickMesh(m_itemIndex);
            CharacterStageDummy.Instance.SetStickMesh(m_itemIndex);
        }
    }

    public void UnSetItem() {
        if (m_itemType == ItemType.Head)
        {
            // Restores from Static's committed indices, not from whatever was shown before the
            // preview.
            CharacterDummy.Instance.SetHeadMesh(Static.s_headIndex);
            CharacterStageDummy.Instance.SetHeadMesh(Static.s_headIndex);
            if (PopCharacter.Instance != null)
            {
                PopCharacter.Instance.m_textHeadName.text = originHeadName;
            }
        }
        else if (m_itemType == ItemType.Body)
        {
            CharacterDummy.Instance.SetBodyMesh(Static.s_bodyIndex);
            CharacterStageDummy.Instance.SetBodyMesh(Static.s_bodyIndex);
            // A committed height of -100 leaves the holders where the preview put them.
            if (Static.s_curCharacterPosY != -100)
            {
                CharacterDummy.Instance.SetBodyPos(Static.s_curCharacterPosY);
                CharacterDummy.Instance.SetHeadPos(Static.s_curCharacterPosY, false);
                CharacterStageDummy.Instance.SetBodyPos(Static.s_curCharacterPosY);
                CharacterStageDummy.Instance.SetHeadPos(Static.s_curCharacterPosY, false);
            }
            if (PopCharacter.Instance != null)
            {
                PopCharacter.Instance.m_textBodyName.text = originBodyName;
            }
        }
        else if (m_itemType == ItemType.Stick)
        {
            CharacterDummy.Instance.SetStickMesh(Static.s_stickIndex);
            CharacterStageDummy.Instance.SetStickMesh(Static.s_stickIndex);
        }
    }
}
