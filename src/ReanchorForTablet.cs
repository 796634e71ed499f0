/*
 * On tablets with banner ads enabled, copies the reference transform's anchored position onto the
 * target once, during Awake.
 */
using UnityEngine;

public class ReanchorForTablet: MonoBehaviour
{
    [SerializeField]
    private RectTransform TabletTransform;


    [SerializeField]
    private RectTransform Target;

    [SerializeField]
    private bool DontReanchorOnIOS;

    void Awake()
    {
        if (DeviceInfo.IsTablet && !AlraTec.Ad.Banner.IsAdDisabled())
            Target.anchoredPosition = TabletTransform.anchoredPosition;
   }
}
