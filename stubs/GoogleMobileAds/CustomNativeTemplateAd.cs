// Stand-in for GoogleMobileAds.Api.CustomNativeTemplateAd (Google Mobile Ads plugin): named by src's CustomNativeEventArgs; no native ad is ever served.
namespace GoogleMobileAds.Api
{
    public class CustomNativeTemplateAd
    {
    }
}
