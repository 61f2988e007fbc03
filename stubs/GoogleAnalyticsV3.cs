// Stand-in for the Google Analytics plug-in: a screen view is written with Debug.Log; nothing is sent.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public void LogScreen(string title)
    {
        Debug.Log("Screen: " + title);
    }
}
