using UnityEngine;

/// <summary>
/// Button handlers that forward to AlraTec.Policy to show the policy screens.
/// </summary>
public class Policy : MonoBehaviour
{
    public void ShowPolicyContent()
    {
        AlraTec.Policy.ShowPolicyContent();
    }

    public void ShowPolicyRegister()
    {
        AlraTec.Policy.ShowRegisterPolicyContent();
    }
}
