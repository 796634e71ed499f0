/*
 * Opens the privacy policy URL when the attached Button is clicked, or shows the noWiFi object if
 * no URL was obtained at Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PrivacyPolicy
{
    [RequireComponent(typeof(Button))]
    public class OpenUrlPolicyButton : MonoBehaviour
    {
        private string policyUrl;
        [SerializeField] private GameObject noWiFi;
        void Start()
        {
            // The URL is read only once, so one that becomes available later is not picked up.
            policyUrl = AlraTec.Policy.GetPrivacyUrl();
            GetComponent<Button>().onClick.AddListener(OpenPolicyUrl);
        }

        private void OpenPolicyUrl()
        {
            if (string.IsNullOrEmpty(policyUrl))
            {
                noWiFi.SetActive(true);
            }
            else
            {
                Application.OpenURL(policyUrl);
            }

        }
    }
}
