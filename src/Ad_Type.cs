/// <summary>
/// The three kinds of ad the Ad_ components load.
/// </summary>
public enum Ad_Type
{
    Banner,
    Interstitial,
    Rewarded
}
