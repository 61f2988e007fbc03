/*
 * Builds one level's objects in code once Application.LoadLevel has cleared the old ones, wiring
 * GameManager, the slingshot, three rats, two cats and two cheeses as the inspector would, and
 * keeps references for the host. Pull turns a target point into per-frame screen touches that
 * SlingShot reads back through Camera.main. DeliverCollisions gives the contacts that the engine
 * never produces. Load must run first, because both other methods read the fields it fills.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for one level scene: builds in code what the scene holds, named and tagged as the
/// scripts look them up, with each inspector field set as the scene sets it; makes the touches of a pull
/// and delivers the collisions. Art and sound are blank placeholders.
/// </summary>
public class LevelScene
{
    /// <summary>
    /// Seconds per simulated frame; Program's 120-second limit is 7200 of these.
    /// </summary>
    public const float FrameStep = 1 / 60f;
    /// <summary>
    /// Pull returns this many Moved touches plus a Began and an Ended, so 7 touches fed over 7
    /// frames.
    /// </summary>
    private const int PullFrames = 5;

    public GameManager GameManager;
    public SlingShot Slingshot;
    public Camera Camera;
    public Text ScoreText;
    /// <summary>
    /// The scene's own list; GameManager gets a copy, so changes to GameManager's list leave this
    /// one whole, and destroyed rats here read as null.
    /// </summary>
    public readonly List<GameObject> Rats = new List<GameObject>();
    public readonly List<GameObject> Cats = new List<GameObject>();
    public readonly List<GameObject> Cheeses = new List<GameObject>();
    /// <summary>
    /// Stars are told apart by reference, so one counts as gold only when it holds this very
    /// instance.
    /// </summary>
    public readonly Sprite StarGold = new Sprite();
    public readonly Sprite StarBlue = new Sprite();

    /// <summary>Loads the scene with Application.LoadLevel and builds its objects.</summary>
    public static LevelScene Load(int sceneIndex)
    {
        // Must come before building: LoadLevel destroys every object not kept on load, so anything
        // made earlier would be lost.
        Application.LoadLevel(sceneIndex);
        LevelScene scene = new LevelScene();

        // Tagged MainCamera so Camera.main finds it. At z -10, WorldToScreenPoint gives depth 10
        // and ScreenToWorldPoint adds it back, so pulled points return at z 0.
        GameObject cameraObject = Create("Main Camera", "MainCamera", 0, 0);
        cameraObject.transform.position = new Vector3(0, 0, -10);
        scene.Camera = cameraObject.AddComponent<Camera>();
        scene.Camera.orthographicSize = 11;
        CameraFollowRat cameraFollowRat = cameraObject.AddComponent<CameraFollowRat>();
        cameraObject.AddComponent<CameraPinchToZoom>();
        cameraObject.AddComponent<CameraFixAspectRatio>();

        Create("Background", "Untagged", 0, 0).AddComponent<ParallaxScrolling>().ParallaxFactor = 10;
        scene.ScoreText = Create("ScoreText", "Untagged", 0, 700).AddComponent<Text>();

        scene.Slingshot = Create("Slingshot", "Untagged", -14, -7).AddComponent<SlingShot>();
        scene.Slingshot.RatWaitPosition = Create("RatWaitPosition", "Untagged", -14, -5).transform;
        for (int i = 0; i < 3; i++)
        {
            // Rats wait at x -17, -18.5 and -20. Being kinematic, they are not moved by
            // Engine.RunFrame and are skipped by DeliverCollisions until a throw clears the flag.
            GameObject rat = Create("Rat" + (i + 1), "Rat", -17 - 1.5f * i, -10);
            rat.AddComponent<Rigidbody2D>().isKinematic = true;
            scene.Rats.Add(rat);
        }
        scene.Cats.Add(AddTarget("Cat1", "Cat", 10, -5));
        scene.Cats.Add(AddTarget("Cat2", "Cat", 12, 1));
        scene.Cheeses.Add(AddTarget("Cheese1", "Cheese", 4, -9));
        scene.Cheeses.Add(AddTarget("Cheese2", "Cheese", 6, 4));

        GameObject googleAnalytics = Create("GoogleAnalytics", "Untagged", 0, 0);
        scene.GameManager = Create("GameManager", "Untagged", 0, 0).AddComponent<GameManager>();
        GameManager gameManager = scene.GameManager;
        gameManager.googleAnalytics = googleAnalytics.AddComponent<GoogleAnalyticsV3>();
        gameManager.cameraFollowRat = cameraFollowRat;
        gameManager.Rats = new List<GameObject>(scene.Rats);
        gameManager.slingshot = scene.Slingshot;
        gameManager.LevelCompleteImage = Create("LevelCompleteImage", "Untagged", 0, 0);
        gameManager.LevelCompleteImageFail = Create("LevelCompleteImageFail", "Untagged", 0, 0);
        gameManager.LevelCompleteImageComplete = Create("LevelCompleteImageComplete", "Untagged", 0, 0);
        gameManager.LevelPause = Create("LevelPause", "Untagged", 0, 0);
        gameManager.loadingImage = Create("loadingImage", "Untagged", 0, 0);
        // All five panels start hidden; Program stops once the complete or fail panel turns
        // active, and GameObject.Find cannot see them while hidden.
        foreach (GameObject panel in new[] { gameManager.LevelCompleteImage, gameManager.LevelCompleteImageFail,
            gameManager.LevelCompleteImageComplete, gameManager.LevelPause, gameManager.loadingImage })
        {
            panel.SetActive(false);
        }
        foreach (string text in new[] { "NewHighScore", "HighScore", "SeasonLevelText" })
        {
            Create(text, "Untagged", 0, 0).AddComponent<Text>();
        }
        foreach (string star in new[] { "BestStar", "NewStar" })
        {
            for (int i = 1; i <= 3; i++)
            {
                Create(star + i, "Untagged", 0, 0).AddComponent<Image>().sprite = scene.StarBlue;
            }
        }
        gameManager.starGold = scene.StarGold;
        gameManager.starBlue = scene.StarBlue;
        return scene;
    }

    private static GameObject Create(string name, string tag, float x, float y)
    {
        GameObject gameObject = new GameObject(name) { tag = tag };
        gameObject.transform.position = new Vector3(x, y, 0);
        return gameObject;
    }

    // A cat or a cheese with its sound, hurt sprites, pop score and cloud.
    private static GameObject AddTarget(string name, string tag, float x, float y)
    {
        GameObject target = Create(name, tag, x, y);
        target.AddComponent<Rigidbody2D>().isKinematic = true;
        target.AddComponent<SpriteRenderer>();
        AudioSource sound = target.AddComponent<AudioSource>();
        // The pop score and cloud are separate objects placed at the target, not children of it.
        GameObject popScore = Create(name + "PopScore", "Untagged", x, y);
        popScore.AddComponent<TextMesh>();
        ParticleSystem cloud = Create(name + "Cloud", "Untagged", x, y).AddComponent<ParticleSystem>();
        // Any tag other than Cat gets a Cheese.
        if (tag == "Cat")
        {
            Cat cat = target.AddComponent<Cat>();
            cat.SmallMeow = sound;
            cat.SpriteShownWhenHurt1 = new Sprite();
            cat.SpriteShownWhenHurt2 = new Sprite();
            cat.DeadMeowAudioClip = new AudioClip();
            cat.catParticleSystemCloud = cloud;
            cat.PopScore = popScore;
        }
        else
        {
            Cheese cheese = target.AddComponent<Cheese>();
            cheese.SmallDamage = sound;
            cheese.SpriteShownWhenHurt1 = new Sprite();
            cheese.SpriteShownWhenHurt2 = new Sprite();
            cheese.DestroyDamageAudioClip = new AudioClip();
            cheese.cheeseParticleSystemCloud = cloud;
            cheese.PopScore = popScore;
        }
        return target;
    }

    /// <summary>
    /// The touches of one pull, one a frame: it begins on the waiting rat, moves to the point over a few
    /// frames and ends there.
    /// </summary>
    public Touch[] Pull(Vector3 point)
    {
        // Needs Slingshot.RatToThrow to be set. The first touch lands on that rat so that
        // SlingShot's Idle check sees a Began touch there.
        Vector3 from = Slingshot.RatToThrow.transform.position;
        Touch[] touches = new Touch[PullFrames + 2];
        for (int i = 0; i < touches.Length; i++)
        {
            // i 0 gives 0 (Began at the rat), i 1 to 5 give 0.2 to 1.0 (Moved), and i 6 stays at 1
            // (Ended). From (-14,-5) to (-17,-7), i 1 is (-14.6,-5.4).
            float part = i > PullFrames ? 1 : (float)i / PullFrames;
            touches[i].phase = i == 0 ? TouchPhase.Began : i > PullFrames ? TouchPhase.Ended : TouchPhase.Moved;
            // Uses the camera's position at the time of the call; SlingShot converts back through
            // Camera.main, which is the same camera.
            touches[i].position = Camera.WorldToScreenPoint(from + (point - from) * part);
        }
        return touches;
    }

    /// <summary>A moving rat within one unit of a live cat or cheese hits it, then stops.</summary>
    public void DeliverCollisions()
    {
        foreach (GameObject rat in Rats)
        {
            // Only thrown rats that are still moving are checked; zeroing the velocity below keeps
            // a rat from hitting again on later frames.
            if (rat == null || rat.rigidbody2D.isKinematic || rat.rigidbody2D.velocity.sqrMagnitude == 0)
            {
                continue;
            }
            // Cats are tried before cheeses, in list order, and destroyed targets are skipped.
            // Only x and y count: a rat at (9.4,-5.6) is about 0.85 from Cat1 at (10,-5), so it
            // hits.
            foreach (GameObject target in Cats.Concat(Cheeses))
            {
                if (target != null && Vector2.Distance(rat.transform.position, target.transform.position) <= 1)
                {
                    // The target's OnCollisionEnter2D, if it has one, gets a Collision2D whose
                    // gameObject is the rat.
                    target.SendMessage("OnCollisionEnter2D", new Collision2D(rat));
                    rat.rigidbody2D.velocity = new Vector2(0, 0);
                    // At most one target is hit per rat per call.
                    break;
                }
            }
        }
    }
}
