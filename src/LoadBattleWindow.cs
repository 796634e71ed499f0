/*
 * Shows the player and up to three opponents while a bar fills over 2.5 seconds. Once
 * StartLoadTrigger has armed it, it then loads the game2 scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadBattleWindow : MonoBehaviour {
    private float curLoadTime;
    private bool startLoad;
    private float loadTime=2.5f;
    public Image[] EnemysAvatar;
    public Text[] EnemyName;
    public GameObject[] EnemyVipStatus;
    public Image PlayerAvatar;
    public Text PlayerName;
    public GameObject PlayerVipStatus;
    public Slider LoadSlider;
	// Use this for initialization
	void Start () {
        curLoadTime = 0;
	}
	
	/// <summary>
	/// Counts from the start; once 2.5 seconds have passed, the battle triggered by
	/// StartLoadTrigger is loaded once.
	/// </summary>
	void FixedUpdate () {
	    // curLoadTime is reset only in Start, so once it reaches loadTime, an armed trigger loads
	    // on the following tick. Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
	    if (curLoadTime <loadTime)
        {
            curLoadTime = curLoadTime + Time.deltaTime;
            LoadSlider.value = curLoadTime / loadTime;

        }
        else if (startLoad)
        {
            startLoad = false;
            LoadLevel();
        }
	}
    public void LoadLevel()
    {
        CustomLevelLoader.LoadLevel("game2");
    }
    /// <summary>
    /// Each EnemysAvatar slot reads the same index of the passed arrays, so those arrays must be at
    /// least as long. A null avatar hides the slot and skips its name and VIP badge.
    /// </summary>
    public void StartLoadTrigger(Sprite[] enemyAvatar, bool[] enemyVip, string[] enemyName)
    {
        startLoad = true;
        MenuController.Instance.TopBar.SetActive(false);
        for (int i = 0; i < EnemysAvatar.Length; i++)
        {
            if (enemyAvatar[i] == null)
            {
                EnemysAvatar[i].gameObject.SetActive(false);
            }
            else
            {
                EnemysAvatar[i].gameObject.SetActive(true);
                EnemysAvatar[i].sprite = enemyAvatar[i];
                EnemyName[i].text = enemyName[i];
                EnemyVipStatus[i].SetActive(enemyVip[i]);
            }
            
        }
            PlayerAvatar.sprite = GlobalStats.Instance.PlayerImage;
            PlayerName.text = GlobalStats.Instance.PlayerName;
            PlayerVipStatus.SetActive(GlobalStats.Instance.VipStatus);
        
    }
}
