// Stands in for Google Mobile Ads' custom native template ad: a plain class that the ad event
// arguments carry.
namespace GoogleMobileAds.Api
{
    public class CustomNativeTemplateAd
    {
    }
}
