// Stand-in for Google Mobile Ads' AdRequest and AdRequest.Builder: keeps the request's settings.
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        /// <summary>
        /// These settings are kept but sent nowhere in this stub, unlike the SDK, which passes them
        /// with each ad load.
        /// </summary>
        readonly bool _childDirected;
        readonly Dictionary<string, string> _extras;

        AdRequest(Builder builder)
        {
            _childDirected = builder.childDirected;
            _extras = new Dictionary<string, string>(builder.extras);
        }

        public class Builder
        {
            internal bool childDirected;
            internal readonly Dictionary<string, string> extras = new Dictionary<string, string>();

            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment)
            {
                childDirected = tagForChildDirectedTreatment;
                return this;
            }

            public Builder AddExtra(string key, string value)
            {
                extras[key] = value;
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(this);
            }
        }
    }
}
