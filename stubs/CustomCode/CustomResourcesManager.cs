// Stand-in for the maker's CustomCode.CustomResourcesManager: the component on the scene's
// "CustomResourcesManager" object that holds the ad SDK's interstitial delay.
using UnityEngine;

namespace CustomCode
{
    public class CustomResourcesManager : MonoBehaviour
    {
        public static CustomResourcesManager Instance { get; private set; }

        /// <summary>Seconds the ad SDK keeps between interstitials.</summary>
        public float alraTecInterstitialDelay;

        private void Awake() => Instance = this;

        /// <summary>Called before the scene reloads; there are no cached resources to release here.</summary>
        public void OnApplicationInactive() => Debug.Log("[CustomResourcesManager] application inactive");
    }
}
