// Stand-in for the Chartboost SDK's CBLocation (named ad placement) and CBImpressionError.
namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        readonly string _name;

        CBLocation(string name)
        {
            _name = name;
        }

        public override string ToString()
        {
            return _name;
        }
    }

    public enum CBImpressionError
    {
        NoAdFound,
    }
}
