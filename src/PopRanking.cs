/*
 * Inspector references for a ranking popup: a rank container, a rank list object and the player's
 * own row.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PopRanking : MonoBehaviour
{
	public Transform m_ranksParent;
	public GameObject m_rankList;
	public RankList m_myRank;
}
