////////////////////////////////////////////////

public enum AdsType
{
    /// <summary>
    /// Members take the values 0 to 4, with None as the default; the same names and order recur in
    /// GDTType and AdmobType.
    /// </summary>
    None,
    Banner,
    Interstitial,
    RewardedVideo,
    NativeBanner
};

/// <summary>
/// Matches any method that takes an AdsType and returns nothing.
/// </summary>
public delegate void AdsCallback(AdsType type);

////////////////////////////////////////////////

public enum GDTType
{
    None,
    Banner,
    Interstitial,
    RewardedVideo,
    NativeBanner
};

public delegate void GDTCallback(GDTType type);

////////////////////////////////////////////////

public enum AdmobType
{
    None,
    Banner,
    Interstitial,
    RewardedVideo,
    NativeBanner
}

public delegate void AdmobCallback(AdmobType type);
