using UnityEngine;

/// <summary>
/// We use the image shown on the main menu as background image of the levels only that the image is repeated
/// again. This creates the Parallax effect we want and we achieve that with this script.
/// </summary>
public class ParallaxScrolling : MonoBehaviour
{
    public float ParallaxFactor;
    private Vector3 previousCameraTransform;
    private Camera camera;

    private void Start()
    {
        camera = Camera.main;
        previousCameraTransform = camera.transform.position;
    }

    private void Update()
    {
        var deltaDistance = camera.transform.position - previousCameraTransform;
        deltaDistance.y = 0;
        deltaDistance.z = 0;

        // Only horizontal camera movement is applied, divided by ParallaxFactor. A factor of 2
        // moves the layer 0.5 for every 1 the camera moves. The factor must be non-zero.
        transform.position += deltaDistance / ParallaxFactor;

        previousCameraTransform = camera.transform.position;
    }
}
