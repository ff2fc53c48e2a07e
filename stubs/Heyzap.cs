// Stand-in for the Heyzap ad SDK (an ad service, not rebuilt here): an ad fetched answers
// "available" on the next frame, and showing one prints that it was shown and tells the listener
// "show", "incentivized_result_complete" for the incentivized ad, then "hide".
using System;
using UnityEngine;

namespace Heyzap {
	public static class HeyzapAds {
		public const int FLAG_NO_OPTIONS = 0;
		public static void start(string publisherId, int options) { }
	}

	class AdUnit {
		private string kind;
		private bool isFetched;
		public Action<string> listener;

		public AdUnit(string kind) { this.kind = kind; }

		void Tell(string state) {
			if (listener != null) {
				listener(state);
			}
		}

		// Never inside the call: AdManager shows its starting ad from the "available" answer.
		public void Fetch() {
			Engine.NextFrame(delegate {
				isFetched = true;
				Tell("available");
			});
		}

		public bool IsAvailable() { return isFetched; }

		public void Show() {
			if (!isFetched) {
				Tell("failed");
				return;
			}
			isFetched = false;
			Debug.Log("ad: " + kind + " shown");
			Tell("show");
			if (kind == "incentivized") {
				Tell("incentivized_result_complete");
			}
			Tell("hide");
		}
	}

	public static class HZInterstitialAd {
		public delegate void AdDisplayListener(string state, string tag);
		static AdUnit unit = new AdUnit("interstitial");

		public static void setDisplayListener(AdDisplayListener listener) { unit.listener = state => listener(state, string.Empty); }
		public static void fetch() { unit.Fetch(); }
		public static bool isAvailable() { return unit.IsAvailable(); }
		public static void show() { unit.Show(); }
	}

	public static class HZIncentivizedAd {
		public delegate void AdDisplayListener(string state, string tag);
		static AdUnit unit = new AdUnit("incentivized");

		public static void setDisplayListener(AdDisplayListener listener) { unit.listener = state => listener(state, string.Empty); }
		public static void fetch() { unit.Fetch(); }
		public static bool isAvailable() { return unit.IsAvailable(); }
		public static void show() { unit.Show(); }
	}
}
