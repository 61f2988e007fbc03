/*
 * Translates a Unity scene build index into a season, a level number and a menu scene. It stores
 * them in static fields that GameManager, LevelScore and LoadLevelMenu read.
 */
using UnityEngine;

/// <summary>
/// Maps the loaded scene to its menu scene, season and game level.
/// </summary>
public class LevelDetails {
    /// <summary>
    /// Scene index loaded when leaving a level, which is 3 for every known level.
    /// </summary>
    public static int menu = 0;
    /// <summary>
    /// Season number; only 1 is assigned here.
    /// </summary>
    public static int season = 0;
    /// <summary>
    /// 1-based level within the season. LevelScore also uses it to pick star thresholds and to key
    /// saved records.
    /// </summary>
    public static int gameLevel = 0;
	
    /// <summary>
    /// Scene indexes 4 through 26 map to season 1, levels 1 through 23, with level = index − 3 in
    /// every case; scene 10 gives level 7. It must run before LevelScore reads or saves a record.
    /// </summary>
    public static void setSeasonLevel(int unityLevel) {
        switch (unityLevel) {
            case 4:
                menu = 3;
                season = 1;
                gameLevel = 1;
                break;

            case 5:
                menu = 3;
                season = 1;
                gameLevel = 2;
                break;

            case 6:
                menu = 3;
                season = 1;
                gameLevel = 3;
                break;

            case 7:
                menu = 3;
                season = 1;
                gameLevel = 4;
                break;

            case 8:
                menu = 3;
                season = 1;
                gameLevel = 5;
                break;

            case 9:
                menu = 3;
                season = 1;
                gameLevel = 6;
                break;

            case 10:
                menu = 3;
                season = 1;
                gameLevel = 7;
                break;

            case 11:
                menu = 3;
                season = 1;
                gameLevel = 8;
                break;

            case 12:
                menu = 3;
                season = 1;
                gameLevel = 9;
                break;

            case 13:
                menu = 3;
                season = 1;
                gameLevel = 10;
                break;

            case 14:
                menu = 3;
                season = 1;
                gameLevel = 11;
                break;

            case 15:
                menu = 3;
                season = 1;
                gameLevel = 12;
                break;

            case 16:
                menu = 3;
                season = 1;
                gameLevel = 13;
                break;

            case 17:
                menu = 3;
                season = 1;
                gameLevel = 14;
                break;

            case 18:
                menu = 3;
                season = 1;
                gameLevel = 15;
                break;

            case 19:
                menu = 3;
                season = 1;
                gameLevel = 16;
                break;

            case 20:
                menu = 3;
                season = 1;
                gameLevel = 17;
                break;

            case 21:
                menu = 3;
                season = 1;
                gameLevel = 18;
                break;

            case 22:
                menu = 3;
                season = 1;
                gameLevel = 19;
                break;

            case 23:
                menu = 3;
                season = 1;
                gameLevel = 20;
                break;

            case 24:
                menu = 3;
                season = 1;
                gameLevel = 21;
                break;

            case 25:
                menu = 3;
                season = 1;
                gameLevel = 22;
                break;

            case 26:
                menu = 3;
                season = 1;
                gameLevel = 23;
                break;

            // Zeros send the menu back to scene 0 and give the level no star thresholds.
            default:// If the game level is entered wrongly default is back to main menu.
                menu = 0;
                season = 0;
                gameLevel = 0;
            break;
        }
    }
}
