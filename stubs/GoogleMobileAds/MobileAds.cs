// Stand-in for GoogleMobileAds.Api.MobileAds (Google Mobile Ads plugin): there is no ad network to start.
namespace GoogleMobileAds.Api
{
    public class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }
}
