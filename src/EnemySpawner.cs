/*
 * Spawns pooled "B" bricks just off the top, left or right of the screen, each with a random
 * on-screen destination at y 2–5, and wires in the level manager, paddle and builder.
 * StartSpawning creates three at once and then runs Spawn under tag "f", which StopSpawning kills.
 * Sprite sorting orders are offset by a counter cycling 0–9, so successive bricks occupy separate
 * bands of the "Live Stars" layer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

public class EnemySpawner : MonoBehaviour {

	public LevelManager levelManager;
	public Paddle paddle;
	public ConstellationBuilder builder;

	public Transform myTrans;

	float xMin;
	float xMax;

	int zIndex;

	void Start () {
		// Depth from camera to spawner plane, so the viewport edges map to world x at that depth.
		float distance = myTrans.position.z - paddle.mainCam.transform.position.z;
		xMin = paddle.mainCam.ViewportToWorldPoint(new Vector3(0, 0, distance)).x;
		xMax = paddle.mainCam.ViewportToWorldPoint(new Vector3(1, 0, distance)).x;
	}

	void MakeEnemy(){
		// The integer range excludes 3: 0 enters from above, 1 from the left, 2 from the right.
		int which = Random.Range (0, 3);
		var holder = ObjectPooler.Instance.GetPooledObject ("B").transform;

		if (holder != null) {
			holder.transform.position = Vector2.zero;
			holder.transform.rotation = Quaternion.identity;
			holder.gameObject.SetActive (true);
		}

		Brick brick = holder.GetComponent<Brick> ();
		brick.levelManager = levelManager;
		brick.paddle = paddle;
		brick.builder = builder;
		if (which == 0) {
			brick.destination = new Vector2 (Random.Range (xMin + 0.5f, xMax - 0.5f), Random.Range (2f, 5f));
			holder.transform.position = new Vector2 (Random.Range (xMin - 0.5f, xMax + 0.5f), 7);
			holder.parent = myTrans;
		} else if (which == 1) {
			brick.destination = new Vector2 (Random.Range (xMin + 0.5f, xMax - 0.5f), Random.Range (2f, 5f));
			holder.transform.position = new Vector2 (xMin - 1f, Random.Range (2f, 5f));
			holder.parent = myTrans;
		} else {
			brick.destination = new Vector2 (Random.Range (xMin + 0.5f, xMax - 0.5f), Random.Range (2f, 5f));
			holder.transform.position = new Vector2 (xMax + 1f, Random.Range (2f, 5f));
			holder.parent = myTrans;
		}

		// Base orders 1, 4 and 2 plus 5·zIndex: zIndex 3 gives 16, 19 and 17, and each brick's
		// band of 5 never overlaps another's.
		brick.starSprites [0].sortingOrder = 1;
		brick.starSprites [1].sortingOrder = 4;
		brick.starSprites [2].sortingOrder = 2;
		foreach (SpriteRenderer s in brick.starSprites) {
			s.sortingLayerName = "Live Stars";
			s.sortingOrder += 5 * zIndex;
		}

		zIndex++;
		if (zIndex >= 10) {
			zIndex = 0;
		}

	}

	IEnumerator<float> Spawn(){
		while (true) {
			yield return Timing.WaitForSeconds (2f);
			// Fewer than 2 children adds three bricks this tick, fewer than 3 adds two, otherwise
			// one.
			if (myTrans.childCount < 2) {
				MakeEnemy();
				MakeEnemy();
			}
			else if (myTrans.childCount < 3) {
				MakeEnemy();
			}

			MakeEnemy();
		}
	}

	public void StopSpawning(){
		Timing.KillCoroutines ("f");
	}

	public void StartSpawning(){
		Timing.KillCoroutines ("f");

		MakeEnemy ();
		MakeEnemy ();
		MakeEnemy ();

		Timing.RunCoroutine (Spawn (), "f");
	}	
}
