// Stand-in for the AdMob plug-in (Google Mobile Ads): an ad request with its extras.
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public Dictionary<string, string> Extras { get; private set; }

		AdRequest(Dictionary<string, string> extras) => Extras = extras;

		public class Builder
		{
			readonly Dictionary<string, string> extras = new Dictionary<string, string>();

			public Builder AddExtra(string key, string value)
			{
				extras[key] = value;
				return this;
			}

			public AdRequest Build() => new AdRequest(new Dictionary<string, string>(extras));
		}
	}
}
