// Stand-in for GoogleMobileAds.Api.AdRequest (Google Mobile Ads plugin): an ad request carries nothing here.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
