// Stand-in for the AdMob plug-in (GoogleMobileAds.Api). There is no ad network here: a load never
// fills and raises no event.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { TopRight }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

        public void LoadAd(AdRequest request) { }
        /// <summary>
        /// Hide and Destroy do nothing here, while the plug-in's versions hide the banner and
        /// release it.
        /// </summary>
        public void Hide() { }
        public void Destroy() { }
    }

    public class InterstitialAd
    {
        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) { }
        public void Destroy() { }
    }
}
