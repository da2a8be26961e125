// Stand-in for Google Mobile Ads' AdSize and AdPosition (banner size and place).
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        /// <summary>Full screen width, height chosen by the SDK.</summary>
        public static readonly AdSize SmartBanner = new AdSize();

        AdSize()
        {
        }
    }

    public enum AdPosition
    {
        Bottom,
    }
}
