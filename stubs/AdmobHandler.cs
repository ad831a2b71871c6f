// Stand-in for the AdMob ad service: shows no ads and uses no network, it only counts what the game
// asks of it.
public class AdmobHandler {

	public static AdmobHandler admob = new AdmobHandler();

	public int interstitialsRequested;
	public int interstitialsShown;
	public int bannersShown;

	public void RequestInterstitial() { interstitialsRequested++; }

	public void ShowInterstitial() { interstitialsShown++; }

	public void ShowBanner() { bannersShown++; }
}
