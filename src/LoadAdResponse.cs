/// <summary>
/// What a LoadAd call did: not used, blocked by NoAds, already loading, already loaded, or a new
/// load started.
/// </summary>
public enum LoadAdResponse
{
    NoUse,
    NoAds,
    Loading,
    Loaded,
    Started
}
