/*
 * Shows its object only while InappMenu's current state shares a flag with this panel's State. It
 * syncs once in Awake and again on each change event.
 */
using UnityEngine;

public class InappPanel : MonoBehaviour
{
    [SerializeField] InappShopState State;

    void Awake ()
    {
        InappMenu.InappShopStateChanged += OnInappShopStateChanged;
        OnInappShopStateChanged(InappMenu.CurrentState);
    }

	void OnDestroy ()
    {
        InappMenu.InappShopStateChanged -= OnInappShopStateChanged;
    }

    private void OnInappShopStateChanged(InappShopState state)
    {
        // Bitwise test, so a panel whose State combines several values stays visible for any of
        // them.
        bool active = (state & State) != 0;

        if (gameObject.activeSelf != active)
        {
            gameObject.SetActive(active);
        }
    }
}
