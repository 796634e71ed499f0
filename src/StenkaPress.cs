/*
 * After 25 seconds, asks AchivEvents to raise achievement 14 by 10 unless its completion flag is
 * already set.
 */
using UnityEngine;

public class StenkaPress : MonoBehaviour
{   
    void Start()
    {
        Invoke("GiveAchivPress", 25);
    }

    void Update()
    {
    
    }

    void GiveAchivPress()
    {
        if (!AchivEvents.Instance.complateAchiv[14])
        {
            AchivEvents.Instance.EnableAchivEvent(14, 10);
        }
    }
    public void StartBur()
    {
        
    }
}
