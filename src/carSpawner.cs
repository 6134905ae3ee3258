/*
 * Spawns road content from three independent countdowns: an enemy car every carDelayTimer seconds,
 * a column of coins every coindelayTimer seconds and a missile box every missileBoxDelayTimer
 * seconds, each at a random x within ±maxPos at the spawner's height. Missiles that reach the
 * spawner by collision or trigger are destroyed.
 */
using UnityEngine;

public class carSpawner : MonoBehaviour
{
    public GameObject[] enemyCars;
    public GameObject coin;
    public GameObject missileBox;
    public float maxPos = 2.05f;
    public float carDelayTimer = 1.2f;
    public float coindelayTimer = 3;
    public float missileBoxDelayTimer = 80;
    int carNo;
    float carTimer;
    float coinTimer;
    float missileTimer;

    void Start()
    {
        carTimer = carDelayTimer;
        coinTimer = coindelayTimer;
        missileTimer = missileBoxDelayTimer;
    }

    void Update()
    {
        carTimer -= Time.deltaTime;
        coinTimer -= Time.deltaTime;
        missileTimer -= Time.deltaTime;
        if (carTimer <= 0)
        {
            Vector3 carPos = new Vector3(Random.Range(-maxPos, maxPos), transform.position.y, transform.position.z);
            // Integer Random.Range excludes its upper bound, so carNo is 0 to 5 and enemyCars
            // needs at least six entries.
            carNo = Random.Range(0, 6);
            Instantiate(enemyCars[carNo], carPos, transform.rotation);
            carTimer = carDelayTimer;
        }
        if (coinTimer <= 0)
        {
            float rndXaxis = Random.Range(-maxPos, maxPos);
            // Rolls 0 to 5 coins stacked one unit apart upward; 0 spawns none, and 3 gives y, y+1
            // and y+2.
            int rndCoinCount = Random.Range(0, 6);
            for (int i = 0; i < rndCoinCount; i++)
            {
                Vector3 coinPos = new Vector3(rndXaxis, transform.position.y + i, transform.position.z);
                Instantiate(coin, coinPos, transform.rotation);
            }

            coinTimer = coindelayTimer;
        }
        if (missileTimer <= 0)
        {
            Vector3 missilePos = new Vector3(Random.Range(-maxPos, maxPos), transform.position.y, transform.position.z);
            Instantiate(missileBox, missilePos, transform.rotation);
            // Each timer restarts at its full delay, dropping any overshoot from the frame it
            // expired.
            missileTimer = missileBoxDelayTimer;
        }
    }
    
    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Missile")
        {
            Destroy(other.gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Missile")
        {
            Destroy(other.gameObject);
        }
    }

}
