using UnityEngine;

/// <summary>
/// Hands the player's best score, in the texts LevelManager set for the phone's language, to the
/// phone's share sheet.
/// </summary>
public class NativeShare : MonoBehaviour {

	public void Share () {
		LevelManager levelMan = GetComponent<LevelManager> ();
		ShareSheet.Show (levelMan.sharingStringP1 + PlayerPrefsManager.GetHighScore () + levelMan.sharingStringP2);
	}
}
