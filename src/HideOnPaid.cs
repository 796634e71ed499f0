/*
 * Deactivates its own object at Awake when the shop disables in-app purchases.
 */
using UnityEngine;

public class HideOnPaid : MonoBehaviour
{
	void Awake()
	{
		if (UnityIAPShop.Instance.disableInAppPurchase)
		{
			gameObject.SetActive(false);
		}
	}
}
