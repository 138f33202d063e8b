/*
 * Shows a stage number in a Text and moves that Text to a given world position, each method doing
 * nothing when no Text is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class Stage3dUI : MonoBehaviour
{
    public Text textStageNumber;

    //--------------------------------------------------
    public void SetStageNumber(int number)
    {
        if (textStageNumber != null)
        {
            textStageNumber.text = number.ToString();
        }
    }

    //--------------------------------------------------
    public void SetNumberPosition(Vector3 position)
    {
        if (textStageNumber != null)
        {
            textStageNumber.transform.position = position;
        }
    }
}
