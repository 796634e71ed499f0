/*
 * Sells paint colors for the armor model at a fixed 250 silver. ShowBuyWindow records the chosen
 * index, BuyPaintSet charges for it and saves it under the "color" pref, and SetNewColor marks the
 * equipped swatch and applies the matching material to every collected renderer under SheepArmor.
 * The saved color is applied again at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaintBox : MonoBehaviour {

	public GameObject SheepArmor;
	private Renderer[] CurArmorMaterial;
	public Material[] NewMaterials;
	public Image MainShopImage;
	public Sprite[] AllImage;
	public Text Title;
	public Text Price;


	public GameObject PaintBoxWindow;
	public GameObject AllPaintVariants;
	public GameObject[] Equiped;

	public TweenScale CurMoney;

	private int selectedSet;

	// Use this for initialization
	void Start () {
		// Renderers are collected only once here, so parts added later are not recolored.
		CurArmorMaterial = SheepArmor.GetComponentsInChildren<Renderer> ();
	
		SetNewColor (PlayerPrefsHelper.GetInt ("color", 0));
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ShowBuyWindow(int index)
	{
		PaintBoxWindow.SetActive (true);
		MainShopImage.sprite = AllImage [index];
		AllPaintVariants.SetActive (false);
		selectedSet = index;
		Price.text = 250 + string.Empty;
	}

	public void CloseBuyWindow()
	{
		AllPaintVariants.SetActive (true);
		PaintBoxWindow.SetActive (false);
	}

	public void BuyPaintSet()
	{
		// With less than 250 silver, only the CurMoney tween plays and nothing is saved.
		if (GlobalStats.Instance.Silver < 250) 
		{
			CurMoney.Play ();
		}
		else
		{
			PlayerPrefsHelper.SetInt("color", selectedSet);
			GlobalStats.Instance.GetSilver (-250);
			SetNewColor(selectedSet);
			CloseBuyWindow ();
		}
	}

	/// <summary>
	/// Only the Equiped marker at index is shown, and index also picks the entry from NewMaterials.
	/// </summary>
	void SetNewColor(int index)
	{
		Debug.Log (index);
		for (int i = 0; i < Equiped.Length; i++) 
		{
			if (i != index)
			{
				Equiped[i].SetActive(false);
			}
			else
			{
				Equiped[i].SetActive(true);
			}
		}
        for (int j = 0; j<CurArmorMaterial.Length; j++)
        {
            CurArmorMaterial[j].material = NewMaterials[index];
        }
	}
}
