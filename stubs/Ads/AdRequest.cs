// Stand-in for AdMob's GoogleMobileAds.Api.AdRequest and its Builder (library not available here).
namespace GoogleMobileAds.Api
{
    /// <summary>
    /// No ad server is reached, so the targeting a request is built with is not kept.
    /// </summary>
    public class AdRequest
    {
        AdRequest()
        {
        }

        public class Builder
        {
            public Builder AddKeyword(string keyword)
            {
                return this;
            }

            public Builder SetGender(Gender gender)
            {
                return this;
            }

            public Builder TagForChildDirectedTreatment(bool tag)
            {
                return this;
            }

            public Builder AddExtra(string key, string value)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
