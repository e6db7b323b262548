/*
 * Groups hit bricks into one constellation at a time, using a list shared by all instances. The
 * first brick takes a pooled "F" fall object, parents itself to it, and creates a tinted
 * FastLineRenderer with a start cap. Each later brick joins the same fall object, raises its
 * `highestPoint` if needed, and appends a line segment at its local position. CloseConstellation
 * passes the list to the keeper, marks the fall done, and empties the list so the next hit starts
 * a new group.
 */
using UnityEngine;
using System.Collections.Generic;
using DigitalRuby.FastLineRenderer;

public class ConstellationBuilder : MonoBehaviour {
	public GameObject constPrefab;
	public GameObject fallerPrefab;
	public ConstellationKeeper keeper;
	/// <summary>
	/// The list is static, so every ConstellationBuilder adds to and clears the same constellation.
	/// </summary>
	private static List<Brick> currConst = new List<Brick>(); //constellation currently being formed
	private GameObject fallObj; //constellations falling together
	private ConstellationFall fallScript;
	private Transform brickTrans;
	private Color32 white = new Color32 (255, 255, 255, 255);

	/// <summary>
	/// Adds the specified brick to the current constellation.
	/// </summary>
	/// <param name="b">the brick you want to add</param>
	public int AddToConstellation (Brick b) {
		// Returns the group size after adding, which Brick adds to the score and uses to show a
		// popup when it exceeds 1.
		currConst.Add (b);
		brickTrans = b.transform;
		if (currConst.Count > 1) { //1 or more in constellation
			brickTrans.parent = fallObj.transform;
			b.fall = fallScript;
			// Tracks the top of the group, which ConstellationFall lowers each frame to decide
			// when the group has left the screen.
			if (brickTrans.position.y > fallScript.highestPoint) {
				fallScript.highestPoint = brickTrans.position.y;
			}
			GameObject stringTarget = fallObj.GetComponentInChildren<FastLineRenderer> ().gameObject;
			FastLineRenderer stringLines = stringTarget.GetComponent<FastLineRenderer> ();
			FastLineRendererProperties flp = new FastLineRendererProperties();
			flp.Color = white;
			flp.Start = brickTrans.localPosition;
			// The radius ranges from 0.05 to 0.125, depending on the group's random value.
			flp.Radius = (0.1f + 0.15f * fallScript.randVal)/2f;
			flp.GlowWidthMultiplier = 3.3f;
			flp.GlowIntensityMultiplier = 0.6f;
			stringLines.AppendLine (flp);
			stringLines.UpdateMaterial ();
			stringLines.Apply ();
			stringTarget.transform.localPosition = Vector3.zero;
		} else { //first one in constellation
			fallObj = ObjectPooler.Instance.GetPooledObject ("F");
			if (fallObj != null) {
				fallObj.transform.position = Vector2.zero;
				fallObj.gameObject.SetActive (true);
			}
			fallObj.transform.parent = transform;
			fallObj.transform.position = brickTrans.position;
			fallScript = fallObj.GetComponent <ConstellationFall> ();
			fallScript.display = keeper.transform;
			brickTrans.parent = fallObj.transform;
			b.fall = fallScript;
			fallScript.highestPoint = brickTrans.position.y;
			GameObject stringTarget = Instantiate (constPrefab.gameObject);
			stringTarget.transform.parent = fallObj.transform;
			stringTarget.transform.localPosition = Vector3.zero;
			FastLineRenderer stringLines = stringTarget.GetComponent<FastLineRenderer> ();
			// Sort order and tint both come from the random value. For randVal 0.5, sortNum is
			// 0.75, the order is 75 and the tint is (238, 214, 120). At randVal 1, red reaches
			// 288.5 before being clamped to 255.
			float sortNum = fallScript.randVal * 1.5f;
			stringLines.SortOrderInLayer = (int)(sortNum * 100);
			float rComp = Mathf.Clamp (188 + (sortNum * 67), 0, 255);
			float gComp = Mathf.Clamp (169 + (sortNum * 61), 0, 255);
			float bComp = Mathf.Clamp (95 + (sortNum * 34), 0, 255);
			stringLines.TintColor = new Color32 ((byte)rComp, (byte)gComp, (byte)bComp, 255);
			stringLines.GlowColor = new Color32 (94, 0, 66, 155);
			stringLines.UpdateMaterial ();
			FastLineRendererProperties flp = new FastLineRendererProperties();
			flp.Color = white;
			flp.Start = Vector3.zero;
			// A tiny nonzero end gives the single start cap a length to draw from.
			flp.End = new Vector3(0.001f,0,0);
			flp.Radius = (0.1f + 0.15f * fallScript.randVal)/2f;
			flp.GlowWidthMultiplier = 3.3f;
			flp.GlowIntensityMultiplier = 0.6f;
			stringLines.AddStartCapOnly (flp, true, false);
			stringLines.Apply ();
		}
		return currConst.Count;
	}
	/// <summary>
	/// Does nothing when no brick has been added since the last close.
	/// </summary>
	public void CloseConstellation () {
		if (currConst.Count > 0) {
			keeper.FormConstellation (currConst);
			fallScript.isDone = true;
			currConst.Clear ();
		}
	}
}
