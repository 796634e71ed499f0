/*
 * Runs the random-match search screen. FindGame sets a search time, FixedUpdate fills the bar
 * until that time ends, and meanwhile RandomUser shuffles fake players into the slots and records
 * their indices. When time is up, GameReady switches the button to ready and calls
 * OnReadyButtonClick a second later. That call passes the three recorded entries to
 * FakeMultiplayerController.StartPVP.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class RandomizeFindPlayers : MonoBehaviour {
    public Text[] RandomUserName;
    public Text[] UserLevel;
    public GameObject[] VipImage;
    public Image[] UsersUmages;
    public Slider LoadingSlider;
    public Text CurrentUserOnlineText;
    public Image StartButtleReadyButton;
    public Text StartButtleText;

    public Sprite GameReadySprite;
    public Sprite GrayReadyButton;
    private float loadingTime;
    private float curLoadingTime;
    private int currentUsers;
    private bool startLoad;
    /// <summary>
    /// Holds the index into FakePlayers for each of the three shown slots, as last drawn by
    /// RandomUser.
    /// </summary>
    private int[] enemyBotReady = new int[3];

	// Use this for initialization
	void Start () {
	
    }

	
	void FixedUpdate () {
        if (startLoad)
        {
            if (curLoadingTime < loadingTime)
            {
                curLoadingTime += Time.deltaTime;
                LoadingSlider.value = curLoadingTime / loadingTime;
            }
            else
            {
                GameReady();
            }
        }
	}
    void GameReady()
    {
        StartButtleText.text = Localizator.GetString("ready").ToUpper();
        startLoad = false;
        StartButtleReadyButton.sprite = GameReadySprite;
        // The running RandomUser loop ends by itself when it sees startLoad false after its next
        // draw.
        StopCoroutine(RandomUser());
        Invoke("OnReadyButtonClick", 1);
    }


    public void FindGame()
    {
        if (LoginToServer.GameMode == LoginToServer.GameModes.Offline)
        {
            // An offline search shows 3000 to 7499 users and lasts 3 to 6 whole seconds, since the
            // int upper bounds are excluded.
            currentUsers = Random.Range(3000, 7500);
            loadingTime = Random.Range(3, 7);
            curLoadingTime = 0;
            CurrentUserOnlineText.text = currentUsers.ToString() + ' ' + Localizator.GetString("users online");
            StartButtleText.text =  Localizator.GetString("searching").ToUpper();
            StartButtleReadyButton.sprite = GrayReadyButton;

            startLoad = true;
            StartCoroutine(RandomUser());
        }
        else
        {
            currentUsers = 0;
            // With a zero search time, the next FixedUpdate goes straight to GameReady.
            loadingTime = 0;
            curLoadingTime = 0;
            CurrentUserOnlineText.text = currentUsers.ToString()  + " online users";
            StartButtleText.text =  Localizator.GetString("searching").ToUpper();
            StartButtleReadyButton.sprite = GrayReadyButton;
            startLoad = true;
            StartCoroutine(RandomUser());
        }
    }

    /// <summary>
    /// Every 0.1 s, for at most 1000 draws, each slot gets a random fake player, and the same
    /// player may fill several slots. startLoad is checked after drawing, so every slot is filled
    /// at least once before the loop ends.
    /// </summary>
    IEnumerator RandomUser()
    {
        for (int i = 0; i < 1000;i++)
        {
            yield return new WaitForSeconds(0.1f);
            for (int j = 0; j < RandomUserName.Length; j++)
            {
                int randomPlayer = Random.Range(0, FakeMultiplayerController.Instance.FakePlayers.Count);
                RandomUserName[j].text = FakeMultiplayerController.Instance.FakePlayers[randomPlayer].Name;
                UserLevel[j].text = FakeMultiplayerController.Instance.FakePlayers[randomPlayer].Level.ToString();
                VipImage[j].SetActive(FakeMultiplayerController.Instance.FakePlayers[randomPlayer].Vip);
                UsersUmages[j].sprite = FakeMultiplayerController.Instance.FakePlayers[randomPlayer].Avatar;
                enemyBotReady[j] = randomPlayer;
            }
            if (!startLoad)
            {
                break;
            }
        }
    }
    /// <summary>
    /// Acts only once the search time has passed; the recorded slot indices are resolved against
    /// FakePlayers at click time.
    /// </summary>
    public void OnReadyButtonClick()
    {
        if (curLoadingTime >= loadingTime)
        {
            System.Collections.Generic.List<FakeMultiplayerController.PlayerSettings> players = new System.Collections.Generic.List<FakeMultiplayerController.PlayerSettings>();
            for (int i = 0; i < 3; i++)
            {
                players.Add(FakeMultiplayerController.Instance.FakePlayers[enemyBotReady[i]]);
            }
            FakeMultiplayerController.Instance.StartPVP(players);
        }
        
        
    }
}
