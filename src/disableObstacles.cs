/*
 * Deactivates this object when a collider tagged Langolier leaves its trigger, using the 3D
 * trigger callback.
 */
using UnityEngine;

public class disableObstacles : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Langolier")
        {
            gameObject.SetActive(false);
        }
    }
}
