/*
 * After a three-second delay, loads the loading scene; but while the offer object is active and
 * UnityIAPShop.ShowStartFullOffer is false, it checks once a second until one of those changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MyLoad : MonoBehaviour
{
    [SerializeField] private GameObject offer;
	void Start()
    {
        Invoke("Load", 3f);
    }

    private void Load()
    {
        if (!offer.activeSelf || UnityIAPShop.ShowStartFullOffer)
            SceneManager.LoadScene("loading");
        else
            InvokeRepeating("checkLoad", 1, 1);
    }

    private void checkLoad()
    {
        if (!offer.activeSelf || UnityIAPShop.ShowStartFullOffer) SceneManager.LoadScene("loading");
    }
}
