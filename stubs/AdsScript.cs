// Stand-in for the ad service: there is none here, so no ad is ever ready and none is shown.
using UnityEngine;

public class AdsScript
{
	public static AdsScript AdsScriptIns = new AdsScript ();

	public bool _ADUnityReady ()
	{
		return false;
	}

	public void _ADUnityShow ()
	{
		Debug.Log ("Ads: no ad service here, no video ad shown");
	}

	public void _ADInterstitialShow ()
	{
		Debug.Log ("Ads: no ad service here, no interstitial shown");
	}
}
