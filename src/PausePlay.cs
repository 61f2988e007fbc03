using UnityEngine;

/// <summary>
/// Game displays a pause menu when esc or on screen button is pressed, it allows player to pause and play the 
/// game at anytime in Android. This scripts handles the logic of clicking the button.
/// </summary>
public class PausePlay : MonoBehaviour {

    public GameObject LevelCompleteImage;
    public GameObject LevelPause;

	/// <summary>
	/// This undoes GameManager's Escape pause. It restores the time scale and pinch zoom, then
	/// hides both pause panels.
	/// </summary>
	public void continuePlay() {
        Time.timeScale = 1;
        GameManager.CameraPinchZoomEnabled = true;
        LevelPause.SetActive(false);
        LevelCompleteImage.SetActive(false);
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
