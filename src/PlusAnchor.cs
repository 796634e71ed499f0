/*
 * Attaches this plus icon to whichever of the Silver and Gold fields is wider, at the offset set
 * for that field. When the widths are equal it goes to Gold. reanchor can be called again after
 * the widths change.
 */
using UnityEngine;

public class PlusAnchor : MonoBehaviour
{
    [SerializeField]
    private RectTransform Silver;
    [SerializeField]
    private RectTransform Gold;
    private RectTransform plusTransform;
    [SerializeField]
    private Vector2 SilverPos;
    [SerializeField]
    private Vector2 GoldPos;

    void Awake()
    {
        plusTransform = GetComponent<RectTransform>();
    }

    void OnDestroy()
    {
        
    }

    void Start()
    {
        
        reanchor();
    }

    public void reanchor()
    {
        if (Silver.rect.width > Gold.rect.width)
        {
            plusTransform.SetParent(Silver);
            plusTransform.anchoredPosition = SilverPos;
        }
        else
        {
            plusTransform.SetParent(Gold);
            plusTransform.anchoredPosition = GoldPos;
        }
    }
}
