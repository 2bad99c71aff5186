// Stand-in for the ad network's placement names (no ad network here): where the game asks for an interstitial.
public enum InterstitialContext
{
	OOCFLOW
}
