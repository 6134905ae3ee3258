/*
 * Loads one interstitial ad at start and shows it two seconds after game over, at most once per
 * instance. GameOverActivate sets a flag, Update sees it, marks the ad as shown and schedules
 * showInterstitialAd via Invoke, which shows the ad only if loading has finished.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class interestialAd : MonoBehaviour
{
    private InterstitialAd interstitial;
    private const string INTERSTITIAL_AD_ID_TEST = "ca-app-pub-3940256099942544/1033173712";
    private const string APP_ID = "YOUR_ADMOB_APP_ID";
    private const string INTERSTITIAL_AD_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    
    private bool hasShownAdOneTime;
    public bool isGameOver;
    // Start is called before the first frame update
    void Start()
    {
        hasShownAdOneTime = false;
        isGameOver = false;

        RequestInterstitialAds();

    }

    // Update is called once per frame
    void Update()
    {
        if (isGameOver && !hasShownAdOneTime)
        {
            hasShownAdOneTime = true;
            // Invoke looks the method up by name, so renaming showInterstitialAd breaks this call
            // without a compile error.
            Invoke("showInterstitialAd", 2f);
        }
    }

    public void GameOverActivate()
    {
        isGameOver = true;
    }

    private void showInterstitialAd()
    {
        // If the ad has not loaded two seconds after game over, nothing is shown and no retry
        // follows.
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
    }
    private void RequestInterstitialAds()
    {
        // Initialize an InterstitialAd.
        this.interstitial = new InterstitialAd(INTERSTITIAL_AD_ID);
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        this.interstitial.OnAdClosed += Interstitial_OnAdClosed;

        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);
    }

    private void Interstitial_OnAdClosed(object sender, System.EventArgs e)
    {
        
    }

}
