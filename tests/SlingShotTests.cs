/*
 * Tests SlingShot's pull and release. The constructor loads scene 5, creates a main camera of size
 * 11, puts a kinematic rat at (-14, -6) on the wait position and hooks RatThrown to set the thrown
 * flag. Pull turns world points into one touch per frame. The assembly attribute turns off
 * parallel test runs for every test class here, since they share static state such as Application
 * and GameManager.
 */
using Assets.Scripts;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SlingShotTests
{
    private readonly GameObject rat;
    private readonly SlingShot slingshot;
    private bool thrown;

    public SlingShotTests()
    {
        Application.LoadLevel(5);
        GameObject cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
        cameraObject.AddComponent<Camera>().orthographicSize = 11;
        rat = new GameObject("Rat") { tag = "Rat" };
        rat.AddComponent<Rigidbody2D>().isKinematic = true;
        rat.transform.position = new Vector3(-14, -6, 0);
        slingshot = new GameObject("Slingshot").AddComponent<SlingShot>();
        slingshot.RatWaitPosition = new GameObject("RatWaitPosition").transform;
        slingshot.RatWaitPosition.position = rat.transform.position;
        slingshot.RatToThrow = rat;
        slingshot.RatThrown += (sender, e) => thrown = true;
    }

    private void Pull(params Vector3[] points)
    {
        for (int i = 0; i < points.Length; i++)
        {
            // The first point is Began, the last is Ended and any in between are Moved.
            // Camera.main maps each world point to the screen, so the touches line up with the
            // rat's world position.
            TouchPhase phase = i == 0 ? TouchPhase.Began : i == points.Length - 1 ? TouchPhase.Ended : TouchPhase.Moved;
            Touch touch = new Touch { phase = phase, position = Camera.main.WorldToScreenPoint(points[i]) };
            Engine.RunFrame(0.02f, new[] { touch });
        }
    }

    [Fact]
    public void PullAndReleaseThrowsTheRatAwayFromThePull()
    {
        // Pulling 2 left and 1 down and then releasing at the same point launches the rat up and
        // to the right. It becomes non-kinematic, the state is RatFlying and the event is raised.
        Pull(new Vector3(-14, -6, 0), new Vector3(-15, -6.5f, 0), new Vector3(-16, -7, 0), new Vector3(-16, -7, 0));

        Rigidbody2D body = rat.GetComponent<Rigidbody2D>();
        Assert.False(body.isKinematic);
        Assert.True(body.velocity.x > 0 && body.velocity.y > 0);
        Assert.Equal(SlingshotState.RatFlying, slingshot.slingshotState);
        Assert.True(thrown);
    }

    [Fact]
    public void APullTooShortPutsTheRatBackWithNothingRaised()
    {
        // A pull of only 0.2 puts the rat back at the wait position, still kinematic, leaves the
        // slingshot Idle and raises no event.
        Pull(new Vector3(-14, -6, 0), new Vector3(-14.2f, -6, 0), new Vector3(-14.2f, -6, 0));

        Assert.Equal(new Vector3(-14, -6, 0), rat.transform.position);
        Assert.True(rat.GetComponent<Rigidbody2D>().isKinematic);
        Assert.Equal(SlingshotState.Idle, slingshot.slingshotState);
        Assert.False(thrown);
    }
}
