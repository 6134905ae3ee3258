/*
 * Drives the game's scripts through a fixed run on the stub engine and prints each outcome through
 * Say: menu, shop, game, crash and back to the menu. Scene builders from Scenes are registered
 * first. After that, each action is followed by Scenes.Run frames, so the stub can wake, start and
 * update scripts and finish loads before anything is read. Input goes in through the stub's static
 * Input fields. Results come back through public fields, PlayerPrefs and the values the stubs
 * record, so later steps rely on the state earlier ones left.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;

// Plays the jobs of the game in order on the stand-in engine, printing what the scripts did.
Scenes.Register();
// LoadScene builds the menu at once here, and the next frame runs the new scripts' Awake and Start
// before the first check.
SceneManager.LoadScene("menu");
Scenes.Run(1);
menuMain menu = Find<menuMain>();
Say("1. Menu", $"settings {Shown(menu.settingImage)}, info {Shown(menu.info)}, exit warning {Shown(menu.warningImage)}, backdrop {Shown(menu.transparentImage)}, music playing {menu.backgroundMusic.isPlaying}");
Say("11. Banner", $"made at {BannerView.last.position}, loaded {BannerView.last.loaded}");
Find<adScript>().hideBannerAd();
Say("11. Banner hidden", $"showing {BannerView.last.showing}");
Find<adScript>().showBannerAd();
Say("11. Banner shown", $"showing {BannerView.last.showing}");

menu.Settings();
Say("3. Settings", $"panel {Shown(menu.settingImage)}; {Marks(menu)}");
menu.DifficultyBtns(10);
Say("4. Difficulty 10", $"\"Game Difficulty\" = {PlayerPrefs.GetFloat("Game Difficulty")}; {Marks(menu)}");
menu.CarHorizontalSpeedBtns(8);
Say("5. Car speed 8", $"\"Car Speed\" = {PlayerPrefs.GetFloat("Car Speed")}; {Marks(menu)}");
menu.SoundButtons("Off");
Say("6. Sound Off", $"\"Sound\" = {PlayerPrefs.GetString("Sound")}, music playing {menu.backgroundMusic.isPlaying}; {Marks(menu)}");
menu.SoundButtons("On");
Say("6. Sound On", $"\"Sound\" = {PlayerPrefs.GetString("Sound")}, music playing {menu.backgroundMusic.isPlaying}; {Marks(menu)}");
// A key stays held until Input.keys is cleared, so both this frame and the one after OK see
// Escape.
Input.keys.Add(KeyCode.Escape);
Scenes.Run(1);
Say("10. Back with settings open", $"exit warning {Shown(menu.warningImage)}");
menu.OKBUtton();
Say("3. OK", $"settings {Shown(menu.settingImage)}");
Scenes.Run(1);
Input.keys.Clear();
Say("10. Back on the menu", $"exit warning {Shown(menu.warningImage)}, backdrop {Shown(menu.transparentImage)}");
menu.InfoOpen();
Say("9. Info", $"info {Shown(menu.info)}, exit warning {Shown(menu.warningImage)}");
menu.InfoCancel();
Say("9. Info cancel", $"info {Shown(menu.info)}, exit warning {Shown(menu.warningImage)}, backdrop {Shown(menu.transparentImage)}");
menu.RateUs();
menu.PrivacyPolicy();
menu.TermsConditions();
Say("8. Rate, privacy, terms", string.Join(" ", Application.openedURLs));
menu.OnAndroidTextSharingClick();
Scenes.Run(1);
Say("7. Share, Java calls", "\n    " + string.Join("\n    ", AndroidJavaObject.calls));

menu.StartGame();
Say("2. Start game", $"loading {Shown(menu.loadingImage)}, music playing {menu.backgroundMusic.isPlaying}");
// Each frame SceneManager.Step raises a pending async load by 0.25 up to 0.9 and builds the scene
// only once activation is allowed. The loop ends when the shop builder has made a
// dialogController, and the bar is printed on each pass.
while (Find<dialogController>() == null)
{
    Scenes.Run(1);
    Say("2. Loading", $"bar at {menu.slider.value}");
}
Say("2. Shop loaded", $"menu gone {Find<menuMain>() == null}, banner kept {Find<adScript>() != null}");

// One frame lets the shop's scripts wake and start before coins are set and the dialog is read.
Scenes.Run(1);
dialogController shop = Find<dialogController>();
PlayerPrefs.SetInt("Coins", 150);
Say("12. Shop", $"dialog {Shown(shop.dialogImage)}, CarBuy5 button {Colour(Item("CarBuy5"))}, \"Coins\" = 150");
shop.setDialog(3, 200);
Say("12. Car 5 for 200", $"dialog {Shown(shop.dialogImage)}, picture {shop.image.sprite.name}, {shop.carPrice.text}, {shop.availableCoins.text}, Buy {Shown(shop.btnBuy)}");
shop.cancleButton();
Say("12. Cancel", $"dialog {Shown(shop.dialogImage)}");
shop.setDialog(3, 100);
Say("12. Car 5 for 100", $"{shop.carPrice.text}, Buy {Shown(shop.btnBuy)}");
shop.buyButton();
Scenes.Run(1);
Say("13. Buy", $"\"CarBuy5\" = {PlayerPrefs.GetString("CarBuy5")}, \"Coins\" = {PlayerPrefs.GetInt("Coins")}, dialog {Shown(shop.dialogImage)}");
Say("14. Item buttons", $"CarBuy5 {Colour(Item("CarBuy5"))}, CarBuy6 {Colour(Item("CarBuy6"))}");

// Nothing in src/ leaves the shop: the player's picks are saved and the game loaded here.
PlayerPrefs.SetInt("Vehicle", 2);
PlayerPrefs.SetInt("Missile", 1);
SceneManager.LoadScene("game");
Scenes.Run(1);
carController car = Find<carController>();
uiManager ui = car.ui;
Say("15. Game", $"car sprite {car.GetComponent<SpriteRenderer>().sprite.name}, {car.mc.missileText.text}, engine sound {car.am.normalSound.isPlaying}, game over {Shown(ui.gameOverPanel)}");
// Twenty frames of 0.05 s make one second of play at time scale 1.
Input.acceleration = new Vector3(-0.5f, 0, 0);
Scenes.Run(20);
Say("15. Tilt left", $"x = {car.transform.position.x}");
Input.acceleration = new Vector3(0.5f, 0, 0);
Scenes.Run(20);
Say("15. Tilt right", $"x = {car.transform.position.x}");
Input.acceleration = default;
Scenes.Run(1);
Say("15. Level", $"velocity {car.GetComponent<Rigidbody2D>().velocity.x}");
Scenes.Tap(900);
// Prefabs stay out of Engine.objects, so only fired copies carry this tag here, and Last picks the
// newest.
GameObject shot = Engine.objects.Last(o => o.tag == "Missile");
Say("16. Tap", $"{shot.name} at ({shot.transform.position.x}, {shot.transform.position.y}), car at y {car.transform.position.y}, {car.mc.missileText.text}");
Scenes.Run(20);
// A destroyed object leaves Engine.objects at the end of its frame, so Contains then turns false.
Say("17. Missile at the spawner", $"removed {!Engine.objects.Contains(shot)}");
// Pause switches timeScale between 1 and 0. At 0 the stub's deltaTime is 0, so nothing moves and
// the score holds while the tap is sent.
ui.Pause();
Scenes.Tap(900);
Say("21. Pause, then a tap", $"time scale {Time.timeScale}, {car.mc.missileText.text}");
ui.Pause();
Say("21. Pause again", $"time scale {Time.timeScale}");
Scenes.Tap(1900);
Say("16. Tap on the pause button's level", car.mc.missileText.text);

carSpawner spawner = Find<carSpawner>();
// The coin copy starts 1.5 above the car and falls 0.15 per frame. Boxes 0.5 and 1.5 tall overlap
// once the gap is under 1.0, which takes four frames if the car's y holds.
Object.Instantiate(spawner.coin, car.transform.position + Vector3.up * 1.5f, Quaternion.identity);
Scenes.Run(10);
Say("18. Coin", $"\"Coins\" = {PlayerPrefs.GetInt("Coins")}, coins left {Engine.objects.Count(o => o.tag == "money")}, coin sound {car.am.coinPickSound.isPlaying}");
Object.Instantiate(spawner.missileBox, car.transform.position + Vector3.up * 1.5f, Quaternion.identity);
Scenes.Run(10);
Say("19. Missile box", $"{car.mc.missileText.text}, boxes left {Engine.objects.Count(o => o.tag == "Missile Box")}");

// Traffic: the player tilts away from the enemy car ahead until one has passed to the destroyer.
var seen = new System.Collections.Generic.HashSet<GameObject>();
// Runs until at least one enemy car has been seen and one of those seen has left Engine.objects.
// Before any is seen, All on the empty set would be true anyway, so the count check keeps the loop
// going.
while (seen.Count == 0 || seen.All(Engine.objects.Contains))
{
    Vector3 p = car.transform.position;
    // An enemy counts as ahead when it is above the car by less than 3.5 and within 1 sideways.
    GameObject ahead = Engine.objects.FirstOrDefault(o => o.tag == "Enemy Car" && o.transform.position.y > p.y && o.transform.position.y - p.y < 3.5f && System.Math.Abs(o.transform.position.x - p.x) < 1);
    // Tilts away from it: an enemy at x 0.4 gives -1 (left), one at x 0 or -0.4 gives 1, and no
    // enemy ahead gives 0.
    Input.acceleration = new Vector3(ahead == null ? 0 : ahead.transform.position.x > 0 ? -1 : 1, 0, 0);
    Scenes.Run(1);
    seen.UnionWith(Engine.objects.Where(o => o.tag == "Enemy Car"));
}
Input.acceleration = default;
Say("17. Traffic", $"enemy cars spawned at x {string.Join(", ", seen.Select(o => o.transform.position.x.ToString("0.00")))}; removed by the destroyer {seen.Count(o => !Engine.objects.Contains(o))}; coins on the road {Engine.objects.Count(o => o.tag == "money")}");
Say("20. Score", ui.scoreText.text);

// A copy of the first enemy is placed two units above the car. Both boxes are 1.5 tall and not
// triggers, so once the gap is under 1.5 the stub sends OnCollisionEnter2D to both.
Object.Instantiate(spawner.enemyCars[0], car.transform.position + Vector3.up * 2, Quaternion.identity);
Scenes.Run(10);
Say("22. Crash", $"car gone {Find<carController>() == null}, game over {Shown(ui.gameOverPanel)}, engine sound {car.am.normalSound.isPlaying}, crash sound {car.am.crashSound.isPlaying}, interstitial shown {InterstitialAd.last.shown}");
// Forty frames of 0.05 are two seconds at time scale 1.
Scenes.Run(40);
Say("22. Two seconds later", $"{ui.scoreText.text}, interstitial shown {InterstitialAd.last.shown}, \"Highscore\" = {PlayerPrefs.GetInt("Highscore")}");

SceneManager.LoadScene("menu");
Scenes.Run(1);
// LoadScene destroys all but kept objects, so an adScript kept from the first menu plus the new
// menu's own would count two.
Say("11. Back at the menu", $"banners {Engine.objects.Count(o => o.GetComponent<adScript>() != null)}");
Find<menuMain>().ExitGame();
Say("10. Exit", $"application quit {Application.quit}");

static void Say(string step, object what) => System.Console.WriteLine(step + ": " + what);
static T Find<T>() where T : Component => Object.FindObjectOfType<T>();
// Takes a Component or a GameObject; anything else makes the cast throw.
static string Shown(object o) => ((o as Component)?.gameObject ?? (GameObject)o).activeSelf ? "shown" : "hidden";
// Compares the whole colour struct, so only exact white reads white and any other tint reads grey.
static string Colour(Button b) => b.image.color.Equals(Color.white) ? "white" : "grey";
// First throws when no carButton has that tag, so keys must match those Scenes.MakeItem made.
static Button Item(string key) => Engine.objects.Select(o => o.GetComponent<carButton>()).First(c => c != null && c.tag == key).btn;
// Each pair or trio is read in the order the buttons are named.
static string Marks(menuMain m) => $"difficulty {Colour(m.easyBtn)}/{Colour(m.midiumBtn)}/{Colour(m.hardBtn)}, speed {Colour(m.slowCar)}/{Colour(m.midiumCar)}/{Colour(m.fastCar)}, sound on/off {Colour(m.soundOnBtn)}/{Colour(m.soundOffBtn)}";
