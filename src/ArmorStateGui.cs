/*
 * Drives the armor-state HUD and the camera-glitch effect. Start takes the armor pieces from the
 * saved armor selection, puts Body into slot 1, hides the title and error texts, and starts a
 * colour refresh that runs every two seconds. EnableCameraError turns the glitch filter on and
 * plays sounds. With true it schedules DisableCameraError after 2.5 seconds; with false it shows
 * the error texts one by one. DisableCameraError clears the stopper flag so the next episode plays
 * its voice line again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class ArmorStateGui : MonoBehaviour
{
    /// <summary>
    /// Awake sets this so other scripts can reach the active HUD; a later instance overwrites it.
    /// </summary>
    public static ArmorStateGui Instance;

    public Image[] ArmorsImage;

    public Color32 Normal, Yellow, Red;

    public ArmorBeh[] Armor;
    public GameObject[] AllArmors;
    public ArmorBeh Body;
    public CameraFilterPack_TV_Chromatical CameraErrorEffect;

    public Text[] Errors;
    public Text MainTitle;
    public Text Initialize;

    public AudioSource CameraRiple;

    Image sliderImage;

    public Slider PlayerHealthSlider;

    [System.Serializable]
    public class HudBar
    {
        public Slider m_Slider;
        public Text m_Text;
    }

    public HudBar m_PlayerArmor;
    public HudBar m_PlayerHealth;

    public Color32 GreenColor;
    public Color32 YellowColor;
    public Color32 RedColor;

    bool stopper = false;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        CameraRiple = GetComponent<AudioSource>();
        // PlayerPrefs.GetInt returns 0 when "SelectedArmor" was never saved, so the first entry of
        // AllArmors is the fallback; the stored index must lie inside AllArmors.
        Armor = AllArmors[PlayerPrefs.GetInt("SelectedArmor")].GetComponentsInChildren<ArmorBeh>();
        // Slot 1 is replaced with Body whatever was found, so the found array needs at least two
        // pieces.
        Armor[1] = Body;
        sliderImage = PlayerHealthSlider.GetComponent<Image>();
        MainTitle.gameObject.SetActive(false);
        Initialize.gameObject.SetActive(false);
        for (int i = 0;i < Errors.Length;i++)
        {
            Errors[i].gameObject.SetActive(false);
        }
        CameraErrorEffect.enabled = false;
        // The first refresh runs at once and then every 2 seconds, not every frame.
        InvokeRepeating("ChangeColor", 0.0f, 2.0f);
    }

    void Update ()
    {
    }

    void ChangeColor()
    {
        // The loop runs over ArmorsImage, so Armor must have at least as many entries. For MaxHp
        // 100: CurHp 8 gives red, 40 gives yellow, 60 gives normal. If MaxHp / 2 is 10 or less,
        // yellow is never chosen.
        for (int i = 0; i < ArmorsImage.Length; i++)
        {
            if(Armor[i].CurHp <= 10)
            {
                if (ArmorsImage[i].color != (Color)Red)
                {
                    ArmorsImage[i].color = (Color)Red;
                }
            }
            else if (Armor[i].CurHp < (Armor[i].MaxHp / 2f) && Armor[i].CurHp > 10)
            {
                ArmorsImage[i].color = (Color)Yellow;
            }
            else
            {
                ArmorsImage[i].color = (Color)Normal;
            }
        }
    }

    public void EnableCameraError(bool disable)
    {
        CameraErrorEffect.enabled = true;
        if (UserSettings.SoundEnabled)
        {
            CameraRiple.volume = 1.0f;
            CameraRiple.Play();
        }

        // The ripple sound plays on every call, but the voice line plays only once until
        // DisableCameraError resets stopper.
        if (!stopper)
        {
            if (SceneManager.GetActiveScene().name != "VideoScene")
            {
                // Random.Range with ints excludes the maximum, so 25 of the 100 values from 0 to
                // 99 pick "How".
                if (Random.Range(0, 100) < 25)
                {
                    MySoundPlayer.Instance.Play("How", 2f);
                }
                else
                {
                    MySoundPlayer.Instance.Play("Oh no", 2f);
                }
            }
            stopper = true;
        }
        MainTitle.gameObject.SetActive(true);
        // True resets itself after 2.5 seconds and shows Initialize. False leaves the filter on
        // and reveals the error texts instead.
        if (disable)
        {
            Invoke("DisableCameraError", 2.5f);
            Initialize.gameObject.SetActive(true);
        }
        else
        {
            StartCoroutine(ErrorCoroutine(0.4f));
        }
    }

    public void DisableCameraError()
    {
        CameraErrorEffect.enabled = false;
        MainTitle.gameObject.SetActive(false);
        Initialize.gameObject.SetActive(false);
        // Setting the volume to zero silences the ripple without calling Stop.
        CameraRiple.volume = 0.0f;
        stopper = false;
    }

    /// <summary>
    /// Each text appears after its own delay. With 0.4 seconds and three texts they show at 0.4,
    /// 0.8 and 1.2 seconds. DisableCameraError does not hide them again.
    /// </summary>
    IEnumerator ErrorCoroutine(float delay)
    {
        int i = 0;
        while (i < Errors.Length)
        {
            yield return new WaitForSeconds(delay);
            Errors[i].gameObject.SetActive(true);
            i++;
        }
    }
}
