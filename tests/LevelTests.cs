/*
 * Plays level scenes through GameManager. LevelScene builds a scene, Run advances fixed frames and
 * hands out collisions after each one, Throw feeds a slingshot pull as a series of touches, and
 * Program.Main plays a whole level from a scene index and a list of throw points. Each test gets a
 * fresh temporary persistentDataPath, so saved progress starts out empty. SavedProgress and
 * NewMusic are also used by LevelScoreTests and MenuTests.
 */
using Assets.Scripts;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// A level scene built by the example, played through GameManager.
public class LevelTests
{
    /// <summary>
    /// Set by Play and used by Run, so Play must be called before Run.
    /// </summary>
    private LevelScene scene;

    public LevelTests()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
    }

    private void Play(int sceneIndex)
    {
        scene = LevelScene.Load(sceneIndex);
        // Loading alone does not start play. Frames must run until GameManager reports the Playing
        // state.
        RunUntil(() => GameManager.CurrentGameState == GameState.Playing);
    }

    private void RunUntil(Func<bool> condition)
    {
        // At least one frame always runs. Stopping at 1000 frames and then asserting the condition
        // makes a condition that is never met fail the test instead of hanging it.
        int frames = 0;
        do
        {
            Run(1);
        }
        while (++frames < 1000 && !condition());
        Assert.True(condition());
    }

    private void Run(int frames, params KeyCode[] keys)
    {
        for (int frame = 0; frame < frames; frame++)
        {
            Engine.RunFrame(LevelScene.FrameStep, null, keys);
            // Collisions are delivered after each frame, so they are handled between frames.
            scene.DeliverCollisions();
        }
    }

    private void Throw(float x, float y)
    {
        // Each touch of the pull gets its own frame. No collisions are delivered during these
        // frames.
        foreach (Touch touch in scene.Pull(new Vector3(x, y, 0)))
        {
            Engine.RunFrame(LevelScene.FrameStep, new[] { touch });
        }
    }

    internal static List<PlayerData> SavedProgress()
    {
        // The file holds one BinaryFormatter-serialized list of PlayerData records, and the
        // callers read the first entry.
        using (FileStream file = File.OpenRead(Application.persistentDataPath + "/ratfury.dat"))
        {
            return (List<PlayerData>)new BinaryFormatter().Deserialize(file);
        }
    }

    internal static PlayBackGroundMusic NewMusic()
    {
        // Any existing music object is destroyed first so that the new component becomes Instance.
        // A single frame then runs, after which the callers expect the menu track to be playing.
        Application.LoadLevel(1);
        if (PlayBackGroundMusic.Instance != null)
        {
            UnityEngine.Object.Destroy(PlayBackGroundMusic.Instance.gameObject);
        }
        GameObject music = new GameObject("BackgroundMusic");
        PlayBackGroundMusic player = music.AddComponent<PlayBackGroundMusic>();
        player.backgroundAudioMenu = music.AddComponent<AudioSource>();
        Engine.RunFrame(LevelScene.FrameStep);
        return player;
    }

    private static string Text(string name)
    {
        // If no object has that name, GameObject.Find returns null and this line throws.
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    [Fact]
    public void StartingALevelStopsTheMusicShowsTheSavedHighScoreAndPutsTheFirstRatOnTheSlingshot()
    {
        LevelDetails.setSeasonLevel(5);
        LevelScore.loadFromPlayerDataFile();
        LevelScore.loadToCurrentFromPlayerData();
        // Stores 12345 as the saved high score for scene 5, so the score text must show it when
        // the level starts.
        LevelScore.setLevelScore(12345);
        LevelScore.saveToPlayerData();
        LevelScore.saveToPlayerDataFile();
        PlayBackGroundMusic music = NewMusic();
        Assert.True(music.backgroundAudioMenu.isPlaying);

        Play(5);

        Assert.False(music.backgroundAudioMenu.isPlaying);
        Assert.Equal("SCORE\n0\nHIGHEST\n12345", scene.ScoreText.text);
        Assert.Equal(scene.Slingshot.RatWaitPosition.position, scene.Rats[0].transform.position);
        Assert.Same(scene.Rats[0], scene.Slingshot.RatToThrow);
        Assert.True(scene.Slingshot.enabled);
        Assert.Equal(1.78f, scene.Camera.aspect);
    }

    [Fact]
    public void TheCameraFollowsTheThrownRatWithinItsBoundsAndStopsOnceItIsGone()
    {
        Play(5);
        // At size 8 the x bounds are ±5.34, matching CameraBoundsForItsSize.
        scene.Camera.orthographicSize = 8;
        Throw(-17, -5);
        GameObject rat = scene.Rats[0];
        RunUntil(() => rat.transform.position.x > 0);
        // While the rat is inside the bounds, the camera's x matches the rat's x exactly. Once the
        // rat passes 6, the camera stops at the 5.34 bound and its y stays at 0.
        Assert.Equal(rat.transform.position.x, scene.Camera.transform.position.x);
        RunUntil(() => rat.transform.position.x > 6);
        Assert.Equal(5.34f, scene.Camera.transform.position.x, 3);
        Assert.Equal(0, scene.Camera.transform.position.y);

        UnityEngine.Object.Destroy(rat);
        // Unity carries out Object.Destroy at the end of the frame, so a frame has to run before
        // following stops.
        Run(1);
        Assert.False(scene.GameManager.cameraFollowRat.IsFollowing);
    }

    [Fact]
    public void ATurnEndsWhenAllHasStoppedOrAfterFiveSecondsAndTheNextRatComes()
    {
        Play(5);
        scene.Camera.orthographicSize = 8;
        Throw(-14, -2);
        Run(60);
        Assert.NotNull(scene.Rats[0]);
        // After 60 frames the rat is still flying. Setting its velocity to zero ends the turn on
        // the next frame.
        scene.Rats[0].rigidbody2D.velocity = new Vector2(0, 0);
        Run(1);
        // The == null check is used because Unity's overloaded operator treats a destroyed object
        // as null, which Assert.Null would not do.
        Assert.True(scene.Rats[0] == null);

        RunUntil(() => scene.Slingshot.enabled);
        // The camera goes back to the left bound of -5.34 for the next rat. Its y of -3 matches
        // size 8 minus 11.
        Assert.Equal(-5.34f, scene.Camera.transform.position.x, 3);
        Assert.Equal(-3, scene.Camera.transform.position.y, 3);
        Assert.Equal(scene.Slingshot.RatWaitPosition.position, scene.Rats[1].transform.position);
        Assert.Equal(SlingshotState.Idle, scene.Slingshot.slingshotState);

        Throw(-14, -2);
        // The second rat still exists after 290 frames and is gone 20 frames later, which brackets
        // the time limit in the test name.
        Run(290);
        Assert.NotNull(scene.Rats[1]);
        Run(20);
        Assert.True(scene.Rats[1] == null);
    }

    [Fact]
    public void ARatKillsACatAnotherBodyHurtsItByItsSpeed()
    {
        Play(5);
        // A rat hit kills the cat at once and pays 2500 points.
        scene.Cats[0].SendMessage("OnCollisionEnter2D", new Collision2D(scene.Rats[2]));
        Assert.True(scene.Cats[0] == null);
        Assert.Equal("SCORE\n2500\nHIGHEST\n0", scene.ScoreText.text);

        GameObject cat = scene.Cats[1];
        Cat catScript = cat.GetComponent<Cat>();
        GameObject block = new GameObject("Block");
        // A body without a Rigidbody2D does no damage, so the health stays at 150.
        cat.SendMessage("OnCollisionEnter2D", new Collision2D(block));
        Assert.Equal(150, catScript.Health);
        Rigidbody2D body = block.AddComponent<Rigidbody2D>();
        body.velocity = new Vector2(0.5f, 0);
        // A speed of 0.5 takes the health from 150 to 145, with no sound and no change of sprite.
        cat.SendMessage("OnCollisionEnter2D", new Collision2D(block));
        Assert.Equal(145, catScript.Health);
        Assert.False(catScript.SmallMeow.isPlaying);
        Assert.Null(cat.GetComponent<SpriteRenderer>().sprite);

        body.velocity = new Vector2(0, 6);
        cat.SendMessage("OnCollisionEnter2D", new Collision2D(block));
        Assert.True(catScript.SmallMeow.isPlaying);
        Assert.Same(catScript.SpriteShownWhenHurt1, cat.GetComponent<SpriteRenderer>().sprite);
        // Only the hits at speed 6 play the meow, change the sprite and pay 50 points. The hit at
        // speed 2 pays nothing.
        Assert.Equal(2550, LevelScore.getLevelScore());
        body.velocity = new Vector2(0, 2);
        cat.SendMessage("OnCollisionEnter2D", new Collision2D(block));
        Assert.Equal(2550, LevelScore.getLevelScore());
        body.velocity = new Vector2(0, 6);
        cat.SendMessage("OnCollisionEnter2D", new Collision2D(block));
        Assert.Same(catScript.SpriteShownWhenHurt2, cat.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal("SCORE\n2600\nHIGHEST\n0", scene.ScoreText.text);

        cat.SendMessage("OnCollisionEnter2D", new Collision2D(block));
        Assert.True(cat == null);
        // The killing hit adds 2550, which takes the score from 2600 to 5150.
        Assert.Equal(5150, LevelScore.getLevelScore());
    }

    [Fact]
    public void ACheeseIsHurtInStagesAndAKillPaysItsPointsOnlyAndCountsOneCheese()
    {
        Play(5);
        GameObject cheese = scene.Cheeses[0];
        GameObject block = new GameObject("Block");
        Rigidbody2D body = block.AddComponent<Rigidbody2D>();
        body.velocity = new Vector2(6, 0);
        // Two hits at speed 6 step the cheese through both hurt sprites and pay 50 points each,
        // for 100 in total.
        cheese.SendMessage("OnCollisionEnter2D", new Collision2D(block));
        Assert.Same(cheese.GetComponent<Cheese>().SpriteShownWhenHurt1, cheese.GetComponent<SpriteRenderer>().sprite);
        cheese.SendMessage("OnCollisionEnter2D", new Collision2D(block));
        Assert.Same(cheese.GetComponent<Cheese>().SpriteShownWhenHurt2, cheese.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(100, LevelScore.getLevelScore());

        body.velocity = new Vector2(15, 0);
        // A hit at speed 15 kills the second cheese outright and adds only 250, its kill points.
        scene.Cheeses[1].SendMessage("OnCollisionEnter2D", new Collision2D(block));
        Assert.True(scene.Cheeses[1] == null);
        Assert.Equal(350, LevelScore.getLevelScore());
        LevelScore.saveToPlayerData();
        LevelScore.saveToPlayerDataFile();
        Assert.Equal(1, SavedProgress()[0].levelHighestCheeseEaten);
    }

    [Fact]
    public void WinningPaysTheRatsLeftGivesTheStarsSavesAndShowsTheCompletePanel()
    {
        // The arguments are the scene index followed by one "x,y" throw point per rat. Two throws
        // win scene 5 for a new high score of 15000 and 2 stars, with star 2 gold and star 3 blue.
        Program.Main(new[] { "5", "-17,-5", "-17,-5.7" });
        GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        Assert.True(gameManager.LevelCompleteImageComplete.activeSelf);
        Assert.Equal("15000\nNew High Score", Text("NewHighScore"));
        Assert.Null(GameObject.Find("HighScore"));
        Assert.Same(gameManager.starGold, GameObject.Find("NewStar2").GetComponent<Image>().sprite);
        Assert.Same(gameManager.starBlue, GameObject.Find("NewStar3").GetComponent<Image>().sprite);

        // A weaker 5250 win shows the stored high score and best stars instead. The saved record
        // keeps season 1, level 2, 15000 points, 2 stars and 1 cheese.
        Program.Main(new[] { "5", "-16.93,-4.35", "-17,-5", "-17,-5.7" });
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        Assert.Equal("5250\nHigh Score 15000", Text("HighScore"));
        Assert.Null(GameObject.Find("NewHighScore"));
        Assert.Same(gameManager.starBlue, GameObject.Find("NewStar1").GetComponent<Image>().sprite);
        Assert.Same(gameManager.starGold, GameObject.Find("BestStar2").GetComponent<Image>().sprite);
        Assert.Same(gameManager.starBlue, GameObject.Find("BestStar3").GetComponent<Image>().sprite);
        PlayerData saved = SavedProgress()[0];
        Assert.Equal(new[] { 1, 2, 15000, 2, 1 }, new[] { saved.season, saved.level, saved.levelHighScore, saved.levelBestStar, saved.levelHighestCheeseEaten });
    }

    [Fact]
    public void LosingTheLastRatsTurnWithACatLeftShowsTheFailPanel()
    {
        // Three throws that leave a cat alive end the game in the Lost state and show only the
        // fail panel.
        Program.Main(new[] { "5", "-17,-5", "-14,-2", "-14,-8" });
        GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        Assert.True(gameManager.LevelCompleteImageFail.activeSelf);
        Assert.False(gameManager.LevelCompleteImageComplete.activeSelf);
        Assert.Equal(GameState.Lost, GameManager.CurrentGameState);
    }

    [Fact]
    public void EscapePausesAndResumesAndOnceTheLevelEndsLoadsTheMenuWithMusic()
    {
        PlayBackGroundMusic music = NewMusic();
        Play(4);
        GameManager gameManager = scene.GameManager;
        // The first Escape pauses the game: it sets timeScale to 0, shows both panels, labels the
        // level and turns off pinch zoom. The second Escape reverses all of this.
        Run(1, KeyCode.Escape);
        Assert.Equal(0, Time.timeScale);
        Assert.True(gameManager.LevelPause.activeSelf && gameManager.LevelCompleteImage.activeSelf);
        Assert.Equal("S 1 - L 1", Text("SeasonLevelText"));
        Assert.False(GameManager.CameraPinchZoomEnabled);
        Run(1, KeyCode.Escape);
        Assert.Equal(1, Time.timeScale);
        Assert.False(gameManager.LevelPause.activeSelf || gameManager.LevelCompleteImage.activeSelf);

        Run(1, KeyCode.Escape);
        // The pause is ended here through PausePlay.continuePlay, which is given the same two
        // panels, instead of a second Escape.
        PausePlay pausePlay = new GameObject("PausePlay").AddComponent<PausePlay>();
        pausePlay.LevelCompleteImage = gameManager.LevelCompleteImage;
        pausePlay.LevelPause = gameManager.LevelPause;
        pausePlay.continuePlay();
        Assert.Equal(1, Time.timeScale);
        Assert.False(gameManager.LevelPause.activeSelf || gameManager.LevelCompleteImage.activeSelf);

        foreach (GameObject cat in scene.Cats)
        {
            // Hitting every cat with the third rat wins the level. The menu music stays off until
            // Escape loads scene 3.
            cat.SendMessage("OnCollisionEnter2D", new Collision2D(scene.Rats[2]));
        }
        RunUntil(() => gameManager.LevelCompleteImageComplete.activeSelf);
        Assert.False(music.backgroundAudioMenu.isPlaying);
        Run(1, KeyCode.Escape);
        Assert.Equal(3, Application.loadedLevel);
        Assert.True(music.backgroundAudioMenu.isPlaying);
    }

    [Fact]
    public void ALoadedBannerPutsTheScoreText90BelowWhereItStarted()
    {
        Play(5);
        // A loaded banner puts the score text at 610. The later onReceiveAd call leaves it there,
        // so the shift is not applied twice.
        scene.GameManager.HandleAdLoaded(null, EventArgs.Empty);
        Assert.Equal(610, scene.ScoreText.transform.position.y);
        scene.GameManager.onReceiveAd();
        Assert.Equal(610, scene.ScoreText.transform.position.y);
    }
}
