/*
 * Shows a full-screen AdMob interstitial ad at most once an hour through one shared instance.
 * Setup stores the activity and starts loading an ad, and it must run before ShowFullScreenAd
 * because that is where the interstitial is first created. When an hour has passed,
 * ShowFullScreenAd shows a loaded ad after a one-second UI-thread delay and then starts loading
 * the next one; if no ad is ready yet, it only starts a new load.
 */
using System;

using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.Views;

namespace com.digitalruby.youdoodle
{
	public class AdController : AdListener
	{
		private DateTime lastAdDate;
		private Activity activity;
		private InterstitialAd adMobInterstitial;
		
		public static readonly AdController Instance = new AdController();
		
		private void LoadFullScreenAd()
		{
			var adRequest = new AdRequest.Builder().Build();
			// A new InterstitialAd replaces the previous one on every load, so the field always
			// refers to the most recent request.
			adMobInterstitial = new InterstitialAd(activity);
			adMobInterstitial.AdUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
			adMobInterstitial.LoadAd(adRequest);
		}

		private void LoadBannerAd()
		{
		}

		public void Setup(Activity activity, ViewGroup container)
		{
			this.activity = activity;
            LoadFullScreenAd();
		}

		public void ShowFullScreenAd()
		{
			// lastAdDate starts at DateTime's default value, so the very first call always passes
			// this one-hour check.
			bool show = (DateTime.UtcNow - lastAdDate).TotalHours >= 1.0;
			if (show)
			{
				if (adMobInterstitial.IsLoaded)
				{
					// The timestamp is set before the delayed show, so calls made during the
					// one-second wait fail the hour check and do not queue a second show.
					lastAdDate = DateTime.UtcNow;
					UIUtility.RunOnUIThreadWithDelay(1000, () =>
					{
						adMobInterstitial.Show();
						LoadFullScreenAd();
					});
				}
				else
				{
					LoadFullScreenAd();
				}
			}
		}

		public void UpdateBannerHeight()
		{
		}

		public override void OnAdLoaded()
        {
        }
        public override void OnAdFailedToLoad(int errorCode)
        {
        }
        public override void OnAdOpened()
        {
        }
        public override void OnAdClosed()
        {
        }
        public override void OnAdLeftApplication()
        {
        }
	}
}
