/*
 * Spins the object about its local y axis one degree per frame.
 */
using UnityEngine;

public class coin : MonoBehaviour
{

    float speed = 1;
    float angle = 0;

    void Start()
    {

    }

    void Update()
    {

        angle = (angle + speed) % 360;
        transform.localRotation = Quaternion.Euler(new Vector3(0, angle, 0));

    }
}
