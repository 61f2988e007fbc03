/*
 * Runs one level as a state machine in Update. Each rat is tweened onto the slingshot and thrown,
 * and the camera follows it. The turn ends once every cheese, rat and cat has settled or five
 * seconds have passed; the rat is then removed and the camera tweens back. The camera tween's
 * completion handler then loads the next rat or decides the level. CurrentGameState is the shared
 * phase, and tween handlers, not Update, move it out of RatMovingToSlingshot. Winning or losing
 * freezes time, shows the result panel, saves scores through LevelScore and sets gameOver so
 * Update stops, while Escape in LateUpdate pauses during play and leaves for the menu afterwards.
 */
using Assets.Scripts;
using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using StartApp;
using UnityEngine;
using UnityEngine.UI;

/**
 * Manages logic for the Game Play.
 * 
 * This scripts is interested to know which rat was thrown after that it will initiate the camera to 
 * follow the rat so that it  can see on which block the rat will fall.
 * After the rat has stopped moving then the camera will zoom out to show the complete game play then proceed to 
 * next rat.
 * 
 * @since 1.0.0
 */
public class GameManager : MonoBehaviour, StartAppWrapper.AdEventListener
{
    /**
     * Use google analytics to track which levels user is playing the most
     */
    public GoogleAnalyticsV3 googleAnalytics;

    /// <summary>
    /// Static, so it outlives the scene; Start resets it to GameState.Start on every load.
    /// </summary>
    [HideInInspector]
    public static GameState CurrentGameState;
    /// <summary>
    /// Scratch reference reused by the result panel code for the HighScore and NewHighScore
    /// objects.
    /// </summary>
    private GameObject tempGameObject;

    /// <summary>
    /// IsFollowing and RatToFollow are set on each throw and cleared when the camera returns;
    /// StartingPosition is recomputed as the return target.
    /// </summary>
    public CameraFollowRat cameraFollowRat;
    private UnityEngine.UI.Text newHighScoreText;
    /// <summary>
    /// Filled by tag in Start and used only in the settled-motion check.
    /// </summary>
    private List<GameObject> Cheeses;
    /// <summary>
    /// Assigned in the inspector and thrown in list order; thrown rats are destroyed, so their
    /// entries turn null.
    /// </summary>
    public List<GameObject> Rats;
    /// <summary>
    /// Filled by tag in Start; the level is won once every entry has been destroyed.
    /// </summary>
    private List<GameObject> Cats;
    /// <summary>
    /// Index into Rats of the rat on, or moving to, the slingshot; advanced only in the
    /// camera-return handler.
    /// </summary>
    private int currentRatIndex;
    public SlingShot slingshot;
    private UnityEngine.UI.Text scoreText;
    private Image tempImage;
    /// <summary>
    /// Parent panel shown under the pause, fail and complete panels alike.
    /// </summary>
    public GameObject LevelCompleteImage;
    public GameObject LevelCompleteImageFail;
    public GameObject LevelCompleteImageComplete;
    public GameObject LevelPause;
    public GameObject loadingImage;
    /// <summary>
    /// Each earned star's image is swapped to this sprite on the result panel.
    /// </summary>
    public Sprite starGold;
    public Sprite starBlue;

    public static int currentCheeseIndex = 0;

    /// <summary>
    /// Supplies the minimum camera X and Y for a given orthographic size, used as the camera's
    /// return target.
    /// </summary>
    private CameraPosition cameraPosition;

    /// <summary>
    /// 1-based counter for the bonus loop in the Won state, so each rat from 1 up to
    /// actualRatsLeftInGame is paid only once.
    /// </summary>
    private int nextRatLeftToReward = 1;
    /// <summary>
    /// Static count set to Rats.Count in Start; the Won bonus reads it, so any change made to it
    /// elsewhere changes the bonus.
    /// </summary>
    public static int actualRatsLeftInGame;
    private BannerView adMobBannerView;
    private AdRequest adMobBannerRequest;
	private AdRequest adMobInterstitialRequest;
    private InterstitialAd adMobInterstitial;
    /// <summary>
    /// Score text Y at scene start, so the ad callbacks place the text at a fixed offset instead of
    /// shifting it again on each call.
    /// </summary>
    private float scoreTextStartingYPos;
    /// <summary>
    /// Once true, Update skips the state machine entirely, so the result panel is filled only once.
    /// </summary>
    private bool gameOver = false;
    /// <summary>
    /// True while Escape should pause or resume; false after a win or loss, when Escape leaves for
    /// the menu instead.
    /// </summary>
    private bool gameStillPlayingForEscape = true;

