/*
 * Builds the three scenes the host loads by name, each a set of GameObjects carrying the game's
 * scripts with their public fields filled in, and steps frames and taps for Program. Register must
 * run before any load, since SceneManager.LoadScene looks builders up by name. Make and MakeButton
 * put each new object straight into Engine.objects. Prefab keeps templates out, so only their
 * Instantiate copies take part in frames and collisions. Positions and box sizes in Game set where
 * contacts happen: the spawner box covers y 6 to 8 and the destroyer's y -8 to -6, both 6 wide.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// The engine's part: each scene is built from the real scripts, with their fields wired as the
// Inspector would. Blank Sprites stand in for the art.
public static class Scenes
{
    /// <summary>
    /// Seconds of game time per frame, so 20 frames make one second at time scale 1.
    /// </summary>
    public const float Step = 0.05f;

    public static void Register()
    {
        // An unknown scene name makes the dictionary lookup in LoadScene throw, so these keys must
        // match the names loaded.
        SceneManager.builders["menu"] = Menu;
        SceneManager.builders["secondMenuScene"] = Shop;
        SceneManager.builders["game"] = Game;
    }

    public static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
            Engine.Frame(Step);
    }

    // One frame with a new touch at height y.
    public static void Tap(float y)
    {
        // x 540 is half the stub's Screen.width of 1080. The touch is cleared after its one frame,
        // so it is seen as Began just once.
        Input.touches.Add(new Touch { position = new Vector2(540, y), phase = TouchPhase.Began });
        Engine.Frame(Step);
        Input.touches.Clear();
    }

    static T Make<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    static Button MakeButton(string name)
    {
        Button b = Make<Button>(name);
        // Gives the button an Image so Program's Colour can read it; Make<Button> alone leaves
        // image null.
        b.image = b.gameObject.AddComponent<Image>();
        return b;
    }

    static Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
            sprites[i] = new Sprite { name = name + (i + 1) };
        return sprites;
    }

    // A prefab: kept out of the scene, with a box collider and, when it moves, a velocity.
    static GameObject Prefab(string name, string tag, float width, float height, float speed)
    {
        // With inScene false the object is kept out of Engine.objects, so it never updates or
        // collides itself.
        GameObject p = new GameObject(name, false) { tag = tag };
        BoxCollider2D box = p.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        // Added even at speed 0, so every copy has a Rigidbody2D, which the stub moves by velocity
        // times deltaTime each frame.
        p.AddComponent<Rigidbody2D>().velocity = new Vector2(0, speed);
        return p;
    }

    public static void Menu()
    {
        menuMain m = Make<menuMain>("menu");
        m.settingImage = Make<Image>("settings");
        m.easyBtn = MakeButton("easy");
        m.midiumBtn = MakeButton("medium");
        m.hardBtn = MakeButton("hard");
        m.slowCar = MakeButton("slow");
        m.midiumCar = MakeButton("medium speed");
        m.fastCar = MakeButton("fast");
        m.soundOnBtn = MakeButton("sound on");
        m.soundOffBtn = MakeButton("sound off");
        m.info = new GameObject("info");
        m.gmObjectCancel = MakeButton("info cancel");
        m.loadingImage = Make<Image>("loading");
        // Starts hidden; every other menu object starts active.
        m.loadingImage.gameObject.SetActive(false);
        m.slider = Make<Slider>("loading bar");
        m.warningImage = Make<Image>("exit warning");
        m.transparentImage = Make<Image>("backdrop");
        m.backgroundMusic = Make<AudioSource>("music");
        // Sits on its own object and is not wired into menuMain; Program finds it by type.
        Make<adScript>("banner");
    }

    public static void Shop()
    {
        dialogController d = Make<dialogController>("shop");
        d.dialogImage = Make<Image>("dialog");
        d.btnBuy = MakeButton("buy");
        d.btnCancel = MakeButton("cancel");
        d.availableCoins = Make<Text>("available coins");
        d.carPrice = Make<Text>("price");
        d.image = Make<Image>("picture");
        d.car = Sprites("car", 9);
        string[] keys = { "TrackBuy2", "TrackBuy3", "MissileBuy2", "MissileBuy3" };
        // Nine car items, CarBuy2 to CarBuy10, then the four track and missile items.
        for (int i = 2; i <= 10; i++)
            MakeItem("CarBuy" + i);
        foreach (string key in keys)
            MakeItem(key);
    }

    static void MakeItem(string key)
    {
        carButton c = Make<carButton>(key);
        // The carButton and its Button sit on separate objects, both named by the key.
        c.btn = MakeButton(key);
        c.tag = key;
    }

    public static void Game()
    {
        carController car = Make<carController>("car");
        // Starts at y -3, between the destroyer at -7 and the spawner at 7.
        car.transform.position = new Vector3(0, -3, 0);
        car.gameObject.AddComponent<Rigidbody2D>();
        car.gameObject.AddComponent<SpriteRenderer>();
        car.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1.5f);
        car.sprites = Sprites("vehicle", 10);

        AudioManager am = car.am = Make<AudioManager>("audio");
        am.normalSound = Make<AudioSource>("engine");
        am.speedSound = Make<AudioSource>("speed");
        am.breakSound = Make<AudioSource>("brake");
        am.crashSound = Make<AudioSource>("crash");
        am.coinPickSound = Make<AudioSource>("coin");
        am.missileSound = Make<AudioSource>("missile");
        am.missilePickSound = Make<AudioSource>("missile pick");

        uiManager ui = car.ui = Make<uiManager>("ui");
        ui.scoreText = Make<Text>("score");
        ui.pauseButton = MakeButton("pause");
        ui.pauseButton.transform.position = new Vector3(980, 1800, 0);
        ui.gameOverPanel = new GameObject("game over");
        car.mc = Make<missilleCount>("missile count");
        car.mc.missileText = Make<Text>("missiles");
        car.intAd = Make<interestialAd>("interstitial");
        car.missileSingle = Prefab("single missile", "Missile", 0.3f, 0.5f, 10);
        car.missileDouble = Prefab("double missile", "Missile", 0.6f, 0.5f, 10);
        car.missileTripple = Prefab("triple missile", "Missile", 0.9f, 0.5f, 10);
        foreach (GameObject m in new[] { car.missileSingle, car.missileDouble, car.missileTripple })
            m.GetComponent<BoxCollider2D>().isTrigger = true;

        carSpawner s = Make<carSpawner>("spawner");
        s.transform.position = new Vector3(0, 7, 0);
        s.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(6, 2);
        // Six enemy prefabs that differ only in name, each with a Rigidbody2D velocity of 0 and an
        // enemyCarSpeed of -4.
        s.enemyCars = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            s.enemyCars[i] = Prefab("enemy car " + (i + 1), "Enemy Car", 0.8f, 1.5f, 0);
            s.enemyCars[i].AddComponent<enemyCarMove>().enemyCarSpeed = -4;
        }
        // Coin and missile box fall 3 units a second through their Rigidbody2D, 0.15 per frame.
        s.coin = Prefab("coin", "money", 0.5f, 0.5f, -3);
        s.missileBox = Prefab("missile box", "Missile Box", 0.6f, 0.6f, -3);

        enemyDestroyer d = Make<enemyDestroyer>("destroyer");
        d.transform.position = new Vector3(0, -7, 0);
        d.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(6, 2);
    }
}
