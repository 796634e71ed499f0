/*
 * Keeps the privacy button hidden until a privacy URL exists: it shows at once if the URL is there
 * at start, otherwise when the policy Ready event fires. A click opens that URL.
 */
using UnityEngine;

namespace RF_Policy
{
    public class PolicyButton : MonoBehaviour
    {
        void Start ()
        {
            if (!string.IsNullOrEmpty(AlraTec.Policy.GetPrivacyUrl()))
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
                AlraTec.Policy.Ready += YourPolicyReadyHandler;
            }
        }

        void OnDestroy ()
        {
            AlraTec.Policy.Ready -= YourPolicyReadyHandler;
        }

        private void YourPolicyReadyHandler()
        {
            gameObject.SetActive(true);
        }

        public void OnPolicyButtonClick()
        {
            Application.OpenURL(AlraTec.Policy.GetPrivacyUrl());
        }
    }
}
