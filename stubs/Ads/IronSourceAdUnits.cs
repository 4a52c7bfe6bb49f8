// Stand-in for the IronSource SDK's IronSourceAdUnits (library not available here).
public class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
    public const string OFFERWALL = "offerwall";
}
