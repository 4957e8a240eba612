// Stand-in for the AdMob plug-in's AppLovin mediation adapter: records the consent it is given.
namespace GoogleMobileAds.Api.Mediation.AppLovin
{
	public static class AppLovin
	{
		public static bool HasUserConsent { get; private set; }
		public static bool Initialized { get; private set; }

		public static void SetHasUserConsent(bool hasUserConsent) => HasUserConsent = hasUserConsent;
		public static void Initialize() => Initialized = true;
	}
}
