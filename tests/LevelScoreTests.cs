/*
 * Tests how LevelScore saves and reloads a level's progress, keeping the best figures, along with
 * its star thresholds and LevelDetails' mapping from scene index to menu, season and level. Each
 * test points persistentDataPath at a fresh temporary directory, selects scene 5 and loads the
 * stored progress into the static current-level state before any score is set.
 * LevelTests.SavedProgress reads the written file back for checking.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LevelScoreTests
{
    public LevelScoreTests()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        LevelDetails.setSeasonLevel(5);
        LevelScore.loadFromPlayerDataFile();
        LevelScore.loadToCurrentFromPlayerData();
    }

    // Plays level 2 to its end with the given score and cheese eaten, and saves it as GameManager does.
    private static void SaveGame(int score, int cheese)
    {
        // Reloading before each game makes every save merge with what is already on disk, not with
        // leftover state in memory.
        LevelScore.loadFromPlayerDataFile();
        LevelScore.loadToCurrentFromPlayerData();
        LevelScore.setLevelScore(score);
        LevelScore.setLevelCheeseEaten(cheese);
        LevelScore.calculateStarForThisLevel();
        LevelScore.saveToPlayerData();
        LevelScore.saveToPlayerDataFile();
    }

    [Fact]
    public void SavedProgressLoadsBackAndKeepsTheBestOfEachFigure()
    {
        // After the reload the high score and best stars come back, but the current score starts
        // again at 0.
        SaveGame(20000, 2);
        LevelScore.loadFromPlayerDataFile();
        LevelScore.loadToCurrentFromPlayerData();
        Assert.Equal(20000, LevelScore.getLevelHighScore());
        Assert.Equal(2, LevelScore.getLevelBestStar());
        Assert.Equal(0, LevelScore.getLevelScore());

        // A worse game with 12000 points and 1 cheese leaves the stored best values of 20000, 2
        // stars and 2 cheeses.
        SaveGame(12000, 1);
        PlayerData saved = LevelTests.SavedProgress()[0];
        Assert.Equal(new[] { 20000, 2, 2 }, new[] { saved.levelHighScore, saved.levelBestStar, saved.levelHighestCheeseEaten });

        SaveGame(30000, 3);
        saved = LevelTests.SavedProgress()[0];
        // A better game updates the single record for this level instead of adding a second one.
        Assert.Single(LevelTests.SavedProgress());
        Assert.Equal(new[] { 30000, 3, 3 }, new[] { saved.levelHighScore, saved.levelBestStar, saved.levelHighestCheeseEaten });
    }

    [Fact]
    public void TheLevelClearedForASeasonIsTheHighestSavedUpToTheMaximum()
    {
        // Scene 7 is saved as level 4 and scene 5 as level 2, both in season 1.
        LevelDetails.setSeasonLevel(7);
        SaveGame(100, 0);
        LevelDetails.setSeasonLevel(5);
        SaveGame(100, 0);
        Assert.Equal(4, LevelScore.levelClearedForSeason(1, 23));
        // With a maximum of 3, the saved level 4 is skipped and level 2 is the highest allowed.
        // Season 2 has nothing saved, so it gives 0.
        Assert.Equal(2, LevelScore.levelClearedForSeason(1, 3));
        Assert.Equal(0, LevelScore.levelClearedForSeason(2, 23));
    }

    [Theory]
    [InlineData(22250, 3)]
    [InlineData(22249, 2)]
    [InlineData(13150, 2)]
    [InlineData(13149, 1)]
    [InlineData(12250, 1)]
    [InlineData(12249, 0)]
    public void StarsAtTheEdgesOfTheLevelsThresholds(int score, int stars)
    {
        LevelScore.setLevelScore(score);
        LevelScore.calculateStarForThisLevel();
        Assert.Equal(stars, LevelScore.getLevelStar());
    }

    [Theory]
    [InlineData(4, 3, 1, 1)]
    [InlineData(26, 3, 1, 23)]
    [InlineData(27, 0, 0, 0)]
    public void SceneIndexesMapToMenuSeasonAndLevel(int scene, int menu, int season, int level)
    {
        // The game level is the scene index minus 3, so scene 4 is level 1 and scene 26 is level
        // 23. Scene 27 falls outside the range and maps to all zeros.
        LevelDetails.setSeasonLevel(scene);
        Assert.Equal(new[] { menu, season, level }, new[] { LevelDetails.menu, LevelDetails.season, LevelDetails.gameLevel });
    }
}
