/*
 * Places copies of the items along a spline at Awake, cycling through the items frequency times at
 * evenly spaced spline parameters. Each copy can face along the spline direction and is parented
 * to this object.
 */
using UnityEngine;

public class SplineDecorator : MonoBehaviour
{
	public BezierSpline spline;
    public int frequency;
    public bool lookForward;
    public Transform[] items;

    private void Awake () {
        if (frequency <= 0 || items == null || items.Length == 0) {
            return;
        }

    	// A looping spline divides by the copy count, so the last copy does not land on the start
    	// again. An open spline divides by count minus one, so the last copy lands on t = 1; e.g.
    	// 2 × 3 items gives a step of 0.2. A single copy uses 1, avoiding division by zero.
    	float stepSize = frequency * items.Length;
    	if (spline.Loop || stepSize == 1) {
    		stepSize = 1f / stepSize;
    	}
    	else {
    		stepSize = 1f / (stepSize - 1f);
    	}
    	int index = 0;
        for (int i = 0; i < frequency; i++) {
            for (int j = 0; j < items.Length; j++) {
                Transform item = Instantiate (items [j]);

                Vector3 position = spline.GetPoint (index * stepSize);
                // The copy has no parent yet, so localPosition is its world position; parenting
                // afterwards keeps that position.
                item.transform.localPosition = position;
                if (lookForward) {
                    item.transform.LookAt (position + spline.GetDirection (index * stepSize));
                }

                item.transform.parent = transform;
        		index++;
            }
        }
    }
}
