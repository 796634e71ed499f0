/*
 * Shows the tutorial instruction heading and changes its text as tutorial events arrive. Without
 * the "GameTutorial" preference, Awake destroys the heading's GameObject. Otherwise Awake caches
 * components, creates delay objects that are reused, and subscribes to five static events. Start
 * shows heading 0. Road-up, bot killed, first box and first balloon show headings 1 to 4 through
 * SwitchManualHead, which sets the localized text, snaps the transform back to StartPosition and
 * StartScale, waits half a second and then plays the tweens. A manual text change makes the text
 * blink three times.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;

public class ManualHead : MonoBehaviour {

    UTweenScale tweenScale;
    UTweenPosition tweenPosition;

    /// <summary>
    /// These are the keys passed to Localizator.GetString, indexed 0 to 4 by SwitchManualHead. The
    /// array needs at least five entries or the coroutine throws IndexOutOfRangeException.
    /// </summary>
    public string[] ManualHeadText;

    Text headText;

    [SerializeField]
    Vector3 StartPosition;
    [SerializeField]
    Vector3 StartScale;

    WaitForSeconds delay;

    RectTransform m_transform;

    WaitForSeconds textDelay;

	void Awake () {
        if (PlayerPrefsHelper.GetBool("GameTutorial"))
        {
            m_transform = GetComponent<RectTransform>();
            // These are created once and yielded repeatedly by the coroutines, rather than built
            // anew for each wait.
            textDelay = new WaitForSeconds(0.1f);
            delay = new WaitForSeconds(.5f);
            tweenScale = GetComponent<UTweenScale>();
            tweenPosition = GetComponent<UTweenPosition>();
            headText = GetComponent<Text>();

            tutorColliderBot.playerRoadUp += onPlayerRoadUp;
            TutorBotHP.tutorBotKilled += OnTutorBotKilled;
            TutorLight.firstBoxSmashed += OnFirstBoxSmashed;
            TutorLight.firstBalloonSmashed += OnFirstBalloonSmashed;
            GameMenuControl.manualTextChanged += onManualTextChanged;
        }
        else
        {
            Destroy(gameObject);
        }
	}
    
    void OnDestroy()
    {
        tutorColliderBot.playerRoadUp -= onPlayerRoadUp;
        TutorBotHP.tutorBotKilled -= OnTutorBotKilled;
        TutorLight.firstBoxSmashed -= OnFirstBoxSmashed;
        TutorLight.firstBalloonSmashed -= OnFirstBalloonSmashed;
        GameMenuControl.manualTextChanged -= onManualTextChanged;
    }

    void onPlayerRoadUp()
    {
        // Unity's bool conversion on this is false for a destroyed component that a static event
        // can still reach, so no coroutine is started on it.
        if(this)
            StartCoroutine(SwitchManualHead(1));
    }

    void OnTutorBotKilled()
    {
        if(this)
            StartCoroutine(SwitchManualHead(2));
    }

    void OnFirstBoxSmashed()
    {
        if(this)
            StartCoroutine(SwitchManualHead(3));
    }

    void OnFirstBalloonSmashed()
    {
        if(this)
            StartCoroutine(SwitchManualHead(4));
    }

    void onManualTextChanged()
    {
        if(this)
            StartCoroutine(headTextBlinking());
    }

    private IEnumerator headTextBlinking()
    {
        // Each pass hides the text and then shows it, with 0.1 s between steps. Three passes take
        // about 0.6 s and leave the text visible.
        for (int i = 0; i < 3; i++)
        {
            yield return textDelay;
            if(headText)
                headText.enabled = false;

            yield return textDelay;
            if(headText)
                headText.enabled = true;
        }
    }

    void Start()
    {
        StartCoroutine( SwitchManualHead(0) );
    }

    IEnumerator SwitchManualHead(int idx)
    {
        // The text changes at once, before the delay, so the new heading appears in its start
        // pose.
        if (headText) 
            headText.text = Localizator.GetString(ManualHeadText[idx]);
     
        if(m_transform)
        {
            // Resetting the pose every time lets each switch replay the tweens from the same
            // start, wherever the last tween left the heading.
            m_transform.localPosition = StartPosition;
            m_transform.localScale = StartScale;
           
        }
        
        // The tweens start only after this 0.5 s wait.
        yield return delay;

        if(tweenScale)
            tweenScale.PlayAll();
        if(tweenPosition)
            tweenPosition.PlayAll();
    }
}
