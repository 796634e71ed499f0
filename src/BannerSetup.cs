/*
 * Makes room for a banner by shifting anchor offsets of three optional NGUI widgets; SetBanner
 * shows or hides it, from an explicit flag or from the build parameters.
 */
using UnityEngine;

public class BannerSetup : MonoBehaviour
{
		public UIWidget menuWidget;
		public UIWidget bannerWidget;
		public UIWidget userWidget;
		public UIRoot uiRoot;
		
		void Awake(){
			if(menuWidget){
				menuWidget.gameObject.SetActive(true);
			}
		}
		
		void ShowBanner(){
				// The offset is 16% of the smaller of the root's manual height and that height
				// scaled by aspect in integer math, e.g. 720 on a 720x1280 screen gives min(720,
				// 405) = 405, so 64.
				int topBottomHeight = (int)((float)Mathf.Min(uiRoot.manualHeight, uiRoot.manualHeight * Screen.width/Screen.height)*0.16f); 
				if(bannerWidget){					
					bannerWidget.gameObject.SetActive(true);
				}
				if(menuWidget){
					menuWidget.bottomAnchor.absolute = topBottomHeight;
				}
				if(userWidget){
						userWidget.bottomAnchor.absolute = topBottomHeight;
				}
				if(bannerWidget){					
					bannerWidget.topAnchor.absolute = topBottomHeight;
				}
		}
		
		void HideBanner(){
			if(menuWidget){
				menuWidget.bottomAnchor.absolute = 0;
			}			
			if(userWidget){
					userWidget.bottomAnchor.absolute = 0;
			}
			if(bannerWidget){					
				bannerWidget.topAnchor.absolute = 0;
				bannerWidget.gameObject.SetActive(false);
			}
		}
		
		public void SetBanner()
		{
				SetBanner(AMConfigsParser.AMBuildParamsInside.hasBanner);
		}
		
		public void SetBanner(bool value){
			if(value){
					ShowBanner();
			}
			else{
					HideBanner();
			}
		}
}
