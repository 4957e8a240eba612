// Stand-in for the AdMob plug-in (Google Mobile Ads): the rewarded video singleton. A load fills at
// once when the network is reachable; Show plays it through and grants 1 "coins".
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class RewardBasedVideoAd
	{
		public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();

		bool loaded;
		string adUnitId;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		RewardBasedVideoAd() { }

		public void LoadAd(AdRequest request, string adUnitId)
		{
			this.adUnitId = adUnitId;
			AdFailedToLoadEventArgs.Fill(this, "rewarded " + adUnitId, filled => loaded = filled, OnAdLoaded, OnAdFailedToLoad);
		}

		public bool IsLoaded() => loaded;

		public void Show()
		{
			if (!loaded)
				return;
			// Cleared first, so a reload started from a handler stays loaded.
			loaded = false;
			Debug.Log("AdMob stand-in: rewarded " + adUnitId + " shown");
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdStarted?.Invoke(this, EventArgs.Empty);
			OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}
