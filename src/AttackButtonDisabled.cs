using UnityEngine;

/// <summary>
/// Hides the attack buttons at Start; either reference may be left unassigned.
/// </summary>
public class AttackButtonDisabled : MonoBehaviour
{
    public GameObject AttackButton;
    public GameObject UltimateButton;
    // Start is called before the first frame update
    void Start()
    {
        if (AttackButton != null)
        {
            AttackButton.SetActive(false);
        }
        if (UltimateButton != null)
        {
            UltimateButton.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
