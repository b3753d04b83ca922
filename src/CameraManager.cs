/*
 * Moves the camera in two independent loops that both write transform.position: FixedUpdate
 * follows the player upward only, and Update plays a decaying shake around the pose saved when
 * shake() was called. The shake jitters both position and rotation and loses a fixed amount each
 * frame.
 */
using UnityEngine;

public class CameraManager : ManagerBase 
{
    int pixelWidth;

    public Transform WallLeft;
    public Transform WallRight;
    public Transform WallDown;
    public Transform player;

    public bool Shaking;
    float shake_intensity;
    float shake_decay;
    Vector3 originPosition;
    Quaternion originRotation;

    void Start() 
    {
        Shaking = false;
        shake_intensity = 0;
    }

    /// <summary>
    /// Puts the camera back at x 0, y 0, z -10; an active shake is not cleared.
    /// </summary>
    public void resetCamera() 
    {
        transform.position = new Vector3(0, 0, -10);
    }

    void Update()
    {
        if (shake_intensity > 0)
        {
            transform.position = originPosition + Random.insideUnitSphere * shake_intensity;
            transform.rotation = new Quaternion(
                originRotation.x + Random.Range(-shake_intensity, shake_intensity) * .1f,
                originRotation.y + Random.Range(-shake_intensity, shake_intensity) * .1f,
                originRotation.z + Random.Range(-shake_intensity, shake_intensity) * .1f,
                originRotation.w + Random.Range(-shake_intensity, shake_intensity) * .1f);
            // Starting at 0.5 and losing 0.02 per frame, the shake lasts about 25 frames at any
            // frame rate.
            shake_intensity -= shake_decay;
        } 
        else if (Shaking)
        {
            Shaking = false;
        }
    }
    
    
    
    private void moveUp()
    {
        // The camera only moves when the player is higher, so it never scrolls down, and x is
        // pinned to 0.
        if (player.transform.position.y > transform.position.y) {
            transform.position = new Vector3(0, player.transform.position.y, -10);
        }
    }
    
    private void FixedUpdate() 
    {
        moveUp();
    }

    public void shake()
    {
        originPosition = transform.position;
        originRotation = transform.rotation;
        shake_intensity = .5f;
        shake_decay = 0.02f;
        Shaking = true;
    }
}
