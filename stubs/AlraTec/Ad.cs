// Stand-in for the AlraTec ads SDK (AlraTec.Ad): banner, interstitial, rewarded video and the
// "disable ads" cross. Ads show and close at once; while the device is online a rewarded video is
// ready and finishes, and an interstitial is ready until ads are disabled.
using System;
using UnityEngine;

namespace AlraTec
{
    public static class Ad
    {
        /// <summary>Raised when the player taps the cross that offers to disable ads.</summary>
        public static event Action CrossClicked;

        // The cross is not drawn here (no banner is), so enabling or unlocking it changes nothing.
        public static void EnableCross(bool enable) { }

        public static void UnlockCross() { }

        internal static void RaiseCrossClicked() => CrossClicked?.Invoke();

        public static class Banner
        {
            public static event Action Click;

            public static bool IsAdDisabled() => PlayerPrefs.GetInt("AlraTec.AdDisabled", 0) != 0;

            /// <summary>Turns ads off for good, remembered across runs (the game calls it after a purchase it granted).</summary>
            public static void DisableAd()
            {
                PlayerPrefs.SetInt("AlraTec.AdDisabled", 1);
                Debug.Log("[Ad] ads disabled");
            }

            // No banner is drawn here.
            public static void SetBannerVisible(bool visible) { }
        }

        public static class Interstitial
        {
            private static float? s_LastShown;

            public static event Action Impression;

            public static bool IsReady() => Application.internetReachability != NetworkReachability.NotReachable && !Banner.IsAdDisabled();

            public static void ShowInterstitial() => Show();

            /// <summary>Shows and closes at once when ready: raises Impression and records the time.</summary>
            public static void Show()
            {
                if (!IsReady()) return;
                s_LastShown = Time.realtimeSinceStartup;
                Debug.Log("[Ad] interstitial shown");
                Impression?.Invoke();
            }

            /// <summary>Seconds since the last interstitial (since start if none was shown).</summary>
            public static float TimeAfterInterstitial() => Time.realtimeSinceStartup - (s_LastShown ?? 0f);
        }

        public static class RewardedVideo
        {
            private const int RewardAmount = 1;

            public static event Action Ready;
            public static event Action Closed;
            public static event Action Impression;
            public static event Action<int> Success;

            public static bool IsReady() => Application.internetReachability != NetworkReachability.NotReachable;

            /// <summary>Plays the video to the end: Impression, Success(amount), Closed; the next one is ready at once.</summary>
            public static void Show()
            {
                Debug.Log("[Ad] rewarded video shown");
                Impression?.Invoke();
                Success?.Invoke(RewardAmount);
                Closed?.Invoke();
                Ready?.Invoke();
            }
        }
    }
}
