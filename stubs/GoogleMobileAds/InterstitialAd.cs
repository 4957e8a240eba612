// Stand-in for the AdMob plug-in (Google Mobile Ads): a full-screen ad that fills at once when the
// network is reachable; Show opens and closes it in one call.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		readonly string adUnitId;
		bool loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public InterstitialAd(string adUnitId) => this.adUnitId = adUnitId;

		public void LoadAd(AdRequest request)
		{
			AdFailedToLoadEventArgs.Fill(this, "interstitial " + adUnitId, filled => loaded = filled, OnAdLoaded, OnAdFailedToLoad);
		}

		public bool IsLoaded() => loaded;

		public void Show()
		{
			if (!loaded)
				return;
			// Cleared first, so a reload started from OnAdClosed stays loaded.
			loaded = false;
			Debug.Log("AdMob stand-in: interstitial " + adUnitId + " shown");
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}

		public void Destroy() => loaded = false;
	}
}
