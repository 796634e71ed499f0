/*
 * Keeps one persistent instance, only in the macOS standalone player; on other platforms, or when
 * an instance already exists, Awake destroys the game object.
 */
using UnityEngine;

public class OSXHandler : MonoBehaviour {
		
		public static OSXHandler Instance;
	
		GUIStyle style;
		string text = "OS X Build";
		Rect rect = new Rect(0, 0, 100, 100);
		Color color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		
		void Awake()
		{
	        if (Application.platform != RuntimePlatform.OSXPlayer) {
            Destroy(gameObject);
        } else if (Instance == null) {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            transform.parent = null;
						style = new GUIStyle();
					  style.normal.textColor = color;
        } else {
            Destroy(gameObject);
        }
		}
}
