/*
 * Holds references to the images, texts and medal pivot of one ranking list entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankList : MonoBehaviour {
    public Image m_grade;
    public Image m_pic;
    public Text m_rank;
    public Text m_score;
    public Image m_flag;
    public Text m_name;
    public Text m_rate;
    public GameObject m_medalPivot;
}
