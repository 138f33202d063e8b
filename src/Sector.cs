/*
 * Gold, ball and cube reward amounts for one sector, set in the inspector.
 */
using UnityEngine;

public class Sector : MonoBehaviour
{
	public int m_GoldCount;
	public int m_BallCount;
	public int m_CubeCount;
}
