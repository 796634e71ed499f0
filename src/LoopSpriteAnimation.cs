/*
 * Steps an Image through Frames with InvokeRepeating: the first step comes after DelayRate
 * seconds, then one every FrameRate seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoopSpriteAnimation : MonoBehaviour
{
    public Image MainImage;
    public Sprite[] Frames;
    public bool Loop;
    public bool NeedDelay;
    public float DelayRate;

    private int frame;
    public float FrameRate;
    // Используйте это для инициализации
    void Start()
    {
        MainImage.sprite = Frames[frame];
            
        InvokeRepeating("NextFrame", DelayRate, FrameRate);
    }

    // Обновление вызывается один раз за кадр
    void Update()
    {

    }
    public void NextFrame()
    {
       
        // At the last frame, Loop wraps to frame 0 (with 4 frames, 3 goes to 0), and NeedDelay
        // restarts the timer so it pauses for DelayRate again. Without Loop the timer stops and
        // the last frame stays.
        if (frame >= Frames.Length - 1)
        {
            if (Loop)
            {
                 frame= 0;
                 if (NeedDelay)
                 {
                     CancelInvoke("NextFrame");
                     InvokeRepeating("NextFrame", DelayRate, FrameRate);
                 }
            }
            else
            {
                CancelInvoke("NextFrame");
            }
            
        }
        else
        {
            frame++;
        }
       
          MainImage.sprite = Frames[frame];
    }
  
}
