// Stand-in for AdMob's GoogleMobileAds.Api.AdRequest and its Builder (library not available here).
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The targeting a banner request carries; no ad server reads it here.
    /// </summary>
    public class AdRequest
    {
        List<string> _keywords;
        Gender _gender;
        bool _childDirected;
        Dictionary<string, string> _extras;

        AdRequest(Builder builder)
        {
            _keywords = new List<string>(builder.Keywords);
            _gender = builder.Gender;
            _childDirected = builder.ChildDirected;
            _extras = new Dictionary<string, string>(builder.Extras);
        }

        public class Builder
        {
            internal List<string> Keywords = new List<string>();
            internal Gender Gender = Gender.Unknown;
            internal bool ChildDirected;
            internal Dictionary<string, string> Extras = new Dictionary<string, string>();

            public Builder AddKeyword(string keyword)
            {
                Keywords.Add(keyword);
                return this;
            }

            public Builder SetGender(Gender gender)
            {
                Gender = gender;
                return this;
            }

            public Builder TagForChildDirectedTreatment(bool tag)
            {
                ChildDirected = tag;
                return this;
            }

            public Builder AddExtra(string key, string value)
            {
                Extras[key] = value;
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(this);
            }
        }
    }
}