    /// <summary>
    /// Static flag cleared during the camera return, pause and result screens, and set again when
    /// play resumes.
    /// </summary>
    public static bool CameraPinchZoomEnabled = true;

    /// <summary>
    /// StartApp listener callback that lowers the score text to 90 units below its starting Y;
    /// because it is computed from the stored start, repeated callbacks land in the same place.
    /// </summary>
    public void onReceiveAd() {
        scoreText.transform.position = new Vector3(scoreText.transform.position.x, scoreTextStartingYPos - 90, scoreText.transform.position.z);
    }

    public void onFailedToReceiveAd() {

    }

    /// <summary>
    /// Same placement when the AdMob banner created in Start finishes loading.
    /// </summary>
    public void HandleAdLoaded(object sender, EventArgs args) {
        scoreText.transform.position = new Vector3(scoreText.transform.position.x, scoreTextStartingYPos - 90, scoreText.transform.position.z);
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {

    }

    /// <summary>
    /// LevelDetails.setSeasonLevel must run first, because the analytics call here and the saved
    /// score loaded in Update's Start case both use its season and level. The slingshot stays
    /// disabled until the first rat is in place.
    /// </summary>
    void Start()
    {
        gameOver = false;

        // Menu music stops during play; leaving through Escape or LoadLevelMenu starts it again.
        PlayBackGroundMusic pb = PlayBackGroundMusic.Instance;
        if (pb != null) {
            pb.stopAudio();
        }

        LevelDetails.setSeasonLevel(Application.loadedLevel);

        gameStillPlayingForEscape = true;
        CameraPinchZoomEnabled = true;

        cameraPosition = new CameraPosition();
        scoreText = GameObject.Find("ScoreText").GetComponent<UnityEngine.UI.Text>();

        scoreTextStartingYPos = scoreText.transform.position.y;

        CurrentGameState = GameState.Start;
        slingshot.enabled = false;
        Cheeses = new List<GameObject>(GameObject.FindGameObjectsWithTag("Cheese"));
        Cats = new List<GameObject>(GameObject.FindGameObjectsWithTag("Cat"));
        // Removing before adding keeps the handler attached exactly once, even if the slingshot
        // was already subscribed.
        slingshot.RatThrown -= Slingshot_RatThrown;
        slingshot.RatThrown += Slingshot_RatThrown;

        // Captured before any rat is thrown.
        actualRatsLeftInGame = Rats.Count;

        // The banner and interstitial created here are released in OnDestroy.
        adMobBannerView = new BannerView(Constants.AdMobBannerTopID, AdSize.Banner, AdPosition.TopRight);
        adMobBannerRequest = new AdRequest.Builder().Build();
        adMobBannerView.LoadAd(adMobBannerRequest);

        adMobBannerView.AdLoaded += HandleAdLoaded;
        adMobBannerView.AdFailedToLoad += HandleAdFailedToLoad;

        adMobInterstitial = new InterstitialAd(Constants.AdMobInterstitialID);
        adMobInterstitialRequest = new AdRequest.Builder().Build();
        adMobInterstitial.LoadAd(adMobInterstitialRequest);

        StartAppWrapper.init();
        StartAppWrapper.loadAd();

        // Relies on the season and level set above.
        googleAnalytics.LogScreen("Season " + LevelDetails.season + " Level " + LevelDetails.gameLevel);
    }

    void Update()
    {
        if (!gameOver) {
            switch (CurrentGameState)
            {
                // When the game starts. Load the scores, then animate the rat to the
                // waiting position on the slingshot.
                case GameState.Start:
                    // Undoes any zero time scale before play starts.
                    Time.timeScale = 1;
                    // The file must be loaded first, because loadToCurrentFromPlayerData reads the
                    // list it fills.
                    LevelScore.loadFromPlayerDataFile();
                    LevelScore.loadToCurrentFromPlayerData();
                    scoreText.text = "SCORE\n" + LevelScore.getLevelScore() + "\nHIGHEST\n" + LevelScore.getLevelHighScore();
                    // Switches the state to RatMovingToSlingshot at once, so this case runs only
                    // once per level.
                    AnimateRatToSlingshot();
                    break;

                // While we are animating the rat towards the slingshot. Do nothing
                case GameState.RatMovingToSlingshot:
                    break;

                // While we are playing on slingshot. Throw rat.
                // We need to check whether the rat stopped moving and if his time to move on to next rat
                case GameState.Playing:
                    // TimeSinceThrown is compared with Time.time, so it holds the throw time; a
                    // rat thrown at 12.0 ends its turn by 17.0 at the latest.
                    if (slingshot.slingshotState == SlingshotState.RatFlying)
                    {
                        if (CheesesRatsCatsStoppedMoving() || Time.time - slingshot.TimeSinceThrown > 5)
                        {
                            slingshot.enabled = false;
                            // Destroying the thrown rat makes its Rats entry null, which
                            // AllRatsDestroyed relies on.
                            Destroy(Rats[currentRatIndex]);
                            CameraPinchZoomEnabled = false;
                            AnimateCameraToStartPosition();
                            // Parks Update until the camera tween's handler picks the next state;
                            // the return skips the cat check for this frame.
                            CurrentGameState = GameState.RatMovingToSlingshot;
                            return;
                        }
                    }

                    // Checked every frame, so a win can be declared while the rat is still flying;
                    // the Won case then waits for motion to stop.
                    if (AllCatsDestroyed())
                    {
                        CurrentGameState = GameState.Won;
                    }
                    break;

                // When the level is successfully complete.
                case GameState.Won:
                    // Waiting for everything to settle lets late collapses still count before the
                    // score is final.
                    if (CheesesRatsCatsStoppedMoving()) {
                        // If number of rats not thrown then score needs to be increased still.
                        while(nextRatLeftToReward <= actualRatsLeftInGame ) {
                            LevelScore.setLevelScore(10000);
                            scoreText.text = "SCORE\n" + LevelScore.getLevelScore() + "\nHIGHEST\n" + LevelScore.getLevelHighScore();
                            nextRatLeftToReward++;
                        }

                        // Zero time scale freezes physics and tweens behind the result panel;
                        // OnDestroy restores it.
                        Time.timeScale = 0;
                        gameStillPlayingForEscape = false;
                        CameraPinchZoomEnabled = false;

						// Stars must be calculated before saveToPlayerData copies them, and the
						// list is saved before it is written to disk.
						LevelScore.calculateStarForThisLevel();
						LevelScore.saveToPlayerData();
						LevelScore.saveToPlayerDataFile();

                        LevelCompleteImage.SetActive(true);
                        LevelCompleteImageComplete.SetActive(true);

                        // New High Score??? Enable appropriate texts
                        if (LevelScore.getLevelScore() > LevelScore.getLevelHighScore()) {
                            newHighScoreText = GameObject.Find("NewHighScore").GetComponent<UnityEngine.UI.Text>();
                            newHighScoreText.text = LevelScore.getLevelScore() + "\nNew High Score";

                            // Disable the High Score
                            tempGameObject = GameObject.Find("HighScore");
                            if (tempGameObject != null && tempGameObject.activeSelf) {
                                tempGameObject.SetActive(false);
                            }
                        }
                        else {
                            tempGameObject = GameObject.Find("NewHighScore");
                            if (tempGameObject != null && tempGameObject.activeSelf) {
                                tempGameObject.SetActive(false);
                            }

                            newHighScoreText = GameObject.Find("HighScore").GetComponent<UnityEngine.UI.Text>();
                            newHighScoreText.text = LevelScore.getLevelScore() + "\nHigh Score " + LevelScore.getLevelHighScore();

                            // The nested checks light 1, 2 or 3 gold stars; a best of 2 lights
                            // BestStar1 and BestStar2.
                            if (LevelScore.getLevelBestStar() >= 1) {
                                GameObject.Find("BestStar1").GetComponent<Image>().sprite = starGold;
                                if (LevelScore.getLevelBestStar() >= 2) {
                                    GameObject.Find("BestStar2").GetComponent<Image>().sprite = starGold;
                                    if (LevelScore.getLevelBestStar() == 3) {
                                        GameObject.Find("BestStar3").GetComponent<Image>().sprite = starGold;
                                    }
                                }
                            }
                        }

                        // Same pattern for the stars earned in this run.
                        if (LevelScore.getLevelStar() >= 1) {
                            GameObject.Find("NewStar1").GetComponent<Image>().sprite = starGold;
                            if (LevelScore.getLevelStar() >= 2) {
                                GameObject.Find("NewStar2").GetComponent<Image>().sprite = starGold;
                                if (LevelScore.getLevelStar() == 3) {
                                    GameObject.Find("NewStar3").GetComponent<Image>().sprite = starGold;
                                }
                            }
                        }

                        CurrentGameState = GameState.Won;

                        // Hides the AdMob banner, shows a StartApp ad and loads the next one.
                        adMobBannerView.Hide();
                        StartAppWrapper.showAd();
                        StartAppWrapper.loadAd();

                        // Stops Update from entering this case again.
                        gameOver = true;
                    }

                    break;

                // When the level is lost.
                case GameState.Lost:
                    // Lost is set when the last rat's camera return finishes; this waits until
                    // nothing moves and every rat has been destroyed.
                    if (CheesesRatsCatsStoppedMoving() && AllRatsDestroyed())
                    {
                        // A cat that dies while the scene settles still turns the loss into a win.
                        if (AllCatsDestroyed())
                        {
                            CurrentGameState = GameState.Won;
                        }
                        else
                        {
                            Time.timeScale = 0;
                            gameStillPlayingForEscape = false;
                            CameraPinchZoomEnabled = false;
                            LevelCompleteImage.SetActive(true);
                            LevelCompleteImageFail.SetActive(true);
                            CurrentGameState = GameState.Lost;

                            adMobBannerView.Hide();
                            StartAppWrapper.showAd();
                            StartAppWrapper.loadAd();

                            gameOver = true;
                        }
                    }

                    break;
            }
        }
    }
    /// <summary>
    /// Runs after Update each frame, so an Escape press is handled once the state machine has run.
    /// </summary>
    void LateUpdate() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (gameStillPlayingForEscape) {
                // The time scale doubles as the pause flag, where any non-zero value means
                // running.
                if (Time.timeScale != 0) {
                    LevelCompleteImage.SetActive(true);
                    LevelPause.SetActive(true);
                    GameObject.Find("SeasonLevelText").GetComponent<UnityEngine.UI.Text>().text =
                        "S " + LevelDetails.season + " - L " + LevelDetails.gameLevel;
                    Time.timeScale = 0;
                    CameraPinchZoomEnabled = false;
                }
                else if (Time.timeScale == 0) {
                    Time.timeScale = 1;
                    if (LevelPause.activeSelf) {
                        LevelPause.SetActive(false);
                    }

                    if (LevelCompleteImage.activeSelf) {
                        LevelCompleteImage.SetActive(false);
                    }
                    CameraPinchZoomEnabled = true;
                }
            }
            else {
                LevelCompleteImage.SetActive(true);
                loadingImage.SetActive(true);
                if (PlayBackGroundMusic.Instance != null) {
                    PlayBackGroundMusic.Instance.startAudio();
                }

                // menu is the scene index set by LevelDetails, which is 0 for a scene that is not
                // a known level.
                Application.LoadLevel(LevelDetails.menu);
            }
        }
    }

    /// <summary>
    /// Time.timeScale is global, so resetting it here keeps the next scene from starting frozen
    /// after a pause or result screen.
    /// </summary>
    void OnDestroy() {
        adMobBannerView.Destroy();
        adMobInterstitial.Destroy();
        Time.timeScale = 1;
    }

    /// <summary>
    /// Utility method to determine whether all cats have been destroyed or not.
    /// </summary>
    private bool AllCatsDestroyed()
    {
        // Unity's overloaded == makes destroyed objects equal null; an empty Cats list also counts
        // as all destroyed.
        return Cats.All(x => x == null);
    }

    /// <summary>
    /// Utility method to determine whether all rats have been destroyed or not.
    /// </summary>
    private bool AllRatsDestroyed()
    {
        // Same test for Rats, where one entry is destroyed per turn.
        return Rats.All(x => x == null);
    }

    /// <summary>
    /// Zoom out back to original position. Also reset the camera to follow default position
    /// it was when the game started and reset the game state to game start so that the process is repeated.
    /// If all rats have been thrown then game is lost.
    /// </summary>
    private void AnimateCameraToStartPosition()
    {
        // Duration is distance/10 seconds from the camera to the current StartingPosition; 25
        // units takes 2.5 s, and a zero distance gets 0.1 s.
        var distance = Vector2.Distance(Camera.main.transform.position, cameraFollowRat.StartingPosition);

        var timeTake = distance / 10;

        if (timeTake == 0)
        {
            timeTake = 0.1f;
        }

        // The target is recomputed for the current orthographic size, so a pinch zoom changes
        // where the camera returns.
        cameraFollowRat.StartingPosition.x = cameraPosition.getMinimumXPosition(Camera.main.orthographicSize);
        cameraFollowRat.StartingPosition.y = cameraPosition.getMinimumYPosition(Camera.main.orthographicSize);

        // The handler decides what follows: a win if no cats remain, a loss if this was the last
        // rat, otherwise the next rat is loaded.
        Camera.main.transform.positionTo(timeTake, cameraFollowRat.StartingPosition, false).setOnCompleteHandler(x =>
        {
            cameraFollowRat.IsFollowing = false;
            if (AllCatsDestroyed())
            {
                CurrentGameState = GameState.Won;
            }
            else if (currentRatIndex == Rats.Count - 1)
            {
                CurrentGameState = GameState.Lost;
            }
            else
            {
                // The slingshot goes back to Idle before the next rat is animated onto it.
                slingshot.slingshotState = SlingshotState.Idle;
                currentRatIndex++;
                AnimateRatToSlingshot();
            }
            CameraPinchZoomEnabled = true;
        });
    }

    /// <summary>
    /// Animate current rat to where we want to load the rat.
    /// Changes state to game state playing
    /// </summary>
    private void AnimateRatToSlingshot()
    {
        // Set before the tween starts, so Update does nothing while the rat moves.
        CurrentGameState = GameState.RatMovingToSlingshot;

        var distance = Vector2.Distance(
            Rats[currentRatIndex].transform.position,
            slingshot.RatWaitPosition.transform.position);

        // Duration is distance/25 seconds, so 5 units takes 0.2 s.
        Rats[currentRatIndex].transform.positionTo(distance / 25, slingshot.RatWaitPosition.transform.position, false)
            .setOnCompleteHandler(x =>
            {
                x.complete();
                x.destroy();
                CurrentGameState = GameState.Playing;
                slingshot.enabled = true;
                // The slingshot is enabled only once the rat has arrived.
                slingshot.RatToThrow = Rats[currentRatIndex];
            });
    }

    /// <summary>
    /// Subscribed to slingshot.RatThrown in Start; it points the camera at the rat currently on the
    /// slingshot.
    /// </summary>
    private void Slingshot_RatThrown(object sender, EventArgs e)
    {
        //Change the camera to follow the rat
        cameraFollowRat.RatToFollow = Rats[currentRatIndex].transform;
        cameraFollowRat.IsFollowing = true;
    }

    /// <summary>
    /// Utility method to determine whether velocity of all cheeses, rats and cats have reached near zero or not.
    /// </summary>
    private bool CheesesRatsCatsStoppedMoving()
    {
        // Union drops duplicates, null (destroyed) items are skipped, and an empty set counts as
        // stopped.
        foreach (var item in Cheeses.Union(Rats).Union(Cats))
        {
            if (item != null)
            {
                var velocityVector2 = item.rigidbody2D.velocity;

                // Squared speed is compared with MinVelocity, which avoids a square root; a
                // velocity of (0.3, 0.4) gives 0.25.
                if (velocityVector2.sqrMagnitude > Constants.MinVelocity)
                {
                    return false;
                }
            }
        }

        return true;
    }
}
