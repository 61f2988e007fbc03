/*
 * Button handlers and the Escape key for menu and level scenes; each path shows the loading image
 * before calling Application.LoadLevel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Used in the thumbnails to load the corresponding level.
/// </summary>
public class LoadLevelMenu : MonoBehaviour {
    public GameObject loadingImage;
    /// <summary>
    /// Returns to the menu scene chosen by LevelDetails and restarts the menu music that
    /// GameManager stops.
    /// </summary>
    public void loadMenu() {
        loadingImage.SetActive(true);
        if (PlayBackGroundMusic.Instance != null) {
            PlayBackGroundMusic.Instance.startAudio();
        }

        Application.LoadLevel(LevelDetails.menu);
    }

    public void loadLevel(int level) {
        loadingImage.SetActive(true);
        Application.LoadLevel(level);
    }

    public void reLoadThisLevel() {
        loadingImage.SetActive(true);
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Relies on the next level being the next scene in build order.
    /// </summary>
    public void loadNextLevel() {
        loadingImage.SetActive(true);
        Application.LoadLevel(Application.loadedLevel + 1);
    }

    public void quitGame() {
        Application.Quit();
    }

    /// <summary>
    /// Highlights GameLevel1 when x ≤ 0.5 and GameLevel2 when x ≥ 0.6; values in between leave the
    /// colours unchanged.
    /// </summary>
    public void someEvent(Vector2 v) {
        Debug.Log(v);

        if (v.x <= 0.5) {
            GameObject.Find("GameLevel1").GetComponent<Text>().color = Color.white;
            GameObject.Find("GameLevel2").GetComponent<Text>().color = Color.gray;
        }
        else if (v.x >= 0.6) {
            v.x = 1;
            GameObject.Find("GameLevel1").GetComponent<Text>().color = Color.gray;
            GameObject.Find("GameLevel2").GetComponent<Text>().color = Color.white;
        }

    }

    /// <summary>
    /// Scenes 2 and 3 go back to scene 1, scene 1 quits, and any other scene ignores Escape.
    /// </summary>
    void LateUpdate() {
        if (Input.GetKeyDown(KeyCode.Escape)) {

            switch (Application.loadedLevel) {
                case 3:
                    loadingImage.SetActive(true);
                    Application.LoadLevel(1);
                    break;

                case 2:
                    loadingImage.SetActive(true);
                    Application.LoadLevel(1);
                    break;

                case 1:
                    quitGame();
                    break;
            }

        }
    }
}
