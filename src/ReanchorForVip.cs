/*
 * Moves this element's RectTransform under AnchoredPosition at zero offset. This happens when
 * banner ads are already off at Start, or later when a purchase with an ad-removing id completes.
 */
using UnityEngine;

public class ReanchorForVip : MonoBehaviour
{

	private RectTransform itemPosition;

	public RectTransform AnchoredPosition;
	// Use this for initialization
	void Start () {
		UnityIAPShop.purchaseDone += VipActive;

		if (AlraTec.Ad.Banner.IsAdDisabled())
		{
			changeItemPosition();
		}
	}

	private void OnDestroy()
	{
		UnityIAPShop.purchaseDone -= VipActive;
	}

	void changeItemPosition()
	{
		if (itemPosition == null) { itemPosition = GetComponent<RectTransform>(); }
		itemPosition.SetParent(AnchoredPosition.transform);
		itemPosition.anchoredPosition = new Vector2(0f, 0f);		
	}

	void VipActive(PELLATORItemBase item)
	{
		// The gold pack counts only if banner ads are reported disabled when the purchase event
		// fires.
		if (item.id == "no_ads" || item.id == "luxury" || (item.id == "noads_largegoldpack" && AlraTec.Ad.Banner.IsAdDisabled()))
		{
			changeItemPosition();
		}
	}
}
