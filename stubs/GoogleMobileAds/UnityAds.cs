// Stand-in for the AdMob plug-in's Unity Ads mediation adapter: records the GDPR consent it is given.
namespace GoogleMobileAds.Api.Mediation.UnityAds
{
	public static class UnityAds
	{
		public static bool GDPRConsent { get; private set; }

		public static void SetGDPRConsentMetaData(bool consent) => GDPRConsent = consent;
	}
}
