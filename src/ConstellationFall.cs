using UnityEngine;

/// <summary>
/// Group that sinks at a random speed and drops its children once its highest star passes below the
/// screen.
/// </summary>
public class ConstellationFall : MonoBehaviour {
	public Transform display; //zero location of constellations
	public Transform shakable; //thing to shake
	public float highestPoint = -3.0f;
	private float speed;
	public float randVal;
	public bool isDone;
	public Transform myTrans;
	private float diff;
	private Vector3 newLoc;
	
	void OnEnable() {
		this.randVal = Random.Range (0.0f, 1.0f);
		// Speed ranges from 0.5 to 1 unit per second.
		this.speed = 0.5f + randVal * 0.5f;
		this.isDone = false;
		this.highestPoint = -3.0f;
		this.diff = 0;
	}
	//Moves down, removing children once they exist the frame
	void Update () {
		newLoc = myTrans.localPosition;
		diff = speed * Time.deltaTime;
		newLoc.y -= diff;
		// Tracks the top star so the group leaves only after all its stars are off screen.
		highestPoint -= diff;
		myTrans.localPosition = newLoc;
		if (highestPoint < -5.0f) { //kills itself at the end
			// Unparenting removes child 0 each pass; if a child could not be detached this loop
			// would never end.
			while (myTrans.childCount > 0) { //destroys children
				if (myTrans.GetChild (0) != null) {
					myTrans.GetChild (0).parent = null;
				}
			}
			gameObject.SetActive (false);
		}
	}
}
