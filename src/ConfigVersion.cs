/*
 * Shows the config version from GCCconfigsHandler in this object's Text component at start.
 */
using UnityEngine.UI;
using UnityEngine;

[RequireComponent(typeof(Text))]
public class ConfigVersion : MonoBehaviour                                                                          //вывод инфы конфига
{
    void Start()
    {
        GetComponent<Text>().text = GCCconfigsHandler.version_congig_save;
    }
}
