// Stand-in for the AdMob plug-in (Google Mobile Ads): a banner size in dp (width -1 = full width).
namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public int Width { get; private set; }
		public int Height { get; private set; }

		public AdSize(int width, int height)
		{
			Width = width;
			Height = height;
		}
	}
}
