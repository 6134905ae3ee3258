using UnityEngine;
using GoogleMobileAds.Api;

public class adScript : MonoBehaviour
{
    private static adScript instance;
    private BannerView bannerAd;

    private const string APP_ID = "YOUR_ADMOB_APP_ID";

    private const string BANNER_AD_ID = "YOUR_BANNER_AD_UNIT_ID";
    private const string BANNER_AD_ID_TEST = "ca-app-pub-3940256099942544/6300978111";

    /// <summary>
    /// Survives scene loads, and the copy that a reloaded scene brings removes itself, so only one banner is created for the session.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        // Keep this prefab from Destroy
        DontDestroyOnLoad(this);
    }

    private void Start()
    {
        BannerAd();
    }

    void Update()
    {

    }

    private void BannerAd()
    {
        AdRequest request = new AdRequest.Builder().Build();
        // SmartBanner sizes the ad to the screen width and places it at the bottom edge.
        bannerAd = new BannerView(BANNER_AD_ID, AdSize.SmartBanner, AdPosition.Bottom);
        bannerAd.LoadAd(request);
    }

    /// <summary>
    /// bannerAd is assigned in Start, so this must not be called before Start has run.
    /// </summary>
    public void showBannerAd()
    {
        bannerAd.Show();
    }

    public void hideBannerAd()
    {
        bannerAd.Hide();
    }


}
