/*
 * Fades a color from startColor to endColor as the tween progresses. It writes the color to the
 * renderer's material, to a UI Graphic on the same object, or to both, whichever exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorChanger : Tween
{
	public Color startColor = Color.white;
	public Color endColor = Color.white;

	private Material material;
	private Graphic graphic;

	public override void Start ()
	{
		base.Start ();

		if (GetComponent<Renderer>() != null) {
			// Renderer.material gives this object its own material instance, so objects sharing
			// the material keep their color.
			material = GetComponent<Renderer>().material;
		}

		if (graphic == null) {
			graphic = GetComponent<Graphic> ();
		}
	}

	public override void Apply (float percentage)
	{
		// Lerp clamps progress to 0..1, so an overshoot past 1 still yields exactly endColor.
		float value = Mathf.Lerp(0, 1, percentage);
		Color c = Color.Lerp(startColor, endColor, value);
		if (material != null) {
			material.color = c;
		}
		if (graphic != null) {
			graphic.color = c;
		}
	}
}
