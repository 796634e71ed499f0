/*
 * Copies the player's name, level, XP, VIP flag, avatar and currencies from GlobalStats into the
 * profile UI; Instance lets other scripts call RefreshInfo after values change.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerStats : MonoBehaviour {

	public static PlayerStats Instance;

	public Text PlayerName;
	public Text Level;
	public Text PlayerXp;
	public Slider PlayerXpSlider;
	public GameObject VipBandle;
	public Image PlayerAvatar;
	public Text Gold;
	public Text Silver;

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		RefreshInfo ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void RefreshInfo()
	{
		PlayerName.text = GlobalStats.Instance.PlayerName;
		Level.text = GlobalStats.Instance.Level+string.Empty;
		PlayerXp.text = GlobalStats.Instance.CurXp+"/"+GlobalStats.Instance.MaxXp;
		// Float division gives the fill, so 30 of 120 XP sets the slider to 0.25.
		PlayerXpSlider.value = (float)GlobalStats.Instance.CurXp/(float)GlobalStats.Instance.MaxXp;
		VipBandle.SetActive (GlobalStats.Instance.VipStatus);
		PlayerAvatar.sprite = GlobalStats.Instance.PlayerImage;
		Gold.text = GlobalStats.Instance.Gold+string.Empty;
		Silver.text = GlobalStats.Instance.Silver+string.Empty;

		float forceLength = 0f;
		// The gold label width steps with the digit count: under 10 gives 48.1, 10 to 99 gives
		// 117.7, and 100 or more gives 159.5.
		if (GlobalStats.Instance.Gold < 10)
		{
			forceLength = 48.1f;
		}
		else if (GlobalStats.Instance.Gold >= 10  &&  GlobalStats.Instance.Gold < 100)
		{
			forceLength = 117.7f;
		}
		else
		{
			forceLength = 159.5f;
		}
		Gold.rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, forceLength);
	}
}
