/*
 * Shows a tip naming the talk key and fades it out five seconds after start, or hides it at once
 * if the Escape or T event fires first; its handlers are removed on close and again on destroy.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FadeTip : MonoBehaviour {
	
	private Text TipText;

	void Awake () {
		TipText = GetComponent<Text>();
		TipText.text = string.Format(Localizator.GetString("rf2_emojimenu"), KeyboardSettings.GetKey(KeyType.TalkButton).ToString());
		KeyboardListener.OnEscape += CloseText;
		KeyboardListener.OnT += CloseText;
	}
	
	void OnDestroy() {
		KeyboardListener.OnEscape -= CloseText;
		KeyboardListener.OnT -= CloseText;
	}

	private IEnumerator Start () {
		yield return new WaitForSeconds(5f);
		TipText.CrossFadeAlpha(0, 0.35f, true);
	}

	private void CloseText() {
		TipText.enabled = false;
		KeyboardListener.OnEscape -= CloseText;
		KeyboardListener.OnT -= CloseText;
	} 
}
