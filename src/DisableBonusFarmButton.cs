/*
 * Hides its own object at start for VIP users, or after any completed purchase.
 */
using UnityEngine;

public class DisableBonusFarmButton : MonoBehaviour
{
	private void Awake()
	{
		UnityIAPShop.purchaseDone += DisableButton;
	}

	private void OnDestroy()
	{
		UnityIAPShop.purchaseDone -= DisableButton;
	}

	private void Start()
	{
		if (GlobalStats.Instance.VipStatus)
		{
			base.gameObject.SetActive(false);
		}
	}

	private void DisableButton(PELLATORItemBase item)
	{
		base.gameObject.SetActive(false);
	}
}
