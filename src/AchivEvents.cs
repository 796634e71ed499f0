/*
 * Keeps one shared instance that loads achievement completion flags from PlayerPrefs, one flag per
 * sprite in AllAchiv, so other scripts can check a flag before raising an achievement event.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchivEvents : MonoBehaviour {
    public static AchivEvents Instance;
    public GameObject MainAchivWindow;
    public TweenScale MainEvent;
    public TweenScale OkImage;
    private Image curIgame;
    public Sprite[] AllAchiv;
    public bool [] complateAchiv;
    public Text Discription;
    void Awake()
    {
        Instance = this;
        curIgame = MainEvent.GetComponent<Image>();
    }
    void Start()
    {
        // An achievement counts as complete when its stored progress under achivNumber plus its
        // index is 10 or more. The array exists only after Start, so readers such as StenkaPress
        // must run later.
        complateAchiv = new bool[AllAchiv.Length];
        for (int i = 0; i < AllAchiv.Length; i++)
        {
            if (PlayerPrefs.GetInt("achivNumber" + i) >= 10)
            {
                complateAchiv[i] = true;
            }
            else
            {
                complateAchiv[i] = false;
            }
        }
    }
    void Update()
    {
        
    }
    public void EnableAchivEvent(int achivNumber,int plusProgress)
    {
       

    }
    void DisableWidnow()
    {
        MainEvent.ResetToBeginning();
        OkImage.ResetToBeginning();
        MainEvent.gameObject.SetActive(false);
        MainAchivWindow.SetActive(false);
    }
	
}
