/*
 * Keeps the running score and stars of the level being played in static fields. It also persists a
 * list of per-level best results as a binary file in the app's persistent data folder. GameManager
 * loads the file and copies the matching record at level start, adds score during play, and at the
 * end calculates stars, merges the results into the list and writes it back. Records are keyed by
 * season and level, and merging keeps the larger value of each field.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;

public class LevelScore {
    /// <summary>
    /// Running score for this attempt, which setLevelScore adds to.
    /// </summary>
    private static int currentLevelScore = 0;
    private static int currentLevelCheeseEaten;
    private static int currentLevelStar;
    /// <summary>
    /// Best score loaded at level start; saving does not update it.
    /// </summary>
    private static int currentLevelHighScore;
    private static int currentLevelBestStar;

    /// <summary>
    /// Null until loadFromPlayerDataFile runs, so that call must come before any method that reads
    /// the list.
    /// </summary>
    private static List<PlayerData> playerData;

    /// <summary>
    /// Adds rather than sets: two calls with 500 raise the score by 1000.
    /// </summary>
    public static void setLevelScore(int score) {
        currentLevelScore += score;
    }

    public static void setLevelCheeseEaten(int cheese) {
        currentLevelCheeseEaten += cheese;
    }

    public static int getLevelScore() {
        return currentLevelScore;
    }

    public static int getLevelHighScore() {
        return currentLevelHighScore;
    }

    public static int getLevelStar() {
        return currentLevelStar;
    }

    public static int getLevelBestStar() {
        return currentLevelBestStar;
    }

    /// <summary>
    /// Thresholds are inclusive lower bounds checked from the top. With 42000/34500/31500, a score
    /// of 34500 gives 2 and 31499 gives 0.
    /// </summary>
    private static int calculateStar(int totalScore, int threeStarScore, int twoStarScore, int oneStarScore) {
        if (totalScore >= threeStarScore) {
            return 3;
        }
        else if (totalScore < threeStarScore && totalScore >= twoStarScore) {
            return 2;
        }
        else if (totalScore < twoStarScore && totalScore >= oneStarScore) {
            return 1;
        }
        else {
            return 0;
        }
    }

    /// <summary>
    /// Thresholds are chosen by gameLevel alone, so the season is ignored and unknown levels get 0
    /// stars.
    /// </summary>
    public static void calculateStarForThisLevel() {
        currentLevelStar = 0;
        switch (LevelDetails.gameLevel) {
            case 1:
                currentLevelStar = calculateStar(currentLevelScore, 42000, 34500, 31500);
                break;
            case 2:
                currentLevelStar = calculateStar(currentLevelScore, 22250, 13150, 12250);
                break;
            case 3:
                currentLevelStar = calculateStar(currentLevelScore, 46850, 35580, 32500);
                break;
            case 4:
                currentLevelStar = calculateStar(currentLevelScore, 53200, 44500, 39500);
                break;
            case 5:
                currentLevelStar = calculateStar(currentLevelScore, 43100, 32580, 30500);
                break;
            case 6:
                currentLevelStar = calculateStar(currentLevelScore, 41250, 34500, 32500);
                break;
            case 7:
                currentLevelStar = calculateStar(currentLevelScore, 72150, 66500, 61500);
                break;
            case 8:
                currentLevelStar = calculateStar(currentLevelScore, 41250, 32150, 25250);
                break;
            case 9:
                currentLevelStar = calculateStar(currentLevelScore, 71950, 65900, 63900);
                break;
            case 10:
                currentLevelStar = calculateStar(currentLevelScore, 63650, 55580, 47500);
                break;
            case 11:
                currentLevelStar = calculateStar(currentLevelScore, 86300, 79850, 74500);
                break;
            case 12:
                currentLevelStar = calculateStar(currentLevelScore, 64500, 57500, 50500);
                break;
            case 13:
                currentLevelStar = calculateStar(currentLevelScore, 63250, 54150, 49250);
                break;
            case 14:
                currentLevelStar = calculateStar(currentLevelScore, 65150, 61580, 58500);
                break;
            case 15:
                currentLevelStar = calculateStar(currentLevelScore, 70850, 63580, 56500);
                break;
            case 16:
                currentLevelStar = calculateStar(currentLevelScore, 61000, 53580, 50500);
                break;
            case 17:
                currentLevelStar = calculateStar(currentLevelScore, 64100, 54580, 51500);
                break;
            case 18:
                currentLevelStar = calculateStar(currentLevelScore, 73850, 63580, 56500);
                break;
            case 19:
                currentLevelStar = calculateStar(currentLevelScore, 89850, 82580, 77500);
                break;
            case 20:
                currentLevelStar = calculateStar(currentLevelScore, 82500, 76500, 72500);
                break;
            case 21:
                currentLevelStar = calculateStar(currentLevelScore, 119600, 108600, 101600);
                break;
            case 22:
                currentLevelStar = calculateStar(currentLevelScore, 82050, 77580, 72900);
                break;
            case 23:
                currentLevelStar = calculateStar(currentLevelScore, 77350, 73350, 70350);
                break;
            default:
                currentLevelStar = 0;
                break;
        }
    }

    /// <summary>
    /// Resets the attempt fields and copies the best score and stars from the record for the
    /// current season and level, or zeros if there is none.
    /// </summary>
    public static void loadToCurrentFromPlayerData() {
        foreach(PlayerData pd in playerData) {
            if (pd.season == LevelDetails.season && pd.level == LevelDetails.gameLevel) {
                currentLevelScore = 0; // Always reset the score when the game starts.It is stored when it ends.
                currentLevelCheeseEaten = 0; // Always reset it when the game begins
                currentLevelStar = 0; // Always reset it when the game begins. It is calculated when the game ends.
                currentLevelHighScore = pd.levelHighScore;
                currentLevelBestStar = pd.levelBestStar;
                return;
            }
        }

        currentLevelScore = 0; // Always reset the score when the game starts.It is stored when it ends.
        currentLevelCheeseEaten = 0;// Always reset it when the game begins.
        currentLevelStar = 0;// Always reset it when the game begins. It is calculated when the game ends.
        currentLevelHighScore = 0;
        currentLevelBestStar = 0;
    }

    /// <summary>
    /// Returns the highest recorded level of the season that is at most maxLevel, or 0 if none;
    /// records for levels 1, 2 and 5 with maxLevel 4 return 2.
    /// </summary>
    public static int levelClearedForSeason(int thisSeason, int maxLevel) {
        int maxLevelReached = 0;
        foreach(PlayerData pd in playerData) {
            if (pd.season == thisSeason && pd.level <= maxLevel && maxLevelReached < pd.level) {
                maxLevelReached = pd.level;
            }
        }
        return maxLevelReached;
    }

    public static void saveToPlayerData() {
        // Contains uses PlayerData.Equals, which compares only season and level.
        if (!playerData.Contains(new PlayerData{season = LevelDetails.season, level = LevelDetails.gameLevel})) {
            playerData.Add(new PlayerData {
                    season = LevelDetails.season, 
                    level = LevelDetails.gameLevel,
                    levelHighestCheeseEaten = currentLevelCheeseEaten,
                    levelBestStar = currentLevelStar,
                    levelHighScore = currentLevelScore
                }
            );
        }
        else {
            // Each field keeps its own maximum, so the stored cheese, stars and score may come
            // from different attempts.
            foreach(PlayerData pd in playerData) {
                if (pd.season == LevelDetails.season && pd.level == LevelDetails.gameLevel) {
                    if (pd.levelHighestCheeseEaten < currentLevelCheeseEaten) {
                        pd.levelHighestCheeseEaten = currentLevelCheeseEaten;
                    }
                    if (pd.levelBestStar < currentLevelStar) {
                        pd.levelBestStar = currentLevelStar;
                    }
                    if (pd.levelHighScore < currentLevelScore) {
                        pd.levelHighScore = currentLevelScore;
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Serializes the whole list; it must follow saveToPlayerData for the latest results to reach
    /// disk.
    /// </summary>
    public static void saveToPlayerDataFile() {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Open(Application.persistentDataPath + "/ratfury.dat", FileMode.OpenOrCreate);
        bf.Serialize(file, playerData);
        file.Close();
    }

    /// <summary>
    /// A missing file gives an empty list, so a first run has no records.
    /// </summary>
    public static void loadFromPlayerDataFile() {
        if (File.Exists(Application.persistentDataPath + "/ratfury.dat")) {
            BinaryFormatter bf = new BinaryFormatter();
            using (FileStream file = File.Open(Application.persistentDataPath + "/ratfury.dat", FileMode.Open)) {
                playerData = (List<PlayerData>) bf.Deserialize(file);
            }
        }
        else {
            playerData = new List<PlayerData>();
        }
    }
}

/// <summary>
/// Serializable for BinaryFormatter. Equality uses only season and level, so List.Contains finds a
/// level's record whatever its scores.
/// </summary>
[System.Serializable]
class PlayerData : IEquatable<PlayerData> {
    public int season;
    public int level;
    public int levelHighestCheeseEaten;
    public int levelBestStar;
    public int levelHighScore;

    /// <summary>
    /// Null or a non-PlayerData object is never equal.
    /// </summary>
    public override bool Equals(object obj) {
        if (obj == null) {
            return false;
        }
        PlayerData objPlayerData = obj as PlayerData;
        if (objPlayerData == null) {
            return false;
        }
        return Equals(objPlayerData);
    }

    public bool Equals(PlayerData other) {
        if (other == null) {
            return false;
        }
        if (season.Equals(other.season) && level.Equals(other.level)) {
            return true;
        }
        return false;
    }
}
