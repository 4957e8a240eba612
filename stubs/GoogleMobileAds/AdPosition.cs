// Stand-in for the AdMob plug-in (Google Mobile Ads): where a banner sits on screen.
namespace GoogleMobileAds.Api
{
	public enum AdPosition
	{
		Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center
	}
}
