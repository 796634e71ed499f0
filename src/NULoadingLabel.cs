/*
 * Animates trailing dots on a Text, adding one every Interval seconds up to MaxDots and then
 * starting over with none.
 */
using UnityEngine;
using UnityEngine.UI;

public class NULoadingLabel : MonoBehaviour
{
    private Text text;
    private int dots = 0;
    private string original_value;

    public float MaxDots = 3;
    public float Interval = 0.33f;
    private float timer = 0;

	void Start ()
	{
	    text = GetComponent<Text>();
	    timer = Interval;

	}

    void Update()
    {
        if (text.enabled)
        {
            if (timer > Interval)
            {
                timer = 0;

                // The base text is captured at the start of each cycle, so a label changed in
                // between is picked up at that point.
                if (dots == 0)
                {
                    original_value = text.text;
                }

                // With MaxDots set to 3, the text cycles through one, two and three dots and then
                // shows the bare text.
                if (dots == MaxDots)
                {
                    dots = 0;
                    text.text = original_value;
                }
                else
                {
                    dots++;
                }
                
                text.text = original_value;

                for (int i = 0; i < dots; i++)
                {
  
                    text.text += ".";
                }
               
            }
            else
            {
                timer += Time.deltaTime;
            }
        }
    }
}
