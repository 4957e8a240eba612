// Stand-in for the AdMob plug-in (Google Mobile Ads): a banner that fills at once when the network
// is reachable and, as on a device, appears when it loads. Show/Hide only toggle its visibility.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		readonly string adUnitId;
		readonly AdSize adSize;
		readonly AdPosition position;
		bool loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
			this.adSize = adSize;
			this.position = position;
		}

		public void LoadAd(AdRequest request)
		{
			AdFailedToLoadEventArgs.Fill(this, "banner " + adUnitId + " (" + adSize.Width + "x" + adSize.Height + ", " + position + ")", filled => loaded = filled, OnAdLoaded, OnAdFailedToLoad);
		}

		public void Show()
		{
			if (loaded)
				Debug.Log("AdMob stand-in: banner " + adUnitId + " shown");
		}

		public void Hide()
		{
			if (loaded)
				Debug.Log("AdMob stand-in: banner " + adUnitId + " hidden");
		}

		public void Destroy() => loaded = false;
	}
}
