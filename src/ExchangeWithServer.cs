/*
 * When EnterButton is called, this posts a form with an empty Click field to the stats server's
 * Click endpoint. The stored LoginId goes in the userID query, or an empty string if none is
 * saved, and the result is written to the log.
 */
using UnityEngine;

public class ExchangeWithServer : MonoBehaviour
{
    private WWWForm form;
    // Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void EnterButton()
    {
        string serverUrl = "http://stats-server.example:8010/";
        form = new WWWForm();
        form.AddField("Click","");
        WWW w = new WWW(serverUrl + "Click/?userID=" + PlayerPrefsHelper.GetString("LoginId", ""), form);
        if (w.isDone)
        {
            Debug.Log(w.text);
            w.Dispose();
        }
        else
        {
            Debug.Log("no inet");
        }
    }

}
