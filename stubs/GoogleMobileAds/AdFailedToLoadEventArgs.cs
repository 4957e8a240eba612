// Stand-in for the AdMob plug-in (Google Mobile Ads): why a load failed.
using System;

namespace GoogleMobileAds.Api
{
	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}
}
