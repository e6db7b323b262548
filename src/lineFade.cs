using UnityEngine;
using DigitalRuby.FastLineRenderer;

/// <summary>
/// Makes a finished constellation twinkle while enabled: its tint alpha falls and rises between
/// 155 and 255, and with shouldScale (single stars) its scale pulses between minScale and maxScale.
/// ConstellationKeeper switches it off while it fades the lines itself.
/// </summary>
public class lineFade : MonoBehaviour {

	public bool shouldScale;
	public Vector3 maxScale = Vector3.one;
	public Vector3 minScale = Vector3.one;
	private FastLineRenderer line;
	private bool isFadingDown = true;
	private bool isGoingUp = true;
	private float fadeSpeed = 90;
	private float pulseSpeed = 0.1f;

	void Update () {
		if (line == null) {
			line = GetComponent<FastLineRenderer> ();
		}
		Color32 tint = line.TintColor;
		float alpha = Mathf.MoveTowards (tint.a, isFadingDown ? 155 : 255, fadeSpeed * Time.deltaTime);
		// Clamping at each end turns the fade around, so it keeps twinkling while enabled.
		if (alpha <= 155) {
			isFadingDown = false;
		} else if (alpha >= 255) {
			isFadingDown = true;
		}
		line.TintColor = new Color32 (tint.r, tint.g, tint.b, (byte)alpha);
		line.UpdateMaterial ();

		if (shouldScale) {
			transform.localScale = Vector3.MoveTowards (transform.localScale, isGoingUp ? maxScale : minScale, pulseSpeed * Time.deltaTime);
			if (transform.localScale == maxScale) {
				isGoingUp = false;
			} else if (transform.localScale == minScale) {
				isGoingUp = true;
			}
		}
	}
}
