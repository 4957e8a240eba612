/// <summary>
/// Banner sizes that can be chosen in the inspector.
/// </summary>
public enum BannerAdSize
{
    Banner,
    SmartBanner,
    LargeBanner,
    MediumRectangle
}
