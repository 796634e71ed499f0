/*
 * Draws a centered "DISABLE AD?" dialog with immediate-mode GUI while the static showCrossDialog
 * flag is set, so DrawDialog must run inside a GUI pass each frame; its buttons reset the shared
 * static flags.
 */
using UnityEngine;

namespace AlraTec.UI
{
	class CrossGUI
	{
		public static bool drawMockCross = false;
		public static bool showCrossDialog = false;
		
		void OnEnable() { }
		
		public void DrawDialog()
		{
			if (showCrossDialog)
			{
                Ad.UnlockCross();
				bool mockCrossAtWidth = false;
				
				if (Camera.current != null)
				{
					mockCrossAtWidth = Camera.current.aspect == 1.5f;
				}
				
				// Integer division runs before the float conversion; at exactly 1.5 aspect,
				// 1080x720 gives a 360x240 box, otherwise 1920x1080 gives 360 wide by 640 tall.
				float mockWidth = mockCrossAtWidth ? Screen.width / 3 : Screen.height / 3;
				float mockHeight = mockCrossAtWidth ? Screen.height / 3 : Screen.width / 3;
				
				float mockPositionX = Screen.width / 2 - mockWidth / 2;
				float mockPositionY = Screen.height / 2 - mockHeight / 2;
				
				Rect mockRect = new Rect(mockPositionX, mockPositionY, mockWidth, mockHeight);
				
				GUI.Box(mockRect, "DISABLE AD?");
				
				if (GUI.Button(new Rect(mockPositionX + mockWidth / 9, mockPositionY + mockHeight / 3, mockWidth / 3, mockHeight / 3), "YES"))
				{
					NativeBridge.DisableAd(AlraTec.currentGameObjectName);
					showCrossDialog = false;
					drawMockCross = false;
				}
				if (GUI.Button(new Rect(mockPositionX + (mockWidth / 3  + mockWidth / 4.5f), mockPositionY + mockHeight / 3, mockWidth / 3, mockHeight / 3), "NO"))
				{
					// NO hides only the dialog and leaves drawMockCross unchanged.
					showCrossDialog = false;
				}
			}
		}

		public void DrawMockBanner()
		{
		}
	}
}
