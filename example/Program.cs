/*
 * Parses the pull points, loads the scene and steps it one frame at a time, feeding at most one
 * queued touch per frame and delivering collisions after each frame. Pulls are used one rat at a
 * time. Score and state changes are printed as they happen; when an end panel shows or time runs
 * out, it prints the outcome, high scores and star counts.
 */
using Assets.Scripts;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays one level scene as Unity would: builds it, runs its frames, drags the waiting rat to each
/// X,Y in turn and lets go, and prints the score, the game state and how the level ends.
/// </summary>
public static class Program
{
    // The level stops after this much time, if no end panel shows before.
    private const float MaxSeconds = 120;

    public static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("usage: dotnet run --project example -- SCENE X,Y [X,Y ...]");
            return 2;
        }

        // Each pair is parsed with the invariant culture, so "-3.5,2" gives (-3.5,2,0); a
        // malformed number throws before the scene loads.
        Queue<Vector3> pulls = new Queue<Vector3>(args.Skip(1).Select(arg =>
        {
            float[] xy = arg.Split(',').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(xy[0], xy[1], 0);
        }));
        LevelScene scene = LevelScene.Load(int.Parse(args[0]));
        GameManager gameManager = scene.GameManager;
        Queue<Touch> touches = new Queue<Touch>();
        string scoreText = null;
        GameState? gameState = null;

        for (int frame = 0; frame * LevelScene.FrameStep < MaxSeconds; frame++)
        {
            // One touch per frame; when none is queued, touchCount is 0 and SlingShot ignores
            // input.
            Engine.RunFrame(LevelScene.FrameStep, touches.Count > 0 ? new[] { touches.Dequeue() } : null);
            scene.DeliverCollisions();
            // A pull is queued only after the previous one's touches are all fed and a rat waits
            // idle during play; pulls still left at the end are never used.
            if (touches.Count == 0 && pulls.Count > 0 && GameManager.CurrentGameState == GameState.Playing &&
                scene.Slingshot.enabled && scene.Slingshot.slingshotState == SlingshotState.Idle)
            {
                foreach (Touch touch in scene.Pull(pulls.Dequeue()))
                {
                    touches.Enqueue(touch);
                }
            }

            // Printed only when it changes, with newlines flattened to spaces.
            if (scene.ScoreText.text != scoreText)
            {
                scoreText = scene.ScoreText.text;
                Console.WriteLine(scoreText.Replace("\n", " "));
            }
            // Nullable, so the first state is always printed.
            if (GameManager.CurrentGameState != gameState)
            {
                gameState = GameManager.CurrentGameState;
                Console.WriteLine("State: " + gameState);
            }
            if (gameManager.LevelCompleteImageComplete.activeSelf || gameManager.LevelCompleteImageFail.activeSelf)
            {
                break;
            }
        }

        Console.WriteLine("Panel: " + (gameManager.LevelCompleteImageComplete.activeSelf ? "level complete"
            : gameManager.LevelCompleteImageFail.activeSelf ? "level failed" : "none"));
        foreach (string name in new[] { "NewHighScore", "HighScore" })
        {
            GameObject text = GameObject.Find(name);
            if (text != null && text.GetComponent<Text>().text != null)
            {
                Console.WriteLine(name + ": " + text.GetComponent<Text>().text.Replace("\n", " "));
            }
        }
        Console.WriteLine("Gold stars: NewStar " + GoldStars(scene, "NewStar") + " of 3, BestStar " + GoldStars(scene, "BestStar") + " of 3");
        return 0;
    }

    private static int GoldStars(LevelScene scene, string name)
    {
        // A star counts as gold only by reference to the scene's gold sprite.
        return Enumerable.Range(1, 3).Count(i => GameObject.Find(name + i).GetComponent<Image>().sprite == scene.StarGold);
    }
}
