/*
 * Drives the player's car: on load it applies saved sound, sideways speed, missile type and
 * vehicle sprite, then each frame sets velocity from accelerometer tilt, fires missiles on touch
 * and clamps x to ±maxPos. Hitting an enemy car ends the run by notifying uiManager and the
 * interstitial ad and saving a better high score. Coins add one to the saved total, and missile
 * boxes refill the shared missilleCount to 10, which Shooting spends.
 */
using UnityEngine;

public class carController : MonoBehaviour
{
    public Sprite[] sprites;

    public float maxPos = 2.05f;
    public uiManager ui;
    public AudioManager am;
    public missilleCount mc;

    public interestialAd intAd;

    public GameObject missileSingle, missileDouble, missileTripple;

    float carSpeed;
    Rigidbody2D rb;
    Vector3 carPosition;
    bool currentPlatformAndroid;

    int missileCount;
    GameObject missile;

    void Awake()
    {
        if (PlayerPrefs.GetString("Sound", "On").Equals("On"))
            am.normalSound.Play();
        else
            am.normalSound.Stop();

        // Sideways speed in units per second; defaults to 5 until the menu's speed buttons store
        // 5, 6 or 8.
        carSpeed = PlayerPrefs.GetFloat("Car Speed", 5);

        rb = GetComponent<Rigidbody2D>();
        currentPlatformAndroid = true;
    }
    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Missile setting 1, 2 or 3 selects the single, double or triple missile prefab that
        // Shooting spawns.
        if (PlayerPrefs.GetInt("Missile", 1) == 1)
        {
            missile = missileSingle;
        }
        else if (PlayerPrefs.GetInt("Missile", 1) == 2)
        {
            missile = missileDouble;
        }
        else if (PlayerPrefs.GetInt("Missile", 1) == 3)
        {
            missile = missileTripple;
        }
        // Each run starts with 10 missiles, the same amount a missile box restores.
        mc.count = 10;
        carPosition = transform.position;
        for (int i = 0; i < sprites.Length; i++)
        {
            // Vehicle setting N is 1-based and selects sprites[N-1], e.g. Vehicle 2 shows
            // sprites[1]; with no match the prefab's own sprite stays.
            if (PlayerPrefs.GetInt("Vehicle") == (i + 1))
            {
                GetComponent<SpriteRenderer>().sprite = sprites[i];
            }
        }
    }

    void Update()
    {
        if(currentPlatformAndroid)
        {
            AccelerometerMove();
            Shooting();
        }
        else
        {
            carPosition.x += Input.GetAxis("Horizontal") * carSpeed * Time.deltaTime;
            carPosition.x = Mathf.Clamp(carPosition.x, -maxPos, maxPos);
            transform.position = carPosition;
        }
        // Clamp again after the Rigidbody has moved, since velocity from AccelerometerMove can
        // carry the car past the edge between frames, e.g. x 2.3 becomes 2.05.
        carPosition = transform.position;
        carPosition.x = Mathf.Clamp(carPosition.x, -maxPos, maxPos);
        transform.position = carPosition;
    }


    //when collide with enemy cars
    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Enemy Car")
        {
            // Destroy takes effect at the end of the frame, so the rest of this handler still
            // runs.
            Destroy(this.gameObject);
            ui.gameOverActivated();
            intAd.GameOverActivate();
            am.normalSound.Stop();
            if (PlayerPrefs.GetString("Sound", "On").Equals("On"))
                am.crashSound.Play();

            // Only a score above the saved best is written, and it is flushed to disk at once.
            if (PlayerPrefs.GetInt("Highscore", 0) < ui.score)
            {
                PlayerPrefs.SetInt("Highscore", ui.score);
                PlayerPrefs.Save();
            }
        }
        if (other.gameObject.tag == "money")
        {
            if (PlayerPrefs.GetString("Sound", "On").Equals("On"))
                am.coinPickSound.Play();

            Destroy(other.gameObject);
            int coins;
            // Coins default to 0 when the key is unset; each pickup adds exactly one.
            coins = PlayerPrefs.GetInt("Coins");
            coins++;
            PlayerPrefs.SetInt("Coins", coins);
        }
        if (other.gameObject.tag == "Missile Box")
        {
            Destroy(other.gameObject);
            if (PlayerPrefs.GetString("Sound", "On").Equals("On"))
            {
                am.missilePickSound.Play();
            }
            mc.count = 10;
        }
    }

    void AccelerometerMove()
    {
        // Tilt beyond ±0.1 on x moves at full carSpeed; inside that dead zone the car stops, e.g.
        // 0.05 gives zero velocity.
        float accelerometerInput = Input.acceleration.x;
        if (accelerometerInput < -0.1f)
        {
            MoveLeft();
        }
        else if (accelerometerInput > 0.1f)
        {
            MoveRight();
        }
        else
        {
            SetVelocityZero();
        }
    }

    //touch moving
    void TouchMove()
    {
        if (Input.touchCount > 0 && Time.timeScale == 1)
        {
            Touch t = Input.GetTouch(0);
            float middle = Screen.width / 2;

            if (t.position.x < middle && t.phase == TouchPhase.Began)
            {
                MoveLeft();
            }
            else if (t.position.x > middle && t.phase == TouchPhase.Began && t.position.y < ui.pauseButton.transform.position.y)
            {
                MoveRight();
            }
        }
        else
        {
            SetVelocityZero();
        }
    }


    void Shooting()
    {
        //Touch Method
        if (Input.touchCount > 0 && Time.timeScale == 1)
        {
            Touch t = Input.GetTouch(0);
            // Only a touch that begins below the pause button fires, so tapping pause does not
            // shoot; the count check keeps it from going below zero.
            if (t.position.y < ui.pauseButton.transform.position.y && t.phase == TouchPhase.Began)
            {
                if (mc.count > 0)
                {
                    if (PlayerPrefs.GetString("Sound", "On").Equals("On"))
                        am.missileSound.Play();

                    // Spawns one unit above the car at the clamped x stored at the end of the
                    // previous frame.
                    Vector3 missilePos = new Vector3(carPosition.x, transform.position.y + 1, transform.position.z);
                    Instantiate(missile, missilePos, transform.rotation);
                    mc.count--;
                }
            }
        }
    }

    void MoveLeft()
    {
        // Vertical velocity is zeroed so the car only slides sideways.
        rb.velocity = new Vector2(-carSpeed, 0);
    }

    void MoveRight()
    {
        rb.velocity = new Vector2(carSpeed, 0);
    }

    void SetVelocityZero()
    {
        rb.velocity = Vector2.zero;
    }
}
