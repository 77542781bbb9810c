// Replacement of the Google Mobile Ads plug-in (GoogleMobileAds.Api): an ad-service stand-in with no network. A banner
// "loads" on the next frame and can be shown or hidden; nothing is drawn or fetched.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api {
	public enum AdSize { Banner }
	public enum AdPosition { Top }
	public enum Gender { Unknown, Male, Female }

	public class AdRequest {
		public class Builder {
			readonly List<string> keywords = new List<string>();
			public Builder AddKeyword (string keyword) { keywords.Add(keyword); return this; }
			public Builder SetGender (Gender gender) { return this; }
			public AdRequest Build () { return new AdRequest(); }
		}
	}

	public class BannerView {
		public event EventHandler<EventArgs> AdLoaded;
		public bool IsShown { get; private set; }

		public BannerView (string adUnitId, AdSize adSize, AdPosition position) { }

		public void LoadAd (AdRequest request) {
			GameObject loader = new GameObject("BannerView loader");
			UnityEngine.Object.DontDestroyOnLoad(loader);
			Loader load = loader.AddComponent<Loader>();
			load.banner = this;
			load.frame = Time.frameCount;
		}
		public void Show () { IsShown = true; }
		public void Hide () { IsShown = false; }

		class Loader : MonoBehaviour {
			public BannerView banner;
			public int frame;
			void Update () {
				if (Time.frameCount <= frame) return;
				if (banner.AdLoaded != null) banner.AdLoaded(banner, EventArgs.Empty);
				Destroy(gameObject);
			}
		}
	}
}
