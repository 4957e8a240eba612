// Stand-in for the AdMob plug-in (Google Mobile Ads): the reward a rewarded video grants.
using System;

namespace GoogleMobileAds.Api
{
	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}
}
