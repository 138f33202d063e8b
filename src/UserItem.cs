/// <summary>
/// An owned character part (head, body or stick): its index in CharacterManager's lists and its
/// enchant level, from 1 up to m_maxLevel.
/// </summary>
public class UserItem {
	public int m_index;
	public int m_level;
	public int m_maxLevel = 10;

	public UserItem(int index, int level) {
		m_index = index;
		m_level = level;
	}
}
