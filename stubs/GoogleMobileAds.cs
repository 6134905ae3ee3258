// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): no ad network is reached.
// LoadAd makes an ad loaded, Show and Hide set whether it shows; the host reads the last ad made.
using System;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class BannerView
    {
        public static BannerView last;
        public AdSize size;
        public AdPosition position;
        public bool loaded, showing;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            (this.size, this.position) = (size, position);
            last = this;
        }

        public void LoadAd(AdRequest request) => loaded = true;
        public void Show() => showing = true;
        public void Hide() => showing = false;
    }

    public class InterstitialAd
    {
        public static InterstitialAd last;
        public event EventHandler<EventArgs> OnAdClosed;
        public bool loaded;
        public int shown;
        public InterstitialAd(string adUnitId) => last = this;
        public void LoadAd(AdRequest request) => loaded = true;
        public bool IsLoaded() => loaded;
        public void Show() => shown++;
    }
}
