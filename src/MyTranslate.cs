using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writes the localized text for StringName into the Text on the same object.
/// </summary>
public class MyTranslate : MonoBehaviour {
    public string StringName;
    private Text text;
    public bool needupdateHuyaching;
	// Use this for initialization
	void Start ()
	{
	    text = GetComponent<Text>();
        text.text = Localizator.GetString(StringName);
	}
	
	// Update is called once per frame
	void Update () {
	    text.text = Localizator.GetString(StringName);
	}
}
