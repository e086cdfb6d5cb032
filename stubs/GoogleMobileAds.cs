// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): no ad service is reached; the banner
// prints a line each time it is loaded, shown, hidden or destroyed.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom }

	public class AdSize
	{
		public AdSize(int width, int height) { }
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}

	public class BannerView
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
		public void LoadAd(AdRequest request) => Engine.Print("banner loaded");
		public void Show() => Engine.Print("banner shown");
		public void Hide() => Engine.Print("banner hidden");
		public void Destroy() => Engine.Print("banner destroyed");
	}
}
