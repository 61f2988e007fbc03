/*
 * Tests the camera behaviours in scene 5: pinch-to-zoom changes the orthographic size and moves
 * the camera's y with it, parallax scrolling moves a background with the camera's x, and
 * CameraPosition gives bounds for a given size. xUnit builds a new instance for each test, so
 * every test starts with a freshly tagged main camera at y -2 and size 9. The tests then drive
 * Engine.RunFrame with synthetic touches and compare floats to three decimal places.
 */
using UnityEngine;
using Xunit;

public class CameraTests
{
    private readonly Camera camera;

    public CameraTests()
    {
        Application.LoadLevel(5);
        GameObject cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
        cameraObject.transform.position = new Vector3(0, -2, -10);
        camera = cameraObject.AddComponent<Camera>();
        camera.orthographicSize = 9;
    }

    /// <summary>
    /// The touch moved only horizontally, so it was at x minus deltaX the frame before. For
    /// example, Moved(400, -10) and Moved(600, 10) had been at 410 and 590, so the gap between the
    /// fingers grows from 180 to 200.
    /// </summary>
    private static Touch Moved(float x, float deltaX)
    {
        return new Touch { phase = TouchPhase.Moved, position = new Vector2(x, 300), deltaPosition = new Vector2(deltaX, 0) };
    }

    [Fact]
    public void PinchingChangesTheSizeByTheFingerDistanceChangeWithinItsRangeAndTheYFollows()
    {
        camera.gameObject.AddComponent<CameraPinchToZoom>();
        GameManager.CameraPinchZoomEnabled = true;

        // A 20-pixel spread takes the size from 9 to 7 and the y from -2 to -4. Repeating the same
        // spread leaves both values alone, which puts 7 at the bottom of the range.
        Engine.RunFrame(0.02f, new[] { Moved(400, -10), Moved(600, 10) });
        Assert.Equal(7, camera.orthographicSize, 3);
        Assert.Equal(-4, camera.transform.position.y, 3);

        Engine.RunFrame(0.02f, new[] { Moved(400, -10), Moved(600, 10) });
        Assert.Equal(7, camera.orthographicSize, 3);
        Assert.Equal(-4, camera.transform.position.y, 3);

        // A stationary second finger gives no pinch, so the size stays the same.
        Engine.RunFrame(0.02f, new[] { Moved(420, 20), new Touch { phase = TouchPhase.Stationary, position = new Vector2(580, 300) } });
        Assert.Equal(7, camera.orthographicSize, 3);

        // Here the fingers were at 425 and 575 and end 100 apart, so the gap shrinks by 50. The
        // size stops at 11, the top of its range. Across the three sizes 9, 7 and 11 the y is -2,
        // -4 and 0, which is the size minus 11.
        Engine.RunFrame(0.02f, new[] { Moved(450, 25), Moved(550, -25) });
        Assert.Equal(11, camera.orthographicSize, 3);
        Assert.Equal(0, camera.transform.position.y, 3);

        // With the flag cleared, the same spread that shrank the size earlier leaves it at 11.
        GameManager.CameraPinchZoomEnabled = false;
        Engine.RunFrame(0.02f, new[] { Moved(400, -10), Moved(600, 10) });
        Assert.Equal(11, camera.orthographicSize, 3);
    }

    [Fact]
    public void TheBackgroundMovesByTheCamerasXMoveOverTheParallaxFactorNeverInY()
    {
        GameObject background = new GameObject("Background");
        background.transform.position = new Vector3(1, 1, 0);
        background.AddComponent<ParallaxScrolling>().ParallaxFactor = 10;
        // A frame runs with the camera still at x 0 before the move, so the background follows
        // only the move that comes after.
        Engine.RunFrame(0.02f);

        camera.transform.position = new Vector3(5, 3, -10);
        Engine.RunFrame(0.02f);
        // The camera moves 5 in x and 5 in y. Dividing the x move by the factor 10 gives 0.5,
        // which takes the background from 1 to 1.5, while its y stays at 1.
        Assert.Equal(new Vector3(1.5f, 1, 0), background.transform.position);
    }

    [Theory]
    [InlineData(11, 0, 0)]
    [InlineData(4, 12.46f, 7)]
    [InlineData(3, 12.46f, 7)]
    [InlineData(8, 5.34f, 3)]
    public void CameraBoundsForItsSize(float size, float x, float y)
    {
        // The bounds are symmetric around zero. Size 11 gives no room at all, and size 3 gives the
        // same bounds as size 4.
        CameraPosition cameraPosition = new CameraPosition();
        Assert.Equal(-x, cameraPosition.getMinimumXPosition(size), 3);
        Assert.Equal(x, cameraPosition.getMaximumXPosition(size), 3);
        Assert.Equal(-y, cameraPosition.getMinimumYPosition(size), 3);
        Assert.Equal(y, cameraPosition.getMaximumYPosition(size), 3);
    }
}
