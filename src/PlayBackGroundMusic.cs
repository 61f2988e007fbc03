using UnityEngine;

/// <summary>
/// Monitors the background music.
/// This is a persistent singleton class which means that it is initiated only once for the lifetime of the game and
/// it survives when the levels start and end.
/// </summary>
public class PlayBackGroundMusic : MonoBehaviour {
    public AudioSource backgroundAudioMenu;

    //The following getters and setter is used so that the class becomes a singleton class.
    private static PlayBackGroundMusic instance = null;
    public static PlayBackGroundMusic Instance {
        get { return instance; }
    }

    /// <summary>
    /// A second copy, created when a scene holding this object loads again, destroys itself, so
    /// only the first music source survives.
    /// </summary>
    void Awake() {
        if (instance != null && instance != this) {
            Destroy(this.gameObject);
            return;
        }
        else {
            instance = this;
        }

        // The object is kept across scene loads so the music keeps playing between scenes.
        DontDestroyOnLoad(this);
    }

    void Start() {
        startAudio();
    }

    public void startAudio() {
        // Only the live instance plays. The isPlaying check stops a repeat call from restarting
        // the track.
        if(instance!=null && instance ==this && !backgroundAudioMenu.isPlaying) {
            backgroundAudioMenu.Play();
        }
    }

    public void stopAudio() {
        if (instance != null && instance == this && backgroundAudioMenu.isPlaying) {
            backgroundAudioMenu.Stop();
        }
    }
}
