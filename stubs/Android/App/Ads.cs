// Stands in for AdMob (Android.Gms.Ads): no ad is ever loaded; IsLoaded stays false and the listener hears of no load.
using Android.Content;

namespace Android.Gms.Ads
{
    public class AdListener : Java.Lang.Object
    {
        public virtual void OnAdLoaded() { }
        public virtual void OnAdFailedToLoad(int errorCode) { }
        public virtual void OnAdOpened() { }
        public virtual void OnAdClosed() { }
        public virtual void OnAdLeftApplication() { }
    }

    public class AdRequest : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class InterstitialAd : Java.Lang.Object
    {
        public InterstitialAd(Context context) { }
        public string AdUnitId { get; set; }
        public bool IsLoaded => false;
        public void LoadAd(AdRequest request) { }
        /// <summary>
        /// This does nothing here, whereas AdMob displays a loaded ad.
        /// </summary>
        public void Show() { }
    }
}
