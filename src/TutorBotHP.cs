/*
 * Watches the tutorial bot's armor. When CurHp drops to 0 or below, it raises the static
 * tutorBotKilled event once and disables itself. Each TutorBotHP subscribes in Awake, so every
 * live instance answers any instance's event by destroying its own GameObject 3 seconds later.
 * OnDestroy unsubscribes, so destroyed instances are no longer called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorBotHP : MonoBehaviour
{
    public ArmorBeh TutorBotArmor;

    public static event System.Action tutorBotKilled = delegate { };

    void Awake()
    {
        tutorBotKilled += onTutorBotKilled;
    }
    void Update()
    {
        if (TutorBotArmor.CurHp <= 0f)
        {
            tutorBotKilled();
            // Disabling stops Update, so the event fires only once per instance.
            this.enabled = false;
        }
    }

    void OnDestroy()
    {
        tutorBotKilled -= onTutorBotKilled;
    }

    private void onTutorBotKilled()
    {
        StartCoroutine(destroyTutorBot());
    }

    private IEnumerator destroyTutorBot()
    {
        yield return new WaitForSeconds(3);
        Destroy(gameObject);
    }
}
