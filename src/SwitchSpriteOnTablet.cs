/*
 * Each time it is enabled on a tablet while banner ads are not disabled, swaps the image sprite,
 * hides the text and copies size and position from a reference rect. Nothing reverts these changes
 * later.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchSpriteOnTablet : MonoBehaviour
{
    [SerializeField] private Sprite TabletSprite;
    [SerializeField] private RectTransform TabletTransform;
	[SerializeField] private Text m_Text;
    [SerializeField] private Image m_Image;
    [SerializeField] private RectTransform m_Transform;
    [SerializeField] private Image m_AdditionalImage;

    private void OnEnable()
    {
        if (DeviceInfo.IsTablet && !AlraTec.Ad.Banner.IsAdDisabled())
        {
            m_Image.sprite = TabletSprite;
            m_Text.enabled = false;
            m_Transform.sizeDelta = TabletTransform.sizeDelta;
            m_Transform.anchoredPosition = TabletTransform.anchoredPosition;
            // The extra image is optional and is shown only when the main image's own object is
            // active.
            if(m_AdditionalImage != null && m_Image.gameObject.activeSelf)
				m_AdditionalImage.enabled = true;
        }
    }
}
