// Stand-in for Google Mobile Ads: LoadAd loads the interstitial at once; Show closes it at once (AdClosing).
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class InterstitialAd
	{
		readonly string adUnitId;
		bool loaded;
		public event EventHandler<EventArgs> AdClosing;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
		public void LoadAd(AdRequest request) { loaded = true; }
		public bool IsLoaded() { return loaded; }
		public void Destroy() { loaded = false; }

		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			UnityEngine.Debug.Log("Interstitial shown: " + adUnitId);
			if (AdClosing != null) AdClosing(this, EventArgs.Empty);
		}
	}
}
