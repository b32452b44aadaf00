// Stand-in for the ad network's SDK (utils.Ads): prints what it would show, and keeps whether the banner shows.
using System;

namespace utils.Ads
{
	public class AdManager
	{
		static readonly AdManager instance = new AdManager ();
		public bool bannerShown { get; private set; }

		public static AdManager getInstance () { return instance; }
		public void loadAds (string publisherId) { Console.WriteLine ("Ads: loaded for " + publisherId); }

		public void initBannerAndInterstitial (int position)
		{
			bannerShown = true;
			Console.WriteLine ("Ads: banner shown at position " + position);
		}

		public void showBigAd () { Console.WriteLine ("Ads: interstitial shown"); }
		public void addBigAd () { Console.WriteLine ("Ads: interstitial loaded"); }

		public void hideBanner ()
		{
			bannerShown = false;
			Console.WriteLine ("Ads: banner hidden");
		}
	}
}
