/*
 * Makes a button hand its serialized panel to SideMenuController.SetNextWindow when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class SideMenuButton : MonoBehaviour 
{
    [SerializeField]
    GameObject m_Panel;

    void Awake()
    {
        this.GetComponent<Button>().onClick.AddListener(
            () =>
            {
                SideMenuController.Instance.SetNextWindow(m_Panel);
            }
            );
    }
}
