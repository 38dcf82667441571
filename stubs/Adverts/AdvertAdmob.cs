// Stand-in for the AdMob ad service wrapper: it shows no ad, it counts the interstitials prepared.
using UnityEngine;

namespace Quantized.Game.Adverts {
	public class AdvertAdmob : MonoBehaviour {

		public int interstitialsPrepared;

		public void PrepareToShowInterstitial(){
			interstitialsPrepared++;
		}
	}
}
