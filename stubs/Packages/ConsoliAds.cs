// Stand-in for the ConsoliAds ad SDK: it shows nothing, and no ad network is reached.
public class ConsoliAds
{
    public static ConsoliAds Instance { get; } = new ConsoliAds();

    public void HideBanner()
    {
    }

    public void ShowInterstitial(int sceneIndex)
    {
    }

    public void LogScreen(string screenName)
    {
    }
}
