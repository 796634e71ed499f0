/*
 * Colors the first six achievement icons by their stored progress and switches between the
 * achievement list and one achievement's description. Back returns to the list, or hands off to
 * MenuController when the list is already showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchivMenuControlller : MonoBehaviour {
  
    private float curAchiv;
    private float maxAchiv = 6;
    public Slider AchivSlider;
    public Text CurAchivText;
    public Color32 AchivComplate;
    public Color32 AchivNeeded;
    public Image[] AllChivs;
    public GameObject AchivDiscriptionWindow;
    public GameObject MainAchivWindow;
    public Image AchivDiscriptionImage;
    public Text Discription;
    public Text WindowTitle;
    private int complateCounter;
    public GameObject EnterLigaWindow;
    public Text LigaDiscription;
	// Use this for initialization
	void Start () {
        // The count is fixed at six slots, so AllChivs needs at least six images; the threshold of
        // 10 matches the one AchivEvents uses.
        for (int i = 0; i < 6;i++)
        {
            if (PlayerPrefs.GetInt("achivNumber" + i) >= 10)
            {
                curAchiv++;
                AllChivs[i].color = AchivComplate;
                complateCounter++;
            }
            else
            {
                AllChivs[i].color = AchivNeeded;
            }
        }
        
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}
  public void ShowAchivDiscription(int achiv)
  {
      AchivDiscriptionWindow.SetActive(true);
      MainAchivWindow.SetActive(false);
      WindowTitle.text = "Description";
      // The localization key is the index as text, so achievement 2 reads key "2"; the icon is
      // copied from that achievement's list image.
      Discription.text = Localizator.GetString(achiv.ToString());
      AchivDiscriptionImage.sprite = AllChivs[achiv].sprite;
  }
  public void Back()
  {
      // Whether the description window is open decides if Back stays inside this menu.
      if (AchivDiscriptionWindow.activeSelf)
      {
          AchivDiscriptionWindow.SetActive(false);
          MainAchivWindow.SetActive(true);
          WindowTitle.text = "Achievements";
      }
      else
      {
         MenuController.Instance.OnBackButtonClick();
      }
  }
}
