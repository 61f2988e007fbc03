/*
 * Tests menu components: LoadLevelMenu's buttons and Escape handling, LoadLevelMenuAsync, the
 * greying of level titles on scroll, the PlayBackGroundMusic single instance and Destroyer. Menu
 * builds a LoadLevelMenu with an inactive loadingImage, so that AssertLoads can check that a click
 * both shows the image and changes Application.loadedLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    private static LoadLevelMenu Menu()
    {
        LoadLevelMenu menu = new GameObject("Menu").AddComponent<LoadLevelMenu>();
        menu.loadingImage = new GameObject("loadingImage");
        menu.loadingImage.SetActive(false);
        return menu;
    }

    private static void AssertLoads(int scene, LoadLevelMenu menu, System.Action click)
    {
        click();
        Assert.True(menu.loadingImage.activeSelf);
        Assert.Equal(scene, Application.loadedLevel);
    }

    [Fact]
    public void MenuButtonsShowTheLoadingImageAndLoadTheirScene()
    {
        // From scene 7, reloading gives 7, the next level gives 8 and an explicit load gives 12.
        // After the season is set from scene 12, loadMenu gives scene 3. A new menu is built for
        // each click because the previous one leaves its loading image active.
        Application.LoadLevel(7);
        LoadLevelMenu menu = Menu();
        AssertLoads(7, menu, menu.reLoadThisLevel);
        menu = Menu();
        AssertLoads(8, menu, menu.loadNextLevel);
        menu = Menu();
        AssertLoads(12, menu, () => menu.loadLevel(12));
        LevelDetails.setSeasonLevel(12);
        menu = Menu();
        AssertLoads(3, menu, menu.loadMenu);

        LoadLevelMenuAsync async = new GameObject("Async").AddComponent<LoadLevelMenuAsync>();
        async.loadingImage = new GameObject("loadingImage");
        async.loadingImage.SetActive(false);
        // The async click shows the same loading image and ends on scene 6.
        async.ClickAsync(6);
        Assert.True(async.loadingImage.activeSelf);
        Assert.Equal(6, Application.loadedLevel);
    }

    [Theory]
    [InlineData(3)]
    [InlineData(2)]
    public void EscapeOnASeasonOrLevelMenuLoadsTheMainMenu(int scene)
    {
        Application.LoadLevel(scene);
        LoadLevelMenu menu = Menu();
        // Escape on scene 3 or scene 2 loads scene 1, the main menu.
        Engine.RunFrame(0.02f, null, KeyCode.Escape);
        Assert.True(menu.loadingImage.activeSelf);
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void EscapeOnTheMainMenuQuits()
    {
        Application.LoadLevel(1);
        Menu();
        // On scene 1, Escape requests a quit instead of loading a scene, so the loaded level stays
        // at 1.
        Engine.RunFrame(0.02f, null, KeyCode.Escape);
        Assert.True(Application.quitRequested);
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void ScrollingGreysTheOtherLevelsTitle()
    {
        Application.LoadLevel(3);
        Text level1 = new GameObject("GameLevel1").AddComponent<Text>();
        Text level2 = new GameObject("GameLevel2").AddComponent<Text>();
        // A horizontal scroll value of 0.8 greys GameLevel1 and keeps GameLevel2 white. A value of
        // 0.5 does the reverse.
        Menu().someEvent(new Vector2(0.8f, 0));
        Assert.Equal(Color.gray, level1.color);
        Assert.Equal(Color.white, level2.color);
        Menu().someEvent(new Vector2(0.5f, 0));
        Assert.Equal(Color.white, level1.color);
        Assert.Equal(Color.gray, level2.color);
    }

    [Fact]
    public void TheMusicKeepsOneInstanceThroughLoadsAndStartsAndStops()
    {
        PlayBackGroundMusic music = LevelTests.NewMusic();
        Assert.True(music.backgroundAudioMenu.isPlaying);

        Application.LoadLevel(3);
        // A second music component added after a level load is destroyed within one frame, while
        // the first one stays as Instance.
        PlayBackGroundMusic second = new GameObject("Music").AddComponent<PlayBackGroundMusic>();
        Engine.RunFrame(0.02f);
        Assert.True(second == null);
        Assert.Same(music, PlayBackGroundMusic.Instance);
        Assert.True(music != null);

        music.stopAudio();
        Assert.False(music.backgroundAudioMenu.isPlaying);
        music.startAudio();
        Assert.True(music.backgroundAudioMenu.isPlaying);
    }

    [Fact]
    public void TheDestroyerDestroysRatsCatsAndCheesesOnly()
    {
        Application.LoadLevel(5);
        GameObject destroyer = new GameObject("Destroyer");
        destroyer.AddComponent<Destroyer>();
        foreach (string tag in new[] { "Rat", "Cat", "Cheese", "Untagged" })
        {
            GameObject body = new GameObject(tag) { tag = tag };
            destroyer.SendMessage("OnTriggerEnter2D", body.AddComponent<Collider2D>());
            // Only the untagged body survives the trigger. The != null comparison uses Unity's
            // overloaded operator, so a destroyed body reads as null.
            Assert.Equal(tag == "Untagged", body != null);
        }
    }
}
