using UnityEngine;
using UnityEngine.SceneManagement;

public class Water : MonoBehaviour
{
    private GameObject Player;
    private GameObject[] nearObj = new GameObject[5];
    // Start is called before the first frame update
    void Start()
    {
        if (!AchivEvents.Instance.complateAchiv[1])
        {
            AchivEvents.Instance.EnableAchivEvent(1, 1);
        }
        // Random.Range(1, 3) returns 1 or 2.
        MySoundPlayer.Instance.Play("8explosion" + Random.Range(1, 3), 2f);
        if (Random.Range(0, 100) < 35)
        {
            Invoke("CommentExplosion", 0.2f);
        }
        // The search result replaces the initial five-element array, so the loop covers every bot
        // found.
        nearObj = GameObject.FindGameObjectsWithTag("Bot");
        Player = PlayerCharacterSwitcher.Instance.AllCharacters[PlayerCharacterSwitcher.Instance.SelectedCharacter];
        if (Vector3.Distance(Player.transform.position, transform.position) < 5)
        {
            Player.GetComponent<Rigidbody>().AddForce(Player.transform.forward * -10000000);
            Player.GetComponentInChildren<ArmorBeh>().TakeDamage(200, transform.position);
        }
        for (int i = 0; i < nearObj.Length; i++)
        {
            if (nearObj[i] != null)
            {
                if (Vector3.Distance(nearObj[i].transform.position, transform.position) < 5)
                {
                    nearObj[i].GetComponent<Rigidbody>().AddForce(nearObj[i].transform.forward * -10000000);
                    nearObj[i].GetComponentInChildren<ArmorBeh>().TakeDamage(200, transform.position);
                }
                else
                {
                    
                }
            }
            else
            {
                
            }
        }
    }

    void CommentExplosion()
    {
        // The voice line is skipped in the scene named "VideoScene".
        if (SceneManager.GetActiveScene().name != "VideoScene")
        {
            MySoundPlayer.Instance.Play("Amazing", 2f);
        }
    }
    
    // Update is called once per frame
    void Update()
    {

    }
}
