using UnityEngine;
using UnityEngine.UI;

public class enemyCarMove : MonoBehaviour
{
    public float enemyCarSpeed;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Moves along the car's own up axis, scaled by frame time so speed is per second.
        transform.Translate(Vector3.up*enemyCarSpeed*Time.deltaTime);
    }
}
