/// <summary>
/// Holds one player's id, flag, head index and match record; Init sets the id to "-" and every
/// other field to empty or zero.
/// </summary>
public class PlayerData
{
    public string m_id;
    public string m_flag;
    public int m_headIndex;

    public int m_win;
    public int m_lose;
    public int m_pvpRank;
    public int m_pvpPercent;

    public void Init()
    {
        m_id = "-";
        m_flag = string.Empty;
        m_headIndex = 0;

        m_win = 0;
        m_lose = 0;
        m_pvpRank = 0;
        m_pvpPercent = 0;
    }
}
