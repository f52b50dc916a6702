// Stand-in for the IronSource ad network: shows no ad, logs and counts each interstitial shown.
using UnityEngine;

public class IronSource
{
    public static readonly IronSource Agent = new IronSource();
    public int interstitialsShown;

    public void init(string appKey)
    {
        EngineLoop.Log("ad: init " + appKey);
    }

    public void showInterstitial()
    {
        interstitialsShown++;
        EngineLoop.Log("ad: interstitial");
    }
}
