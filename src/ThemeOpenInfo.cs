/// <summary>
/// Holds a theme's open state, medal index, play count and flags for hard play, coin use and ads. A
/// new instance is closed, with medal index -1 and every flag false. SetData replaces all fields
/// and its flags default to false, so leaving them out clears flags set earlier.
/// </summary>
public class ThemeOpenInfo {
    bool m_isPlayHard;
    bool m_isUseCoin;
    bool m_isShowAds;
    bool m_isOpen;
    int m_medalIndex;
    int m_playCount;

    public ThemeOpenInfo() {
    	m_isPlayHard = false;
    	m_isUseCoin = false;
    	m_isShowAds = false;
    	m_isOpen = false;
    	m_medalIndex = -1;
    	m_playCount = 0;
    }

    public void SetData(bool isOpen, int medalIndex, int count, bool isPlayHard = false, bool isUseCoin = false, bool isShowAds = false) {
        m_isOpen = isOpen;
        m_isPlayHard = isPlayHard;
        m_isUseCoin = isUseCoin;
        m_isShowAds = isShowAds;
        m_medalIndex = medalIndex;
    	m_playCount = count;
    }

    public bool GetIsOpen() {
    	return m_isOpen;
    }

    public bool GetIsPlayHard() {
    	return m_isPlayHard;
    }

    public bool GetIsUseCoin() {
    	return m_isUseCoin;
    }

    public bool GetIsShowAds() {
    	return m_isShowAds;
    }

    public int GetMedalIndex() {
    	return m_medalIndex;
    }

    public void SetPlayCount(int count) {
    	m_playCount = count;
    }
    public int GetPlayCount() {
    	return m_playCount;
    }
}
