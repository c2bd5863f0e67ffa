// Stand-in for Google Mobile Ads: the two types that the ad client interfaces name. No ad is shown here.
namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Empty; the library's AdSize has width, height and preset sizes.
	/// </summary>
	public class AdSize
	{
	}

	public class AdRequest
	{
	}
}
