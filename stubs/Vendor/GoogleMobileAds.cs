// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): ads load at once; showing one logs it, rewards and closes.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
    }

    public class LoadAdError
    {
        private readonly string message;

        internal LoadAdError(string message)
        {
            this.message = message;
        }

        public string GetMessage()
        {
            return message;
        }
    }

    /// <summary>The game only hears that a reward was earned; it reads nothing of it.</summary>
    public class Reward
    {
    }

    /// <summary>Shared by both formats: an ad shows once; a shown or destroyed ad can't be shown again.</summary>
    public abstract class FullScreenAd
    {
        private bool used;

        public event Action OnAdFullScreenContentClosed;

        public bool CanShowAd()
        {
            return !used;
        }

        public void Destroy()
        {
            used = true;
        }

        internal static LoadAdError Check(string adUnitId, AdRequest request)
        {
            if (string.IsNullOrEmpty(adUnitId) || request == null)
            {
                return new LoadAdError("Invalid request: ad unit id and request are required");
            }
            return null;
        }

        /// <summary>The game shows an ad only while CanShowAd says it may.</summary>
        protected void Play(string format)
        {
            used = true;
            EngineLoop.Log("[ads] " + format + " shown");
        }

        protected void Close()
        {
            if (OnAdFullScreenContentClosed != null)
            {
                OnAdFullScreenContentClosed();
            }
        }
    }

    public class InterstitialAd : FullScreenAd
    {
        public static void Load(string adUnitId, AdRequest request, Action<InterstitialAd, LoadAdError> callback)
        {
            LoadAdError error = Check(adUnitId, request);
            callback(error == null ? new InterstitialAd() : null, error);
        }

        public void Show()
        {
            Play("interstitial");
            Close();
        }
    }

    public class RewardedAd : FullScreenAd
    {
        public static void Load(string adUnitId, AdRequest request, Action<RewardedAd, LoadAdError> callback)
        {
            LoadAdError error = Check(adUnitId, request);
            callback(error == null ? new RewardedAd() : null, error);
        }

        public void Show(Action<Reward> userRewardEarnedCallback)
        {
            Play("rewarded");
            if (userRewardEarnedCallback != null)
            {
                userRewardEarnedCallback(new Reward());
            }
            Close();
        }
    }
}
