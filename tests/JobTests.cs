/*
 * Runs each player-facing job of the menu, shop and game scenes as an xUnit test against shared
 * engine state. The constructor wipes PlayerPrefs and the engine, and helpers load a scene and
 * step it. Each test then presses buttons, sets Input or PlayerPrefs, and asserts on components,
 * saved keys and recorded calls. PlayerPrefs, Engine.objects, Input, Application and the ad
 * classes are all static, so the tests run one at a time and rely on the reset before each. The
 * step counts passed to Scenes.Run are part of what each test expects, so changing game timing
 * changes these numbers.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of shared/JOBS.md, numbered as there, through the scenes that example/ builds;
// then the rules the jobs rest on.
public class JobTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each one; without it,
    /// saved coins, purchases or sound choices from one test would leak into the next.
    /// </summary>
    public JobTests()
    {
        // Empty prefs mean every test starts from defaults, such as the car speed of 5 that J15's
        // expected position assumes.
        PlayerPrefs.DeleteAll();
        Engine.Reset();
        Scenes.Register();
    }

    static T Find<T>() where T : Component => Object.FindObjectOfType<T>();
    /// <summary>
    /// A button counts as unmarked when its image is exactly white; the chosen option of a group is
    /// the one that is not white, as J04 checks.
    /// </summary>
    static bool White(Button b) => b.image.color.Equals(Color.white);

    /// <summary>
    /// Loads the scene and runs one step so its objects start, then returns the first component of
    /// type T, or null if there is none.
    /// </summary>
    static T Load<T>(string scene) where T : Component
    {
        SceneManager.LoadScene(scene);
        Scenes.Run(1);
        return Find<T>();
    }

    /// <summary>
    /// Drops the prefab 1.5 units above the car and runs the given number of steps, ten by default,
    /// so the test can check what happens once it reaches the car, such as a pickup or a crash.
    /// </summary>
    static void Ahead(carController car, GameObject prefab, int frames = 10)
    {
        Object.Instantiate(prefab, car.transform.position + Vector3.up * 1.5f, Quaternion.identity);
        Scenes.Run(frames);
    }

    [Theory]
    [InlineData(null, true)]
    [InlineData("Off", false)]
    public void J01_MenuOpensWithPanelsHiddenAndMusicBySound(string sound, bool music)
    {
        // Null leaves the Sound key unset, and the menu is expected to play music by default.
        if (sound != null)
            PlayerPrefs.SetString("Sound", sound);
        menuMain m = Load<menuMain>("menu");
        // Every panel must start hidden; any one left active fails the or-chain.
        Assert.False(m.settingImage.gameObject.activeSelf || m.info.activeSelf || m.warningImage.gameObject.activeSelf || m.transparentImage.gameObject.activeSelf);
        Assert.Equal(music, m.backgroundMusic.isPlaying);
    }

    [Fact]
    public void J02_StartGameLoadsTheShopBehindTheLoadingBar()
    {
        menuMain m = Load<menuMain>("menu");
        m.StartGame();
        Assert.True(m.loadingImage.gameObject.activeSelf);
        Assert.False(m.backgroundMusic.isPlaying);
        // One step in, the bar must sit strictly between start and end; three more fill it to 1,
        // and the shop only appears on the step after that.
        Scenes.Run(1);
        Assert.InRange(m.slider.value, 0.1f, 0.9f);
        Scenes.Run(3);
        Assert.Equal(1f, m.slider.value);
        Assert.Null(Find<dialogController>());
        Scenes.Run(1);
        Assert.NotNull(Find<dialogController>());
        // The menu is gone, but the ad object must survive the scene load.
        Assert.Null(Find<menuMain>());
        Assert.NotNull(Find<adScript>());
    }

    [Fact]
    public void J03_SettingsOpenWithSavedChoicesGreyAndOkCloses()
    {
        PlayerPrefs.SetFloat("Game Difficulty", 8);
        PlayerPrefs.SetFloat("Car Speed", 6);
        PlayerPrefs.SetString("Sound", "Off");
        menuMain m = Load<menuMain>("menu");
        m.Settings();
        Assert.True(m.settingImage.gameObject.activeSelf);
        // Saved 8, 6 and Off match the middle difficulty, middle speed and off sound, so those
        // three read false (grey) and the rest white.
        Assert.Equal(new[] { true, false, true, true, false, true, true, false }, new[] { m.easyBtn, m.midiumBtn, m.hardBtn, m.slowCar, m.midiumCar, m.fastCar, m.soundOnBtn, m.soundOffBtn }.Select(White));
        m.OKBUtton();
        Assert.False(m.settingImage.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(6, 0)]
    [InlineData(8, 1)]
    [InlineData(10, 2)]
    public void J04_DifficultyIsSavedAndMarked(float difficulty, int marked)
    {
        menuMain m = Load<menuMain>("menu");
        m.DifficultyBtns(difficulty);
        Assert.Equal(difficulty, PlayerPrefs.GetFloat("Game Difficulty"));
        // For difficulty 10, marked is 2, so the expected pattern is true, true, false: only the
        // hard button is grey.
        Assert.Equal(new[] { 0, 1, 2 }.Select(i => i != marked), new[] { m.easyBtn, m.midiumBtn, m.hardBtn }.Select(White));
    }

    [Theory]
    [InlineData(5, 0)]
    [InlineData(6, 1)]
    [InlineData(8, 2)]
    public void J05_CarSpeedIsSavedMarkedAndDrivesTheCar(float speed, int marked)
    {
        menuMain m = Load<menuMain>("menu");
        m.CarHorizontalSpeedBtns(speed);
        Assert.Equal(speed, PlayerPrefs.GetFloat("Car Speed"));
        Assert.Equal(new[] { 0, 1, 2 }.Select(i => i != marked), new[] { m.slowCar, m.midiumCar, m.fastCar }.Select(White));
        // The saved speed must carry over into the game scene; with full tilt of 1 and two steps,
        // the car is expected at speed times Scenes.Step, e.g. 6 * Step for speed 6, to four
        // places.
        carController car = Load<carController>("game");
        Input.acceleration = new Vector3(1, 0, 0);
        Scenes.Run(2);
        Assert.Equal(speed * Scenes.Step, car.transform.position.x, 4);
    }

    [Fact]
    public void J06_SoundIsSavedPlaysOrStopsAndIsMarked()
    {
        menuMain m = Load<menuMain>("menu");
        m.SoundButtons("Off");
        Assert.Equal("Off", PlayerPrefs.GetString("Sound"));
        Assert.False(m.backgroundMusic.isPlaying);
        // With sound off, the On button is white and Off is grey; the checks after choosing On
        // expect the reverse.
        Assert.True(White(m.soundOnBtn) && !White(m.soundOffBtn));
        m.SoundButtons("On");
        Assert.True(m.backgroundMusic.isPlaying);
        Assert.True(!White(m.soundOnBtn) && White(m.soundOffBtn));
    }

    [Fact]
    public void J07_ShareStartsAChooserForATextIntent()
    {
        menuMain m = Load<menuMain>("menu");
        // Clearing first makes calls[0] the intent's first call rather than one recorded while the
        // menu loaded.
        AndroidJavaObject.calls.Clear();
        m.OnAndroidTextSharingClick();
        Scenes.Run(1);
        string[] calls = AndroidJavaObject.calls.ToArray();
        // The six calls must come in this order: action, type, subject, text, chooser, then
        // starting the activity.
        Assert.Equal("android.content.Intent.setAction(android.content.Intent.ACTION_SEND)", calls[0]);
        Assert.Equal("android.content.Intent.setType(text/plain)", calls[1]);
        Assert.StartsWith("android.content.Intent.putExtra(android.content.Intent.EXTRA_SUBJECT, ", calls[2]);
        Assert.Contains("EXTRA_TEXT, Download Link: https://", calls[3]);
        Assert.StartsWith("android.content.Intent.createChooser(android.content.Intent", calls[4]);
        Assert.Equal("com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent)", calls[5]);
    }

    [Fact]
    public void J08_RatePrivacyAndTermsOpenTheirOwnAddresses()
    {
        menuMain m = Load<menuMain>("menu");
        // Clearing first leaves only these three buttons' addresses; Distinct means two buttons
        // opening the same address would give a count below 3.
        Application.openedURLs.Clear();
        m.RateUs();
        m.PrivacyPolicy();
        m.TermsConditions();
        Assert.Equal(3, Application.openedURLs.Distinct().Count(u => u.StartsWith("https://")));
    }

    [Fact]
    public void J09_InfoOpensOverTheWarningAndCancelClearsAll()
    {
        menuMain m = Load<menuMain>("menu");
        // The warning and overlay are turned on by hand; opening info must hide the warning, and
        // InfoCancel must then clear all three, overlay included.
        m.warningImage.gameObject.SetActive(true);
        m.transparentImage.gameObject.SetActive(true);
        m.InfoOpen();
        Assert.True(m.info.activeSelf);
        Assert.False(m.warningImage.gameObject.activeSelf);
        m.InfoCancel();
        Assert.False(m.info.activeSelf || m.warningImage.gameObject.activeSelf || m.transparentImage.gameObject.activeSelf);
    }

    [Fact]
    public void J10_BackOpensTheExitWarningAndExitQuits()
    {
        menuMain m = Load<menuMain>("menu");
        // Escape is fed through Input.keys and only read on the next step, not by a direct call.
        Input.keys.Add(KeyCode.Escape);
        Scenes.Run(1);
        Assert.True(m.warningImage.gameObject.activeSelf && m.transparentImage.gameObject.activeSelf);
        m.ExitGame();
        Assert.True(Application.quit);
    }

    [Fact]
    public void J11_BannerIsLoadedAtTheBottomKeptAndShownOrHidden()
    {
        adScript ad = Load<adScript>("menu");
        // The first banner request must be placed at the bottom, use the smart size and be loaded.
        Assert.Equal(AdPosition.Bottom, BannerView.last.position);
        Assert.Same(AdSize.SmartBanner, BannerView.last.size);
        Assert.True(BannerView.last.loaded);
        // The same adScript and the same BannerView must survive a round trip through the game
        // scene, so reloading the menu must not create a second banner.
        BannerView banner = BannerView.last;
        Load<carController>("game");
        Assert.Same(ad, Find<adScript>());
        Load<menuMain>("menu");
        Assert.Same(ad, Find<adScript>());
        Assert.Same(banner, BannerView.last);
        ad.showBannerAd();
        Assert.True(BannerView.last.showing);
        ad.hideBannerAd();
        Assert.False(BannerView.last.showing);
    }

    [Fact]
    public void J12_ShopDialogShowsTheItemAndCancelCloses()
    {
        // 150 coins and a price of 100 let the test find both numbers in the dialog text;
        // setDialog(2, ...) must show the sprite car[2].
        PlayerPrefs.SetInt("Coins", 150);
        dialogController d = Load<dialogController>("secondMenuScene");
        Assert.False(d.dialogImage.gameObject.activeSelf);
        d.setDialog(2, 100);
        Assert.True(d.dialogImage.gameObject.activeSelf && d.btnBuy.gameObject.activeSelf);
        Assert.Same(d.car[2], d.image.sprite);
        Assert.Contains("100", d.carPrice.text);
        Assert.Contains("150", d.availableCoins.text);
        d.cancleButton();
        Assert.False(d.dialogImage.gameObject.activeSelf);
    }

    /// <summary>
    /// The saved key is the item index plus 2: car 0 becomes CarBuy2, car 8 becomes CarBuy10 and
    /// track 1 becomes TrackBuy3.
    /// </summary>
    [Theory]
    [InlineData("buyButton", 0, "CarBuy2")]
    [InlineData("buyButton", 8, "CarBuy10")]
    [InlineData("buyTrackButton", 1, "TrackBuy3")]
    [InlineData("buyMissileButton", 0, "MissileBuy2")]
    public void J13_BuyingSavesTheItemAndTakesThePrice(string buy, int item, string key)
    {
        PlayerPrefs.SetInt("Coins", 500);
        dialogController d = Load<dialogController>("secondMenuScene");
        d.setDialog(item, 200);
        // The buy method is picked by name through reflection so that one test covers car, track
        // and missile purchases; a renamed method makes GetMethod return null and Invoke throw.
        typeof(dialogController).GetMethod(buy).Invoke(d, null);
        Assert.Equal("Buy", PlayerPrefs.GetString(key));
        // 500 coins minus the 200 price must leave 300, and the dialog must close.
        Assert.Equal(300, PlayerPrefs.GetInt("Coins"));
        Assert.False(d.dialogImage.gameObject.activeSelf);
    }

    [Fact]
    public void J14_ItemButtonTurnsWhiteOnceBought()
    {
        Load<dialogController>("secondMenuScene");
        // The button is found by its tag among all engine objects, since several carButton
        // components share the scene.
        carButton item = Engine.objects.Select(o => o.GetComponent<carButton>()).First(c => c != null && c.tag == "TrackBuy2");
        Assert.False(White(item.btn));
        PlayerPrefs.SetString("TrackBuy2", "Buy");
        // The colour is expected to change only after a step, not at the moment the key is saved.
        Scenes.Run(1);
        Assert.True(White(item.btn));
    }

    [Fact]
    public void J15_TiltSteersAndTheCarWearsTheSavedVehicle()
    {
        // Vehicle 3 maps to sprites[2], one below the saved number.
        PlayerPrefs.SetInt("Vehicle", 3);
        carController car = Load<carController>("game");
        Assert.Same(car.sprites[2], car.GetComponent<SpriteRenderer>().sprite);
        Input.acceleration = new Vector3(-0.5f, 0, 0);
        Scenes.Run(3);
        // At tilt -0.5 and the default speed of 5, three steps must put x at -2 * 5 * Step, to
        // four places; reversing the tilt for five steps must bring x back past zero.
        Assert.Equal(-2 * 5 * Scenes.Step, car.transform.position.x, 4);
        Input.acceleration = new Vector3(0.5f, 0, 0);
        Scenes.Run(5);
        Assert.True(car.transform.position.x > 0);
    }

    [Fact]
    public void J16_TouchFiresThePickedMissileAheadAndCounts()
    {
        // Missile 2 selects the object named double missile; one tap must spawn exactly one
        // Missile one unit above the car and drop the count to 9, with the label matching.
        PlayerPrefs.SetInt("Missile", 2);
        carController car = Load<carController>("game");
        Scenes.Tap(900);
        GameObject shot = Engine.objects.Single(o => o.tag == "Missile");
        Assert.Equal("double missile", shot.name);
        Assert.Equal(car.transform.position.y + 1, shot.transform.position.y);
        Assert.Equal(9, car.mc.count);
        Assert.Equal("Missiles: 9", car.mc.missileText.text);
    }

    [Fact]
    public void J17_TrafficSpawnsAndIsCleared()
    {
        // The first tap fires a missile that is left out of the spawn checks and must be gone by
        // the end.
        Load<carSpawner>("game");
        Scenes.Tap(900);
        GameObject shot = Engine.objects.Single(o => o.tag == "Missile");
        var seen = new System.Collections.Generic.HashSet<GameObject>();
        // Over 1750 steps, each newly seen tagged object is checked once, where it first appears:
        // x within ±2.05, y at 7 for cars and boxes and from 7 to 11 for coins.
        for (int i = 0; i < 1750; i++)
        {
            foreach (GameObject o in Engine.objects.Where(o => o.tag != "Untagged" && o != shot && seen.Add(o)))
            {
                Assert.InRange(o.transform.position.x, -2.05f, 2.05f);
                Assert.InRange(o.transform.position.y, 7, o.tag == "money" ? 11 : 7);
            }
            // No object may linger below y -7, so anything that scrolls past must be removed.
            Assert.DoesNotContain(Engine.objects, o => o.transform.position.y < -7);
            Scenes.Run(1);
        }
        Assert.DoesNotContain(shot, Engine.objects);
        // Every kind of traffic must both appear and later be removed, and coins sharing one x
        // must form groups of one to five.
        Assert.All(new[] { "Enemy Car", "money", "Missile Box" }, t => Assert.Contains(seen, o => o.tag == t && !Engine.objects.Contains(o)));
        Assert.All(seen.Where(o => o.tag == "money").GroupBy(o => o.transform.position.x), g => Assert.InRange(g.Count(), 1, 5));
    }

    [Fact]
    public void J18_CoinPickupCountsAndSounds()
    {
        // Starting from 7, one coin pickup must save 8, remove the coin and play its sound.
        PlayerPrefs.SetInt("Coins", 7);
        carController car = Load<carController>("game");
        Ahead(car, Find<carSpawner>().coin);
        Assert.Equal(8, PlayerPrefs.GetInt("Coins"));
        Assert.DoesNotContain(Engine.objects, o => o.tag == "money");
        Assert.True(car.am.coinPickSound.isPlaying);
    }

    [Fact]
    public void J19_MissileBoxRefillsToTen()
    {
        carController car = Load<carController>("game");
        // The count is lowered first so that the refill to exactly 10 is visible.
        car.mc.count = 3;
        Ahead(car, Find<carSpawner>().missileBox);
        Assert.Equal(10, car.mc.count);
        Assert.DoesNotContain(Engine.objects, o => o.tag == "Missile Box");
    }

    [Fact]
    public void J20_ScoreCountsSecondsOnScreen()
    {
        uiManager ui = Load<uiManager>("game");
        // 45 steps are expected to give a score of 2, with the text kept in step.
        Scenes.Run(45);
        Assert.Equal(2, ui.score);
        Assert.Equal("Score: 2", ui.scoreText.text);
    }

    [Fact]
    public void J21_PauseStopsTimeAndResumes()
    {
        uiManager ui = Load<uiManager>("game");
        // Paused time must hold the score at 0 over the same 45 steps; a second Pause resumes.
        ui.Pause();
        Assert.Equal(0, Time.timeScale);
        Scenes.Run(45);
        Assert.Equal(0, ui.score);
        ui.Pause();
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void J22_CrashEndsTheRun()
    {
        carController car = Load<carController>("game");
        // The run lasts long enough to score 1, which must become the saved Highscore.
        Scenes.Run(25);
        Ahead(car, Find<carSpawner>().enemyCars[0]);
        // The score is read right after the crash; 40 more steps must not change it, while the
        // interstitial must show exactly once after that delay.
        int score = car.ui.score;
        Assert.Null(Find<carController>());
        Assert.True(car.ui.gameOverPanel.activeSelf);
        Assert.False(car.am.normalSound.isPlaying);
        Assert.True(car.am.crashSound.isPlaying);
        Assert.Equal(0, InterstitialAd.last.shown);
        Scenes.Run(40);
        Assert.Equal(1, InterstitialAd.last.shown);
        Assert.Equal(score, car.ui.score);
        Assert.Equal(1, PlayerPrefs.GetInt("Highscore"));
    }

    [Fact]
    public void NoShotAtZeroWhilePausedOrFromThePauseButtonsLevel()
    {
        carController car = Load<carController>("game");
        // Three taps must not fire: one while paused, one at the second tap position, and one with
        // no missiles left; the count must stay 0 rather than go negative.
        car.ui.Pause();
        Scenes.Tap(900);
        car.ui.Pause();
        Scenes.Tap(1800);
        car.mc.count = 0;
        Scenes.Tap(900);
        Assert.DoesNotContain(Engine.objects, o => o.tag == "Missile");
        Assert.Equal(0, car.mc.count);
    }

    [Fact]
    public void CarIsClampedAtTheEdgesAndStopsWhenLevel()
    {
        carController car = Load<carController>("game");
        // Twenty steps of tilt either way must pin x exactly at -2.05 and at 2.05.
        Input.acceleration = new Vector3(-0.5f, 0, 0);
        Scenes.Run(20);
        Assert.Equal(-2.05f, car.transform.position.x);
        Input.acceleration = new Vector3(0.5f, 0, 0);
        Scenes.Run(20);
        Assert.Equal(2.05f, car.transform.position.x);
        // A tilt of -0.09 is expected to count as level: after two settling steps, x must not move
        // further.
        Input.acceleration = new Vector3(-0.09f, 0, 0);
        Scenes.Run(2);
        float x = car.transform.position.x;
        Scenes.Run(5);
        Assert.Equal(x, car.transform.position.x);
    }

    [Fact]
    public void HighscoreKeptWhenTheRunDoesNotBeatItAndTheAdShowsOnce()
    {
        // The crash score cannot beat 50, so the saved highscore stays; calling GameOverActivate
        // again must not show a second interstitial.
        PlayerPrefs.SetInt("Highscore", 50);
        carController car = Load<carController>("game");
        Ahead(car, Find<carSpawner>().enemyCars[0]);
        Scenes.Run(45);
        car.intAd.GameOverActivate();
        Scenes.Run(45);
        Assert.Equal(50, PlayerPrefs.GetInt("Highscore"));
        Assert.Equal(1, InterstitialAd.last.shown);
    }

    [Theory]
    [InlineData("settings")]
    [InlineData("info")]
    [InlineData("loading")]
    public void BackIsIgnoredWhileAPanelShows(string panel)
    {
        menuMain m = Load<menuMain>("menu");
        // Each named panel is turned on directly before Escape; the exit warning and overlay must
        // then stay hidden.
        Engine.objects.First(o => o.name == panel).SetActive(true);
        Input.keys.Add(KeyCode.Escape);
        Scenes.Run(1);
        Assert.False(m.warningImage.gameObject.activeSelf || m.transparentImage.gameObject.activeSelf);
    }

    [Fact]
    public void SoundEffectsAreSilentWithSoundOff()
    {
        // With sound off, a shot, a coin, a box and a crash must leave all five sources silent,
        // including normalSound.
        PlayerPrefs.SetString("Sound", "Off");
        carController car = Load<carController>("game");
        Scenes.Tap(900);
        Ahead(car, Find<carSpawner>().coin);
        Ahead(car, Find<carSpawner>().missileBox);
        Ahead(car, Find<carSpawner>().enemyCars[0]);
        AudioManager am = car.am;
        Assert.DoesNotContain(new[] { am.normalSound, am.missileSound, am.coinPickSound, am.missilePickSound, am.crashSound }, s => s.isPlaying);
    }
}
