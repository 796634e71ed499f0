/*
 * Runs the emote panel outside the tutorial. The T key or a button toggles the panel open, and it
 * closes itself after five seconds. Each emote click shows one speech bubble and plays a matching
 * sound. The bubble follows the player's selected character or, for enemy emotes, the first bot
 * present, and carries a name line plus the localized message. In tutorial mode the object is
 * destroyed in Awake before Instance is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerEmotions : MonoBehaviour
{

    public static PlayerEmotions Instance;

    public GameObject MassageObject;
    public Animator Anim;

    private GameObject newMessege;

    /// <summary>
    /// These strings are looked up when the component is created, so they use whatever language the
    /// Localizator holds at that moment.
    /// </summary>
    private string greetingsText = Localizator.GetString("hi there, losers");
    private string threatText = Localizator.GetString("give up if you know whats good for you");
    private string ggText = Localizator.GetString("well played");
    private string tyText = Localizator.GetString("thanks a lot");
    private string saysText = Localizator.GetString("nsays");

    private int timeToHide = 5;

    /// <summary>
    /// Starts true so that the first toggle in Start closes a panel left active in the scene.
    /// </summary>
    private bool openedEmotions = true;


    void Awake()
    {
	    if (PlayerPrefsHelper.GetBool("GameTutorial"))
	    {
		    Destroy(gameObject);
	    }
	    else
	    {
		    Instance = this;
		    KeyboardListener.OnT += OnEmotionClick;
	    }
    }

    void OnDestroy()
    {
        KeyboardListener.OnT -= OnEmotionClick;
    }

    void Start () 
    {
		if (Anim.gameObject.activeSelf)
		{
			OnEmotionClick();
		}
    }


    private void Refresh()
    {
        if (openedEmotions)
        {
            Anim.gameObject.SetActive(true);
            Anim.SetTrigger("open");
            
            // The delayed call toggles the panel back to closed. Closing cancels that call, so a
            // manual close is not followed by a stray reopen.
            Invoke("OnEmotionClick", timeToHide);
        }
        else
        {
            Anim.SetTrigger("close");
            
            Anim.gameObject.SetActive(false);
            CancelInvoke("OnEmotionClick");
        }
    }
	
	public void OnEmotionClick()
	{
        openedEmotions = !openedEmotions;
        Refresh();
    }

    public void tyClick(bool player)
    {
        SendEmotionMassege(player,tyText);
        MySoundPlayer.Instance.Play("ty", 6f);
    }
    public void ggClick(bool player)
    {
        SendEmotionMassege(player,ggText);
        MySoundPlayer.Instance.Play("gg", 6f);
    }
    public void ThreatClick(bool player)
    {
        SendEmotionMassege(player,threatText);
        MySoundPlayer.Instance.Play("threat", 6f);
    }
    public void GreetingsClick(bool player)
    {
        SendEmotionMassege(player,greetingsText);
        MySoundPlayer.Instance.Play("hi", 6f);
    }


    private void SendEmotionMassege(bool player, string selectedMassege)
    {
        if (newMessege != null)
        {
            Destroy(newMessege);
        }

        newMessege = Instantiate(MassageObject, Vector3.zero, Quaternion.identity);
        // Places the bubble under the fourth child of the object tagged MainCanvas.
        newMessege.transform.SetParent( GameObject.FindGameObjectWithTag("MainCanvas").transform.GetChild(3).transform);

        if (player)
        {
            newMessege.GetComponent<MessegeFollower>().target = PlayerCharacterSwitcher.Instance.AllCharacters[PlayerCharacterSwitcher.Instance.SelectedCharacter].transform;
        }
        else
        {
            // Only the first three bot slots are checked, and the bubble follows the first
            // non-null one.
            for (int i = 0; i < 3; i++)
            {
                if (BotsCollections.Instance.AllBots[i] != null)
                {
                    newMessege.GetComponent<MessegeFollower>().target = BotsCollections.Instance.AllBots[i];
                    break;
                }
            }
            
        }
        var t = newMessege.GetComponent<Text>();
        var text = newMessege.transform.GetChild(0).GetComponent<Text>();
        
        if (player)
        {
            t.text = GlobalStats.Instance.PlayerName;
            // A player emote also toggles the panel, which closes it after the choice.
            OnEmotionClick();
        }
        else
        {
            t.text = Localizator.GetString("enemy");
        }
        
        text.text = saysText + " " + selectedMassege;

    }
    
    
    
    
    
}
