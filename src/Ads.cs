using UnityEngine;

/// <summary>
/// Interstitial pacing: none in the first firstSeconds of play, then at most one every everySeconds.
/// </summary>
public class Ads
{
    private float firstSeconds;
    private float everySeconds;
    private float lastShown;
    private bool shown;

    public Ads(float firstSeconds, float everySeconds)
    {
        this.firstSeconds = firstSeconds;
        this.everySeconds = everySeconds;
    }

    public void ShowIntersitial()
    {
        if (Time.time < firstSeconds || (shown && Time.time - lastShown < everySeconds))
        {
            return;
        }
        IronSource.Agent.showInterstitial();
        lastShown = Time.time;
        shown = true;
    }
}
