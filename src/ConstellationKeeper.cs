/*
 * Collects groups of bricks into constellation records: a group of exactly one brick becomes a
 * OneStar, and a larger group becomes a LargeStar holding its brick positions and a padded
 * bounding rect. ClearConstellations packs the LargeStar rects into a bin sized from the camera's
 * right edge and scales them to fit the screen. It redraws each one as line segments under the
 * shared display object, scatters the single stars at random points and starts FadeIn under the
 * coroutine tag "p". Reset starts FadeUp or FadeDown under tag "c"; once alpha is low, these clear
 * both lists and destroy the display's children. Start must run first, because LargeStar.ReParent
 * reads the static display and upperLeft.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using DigitalRuby.FastLineRenderer;

public class ConstellationKeeper : MonoBehaviour {
	/// <summary>
	/// Start copies this into the static display, so the nested LargeStar class can reach it
	/// without an instance.
	/// </summary>
	public GameObject displayTest;
	public static GameObject display;
	static Camera mainCam;
	public Transform shakable;

	List<OneStar> oneStars = new List<OneStar>();
	List<LargeStar> largeStars = new List<LargeStar>();

	/// <summary>
	/// Growth factor for the bin in MakeBin. It is multiplied by 1.5 each time a rect fails to fit
	/// and reset to 1 whenever the stars are laid out or cleared.
	/// </summary>
	float scale = 1;
	private static Vector3 upperLeft;
	/// <summary>
	/// Only its direction matters: normalized it is (0,1,0), which orients the short vertical
	/// segments that ReParent draws as star dots.
	/// </summary>
	static Vector3 smallVec = new Vector3(0,0.001f,0);
	private float rightside;

	// Use this for initialization
	void Start () {
		mainCam = Camera.main;
		display = displayTest;
		// Viewport (0,1) at 10 units from the camera is the world position of the screen's
		// top-left corner, and all layout is offset from it.
		upperLeft = mainCam.ViewportToWorldPoint(new Vector3(0,1,10));
		rightside = mainCam.ViewportToWorldPoint(new Vector3(1,0,10)).x;

		display.transform.localPosition = upperLeft;
	}

	bool isFading;
	public void FormConstellation(List<Brick> stars){
		// A new star arriving during a fade-out ends that fade and removes the fading stars, so the
		// new star starts a fresh set at scale 1.
		if (isFading) {
			Timing.KillCoroutines ("c");

			oneStars.Clear ();
			largeStars.Clear ();
			scale = 1;
			display.transform.localScale = Vector3.one;
			for (int i = display.transform.childCount - 1; i >= 0; i--) {
				Destroy (display.transform.GetChild (i).gameObject);
			}
			isFading = false;
		}

		if (stars.Count == 1) {
			OneStar one = new OneStar();
			one.SetBrick (stars [0]);
			oneStars.Add (one);
		} else {
			LargeStar large = new LargeStar ();
			large.Form (stars);
			largeStars.Add (large);
		}
	}

	public void ClearConstellations(){
		// Recomputed here, rather than reusing Start's values, so the layout follows the camera's
		// current view.
		upperLeft = mainCam.ViewportToWorldPoint(new Vector3(0,1,10));
		rightside = mainCam.ViewportToWorldPoint(new Vector3(1,0,10)).x;

		// Detached and reset to identity so bins map straight to world units from upperLeft;
		// FadeIn later puts it under shakable.
		display.transform.parent = null;
		display.transform.localScale = Vector3.one;
		display.transform.localRotation = Quaternion.identity;
		display.transform.position = upperLeft;

		// Sizes are in tenths of a world unit, matching LargeStar.rect. With rightside 2.8 the bin
		// is 56 wide, which is 5.6 units or the full screen width, and 90 high, which is 9 units.
		Rect[] bins = MakeBin (Mathf.FloorToInt (Mathf.Abs (rightside) * 20), 90);

		//Move the starts to the bins
		float xMax = 0;
		float yMax = 0;
		foreach (Rect r in bins) {
			xMax = Mathf.Max (r.xMax, xMax);
			yMax = Mathf.Max (r.yMax, yMax);
		}
		// Converts the packed extent from tenths back to world units.
		xMax /= 10f;
		yMax /= 10f;

		// Shrinks only when the packing is taller than 9 units: yMax 12 gives 9/12 = 0.75. With no
		// large stars yMax is 0, 1/0 is infinity and Min yields 1.
		float heightScale = Mathf.Min(1, 1/(yMax / 9));
		// Same rule against the full screen width of 2·|rightside|.
		float widthScale = Mathf.Min(1, 1/(xMax / (Mathf.Abs (rightside * 2))));

		for (int i = 0; i < largeStars.Count; i++) {
			var large = largeStars [i];
			// bins[i] belongs to largeStars[i] because MakeBin fills the array in list order; only
			// the bin's placement is scaled, and ReParent scales the star offsets.
			bins [i].xMin *= widthScale; bins [i].yMin *= heightScale; bins [i].xMax *= widthScale; bins [i].yMax *= heightScale; 
			large.ReParent (bins [i], widthScale, heightScale);
		}

		// Single stars land inside a 0.25 inset from the screen sides and between y −3 and 5.5.
		float leftBorder = upperLeft.x + 0.25f;
		float rightBorder = rightside - 0.25f;
		float lowestY = -3;
		float highestY = 5.5f;


		// Single stars are sized from the larger of the two fit scales over 1.2, and their
		// lineFade pulses between that size and 90% of it.
		float finalScale = Mathf.Max (widthScale, heightScale);
		for (int i = 0; i < oneStars.Count; i++) {
			var one = oneStars[i];
			var line = one.line;
			line.gameObject.SetActive (false);
			float x = Mathf.Max (upperLeft.x, Random.Range (leftBorder, rightBorder));
			float y = Mathf.Min (highestY, Random.Range (lowestY, highestY));
			line.transform.position = new Vector3 (x, y, 0);
			line.gameObject.transform.parent = display.transform;
			line.transform.localScale = Vector3.one * finalScale/ 1.2f;
			one.line.lineFade.maxScale = line.transform.localScale ;
			one.line.lineFade.minScale = one.line.lineFade.maxScale * 0.9f;

			// Adds a spin whose speed is the star's randVal; Random.Range(0,2) on ints returns 0
			// or 1, so the sign is a coin flip.
			var fogMove = line.gameObject.AddComponent<FogCircleController> ();
			fogMove.myTrans = fogMove.transform;
			fogMove.increment = one.randVal * (Random.Range (0, 2) > 0 ? -1 : 1);
		}

		// Stops any fade-out, which would otherwise clear the stars just laid out. Resets scale
		// for the next MakeBin and runs FadeIn under "p" so Reset can cancel it.
		Timing.KillCoroutines ("c");
		scale = 1;
		isFading = false;
		Timing.RunCoroutine (FadeIn(), "p");
	}

	/// <summary>
	/// Inserts each star's integer rect size with best-short-side-fit. A zero-size result means it
	/// did not fit, so the bin grows by the cumulative scale and packing restarts from scratch:
	/// 56×90 becomes 84×135, then 126×202.
	/// </summary>
	public Rect[] MakeBin(int width, int height){
		MaxRectsBinPack maxRects = new MaxRectsBinPack (width, height, false);
		Rect[] rs = new Rect[largeStars.Count];
		for (int i = 0; i < largeStars.Count; i++) {
			var large = largeStars [i];
			var r = maxRects.Insert ((int)large.rect.width, (int)large.rect.height, MaxRectsBinPack.FreeRectChoiceHeuristic.RectBestShortSideFit);
			if (r.width == 0 || r.height == 0) {
				scale *= 1.5f;
				return MakeBin (Mathf.FloorToInt (Mathf.Abs (rightside) * 20 * scale), (int)(90 * scale));
			}
			rs [i] = r;
		}
		return rs;
	}

	/// <summary>
	/// Does nothing when both lists are empty. Either branch first kills FadeIn ("p") so the two
	/// fades never run together.
	/// </summary>
	public void Reset(bool goUp){
		if ((largeStars.Count > 0 || oneStars.Count > 0) && goUp) {
			Timing.KillCoroutines ("p");
			Timing.RunCoroutine (FadeUp(), "c");
		}else if(largeStars.Count > 0 || oneStars.Count > 0){
			Timing.KillCoroutines ("p");
			Timing.RunCoroutine (FadeDown(), "c");
		}
	}

	/// <summary>
	/// Disables lineFade so it cannot override the tint. Each frame the first line's alpha moves a
	/// deltaTime fraction toward 0 and is truncated, so at 60 fps 200 becomes 196. That value goes
	/// to every line, glow alpha is half of it capped at 125, and each line sinks 2·randVal units
	/// per second.
	/// </summary>
	IEnumerator<float> FadeDown(){
		isFading = true;
		byte temp = 0;

		FastLineRenderer myLine;

		for (int i = 0; i < largeStars.Count; i++) {
			myLine = largeStars [i].lines;
			myLine.lineFade.enabled = false;
		}
		for (int i = 0; i < oneStars.Count; i++) {
			myLine = oneStars [i].line;
			myLine.lineFade.enabled = false;
		}

		while (true) {
			
			// The first large star, else the first single star, sets the shared alpha; with both
			// lists empty temp stays 0 and the loop ends on the first frame.
			if (largeStars.Count > 0) {
				temp = (byte)Mathf.Lerp (largeStars[0].lines.TintColor.a, 0f, Time.deltaTime);
			} else if (oneStars.Count > 0) {
				temp = (byte)Mathf.Lerp (oneStars[0].line.TintColor.a, 0f, Time.deltaTime);
			} 
			Color32 currColor;
			for (int i = 0; i < largeStars.Count; i++) {
				myLine = largeStars [i].lines;
				currColor = myLine.TintColor;
				myLine.GlowColor = new Color32(225, 109, 183, (byte)Mathf.Min ((temp / 2), 125));
				myLine.TintColor = new Color32 (currColor.r, currColor.g, currColor.b, temp);

				myLine.transform.position = myLine.transform.position - new Vector3(0,2*Time.deltaTime * largeStars[i].randVal,0);

				myLine.UpdateMaterial ();
			}
			for (int i = 0; i < oneStars.Count; i++) {
				myLine = oneStars [i].line;
				currColor = myLine.TintColor;
				myLine.GlowColor = new Color32(225, 109, 183, (byte)Mathf.Min ((temp / 2), 125));
				myLine.TintColor = new Color32 (currColor.r, currColor.g, currColor.b, temp);

				myLine.transform.position = myLine.transform.position - new Vector3(0,2*Time.deltaTime * oneStars[i].randVal,0);

				myLine.UpdateMaterial ();
			}

			// Below 2 the fade is done: both lists and scale are reset and every child of display
			// is destroyed, so the next star starts an empty set.
			if (temp < 2) {
				oneStars.Clear ();
				largeStars.Clear ();
				scale = 1;
				display.transform.localScale = Vector3.one;
				for (int i = display.transform.childCount - 1; i >= 0; i--) {
					Destroy (display.transform.GetChild (i).gameObject);
				}
				isFading = false;
				yield break;
			} else {
				yield return 0;
			}
		}
	}

	/// <summary>
	/// The line renderer is found among the brick parent's children, and randVal comes from the
	/// nearest ConstellationFall up the hierarchy. The brick is marked done.
	/// </summary>
	class OneStar{
		public Vector3 position;
		public FastLineRenderer line;
		public float randVal;
		public void SetBrick(Brick br){
			line = br.transform.parent.GetComponentInChildren<FastLineRenderer> ();
			randVal = br.gameObject.GetComponentInParent<ConstellationFall> ().randVal;
			position = br.transform.position;
			br.done = true;
			line.lineFade.shouldScale = true;
		}
	}

	/// <summary>
	/// rect keeps its corner in world units but its width and height in tenths, rounded up. Stars
	/// spanning x 1.0 to 2.2 pad to 0.5 to 2.7, giving a width of ceil(22) = 22.
	/// </summary>
	public class LargeStar{
		public Rect rect;
		public FastLineRenderer lines;
		public float randVal;
		public List<Vector3> stars = new List<Vector3>();
		float padding = 0.5f;
		float currMinX0 = 999999;
		float currMaxX0 = -999999;
		float currMinY0 = 999999;
		float currMaxY0 = -999999;
		public void Form(List<Brick> bricks){
			lines = bricks [0].transform.parent.GetComponentInChildren<FastLineRenderer> ();
			// When the first brick has no fall, randVal stays 0, which gives ReParent its thinnest
			// lines.
			if (bricks [0].fall != null) {
				randVal = bricks [0].fall.randVal;
			} else {
				bricks [0].transform.localScale = new Vector3 (5, 5, 5);
				Debug.Log ("IT HAPPENED! " + bricks [0].transform.parent);
			}
			for (int i = 0; i < bricks.Count; i++) {
				stars.Add (bricks [i].transform.position);
			}
			for (int i = 0; i < stars.Count; i++) {
				currMinX0 = Mathf.Min (currMinX0, stars [i].x);
				currMaxX0 = Mathf.Max (currMaxX0, stars [i].x);
				currMinY0 = Mathf.Min (currMinY0, stars [i].y);
				currMaxY0 = Mathf.Max (currMaxY0, stars [i].y);
			}
			currMinX0 -= padding;
			currMaxX0 += padding;
			currMinY0 -= padding;
			currMaxY0 += padding;


			// Integer sizes in tenths let MaxRectsBinPack place them while keeping 0.1-unit
			// precision.
			rect = new Rect (currMinX0, currMinY0, Mathf.CeilToInt ((currMaxX0 - currMinX0) * 10f), Mathf.CeilToInt((currMaxY0 - currMinY0) * 10f));
			for (int i = 0; i < bricks.Count; i++) {
				bricks [i].done = true;
			}
		}

		/// <summary>
		/// Moves the renderer under display, hidden until FadeIn shows it, and remaps every star as
		/// corner + (old − padded min) × scale. The corner sits xMin/10 right of upperLeft and
		/// yMax/10 below it, because bin y counts downward from the top of the screen.
		/// </summary>
		public void ReParent(Rect r, float xScale, float yScale){
			lines.transform.parent = ConstellationKeeper.display.transform;
			lines.gameObject.SetActive (false);

			Vector3 upper = ConstellationKeeper.upperLeft;
			upper.x += r.xMin / 10f;
			upper.y -= r.yMax / 10f;

			for (int i = 0; i < stars.Count; i++) {
				stars [i] = new Vector3 (upper.x + (stars [i].x - currMinX0) * xScale, upper.y + (stars [i].y - currMinY0) * yScale, 0);
			}

			// Star positions are absolute world points, so the renderer sits at the origin for
			// them to land where computed.
			lines.transform.position = Vector2.zero;

			// Index 0 is a dot at the first star; after that, each star adds a segment from the
			// previous star at an odd index and a dot at the next even index, so 3 stars fill
			// indices 0–4. Dots are vertical strokes radThick long, and radThick is fixed from the
			// first dot's thickness.
			Vector3 dir = ConstellationKeeper.smallVec;
			// With randVal 1 and both scales 1 this is (0.1+0.15)/2 = 0.125.
			var thickness = (0.1f + 0.15f * randVal)/2 * Mathf.Max (xScale, yScale);

			thickness *= lines.StartCapScale;
			float radThick = thickness + thickness;

			lines.ChangePositionModified (0, stars [0] - dir.normalized * radThick / 2, stars [0] + dir.normalized * radThick / 2, thickness);
			int ind = 1;
			for (int i = 1; i < stars.Count; i++) {
				thickness = (0.1f + 0.15f * randVal)/2 * Mathf.Max (xScale, yScale);
				lines.ChangePositionModified (ind, stars[i - 1], stars[i], thickness);
				ind++;
				thickness *= lines.StartCapScale;
				lines.ChangePositionModified (ind, stars[i] - dir.normalized * radThick / 2, stars[i] + dir.normalized * radThick / 2, thickness);
				ind++;
			}
			lines.Apply ();
		}
	}

	/// <summary>
	/// Hides all lines at alpha 0 and collapses display for one frame, then shows the lines with
	/// lineFade off for another. After that it moves display under shakable with its earlier scale
	/// and ramps alpha at 180 per second.
	/// </summary>
	IEnumerator<float> FadeIn(){
		isFading = true;
		byte temp = 0;
		float alpha = 0;
		Vector3 displayScale = display.transform.localScale;
		FastLineRenderer myLine;
		Color32 currColor;
		for (int i = 0; i < largeStars.Count; i++) {
			myLine = largeStars [i].lines;
			myLine.gameObject.SetActive (false);
			currColor = myLine.TintColor;
			myLine.GlowColor = new Color32 (94, 0, 66, 0);
			myLine.TintColor = new Color32 (currColor.r, currColor.g, currColor.b, 0);
			myLine.GlowIntensityMultiplier = 0.8f;
			myLine.UpdateMaterial ();
		}
		for (int i = 0; i < oneStars.Count; i++) {
			myLine = oneStars [i].line;
			myLine.gameObject.SetActive (false);
			currColor = myLine.TintColor;
			myLine.GlowColor = new Color32 (94, 0, 66, 0);
			myLine.TintColor = new Color32 (currColor.r, currColor.g, currColor.b, 0);
			myLine.GlowIntensityMultiplier = 0.8f;
			myLine.UpdateMaterial ();
		}
		display.transform.localScale = Vector3.zero;
		yield return 0;

		for (int i = 0; i < largeStars.Count; i++) {
			myLine = largeStars [i].lines;
			myLine.lineFade.enabled = false;
			myLine.gameObject.SetActive (true);
		}
		for (int i = 0; i < oneStars.Count; i++) {
			myLine = oneStars [i].line;
			myLine.lineFade.enabled = false;
			myLine.gameObject.SetActive (true);
		}
		yield return 0;
		// From here the display follows every move of shakable.
		display.transform.parent = shakable;
		display.transform.localScale = displayScale;
		display.transform.localRotation = Quaternion.identity;
		display.transform.localPosition = upperLeft;

		while (true) {
			// Alpha is summed in a float and capped at 255, so a long frame cannot wrap the byte, a
			// short one cannot truncate its step to nothing, and the fade ends with no lines too.
			alpha += Time.deltaTime * 180;
			temp = (byte)Mathf.Min (alpha, 255);
			for (int i = 0; i < largeStars.Count; i++) {
				myLine = largeStars [i].lines;
				currColor = myLine.TintColor;
				myLine.GlowColor = new Color32(225, 109, 183, (byte)Mathf.Min ((temp / 2), 125));
				myLine.TintColor = new Color32 (currColor.r, currColor.g, currColor.b, temp);
				myLine.UpdateMaterial ();
			}
			for (int i = 0; i < oneStars.Count; i++) {
				myLine = oneStars [i].line;
				currColor = myLine.TintColor;
				myLine.GlowColor = new Color32(225, 109, 183, (byte)Mathf.Min ((temp / 2), 125));
				myLine.TintColor = new Color32 (currColor.r, currColor.g, currColor.b, temp);
				myLine.UpdateMaterial ();
			}
			// At 180 per second alpha passes 250 after about 1.39 s. Lines then snap to full
			// alpha, glow to 125 and lineFade resumes.
			if (temp > 250) {
				for (int i = 0; i < largeStars.Count; i++) {
					myLine = largeStars [i].lines;
					currColor = myLine.TintColor;
					myLine.GlowColor = new Color32(225, 109, 183, 125);
					myLine.TintColor = new Color32 (currColor.r, currColor.g, currColor.b, 255);
					myLine.lineFade.enabled = true;
					myLine.UpdateMaterial ();

				}
				for (int i = 0; i < oneStars.Count; i++) {
					myLine = oneStars [i].line;
					currColor = myLine.TintColor;
					myLine.GlowColor = new Color32(225, 109, 183, 125);
					myLine.TintColor = new Color32 (currColor.r, currColor.g, currColor.b, 255);
					myLine.lineFade.enabled = true;
					myLine.UpdateMaterial ();
				}
				isFading = false;
				yield break;
			} else {
				yield return 0;
			}
		}
	}

	/// <summary>
	/// Like FadeDown but three times faster, ending below 5. Large stars shrink at deltaTime/5 per
	/// frame and single stars at deltaTime. Every line sinks 2 units per second whatever its
	/// randVal.
	/// </summary>
	IEnumerator<float> FadeUp(){
		isFading = true;

		byte temp = 0;

		FastLineRenderer myLine;
		for (int i = 0; i < largeStars.Count; i++) {
			myLine = largeStars [i].lines;
			myLine.lineFade.enabled = false;
		}
		for (int i = 0; i < oneStars.Count; i++) {
			myLine = oneStars [i].line;
			myLine.lineFade.enabled = false;
		}

		while (true) {

			if (largeStars.Count > 0) {
				temp = (byte)Mathf.Lerp (largeStars[0].lines.TintColor.a, 0f, 3*Time.deltaTime);
			} else if (oneStars.Count > 0) {
				temp = (byte)Mathf.Lerp (oneStars[0].line.TintColor.a, 0f, 3*Time.deltaTime);
			} 
			Color32 currColor;
			for (int i = 0; i < largeStars.Count; i++) {
				myLine = largeStars [i].lines;
				currColor = myLine.TintColor;
				myLine.GlowColor = new Color32(225, 109, 183, (byte)Mathf.Min ((temp / 2), 125));
				myLine.TintColor = new Color32 (currColor.r, currColor.g, currColor.b, temp);

				myLine.transform.localScale = Vector3.Lerp(myLine.transform.localScale, Vector3.zero, Time.deltaTime/5);
				myLine.transform.position = myLine.transform.position + new Vector3(0,-2*Time.deltaTime,0);

				myLine.UpdateMaterial ();
			}
			for (int i = 0; i < oneStars.Count; i++) {
				myLine = oneStars [i].line;
				currColor = myLine.TintColor;
				myLine.GlowColor = new Color32(225, 109, 183, (byte)Mathf.Min ((temp / 2), 125));
				myLine.TintColor = new Color32 (currColor.r, currColor.g, currColor.b, temp);

				myLine.transform.localScale = Vector3.Lerp(myLine.transform.localScale, Vector3.zero, Time.deltaTime);
				myLine.transform.position = myLine.transform.position + new Vector3(0,-2*Time.deltaTime,0);

				myLine.UpdateMaterial ();
			}

			if (temp < 5) {
				oneStars.Clear ();
				largeStars.Clear ();
				scale = 1;
				display.transform.localScale = Vector3.one;
				for (int i = display.transform.childCount - 1; i >= 0; i--) {
					Destroy (display.transform.GetChild (i).gameObject);
				}
				isFading = false;
				yield break;
			} else {
				yield return 0;
			}
		}
	}
}
