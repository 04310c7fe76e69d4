// Stand-in for the interstitial ad service: there is no ad, the callback runs at once.
using UnityEngine;

public class InterstitialService {
    private static readonly InterstitialService smInstance = new InterstitialService();

    public static InterstitialService Instance {
        get { return smInstance; }
    }

    public void ShowInterstitial(string location, InterstitialCallback callback) {
        Debug.Log("Interstitial " + location + ": no ad");
        callback();
    }
}
