// Stand-in for the Google Mobile Ads (AdMob) SDK: no ad is fetched or drawn. Each ad logs what it was
// asked for and changes its state; an interstitial raises its events as a user who closes it at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition
	{
		Top,
		Bottom
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize("BANNER 320x50");
		public static readonly AdSize MediumRectangle = new AdSize("IAB_MRECT 300x250");
		public static readonly AdSize IABBanner = new AdSize("IAB_BANNER 468x60");
		public static readonly AdSize Leaderboard = new AdSize("IAB_LEADERBOARD 728x90");
		public static readonly AdSize SmartBanner = new AdSize("SMART_BANNER full width x auto height");

		readonly string description;

		AdSize(string description)
		{
			this.description = description;
		}

		public override string ToString()
		{
			return description;
		}
	}

	public class AdRequest
	{
		public const string TestDeviceSimulator = "SIMULATOR";

		readonly List<string> testDevices;

		AdRequest(List<string> testDevices)
		{
			this.testDevices = testDevices;
		}

		public override string ToString()
		{
			return testDevices.Count == 0 ? "none" : string.Join(", ", testDevices);
		}

		public class Builder
		{
			readonly List<string> testDevices = new List<string>();

			public Builder AddTestDevice(string deviceId)
			{
				testDevices.Add(deviceId);
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest(new List<string>(testDevices));
			}
		}
	}

	public class BannerView
	{
		readonly string adUnitId;
		readonly AdSize adSize;
		readonly AdPosition position;
		string state = "made";

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
			this.adSize = adSize;
			this.position = position;
		}

		public void LoadAd(AdRequest request)
		{
			Debug.Log("Banner " + adUnitId + " loaded: " + adSize + " at " + position + ", test devices: " + request);
			Show();
		}

		public void Show()
		{
			SetState("shown");
		}

		public void Hide()
		{
			SetState("hidden");
		}

		public void Destroy()
		{
			SetState("destroyed");
		}

		void SetState(string next)
		{
			if (state != "destroyed")
				state = next;
			Debug.Log("Banner " + adUnitId + " " + state);
		}
	}

	public class InterstitialAd
	{
		readonly string adUnitId;

		public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			Debug.Log("Interstitial " + adUnitId + " loaded, test devices: " + request);
			// AdLoaded is raised inside LoadAd, before it returns; the SDK raises it later, once
			// an ad has been fetched.
			AdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public void Show()
		{
			Debug.Log("Interstitial " + adUnitId + " shown");
			AdOpened?.Invoke(this, EventArgs.Empty);
			Debug.Log("Interstitial " + adUnitId + " closed");
			AdClosing?.Invoke(this, EventArgs.Empty);
			AdClosed?.Invoke(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			Debug.Log("Interstitial " + adUnitId + " destroyed");
		}
	}
}
