/*
 * Chooses which loading screen to show, using a static flag that lasts across scene loads.
 */
using UnityEngine;

public class LoadingSwitcher : MonoBehaviour
{
    public static bool isFirst = true;
    public GameObject LoadingWithTips;
    public GameObject LoadingFirst;

    void Start()
    {
        // The first Start in a run shows LoadingFirst; every later Start shows LoadingWithTips.
        LoadingWithTips.SetActive(!isFirst);
        LoadingFirst.SetActive(isFirst);
        isFirst = false;
    }
}
