// Stand-in for the AdMob plug-in (Google Mobile Ads): why a load failed, and the fill that every ad
// shares: it fills at once while the device's network is reachable.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }

		/// <summary>One load: sets the ad's loaded state, then raises loaded or failed.</summary>
		internal static void Fill(object ad, string what, Action<bool> setLoaded, EventHandler<EventArgs> loaded, EventHandler<AdFailedToLoadEventArgs> failed)
		{
			bool filled = Application.internetReachability != NetworkReachability.NotReachable;
			setLoaded(filled);
			Debug.Log("AdMob stand-in: " + what + (filled ? " loaded" : " failed to load (no network)"));
			if (filled)
				loaded?.Invoke(ad, EventArgs.Empty);
			else
				failed?.Invoke(ad, new AdFailedToLoadEventArgs { Message = "Network Error" });
		}
	}
}
