using UnityEngine;
using UnityEngine.UI;

public class enemyDestroyer : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Only objects with one of these three exact tags are destroyed; the string comparison is
    /// case-sensitive.
    /// </summary>
    void OnCollisionEnter2D(Collision2D other) {
        if (other.gameObject.tag == "Enemy Car"||other.gameObject.tag=="money"||other.gameObject.tag=="Missile Box")
        {
            Destroy(other.gameObject);
        }
    }
}
