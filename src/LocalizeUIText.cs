/*
 * Replaces a Text's key with its localized string once the Localizator is ready, and keeps the
 * Text hidden until then. The component removes itself afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeUIText : MonoBehaviour
{
	
	
	private Text text;

	void Awake()
	{
		if(!text)
		{
			text = GetComponent<Text>();
			 text.enabled = false;
		}
		
		if(!text)
		{
			Destroy(this);
		}
	}

	void Start()
	{
		if(Localizator.isInited)
		{
			MakeLocalized();
		}
	}

	public void ForceUpdate()
	{
		MakeLocalized();
	}

	void Update ()
	{
		if(text)
		{
			MakeLocalized();
		}
	}

	void MakeLocalized()
	{
		if(Application.isPlaying)
		{
			if(Localizator.isInited)
			{
				if(!text)
				{
					text = GetComponent<Text>();
				}
				
				text.text = Localizator.Localize(text.text);
				text.enabled = true;
				// Removing the component stops Update from localizing the already translated text
				// a second time.
				Destroy(this);
			}
			else if(Application.isEditor)
			{
				// In the editor the localizer is forced to load instead of waiting.
				if(!text)
				{
					text = GetComponent<Text>();
				}

				Localizator.ForceInit();
				
				text.text = Localizator.Localize(text.text);
				text.enabled = true;
				
				Destroy(this);
			}
		}

	}
}
