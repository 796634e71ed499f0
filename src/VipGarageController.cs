/*
 * Swaps the regular garage for a workshop prefab loaded from Resources, at startup when VIP status
 * is set and again on a VIP garage purchase or bonus farm event.
 */
using UnityEngine;

public class VipGarageController : MonoBehaviour
{
    public GameObject OldGarage;
    public Transform VipGarageSpawnSpot;
    private GameObject newGarage;

    void Awake()
    {
        if (GlobalStats.Instance.VipStatus)
            GetVipGarage();
        GlobalStats.VipGaragePurchase += GetVipGarage;
        BonusFarm.BonusFarmActive += GetVipGarage;
    }
    void OnDestroy()
    {
        GlobalStats.VipGaragePurchase -= GetVipGarage;
        BonusFarm.BonusFarmActive -= GetVipGarage;
    }

    public void GetVipGarage()
    {
        // The newGarage check means repeated events spawn at most one instance.
        if (VipGarageSpawnSpot != null && newGarage == null)
        {
            newGarage = Instantiate(Resources.Load("Garage/workshop", typeof(GameObject)) as GameObject,
                VipGarageSpawnSpot.position, VipGarageSpawnSpot.rotation) as GameObject;

            OldGarage.SetActive(false);
        }
    }
}
