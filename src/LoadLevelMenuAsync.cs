using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the loading image and loads the given level.
/// </summary>
public class LoadLevelMenuAsync : MonoBehaviour {
    public Slider loadingBar;
    public GameObject loadingImage;
    private AsyncOperation async;
    /// <summary>
    /// The loading image is shown, then the scene is loaded by its build index.
    /// </summary>
    public void ClickAsync(int level) {
        loadingImage.SetActive(true);
        Application.LoadLevel(level);
    }
}
