// Stand-in for the AdMob plug-in's IronSource mediation adapter. The game only imports its
// namespace and calls nothing in it, so the type has no members.
namespace GoogleMobileAds.Api.Mediation.IronSource
{
	public static class IronSource
	{
	}
}
