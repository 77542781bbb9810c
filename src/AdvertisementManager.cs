/*
 * Shows or hides one top banner ad held in a static field. Start reuses the banner if it exists;
 * otherwise it creates and loads one. HandleAdLoaded then shows or hides the banner according to
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using System;

public class AdvertisementManager : MonoBehaviour {

	public bool enabled;
	/// <summary>
	/// Static, so every instance shares one banner; once it is set, later Start calls only show or
	/// hide it.
	/// </summary>
	public static BannerView bannerView;
	private string adUnitId = "ca-app-pub-0000000000000000/0000000000";
	// Use this for initialization
	void Start () {
		if (enabled) {
				if (bannerView != null) {
						bannerView.Show ();
				} else {
						bannerView = new BannerView (adUnitId, AdSize.Banner, AdPosition.Top);
						bannerView.AdLoaded += HandleAdLoaded;

						bannerView.LoadAd (createAdRequest ());
				}
		} else {
			if (bannerView != null) {
						bannerView.Hide();
				} else {
						// Even when disabled, the banner is created and loaded; HandleAdLoaded
						// hides it once the ad arrives.
						bannerView = new BannerView (adUnitId, AdSize.Banner, AdPosition.Top);
						bannerView.AdLoaded += HandleAdLoaded;
						
						bannerView.LoadAd (createAdRequest ());
				}
		}

	}
	private AdRequest createAdRequest()
	{
		return new AdRequest.Builder()
			.AddKeyword("game")
				.SetGender(Gender.Male)
				.Build();
	}
	
	public void HandleAdLoaded(object sender, EventArgs args)
	{
		if (enabled) {
						bannerView.Show ();
				} else {
					bannerView.Hide();
				}
	}
}
