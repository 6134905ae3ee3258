/*
 * Runs the main menu: it plays background music when the saved Sound setting is On, opens and
 * closes the settings, info, warning and overlay panels, stores difficulty, sideways car speed and
 * sound choices in PlayerPrefs, and loads the next scene behind a progress bar.
 * settingButtonsColor redraws the settings buttons from the stored values, so each setter calls it
 * after writing. Other buttons open store or policy pages, share text through an Android intent,
 * or quit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class menuMain : MonoBehaviour
{
    public Image settingImage;
    public Button easyBtn, midiumBtn, hardBtn;
    public Button slowCar, midiumCar, fastCar;
    public Button soundOnBtn, soundOffBtn;
    public GameObject info;
    public Button gmObjectCancel;
    public Image loadingImage;
    public Slider slider;
    public Image warningImage, transparentImage;
    public AudioSource backgroundMusic;

    AsyncOperation async;
    

    //Share from external apps
    string subject = "2D Vehicle Drive";
    string body = "Download Link: https://play.google.com/store/apps/details?id=com.quadetec.missilecar";

    private void Awake()
    {
        ////sound play
        if (PlayerPrefs.GetString("Sound", "On").Equals("On"))
            backgroundMusic.Play();
    }
    void Start()
    {
        // All panels start hidden so only the menu shows until a button or the back key opens one.
        settingImage.gameObject.SetActive(false);
        info.SetActive(false);
        warningImage.gameObject.SetActive(false);
        transparentImage.gameObject.SetActive(false);
    }

    

    void Update()
    {
        // On Android the back key raises the exit warning only while no settings, info or loading
        // panel is showing.
        if (Application.platform == RuntimePlatform.Android){
        if (Input.GetKey(KeyCode.Escape) && 
        !settingImage.gameObject.activeSelf && 
        !info.activeSelf && 
        !loadingImage.gameObject.activeSelf)
        {
            warningImage.gameObject.SetActive(true);
            transparentImage.gameObject.SetActive(true);
        }
        }
    }

    public void StartGame()
    {
        StartCoroutine(LoadingScreen("secondMenuScene"));
    }

    IEnumerator LoadingScreen(string scnName)
    {
        loadingImage.gameObject.SetActive(true);
        async = SceneManager.LoadSceneAsync(scnName);
        backgroundMusic.Stop();
        // With activation held back, Unity reports progress only up to 0.9 and isDone stays false,
        // so the loop waits there, fills the bar and then lets the scene switch.
        async.allowSceneActivation = false;
        while (!async.isDone)
        {
            slider.value = async.progress;
            if (async.progress == 0.9f)
            {
                slider.value = 1f;
                async.allowSceneActivation = true;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Opening settings hides the exit warning but leaves the transparent overlay as it was.
    /// </summary>
    public void Settings()
    {
        settingImage.gameObject.SetActive(true);
        warningImage.gameObject.SetActive(false);
        settingButtonsColor();
    }

    /// <summary>
    /// Buttons pass 6, 8 or 10, the only values settingButtonsColor highlights.
    /// </summary>
    public void DifficultyBtns(float initialSpeed)
    {
        PlayerPrefs.SetFloat("Game Difficulty", initialSpeed);
        settingButtonsColor();
    }

    /// <summary>
    /// carController reads this key in Awake as its sideways speed; 5, 6 and 8 are the highlighted
    /// values.
    /// </summary>
    public void CarHorizontalSpeedBtns(float carSpeed)
    {
        PlayerPrefs.SetFloat("Car Speed", carSpeed);
        settingButtonsColor();
    }

    /// <summary>
    /// tag is stored as given; anything other than "On" counts as off wherever Sound is read.
    /// </summary>
    public void SoundButtons(string tag)
    {
        PlayerPrefs.SetString("Sound", tag);
        if (PlayerPrefs.GetString("Sound", "On").Equals("On"))
            backgroundMusic.Play();
        else
            backgroundMusic.Stop();
        settingButtonsColor();
    }

    /// <summary>
    /// The selected option turns grey and the others white; unset keys read as 6, 5 and On, the
    /// same defaults used elsewhere.
    /// </summary>
    void settingButtonsColor()
    {
        float diff = PlayerPrefs.GetFloat("Game Difficulty", 6f);
        if (diff == 6f)
        {
            easyBtn.image.color = Color.grey;
            midiumBtn.image.color = Color.white;
            hardBtn.image.color = Color.white;
        }
        else if (diff == 8f)
        {
            midiumBtn.image.color = Color.grey;
            easyBtn.image.color = Color.white;
            hardBtn.image.color = Color.white;
        }
        else if (diff == 10f)
        {
            hardBtn.image.color = Color.grey;
            midiumBtn.image.color = Color.white;
            easyBtn.image.color = Color.white;
        }

        float speed = PlayerPrefs.GetFloat("Car Speed", 5f);
        if (speed == 5f)
        {
            slowCar.image.color = Color.grey;
            midiumCar.image.color = Color.white;
            fastCar.image.color = Color.white;
        }
        else if (speed == 6f)
        {
            midiumCar.image.color = Color.grey;
            slowCar.image.color = Color.white;
            fastCar.image.color = Color.white;
        }
        else if (speed == 8f)
        {
            fastCar.image.color = Color.grey;
            slowCar.image.color = Color.white;
            midiumCar.image.color = Color.white;
        }

        if (PlayerPrefs.GetString("Sound", "On").Equals("On"))
        {
            soundOnBtn.image.color = Color.grey;
            soundOffBtn.image.color = Color.white;
        }
        else
        {
            soundOnBtn.image.color = Color.white;
            soundOffBtn.image.color = Color.grey;
        }
    }

    public void OKBUtton()
    {
        settingImage.gameObject.SetActive(false);
    }

    public void OnAndroidTextSharingClick()
    {
        StartCoroutine(ShareAndroidText());
    }

    IEnumerator ShareAndroidText()
    {

        // Waits until the current frame has finished before building the intent.
        yield return new WaitForEndOfFrame();
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

        // Now, set the object up for textual sharing
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");


        // PassSubject intent subject
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);

        // Pass intnet text to share
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);

        // Get a reference to the current Unity activity- needed for carrying intent forth!
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // Starting an activity needs the running Android activity, taken from UnityPlayer's static
        // field.
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        // createChooser wraps the ACTION_SEND intent so the user picks the receiving app, titled
        // with the game name.
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "2D Vehicle Drive");
        currentActivity.Call("startActivity", chooser);
    }


    public void OniOSTextSharingClick()
    {
    }

    public void RateUs()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.quadetec.missilecar");
    }

    public void InfoOpen()
    {
        info.SetActive(true);
        warningImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Also hides the warning and its transparent backing, which only the back-key handler turns on
    /// together.
    /// </summary>
    public void InfoCancel()
    {
        info.SetActive(false);
        warningImage.gameObject.SetActive(false);
        transparentImage.gameObject.SetActive(false);
    }

    public void PrivacyPolicy()
    {
        Application.OpenURL("https://missilecar.example/pptc/missilecar/privacy_policy");
    }

    public void TermsConditions()
    {
        Application.OpenURL("https://missilecar.example/pptc/missilecar/terms_and_conditions");
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
