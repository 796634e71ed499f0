/*
 * Keeps a sibling AspectRatioFitter matched to the Image sprite's width-to-height ratio. It
 * updates at load and, inside the editor, on every frame, so sprite swaps show at once.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class AspectRatioHelper : MonoBehaviour
{
    private AspectRatioFitter fitter;
    private Image img;

    void Awake ()
    {
       Do();
    }

    void Do()
    {
        fitter = GetComponent<AspectRatioFitter>();
        img = GetComponent<Image>();
        
        if (img.sprite != null)
        {
            // For example, a 200x100 sprite gives a ratio of 2.
            float width = img.sprite.rect.width / img.sprite.rect.height;
            fitter.aspectRatio = width;
        } 
    }

   
    void Update ()
    {
        if (Application.isEditor)
        {
            Do();
        }
    }
}
