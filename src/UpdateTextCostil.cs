/*
 * Unity component that looks up its GameObject's Text component once, at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateTextCostil : MonoBehaviour
{
    bool stop;
    private Text thisText;

    void Start()
    {
        // Stays null if this GameObject has no Text component.
        thisText = GetComponent<Text>();
    }

    void UpdateText()
    {
        
    }

    void Update()
    {
        
    }
}
