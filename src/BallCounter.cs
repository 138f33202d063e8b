/*
 * Shows a row of ball icons whose visible count follows SetBallCount, switching on or hiding only
 * the icons between the previous and the new count, and swaps this object's Image sprite between
 * two backgrounds.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallCounter : MonoBehaviour
{
	public AnimationUI[] balls;
	public bool isAnimation;
	
	public Sprite[] m_ballBgs;

	/// <summary>
	/// Last applied count, starting at 0, so the first call reveals icons 0 to ballCount-1.
	/// </summary>
	int count;

	public void SetBallBg(bool isInfinite)
	{
		if (isInfinite)
		{
			if (m_ballBgs.Length > 1)
			{
				GetComponent<Image>().sprite = m_ballBgs[1];
			}
		}
		else
		{
			if (m_ballBgs.Length > 1)
			{
				GetComponent<Image>().sprite = m_ballBgs[0];
			}
		}
	}

	public void SetBallCount(int ballCount, bool isAni=true)
	{
		// Equal counts and counts above the array length are ignored. Example: going from 5 to 2
		// hides indices 2 to 4, and going from 2 to 5 shows indices 2 to 4.
		if (balls != null && count!=ballCount && balls.Length>=ballCount)
		{
			for (int i = 0; i < balls.Length; i++)
			{
				if (count > ballCount)
				{
					if (i > ballCount - 1 && i < count)
					{
						if (!isAnimation || !isAni)
						{
							balls[i].gameObject.SetActive(false);
						}
						else
						{
							balls[i].gameObject.SetActive(true);
							balls[i].Hide();
						}
					}
				}
				else if (count < ballCount)
				{
					if(i > count - 1 && i < ballCount)
					{
						if (!isAnimation || !isAni)
						{
							balls[i].gameObject.SetActive(true);
						}
						else
						{
							balls[i].gameObject.SetActive(true);
							balls[i].Show();
						}
					}
				}
			}

			count = ballCount;
		}
	}
}
