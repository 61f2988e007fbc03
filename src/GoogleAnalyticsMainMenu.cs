/*
 * Logs the inspector-set title as a screen view when the scene starts.
 */
using UnityEngine;

public class GoogleAnalyticsMainMenu : MonoBehaviour {
    public GoogleAnalyticsV3 googleAnalytics;
    public string levelTitle;
	// Use this for initialization
	void Start () {
        googleAnalytics.LogScreen(levelTitle);
	}
}
