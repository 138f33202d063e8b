/*
 * Holds one map's clear flag, medal index and play count. The default constructor sets the medal
 * index to -1 and plays to zero, and the play count is the only field that can be changed on its
 * own.
 */
using UnityEngine;

public class MapInfo {
	bool m_isClear;
    int m_medalIndex;
    int m_playCount;

    public MapInfo() {
    	m_isClear = false;
    	m_medalIndex = -1;
    	m_playCount = 0;
    }
    public MapInfo(bool isClear, int medalIndex, int count) {
    	m_isClear = isClear;
    	m_medalIndex = medalIndex;
    	m_playCount = count;
    }

    public void SetData(bool isClear, int medalIndex, int count) {
    	m_isClear = isClear;
    	m_medalIndex = medalIndex;
    	m_playCount = count;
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
