// Stands for the game's ad service (banner, interstitial and rewarded-video ads through the ad
// SDKs). No ads are shown here: ShowBanner does nothing and ShowAds answers at once with
// AdsType.None, as no ad type was shown.
public class AdsControl
{
    private static AdsControl _instance;

    public static AdsControl Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = new AdsControl();
            }
            return _instance;
        }
    }

    public void ShowBanner()
    {
    }

    public void ShowAds(AdsCallback callback)
    {
        if (null != callback)
        {
            callback(AdsType.None);
        }
    }
}
