using Assets.Scripts;
using System;
using UnityEngine;

/**
 * Lets the player pull the waiting rat back with one finger and throws it when the finger lets go.
 * GameManager enables this only while a rat waits on the slingshot.
 */
public class SlingShot : MonoBehaviour
{
    // Where the rat waits to be thrown.
    public Transform RatWaitPosition;

    [HideInInspector]
    public GameObject RatToThrow;
    [HideInInspector]
    public SlingshotState slingshotState;
    [HideInInspector]
    public float TimeSinceThrown;

    // The rat is kept within this distance of RatWaitPosition while it is pulled.
    public float MaxPullDistance = 3f;
    // A shorter pull puts the rat back instead of throwing it.
    public float MinPullDistance = 0.5f;
    // The throw's velocity is the pull times this.
    public float ThrowSpeed = 5f;

    public event EventHandler RatThrown;

    void Update()
    {
        if (Input.touchCount != 1)
        {
            return;
        }

        Touch touch = Input.GetTouch(0);
        Vector3 touchPosition = Camera.main.ScreenToWorldPoint(touch.position);

        switch (slingshotState)
        {
            case SlingshotState.Idle:
                if (touch.phase == TouchPhase.Began &&
                    Vector2.Distance(touchPosition, RatToThrow.transform.position) <= Constants.RatColliderRadiusBig)
                {
                    slingshotState = SlingshotState.UserPulling;
                }
                break;

            case SlingshotState.UserPulling:
                if (touch.phase == TouchPhase.Moved)
                {
                    Vector3 pull = touchPosition - RatWaitPosition.position;
                    pull.z = 0;
                    if (pull.magnitude > MaxPullDistance)
                    {
                        pull = pull * (MaxPullDistance / pull.magnitude);
                    }
                    RatToThrow.transform.position = RatWaitPosition.position + pull;
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    if (Vector2.Distance(RatWaitPosition.position, RatToThrow.transform.position) < MinPullDistance)
                    {
                        RatToThrow.transform.position = RatWaitPosition.position;
                        slingshotState = SlingshotState.Idle;
                    }
                    else
                    {
                        ThrowRat();
                    }
                }
                break;
        }
    }

    private void ThrowRat()
    {
        Rigidbody2D body = RatToThrow.GetComponent<Rigidbody2D>();
        body.isKinematic = false;
        body.velocity = (RatWaitPosition.position - RatToThrow.transform.position) * ThrowSpeed;

        slingshotState = SlingshotState.RatFlying;
        TimeSinceThrown = Time.time;
        GameManager.actualRatsLeftInGame--;

        if (RatThrown != null)
        {
            RatThrown(this, EventArgs.Empty);
        }
    }
}
