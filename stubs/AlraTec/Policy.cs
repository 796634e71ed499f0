// Stand-in for the AlraTec privacy-policy module (AlraTec.Policy): ready from the start; showing the
// policy screen counts as the player accepting it.
using System;
using UnityEngine;

namespace AlraTec
{
    public static class Policy
    {
        private const string PrivacyUrl = "https://policy.example/privacy";

        public static event Action Ready;
        public static event Action<string> Accepted;
        public static event Action<string> Error;

        public static bool IsReady() => true;

        public static string GetPrivacyUrl() => PrivacyUrl;

        public static void ShowPolicyContent()
        {
            Debug.Log("[Policy] policy shown and accepted");
            Accepted?.Invoke("policy");
        }

        public static void ShowRegisterPolicyContent()
        {
            Debug.Log("[Policy] register policy shown and accepted");
            Accepted?.Invoke("register");
        }

        /// <summary>The native side's "policy ready" message.</summary>
        public static void OnReadyEvent() => Ready?.Invoke();

        /// <summary>The native side's "policy accepted" message.</summary>
        public static void OnAcceptedEvent() => Accepted?.Invoke("policy");
    }
}
